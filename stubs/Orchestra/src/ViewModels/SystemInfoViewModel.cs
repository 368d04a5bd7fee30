// Stand-in for Orchestra's system info view model (Orchestra.ViewModels), written for this project; holds only the members
// the project calls. Lists the facts the system info service gives.
using System.Collections.Generic;
using System.Linq;
using Catel;
using Catel.MVVM;
using Orc.SystemInfo;

namespace Orchestra.ViewModels
{
    public class SystemInfoViewModel : ViewModelBase
    {
        public SystemInfoViewModel(ISystemInfoService systemInfoService)
        {
            Argument.IsNotNull(nameof(systemInfoService), systemInfoService);

            Title = "System info";
            SystemInfo = systemInfoService.GetSystemInfo().ToList();
        }

        public IReadOnlyList<SystemInfoElement> SystemInfo { get; }
    }
}
