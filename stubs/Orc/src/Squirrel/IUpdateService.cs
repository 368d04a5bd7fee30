// Stand-in for Orc.Squirrel's update service, written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Orc.Squirrel
{
    public interface IUpdateService
    {
        IEnumerable<UpdateChannel> AvailableChannels { get; }

        UpdateChannel CurrentChannel { get; set; }

        bool CheckForUpdates { get; set; }

        bool IsUpdateSystemAvailable { get; }

        bool IsUpdatedInstalled { get; }

        event EventHandler<SquirrelEventArgs> UpdateInstalling;

        event EventHandler<SquirrelEventArgs> UpdateInstalled;

        event EventHandler<SquirrelProgressEventArgs> UpdateProgress;

        void Initialize(IEnumerable<UpdateChannel> availableChannels, UpdateChannel defaultChannel, bool defaultCheckForUpdatesValue);

        Task<SquirrelResult> CheckForUpdatesAsync(SquirrelContext context);

        Task<SquirrelResult> InstallAvailableUpdatesAsync(SquirrelContext context);
    }
}
