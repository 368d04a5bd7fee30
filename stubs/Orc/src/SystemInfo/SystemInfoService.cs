// Stand-in for Orc.SystemInfo, written for this project; holds only the members the project calls.
// Facts the .NET runtime gives about the machine, the operating system and the process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Orc.SystemInfo
{
    public class SystemInfoService : ISystemInfoService
    {
        public IEnumerable<SystemInfoElement> GetSystemInfo()
        {
            return new List<SystemInfoElement>
            {
                new SystemInfoElement("User name", Environment.UserName),
                new SystemInfoElement("User domain name", Environment.UserDomainName),
                new SystemInfoElement("Machine name", Environment.MachineName),
                new SystemInfoElement("OS version", RuntimeInformation.OSDescription),
                new SystemInfoElement("OS architecture", RuntimeInformation.OSArchitecture.ToString()),
                new SystemInfoElement("64-bit OS", Environment.Is64BitOperatingSystem.ToString()),
                new SystemInfoElement("64-bit process", Environment.Is64BitProcess.ToString()),
                new SystemInfoElement("Processor count", Environment.ProcessorCount.ToString(CultureInfo.InvariantCulture)),
                new SystemInfoElement("Process memory (MB)", (Environment.WorkingSet / (1024 * 1024)).ToString(CultureInfo.InvariantCulture)),
                new SystemInfoElement(".NET runtime", RuntimeInformation.FrameworkDescription),
                new SystemInfoElement("Current culture", CultureInfo.CurrentCulture.Name),
                new SystemInfoElement("Current UI culture", CultureInfo.CurrentUICulture.Name),
                new SystemInfoElement("System up time", TimeSpan.FromMilliseconds(Environment.TickCount64).ToString()),
            };
        }
    }
}
