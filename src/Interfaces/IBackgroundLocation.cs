/*
 * Contract that shared code uses to start, stop and query background journey tracking and to
 * receive journey events.
 */
using MonAAC.Data;

using System;

namespace MonAAC.Interfaces
{
    public interface IBackgroundLocation
    {
        event EventHandler<JourneyUpdateEventArgs> JourneyUpdated;
        event EventHandler<JourneyUpdateEventArgs> JourneyEnded;

        void StartBackground();

        void StopBackground();

        bool IsRunning();
    }
}
