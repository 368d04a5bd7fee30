// Stand-in for Orc.SystemInfo, written for this project; holds only the members the project calls.
using System.Collections.Generic;

namespace Orc.SystemInfo
{
    public interface ISystemInfoService
    {
        IEnumerable<SystemInfoElement> GetSystemInfo();
    }
}
