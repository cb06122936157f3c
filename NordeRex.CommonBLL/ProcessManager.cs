/*
 * Static helpers wrap Windows process, idle-input, user-identity and clock APIs for a WinForms
 * app, alongside shared enums and a message-box delegate. Process checks and kills go by process
 * name, which is taken from a file path through FileProcessor.GetPureFileNameNoSuffix, so any
 * process sharing that name counts. Idle time comes from user32 GetLastInputInfo. The clock is set
 * through kernel32 SetLocalTime using the SystemTime struct, and the result is then checked
 * against DateTime.Now. No state is kept between calls.
 */
using System;

using System.Windows.Forms;

using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace NordeRex.CommonBLL
{
    public delegate DialogResult DisplayMessageHandler(IWin32Window owner, eMessageBoxType msgboxtype, string msg, string title);


    public enum eMessageBoxType
    {
        /// <summary>
        /// Each member takes the value of the matching MessageBoxIcon, so a value can be cast
        /// straight to MessageBoxIcon.
        /// </summary>
        Question = MessageBoxIcon.Question,

        Warning = MessageBoxIcon.Warning,

        Information = MessageBoxIcon.Information
    }

    public enum eSystemSoundType
    {
        Asterisk,
        Beep,
        Exclamation,
        Hand,
        Question
    }

    public enum eCompressType
    {
        GZip,
        Deflate
    }

    /// <summary>
    /// Date time format
    /// </summary>
    public enum eDateFormat
    {
        System,
        yyyy_MM_dd,
        MM_dd_yyyy,
        dd_MM_yyyy
    }

    public class ProcessManager
    {
        /// <summary>
        /// Layout handed to GetLastInputInfo: cbSize must hold the struct's size before the call,
        /// and dwTime receives the tick count of the last input.
        /// </summary>
        private struct LASTINPUTINFO
        {
            [MarshalAs(UnmanagedType.U4)]
            public int cbSize;

            [MarshalAs(UnmanagedType.U4)]
            public uint dwTime;
        }
        [DllImport("user32.dll", EntryPoint = "GetLastInputInfo")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        #region System Time API
        [DllImport("Kernel32.dll", EntryPoint = "SetSystemTime")]
        private static extern bool SetSystemTime(ref SystemTime sysTime);

        [DllImport("Kernel32.dll", EntryPoint = "GetSystemTime")]
        private static extern void GetSystemTime(ref SystemTime sysTime);

        [DllImport("Kernel32.dll", EntryPoint = "SetLocalTime")]
        public static extern bool SetLocalTime(ref SystemTime sysTime);

        [DllImport("Kernel32.dll", EntryPoint = "GetLocalTime")]
        public static extern void GetLocalTime(ref SystemTime sysTime);
        #endregion

        #region Process

        #region Application
        public static bool CheckCurrentAppInRunning()
        {
            string processname = Process.GetCurrentProcess().ProcessName;
            int runningcount = GetRunningAppCount(processname);

            // The calling process is itself among those counted, so true means at least one other
            // process has the same name.
            return runningcount > 1;
        }


        public static bool CheckAppInRunning(string appfilename)
        {
            string processname = FileProcessor.GetPureFileNameNoSuffix(appfilename);
            int runningcount = GetRunningAppCount(processname);

            // One match is enough here, so the caller itself counts when its process name matches.
            return runningcount > 0;
        }

        public static int GetRunningAppCount(string processname)
        {
            Process[] mylist = Process.GetProcessesByName(processname);

            // No process with this name gives zero, not an error.
            return mylist.Length;
        }

        /// <summary>
        /// Start application
        /// </summary>
        /// <param name="appfilename"></param>
        /// <param name="singleton"></param>
        /// <returns></returns>
        public static bool StartApplication(string appfilename, bool singleton)
        {
            bool bexist = FileProcessor.FileExist(appfilename);
            if (!bexist)
            {
                return false;
            }

            int runningcount=GetRunningAppCount(FileProcessor.GetPureFileNameNoSuffix(appfilename));
            // With singleton set, an instance that is already running counts as success and no new
            // process starts. Without singleton, another instance is launched.
            if(runningcount > 0 && singleton)
            {
                return true;
            }

            Process newprocess=Process.Start(appfilename);
            // Process.Start returns null when no new process was started, for example when an
            // existing one was reused, and that is treated as success.
            if(newprocess==null)
            {
                return true;
            }

            // Success means the new process was still alive at this instant, so one that exits
            // right away yields false.
            return !newprocess.HasExited;
        }

        #endregion

        /// <summary>
        /// Kill process
        /// </summary>
        /// <param name="processname">process name</param>
        public static void KillProcess(string processname)
        {
            Process[] mylist = Process.GetProcessesByName(processname);
            if (mylist == null || mylist.Length<1)
            {
                return;
            }

            bool bsucceed = false;
            // Each matching process first gets a close request to its main window. It is killed
            // outright only when that request returns false.
            foreach (Process proc in mylist)
            {
                try
                {
                    // True only means the close message was posted. The process is not waited on
                    // and may keep running.
                    bsucceed = proc.CloseMainWindow();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("CloseMainWindow error:"+ex.Message);
                }

                if (!bsucceed)
                {
                    // Kill throws if the process has already exited or access is denied; the
                    // loop goes on to the remaining processes.
                    try
                    {
                        proc.Kill();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Kill error:" + ex.Message);
                    }
                }
            }
        }

        public static void KillApplication(string appfilename)
        {
            string filename = FileProcessor.GetPureFileNameNoSuffix(appfilename);
            KillProcess(filename);
        }
        #endregion

        #region user action 
        public static long GetLastInputSeconds()
        {
            LASTINPUTINFO lastinput = default(LASTINPUTINFO);
            // GetLastInputInfo needs cbSize set to the struct size, or the call fails.
            lastinput.cbSize = Marshal.SizeOf(lastinput);
            if (!GetLastInputInfo(ref lastinput))
            {
                // A failed call reports zero idle seconds, the same as fresh input.
                return 0;
            }

            // Both values are millisecond tick counts since boot, so their difference is the idle
            // time. For example, TickCount 125000 and dwTime 5000 give 120000 ms, which is
            // returned as 120 seconds.
            long num = Environment.TickCount - (int)lastinput.dwTime;
            return num / 1000;
        }
        #endregion

        #region user 
        public static bool IsAdministrator()
        {
            WindowsIdentity current = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(current);
            // This checks the role in the current process token, so a non-elevated process of an
            // admin user under UAC can return false.
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
        #endregion

        #region System 
        #region Time

        /// <summary>
        /// Set system time
        /// </summary>
        /// <param name="curtime">current date time</param>
        /// <returns></returns>
        public static bool SetSystemTime(DateTime curtime)
        {
            // DateTime.Now has tick precision, so this shortcut only applies when the two times
            // match to the tick.
            if (DateTime.Now == curtime)
            {
                return true;
            }

            // Fields are copied from curtime as local time, because the struct goes to
            // SetLocalTime rather than SetSystemTime.
            SystemTime currtime = new SystemTime();
            currtime.wYear =(ushort) curtime.Year;
            currtime.wMonth = (ushort)curtime.Month;
            currtime.wDay = (ushort)curtime.Day;
            currtime.wDayOfWeek = (ushort)curtime.DayOfWeek;
            currtime.wHour = (ushort)curtime.Hour;
            currtime.wMinute = (ushort)curtime.Minute;
            currtime.wSecond =(ushort) curtime.Second;
            currtime.wMiliseconds = (ushort)curtime.Millisecond;

            // The return value is not checked here. Success is judged instead by reading the clock
            // again below.
            SetLocalTime(ref currtime);

            // If the clock did not change, the gap stays large and false is returned. For example,
            // a target 10 s ahead of an unchanged clock gives 10, which is not under 3.
            double totalsecs = Math.Abs((DateTime.Now - curtime).TotalSeconds);
            if (totalsecs < 3)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region System association application

        /// <summary>
        /// Email
        /// </summary>
        /// <param name="destemail"></param>
        public static void OpenEmailApplication(string destemail)
        {
            // The mailto: URI is passed to the shell, which opens whatever mail client is
            // registered.
            System.Diagnostics.Process.Start("mailto:" + destemail);
        }

        /// <summary>
        /// Open link
        /// </summary>
        /// <param name="link"></param>
        public static void OpenLinkInIE(Form mainform, string link)
        {
            System.Windows.Forms.Help.ShowHelp(mainform, link);
        }
        #endregion

        #endregion
    }
}
