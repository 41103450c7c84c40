using System;
using System.IO;
using System.Windows.Forms;

namespace ApplicationManagement
{
    /// <summary>
    /// Keeps a program to one running instance, by a lock on a file of its name that lasts as long as the process
    /// </summary>
    public class Instance
    {
        #region Variables
        private readonly string name;
        /// <summary>
        /// Holds the claim: the lock lasts as long as this stream stays open
        /// </summary>
        private FileStream lockFile;
        #endregion

        #region Constructor
        /// <summary>
        /// An instance of the program called <paramref name="name" />
        /// </summary>
        public Instance(string name)
        {
            this.name = name;
        }
        #endregion

        #region MakeSingleInstance
        /// <summary>
        /// Claims the name for this process. Returns false when another instance already holds it.
        /// </summary>
        /// <param name="global">The claim holds for every user of the machine (true) or for the current user only (false)</param>
        /// <param name="showError">Shows <see cref="ShowDuplicateInstanceDialogError" /> when another instance holds the name</param>
        public bool MakeSingleInstance(bool global, bool showError)
        {
            // CommonApplicationData is shared by every user, so processes of all users meet the
            // same lock file.
            string folder = Environment.GetFolderPath(global ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.LocalApplicationData);
            Directory.CreateDirectory(folder);

            // Two processes compete only when they pass the same name and the same global flag.
            string path = Path.Combine(folder, name + ".lock");
            FileStream stream = null;
            try
            {
                // FileShare.None refuses a second claim within this process, the lock one from another process
                try
                {
                    stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (UnauthorizedAccessException)
                {
                    // Another user created the lock file and lets this one only read it: Windows locks it so, Mono refuses the lock
                    stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);
                }
                // Locking past the end of a file is allowed, so this works on a newly created file
                // of zero length.
                stream.Lock(0, 1);
                // The claim lasts as long as this Instance is reachable; once it is collected, the
                // stream's finalizer can release the lock.
                lockFile = stream;
                return true;
            }
            catch (IOException)
            {
                // Closes a stream that opened but could not be locked, so a refused claim holds
                // nothing.
                if (stream != null)
                    stream.Dispose();

                if (showError)
                    ShowDuplicateInstanceDialogError();

                // A sharing violation on open and a refused lock both arrive here as IOException.
                return false;
            }
        }
        #endregion

        #region ShowDuplicateInstanceDialogError
        /// <summary>
        /// Tells the user that the program is already running
        /// </summary>
        public static void ShowDuplicateInstanceDialogError()
        {
            MessageBox.Show("The application is already running.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        #endregion
    }
}
