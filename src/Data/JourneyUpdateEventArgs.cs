/*
 * Event data carrying one Journey to the handlers of a journey update.
 */
using System;

namespace MonAAC.Data
{
    public class JourneyUpdateEventArgs : EventArgs
    {
        public Journey Journey { get; set; }
    }
}
