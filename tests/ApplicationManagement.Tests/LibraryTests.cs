/*
 * Checks three library helpers against the running system. A profiling measure spans exactly its
 * start and stop. An instance name can be claimed once while another name stays free. The OS name
 * gains its service pack and version only when asked. The instance test runs chattr and needs it
 * to succeed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

// The window tests share Program's fields, Application.ThreadException and the garbage collector's counts
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ApplicationManagement.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void ProfilingMeasuresFromStartToStop()
        {
            Profiling.ProfilingData data = new Profiling().Create("InitApp", true);
            Thread.Sleep(20);
            data.Stop();
            Assert.Equal(data.EndDate - data.StartDate, data.TimeTaken);
            // Sleeping 20 ms but asking for only 15 leaves room for a coarse DateTime.Now clock.
            Assert.True(data.TimeTaken.TotalMilliseconds >= 15);

            Profiling.ProfilingData later = new Profiling().Create("Later", false);
            // A measure created without start keeps the default StartDate until Start is called.
            Assert.Equal(default(DateTime), later.StartDate);
            later.Start();
            Assert.NotEqual(default(DateTime), later.StartDate);
        }

        [Fact]
        public void InstanceRefusesASecondClaimOfTheSameName()
        {
            Instance first = new Instance("ApplicationManagement.Tests");
            Assert.True(first.MakeSingleInstance(false, false));
            Assert.False(new Instance("ApplicationManagement.Tests").MakeSingleInstance(false, false));
            Assert.True(new Instance("ApplicationManagement.Tests.Other").MakeSingleInstance(false, false));
            // Keeps first reachable through the refused claim, so its lock stream stays open.
            GC.KeepAlive(first);

            // A lock file this user may not write, as one that another user created; immutable, since root writes any other
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ApplicationManagement.Tests.OtherUser.lock");
            File.WriteAllText(path, "");
            Process immutable = Process.Start("chattr", "+i \"" + path + "\"");
            immutable.WaitForExit();
            Assert.Equal(0, immutable.ExitCode);
            try
            {
                // Opening for writing fails on the immutable file, so the read-only path runs; the
                // claim may succeed or fail, and only an escaping exception fails the test.
                Assert.Null(Record.Exception(() => new Instance("ApplicationManagement.Tests.OtherUser").MakeSingleInstance(false, false)));
            }
            finally
            {
                // The flag must come off first, since an immutable file cannot be deleted.
                Process.Start("chattr", "-i \"" + path + "\"").WaitForExit();
                File.Delete(path);
            }
        }

        [Fact]
        public void GetOSNameAddsServicePackAndVersionOnlyWhenAsked()
        {
            OperatingSystem os = Environment.OSVersion;
            string name = SystemInformationEx.GetOSName(false, false);
            Assert.DoesNotContain(os.Version.ToString(), name);
            // Trim covers an empty service pack, which GetOSName skips, where name plus a space
            // would end in a blank.
            Assert.Equal((name + " " + os.ServicePack).Trim(), SystemInformationEx.GetOSName(true, false));
            Assert.Equal(name + " " + os.Version, SystemInformationEx.GetOSName(false, true));
        }
    }
}
