using System;
using System.Windows.Forms;
using ApplicationManagement;

namespace MyTestApp
{
    /// <summary>
    /// Main program class. Contains methods for handling essential program wide functionality
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The <see cref="Instance" /> object of this program
        /// </summary>
        public static Instance instance;

        /// <summary>
        /// The <see cref="MemoryManagement" /> object of this program
        /// </summary>
        public static MemoryManagement memory;

        /// <summary>
        /// The <see cref="Profiling" /> object of this program
        /// </summary>
        public static Profiling profiling;
        /// <summary>
        /// The <see cref="ExceptionHandler" /> object of this program
        /// </summary>
        public static ExceptionHandler exceptionHandler;

        /// <summary>
        /// The main entry calss for the entire program!
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Both calls must run before any window is created; SetCompatibleTextRenderingDefault
            // throws once one exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            profiling = new Profiling();
            // Started before the single-instance check so the measured time covers all startup
            // work, up to data.Stop below.
            Profiling.ProfilingData data = profiling.Create("InitApp", true);


            // This class will check if our application its already laucnched.
            instance = new Instance(Application.ProductName);
            // On a duplicate, Main returns before memory and exceptionHandler are set, and no form
            // is ever shown.
            if (!instance.MakeSingleInstance(true, false))
            {
                Instance.ShowDuplicateInstanceDialogError();
                return;
            }


            // Set us a MemoryManagement class, before all to force memory if we want so
            if (MemoryManagement.CanUseClass())
            {
                memory = new MemoryManagement();
                // Started here because the form's check box starts checked; the two must agree.
                memory.Start();
            }
            else
                memory = null;

            // Set up our exceptionhandle access. Or not, you decide of course
            exceptionHandler = new ExceptionHandler();
            exceptionHandler.PrefixText = "This file represets an error cath on our program";
            exceptionHandler.SuffixText = "Please fell free to send us that errors files via email: support@vendor.example";
            // Started before Application.Run so exceptions thrown from the form reach it, matching
            // the checked box on the form.
            exceptionHandler.StartHandlingExceptions();

            // Stopped before the message box so time spent waiting on the user is not counted.
            data.Stop();
            MessageBox.Show(string.Format("Start Date: {0}\nEnd Date: {1}\nTime Taken: {2}ms", data.StartDate, data.EndDate, data.TimeTaken.TotalMilliseconds), "Our application initializes time");

            Application.Run(new MainFrm());
        }
    }
}
