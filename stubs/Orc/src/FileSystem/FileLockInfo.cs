// Stand-in for Orc.FileSystem's file lock information, written for this project; holds only the members the project
// calls. Asks the Windows Restart Manager which programs hold a file; other systems have no such service and get no
// names.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Orc.FileSystem
{
    public static class FileLockInfo
    {
        private const int ErrorMoreData = 234;

        /// <summary>
        /// The names of the programs that hold the file open; empty when none (or when they cannot be found).
        /// </summary>
        public static string[] GetProcessesLockingFile(string fileName)
        {
            if (!OperatingSystem.IsWindows() || string.IsNullOrWhiteSpace(fileName))
            {
                return Array.Empty<string>();
            }

            if (RmStartSession(out var session, 0, new StringBuilder(33)) != 0)
            {
                return Array.Empty<string>();
            }

            try
            {
                if (RmRegisterResources(session, 1, new[] { fileName }, 0, null, 0, null) != 0)
                {
                    return Array.Empty<string>();
                }

                uint count = 0;
                uint rebootReasons = 0;
                var result = RmGetList(session, out var needed, ref count, null, ref rebootReasons);
                if (result != ErrorMoreData || needed == 0)
                {
                    return Array.Empty<string>();
                }

                var processes = new RmProcessInfo[needed];
                count = needed;
                if (RmGetList(session, out needed, ref count, processes, ref rebootReasons) != 0)
                {
                    return Array.Empty<string>();
                }

                return processes.Take((int)count).Select(x => x.ApplicationName).ToArray();
            }
            finally
            {
                RmEndSession(session);
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RmUniqueProcess
        {
            public int ProcessId;
            public System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct RmProcessInfo
        {
            public RmUniqueProcess Process;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string ApplicationName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string ServiceShortName;
            public int ApplicationType;
            public uint ApplicationStatus;
            public uint TerminalServicesSessionId;
            [MarshalAs(UnmanagedType.Bool)]
            public bool Restartable;
        }

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
        private static extern int RmStartSession(out uint sessionHandle, int sessionFlags, StringBuilder sessionKey);

        [DllImport("rstrtmgr.dll")]
        private static extern int RmEndSession(uint sessionHandle);

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
        private static extern int RmRegisterResources(uint sessionHandle, uint fileCount, string[] fileNames, uint applicationCount, RmUniqueProcess[] applications, uint serviceCount, string[] serviceNames);

        [DllImport("rstrtmgr.dll")]
        private static extern int RmGetList(uint sessionHandle, out uint processInfoNeeded, ref uint processInfoCount, [In, Out] RmProcessInfo[] affectedApplications, ref uint rebootReasons);
    }
}
