using System;

namespace ApplicationManagement
{
    /// <summary>
    /// Measures how long named parts of a program take
    /// </summary>
    public class Profiling
    {
        #region ProfilingData
        /// <summary>
        /// One named measure: when it started, when it stopped and the time between
        /// </summary>
        public class ProfilingData
        {
            /// <summary>
            /// The name this measure was created with
            /// </summary>
            public string Name { get; private set; }

            /// <summary>
            /// When the measure started
            /// </summary>
            public DateTime StartDate { get; private set; }

            /// <summary>
            /// When the measure stopped
            /// </summary>
            public DateTime EndDate { get; private set; }

            /// <summary>
            /// The time from <see cref="StartDate" /> to <see cref="EndDate" />
            /// </summary>
            public TimeSpan TimeTaken
            {
                // Before Stop, EndDate is default(DateTime), so the result is negative once
                // StartDate is set, and zero before either is set.
                get { return EndDate - StartDate; }
            }

            /// <summary>
            /// Internal, so measures are only made through Profiling.Create.
            /// </summary>
            internal ProfilingData(string name)
            {
                Name = name;
            }

            /// <summary>
            /// Starts the measure now
            /// </summary>
            public void Start()
            {
                // Local time: a clock change between Start and Stop, such as daylight saving,
                // shifts TimeTaken. Calling Start again restarts and keeps the old EndDate.
                StartDate = DateTime.Now;
            }

            /// <summary>
            /// Stops the measure now
            /// </summary>
            public void Stop()
            {
                // Calling Stop again moves the end; Stop without Start measures from
                // DateTime.MinValue.
                EndDate = DateTime.Now;
            }
        }
        #endregion

        #region Create
        /// <summary>
        /// Creates a measure for <paramref name="name" />, already running when <paramref name="start" /> is true
        /// </summary>
        public ProfilingData Create(string name, bool start)
        {
            ProfilingData data = new ProfilingData(name);
            // Otherwise StartDate stays default(DateTime) until the caller starts it.
            if (start)
                data.Start();

            return data;
        }
        #endregion
    }
}
