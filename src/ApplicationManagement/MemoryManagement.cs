using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

namespace ApplicationManagement
{
    /// <summary>
    /// Frees the program's unused memory at a steady interval: a full garbage collection, then a trim of the working set
    /// </summary>
    public class MemoryManagement
    {
        #region Variables
        /// <summary>
        /// Milliseconds between two releases of memory
        /// </summary>
        private const int Interval = 2000;

        /// <summary>
        /// The field keeps the timer reachable; a System.Threading.Timer that nothing references
        /// can be collected and stop firing.
        /// </summary>
        private readonly Timer timer;
        #endregion

        #region Native
        /// <summary>
        /// Outside Windows, a library of this name must be found on the library search path.
        /// </summary>
        [DllImport("kernel32")]
        private static extern bool SetProcessWorkingSetSize(IntPtr process, IntPtr minimumWorkingSetSize, IntPtr maximumWorkingSetSize);
        #endregion

        #region Constructor
        /// <summary>
        /// A stopped memory management; <see cref="Start" /> starts it
        /// </summary>
        public MemoryManagement()
        {
            // Both times are Infinite, so the timer exists but never fires until Start.
            timer = new Timer(FreeMemory, null, Timeout.Infinite, Timeout.Infinite);
        }
        #endregion

        #region CanUseClass
        /// <summary>
        /// Whether this system offers the trim of the working set
        /// </summary>
        public static bool CanUseClass()
        {
            try
            {
                // Binds the native call without running it, so a missing library or entry point
                // shows here instead of inside the timer callback.
                Marshal.Prelink(typeof(MemoryManagement).GetMethod("SetProcessWorkingSetSize", BindingFlags.NonPublic | BindingFlags.Static));
                return true;
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
        }
        #endregion

        #region Start / Stop
        /// <summary>
        /// Frees unused memory at each interval from now on
        /// </summary>
        public void Start()
        {
            // The first release comes 2000 ms from now, then every 2000 ms; calling Start again
            // restarts the wait.
            timer.Change(Interval, Interval);
        }

        /// <summary>
        /// Frees no more memory until the next <see cref="Start" />
        /// </summary>
        public void Stop()
        {
            timer.Change(Timeout.Infinite, Timeout.Infinite);
        }
        #endregion

        #region FreeMemory
        private static void FreeMemory(object state)
        {
            GC.Collect();
            // Objects whose finalizers have just run become garbage only now; the second
            // collection reclaims them.
            GC.WaitForPendingFinalizers();
            GC.Collect();

            // Disposed to release the process handle after each release.
            using (Process process = Process.GetCurrentProcess())
            {
                // -1 for both sizes asks Windows to trim the working set as far as it can.
                SetProcessWorkingSetSize(process.Handle, (IntPtr)(-1), (IntPtr)(-1));
            }
        }
        #endregion
    }
}
