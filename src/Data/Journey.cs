using System;
using System.Collections.Generic;

namespace MonAAC.Data
{
    /// <summary>
    /// One trip as the location service records it; sent to the pages as JSON.
    /// </summary>
    public class Journey
    {
        /// <summary>
        /// Kilometres driven so far.
        /// </summary>
        public double Distance { get; set; }

        public List<double> Lats { get; set; }

        public List<double> Longs { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public string StartCity { get; set; }

        public string EndCity { get; set; }
    }
}
