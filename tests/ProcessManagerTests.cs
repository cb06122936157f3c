/*
 * Checks ProcessManager's process, idle-time, privilege and clock calls on a Unix machine: a
 * throwaway script is launched, counted and killed by name, xdotool moves the mouse, the user name
 * is compared with root, and a clock is set without changing the host's time. Each fact builds and
 * removes its own state. Within the process fact the asserts depend on their order, because each
 * count assumes the launches before it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using NordeRex.CommonBLL;
using Xunit;

namespace Lorledor.Tests
{
    public class ProcessManagerTests
    {
        [Fact]
        public void StartsCountsAndKillsAnApplication()
        {
            // Mono names a script's process after its interpreter, so the script hands its process
            // on to a copy of sleep that bears the script's name.
            string name = "nrx" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string dir = Path.Combine(Path.GetTempPath(), name);
            string script = Path.Combine(dir, name);
            Directory.CreateDirectory(Path.Combine(dir, "bin"));
            File.Copy("/bin/sleep", Path.Combine(dir, "bin", name));
            File.WriteAllText(script, "#!/bin/sh\nexec " + Path.Combine(dir, "bin", name) + " 60\n");
            Process.Start("chmod", "+x " + script).WaitForExit();

            // A missing path must fail and start nothing, so the count by name is still 0 before
            // the real launches begin.
            Assert.False(ProcessManager.StartApplication(script + ".missing", false));
            Assert.Equal(0, ProcessManager.GetRunningAppCount(name));
            Assert.True(ProcessManager.StartApplication(script, true));
            Assert.True(ProcessManager.CheckAppInRunning(script));
            // A second launch with true is expected to leave the running copy alone, so the count
            // stays 1. The later launch with false adds a copy, giving 2.
            Assert.True(ProcessManager.StartApplication(script, true));
            Assert.Equal(1, ProcessManager.GetRunningAppCount(name));
            Assert.True(ProcessManager.StartApplication(script, false));
            Assert.Equal(2, ProcessManager.GetRunningAppCount(name));
            Assert.False(ProcessManager.CheckCurrentAppInRunning());

            ProcessManager.KillApplication(script);
            // Gives the killed processes time to exit before they are counted again.
            Thread.Sleep(300);
            Assert.Equal(0, ProcessManager.GetRunningAppCount(name));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void IdleSecondsFollowTheLastInput()
        {
            Process.Start("xdotool", "mousemove 10 10").WaitForExit();
            Process.Start("xdotool", "mousemove 20 20").WaitForExit();
            // Right after the moves the idle time reads 0; after 1.2 s without input it reads 1,
            // so the value is in whole seconds.
            Assert.Equal(0, ProcessManager.GetLastInputSeconds());
            Thread.Sleep(1200);
            Assert.Equal(1, ProcessManager.GetLastInputSeconds());
        }

        [Fact]
        public void AdministratorIsTheSuperUser()
        {
            Assert.Equal(Environment.UserName == "root", ProcessManager.IsAdministrator());
        }

        [Fact]
        public void ClockKeepsTheTimeItWasSetToWithoutTouchingTheMachine()
        {
            SystemTime set = new SystemTime { wYear = 2031, wMonth = 5, wDay = 17, wHour = 8, wMinute = 30, wSecond = 15, wMiliseconds = 0 };
            Assert.True(ProcessManager.SetLocalTime(ref set));
            // After 1.1 s the kept clock has moved from second 15 to 16, and the read-back also
            // carries the weekday of the day that was set.
            Thread.Sleep(1100);
            SystemTime now = new SystemTime();
            ProcessManager.GetLocalTime(ref now);
            Assert.Equal(new[] { 2031, 5, 17, 8, 30, 16, (int)DayOfWeek.Saturday }, new int[] { now.wYear, now.wMonth, now.wDay, now.wHour, now.wMinute, now.wSecond, now.wDayOfWeek });

            // The machine's clock stays, so only a time close to it counts as set.
            Assert.True(ProcessManager.SetSystemTime(DateTime.Now.AddSeconds(1)));
            Assert.False(ProcessManager.SetSystemTime(DateTime.Now.AddHours(1)));
        }
    }
}
