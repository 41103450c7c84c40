using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace ApplicationManagement
{
    /// <summary>
    /// Catches the exceptions that the program's windows do not, and writes a log file for each of them
    /// </summary>
    public class ExceptionHandler
    {
        #region Properties
        /// <summary>
        /// The text at the top of each log file
        /// </summary>
        public string PrefixText { get; set; }

        /// <summary>
        /// The text at the end of each log file
        /// </summary>
        public string SuffixText { get; set; }

        /// <summary>
        /// The current user's folder for this program's log files; it exists from the first log on
        /// </summary>
        public string LogPath
        {
            // Computed on every read, so reading it creates nothing; the folder is created only
            // when the first exception is logged.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Application.ProductName, "Logs"); }
        }
        #endregion

        #region Start / Stop
        /// <summary>
        /// Takes the exceptions that the windows do not catch, and logs them
        /// </summary>
        public void StartHandlingExceptions()
        {
            // Application.ThreadException is static: a second call adds a second subscription, and
            // each exception would then be logged twice.
            Application.ThreadException += OnThreadException;
        }

        /// <summary>
        /// Gives the exceptions back to Windows Forms' own handling
        /// </summary>
        public void StopHandlingExceptions()
        {
            Application.ThreadException -= OnThreadException;
        }
        #endregion

        #region Logs
        private void OnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // One timestamp serves both the file name and the "Date:" line, so the two always
            // agree.
            DateTime now = DateTime.Now;
            string folder = LogPath;
            // Does nothing when the folder already exists.
            Directory.CreateDirectory(folder);
            // The time to the millisecond, the exception type and a fresh 32-digit Guid keep two
            // exceptions in the same millisecond in separate files. Sections are split by a blank
            // line, and string.Join writes a null prefix or suffix as empty.
            File.WriteAllText(Path.Combine(folder, string.Format("{0:yyyy-MM-dd_HH-mm-ss-fff}_{1}_{2:N}.log", now, e.Exception.GetType().Name, Guid.NewGuid())),
                string.Join(Environment.NewLine + Environment.NewLine, PrefixText, "Date: " + now, e.Exception.ToString(), SuffixText));
        }

        /// <summary>
        /// Deletes the log and dump files in <see cref="LogPath" />
        /// </summary>
        public void ClearAllLogs()
        {
            string folder = LogPath;
            // Before the first log there is no folder and nothing to delete.
            if (!Directory.Exists(folder))
                return;

            // Only .log and .dmp files are deleted; any other file in the folder stays.
            foreach (string pattern in new string[] { "*.log", "*.dmp" })
                foreach (string file in Directory.GetFiles(folder, pattern))
                    File.Delete(file);
        }
        #endregion
    }
}
