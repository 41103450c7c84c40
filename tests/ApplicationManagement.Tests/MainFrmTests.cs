/*
 * Drives MainFrm through its boxes and buttons and checks their effects rather than the controls
 * alone. The memory test counts full garbage collections over three-second windows, which the
 * release timer should cause. The exception test counts and reads files in the handler's log
 * folder. Both tests set Program's static fields before showing the form and stop them afterwards.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using MyTestApp;
using Xunit;

namespace ApplicationManagement.Tests
{
    /// <summary>
    /// Drives MainFrm as a person would, with Program's fields set up as Program.Main sets them
    /// </summary>
    public class MainFrmTests
    {
        [Fact]
        public void MemoryManagementBoxStartsAndStopsTheRelease()
        {
            // Without the native entry point each timer tick would throw inside FreeMemory;
            // failing here names the cause.
            Assert.True(MemoryManagement.CanUseClass(), "libkernel32.so from stubs/ must be on LD_LIBRARY_PATH");
            Program.memory = new MemoryManagement();
            Program.memory.Start();
            using (MainFrm form = ShowForm())
            {
                CheckBox box = Find<CheckBox>(form, "cbMemManagement");
                Assert.True(box.Enabled && box.Checked);
                // Three seconds spans at least one 2000 ms tick, and each tick runs GC.Collect
                // twice.
                Assert.True(FullCollectionsDuring(3000) > 0);

                box.Checked = false;
                // Zero holds only while nothing else forces full collections, hence the tests run
                // one at a time.
                Assert.Equal(0, FullCollectionsDuring(3000));

                box.Checked = true;
                Assert.True(FullCollectionsDuring(3000) > 0);
            }
            Program.memory.Stop();
        }

        [Fact]
        public void ThrowLogsOnlyWhileTheHandlerBoxIsCheckedAndClearLogsDeletesThem()
        {
            Program.exceptionHandler = new ExceptionHandler();
            Program.exceptionHandler.PrefixText = "Prefix text";
            Program.exceptionHandler.SuffixText = "Suffix text";
            // Emptying the folder first lets LogCount and Assert.Single see only this test's file.
            Program.exceptionHandler.ClearAllLogs();
            Program.exceptionHandler.StartHandlingExceptions();
            try
            {
                using (MainFrm form = ShowForm())
                {
                    CheckBox box = Find<CheckBox>(form, "cbExceptionsHandler");
                    box.Checked = false;
                    Throw(form);
                    Assert.Equal(0, LogCount());

                    // Windows Forms' own handling has closed the window under Mono; the box still turns the handler on
                    box.Checked = true;
                }

                using (MainFrm form = ShowForm())
                {
                    Find<ComboBox>(form, "cbExceptions").SelectedIndex = 9;
                    Throw(form);
                    // Exactly one file, since the throw with the box unchecked logged nothing.
                    string log = File.ReadAllText(Assert.Single(Directory.GetFiles(Program.exceptionHandler.LogPath)));
                    Assert.StartsWith("Prefix text", log);
                    // Index 9 is the choice whose throw must surface as a DivideByZeroException.
                    Assert.Contains("System.DivideByZeroException: " + new DivideByZeroException().Message, log);
                    Assert.EndsWith("Suffix text", log);

                    // A dump file checks that clearing removes .dmp files as well as .log ones;
                    // LogCount counts every file.
                    File.WriteAllText(Path.Combine(Program.exceptionHandler.LogPath, "crash.dmp"), "");
                    Find<Button>(form, "btnClearExLogs").PerformClick();
                    Assert.Equal(0, LogCount());
                }
            }
            finally
            {
                // Unsubscribing keeps later exceptions in the test process out of the log folder.
                Program.exceptionHandler.StopHandlingExceptions();
            }
        }

        #region Helpers
        private static MainFrm ShowForm()
        {
            MainFrm form = new MainFrm();
            form.Show();
            return form;
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            // Searches nested containers too; a missing name throws on the [0] index.
            return (T)form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Clicks Throw and hands the exception on to Application.ThreadException, as the message loop does for a real click
        /// </summary>
        private static void Throw(Form form)
        {
            // PerformClick runs the click handler synchronously, so the exception reaches the test
            // instead of the message loop.
            Exception thrown = Assert.ThrowsAny<Exception>(() => Find<Button>(form, "btnThrowException").PerformClick());
            Application.OnThreadException(thrown);
        }

        private static int LogCount()
        {
            // The folder exists only from the first log on, so no folder means zero.
            return Directory.Exists(Program.exceptionHandler.LogPath) ? Directory.GetFiles(Program.exceptionHandler.LogPath).Length : 0;
        }

        private static int FullCollectionsDuring(int milliseconds)
        {
            // GC.Collect collects every generation, so each call raises the max-generation count.
            int before = GC.CollectionCount(GC.MaxGeneration);
            Thread.Sleep(milliseconds);
            return GC.CollectionCount(GC.MaxGeneration) - before;
        }
        #endregion
    }
}
