/*
 * Serves as a named grouping entry among the actions rather than as a queueable action. Id and
 * Description echo Name, CanAddAsync always returns false, no downloads are produced and no
 * elevation is needed.
 */
namespace ProductSuiteManager
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Brireren;

    public class ReleaseChannelActionGroup : IReleaseChannelAction
    {
        public ReleaseChannelActionGroup()
        {
            // Starts with an empty list, and callers fill Actions because its setter is private.
            Actions = new List<IReleaseChannelAction>();
        }

        public string Name { get; set; }

        public List<IReleaseChannelAction> Actions { get; private set; }

        public string Id => Name;

        public string Description => Name;

        public ReleaseChannel ReleaseChannel { get; set; }

        public bool RequiresElevatedPermissions => false;

        public string ProductAbbreviation { get; set; }

        /// <summary>
        /// Falls back to Release when no channel is assigned.
        /// </summary>
        public DeploymentChannel DeploymentChannel => ReleaseChannel?.Channel ?? DeploymentChannel.Stable;

        public async Task<bool> CanAddAsync()
        {
            return false;
        }

        public List<DownloadInfo> GetDownloads()
        {
            return new List<DownloadInfo>();
        }
    }
}
