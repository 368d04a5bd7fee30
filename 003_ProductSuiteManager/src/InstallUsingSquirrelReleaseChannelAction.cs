/*
 * Queues an install through the self-updating installer, which follows either the latest release
 * or the group line named by GroupName. Name and Description show "latest version" when GroupName
 * counts as the all group, and "G.x" otherwise. GetDownloads adds one setup file whose local name
 * always ends in latest.exe whatever the version, and marks it for forced download.
 */
using System.Text;
using Catel;
using Catel.Data;
using Brireren;
using System.Collections.Generic;

namespace ProductSuiteManager
{
    public class InstallUsingSquirrelReleaseChannelAction : ReleaseChannelActionBase
    {
        public InstallUsingSquirrelReleaseChannelAction()
        {
        }

        public override string Name
        {
            get 
            {
                // Example: GroupName "3" gives "Squirrel (with updates, 3.x)", and the all group
                // gives "Squirrel (with updates, latest version)".
                var nameBuilder = new StringBuilder("Squirrel (with updates, ");
                var groupName = GroupName;
                if (groupName.IsAllDeploymentGroup())
                {
                    nameBuilder.Append("latest version");
                }
                else
                {
                    nameBuilder.Append($"{groupName}.x");
                }
                nameBuilder.Append(")");
                return nameBuilder.ToString();
            }
        }

        public override string Description
        {
            get 
            {
                // Example: product Foo on channel Beta with GroupName "3" reads "Install Foo using
                // Squirrel (Beta channel, 3.x)".
                var descriptionBuilder = new StringBuilder($"Install {ReleaseChannel.Product.Name} using Squirrel ({ReleaseChannel.Channel} channel, ");
                var groupName = GroupName;
                if (groupName.IsAllDeploymentGroup())
                {
                    descriptionBuilder.Append("latest version");
                } 
                else
                {
                    descriptionBuilder.Append($"{groupName}.x");
                }
                descriptionBuilder.Append(")");
                return descriptionBuilder.ToString();
            }
        }

        /// <summary>
        /// Serialized with the action; it is stored in the base DeploymentGroup, which the Id reads,
        /// and selects the download folder and the text.
        /// </summary>
        [IncludeInSerialization]
        public string GroupName { get { return DeploymentGroup; } set { DeploymentGroup = value; } }

        public override List<DownloadInfo> GetDownloads()
        {
            var downloadInfos = base.GetDownloads();

            var productSlug = ReleaseChannel.Product.Name.GetSlug();
            
            // Example: slug S, GroupName "3" and channel Beta give the remote path S/3/beta/S.exe.
            // For the all group the group segment is omitted, giving S/beta/S.exe.
            var path = productSlug;
            var groupName = GroupName;
            if (!groupName.IsAllDeploymentGroup())
            {
                path = $"{path}/{groupName}";
            }

            downloadInfos.Add(new DownloadInfo()
            {
                Url = $"https://downloads.eltara.com/{path}/{ReleaseChannel.Channel.ToString().ToLower()}/{productSlug}.exe",
                RelativeFileName = GetRelativeFileName(InstallationType.Squirrel, GroupName, ReleaseChannel.Channel, "latest"),
                ForceDownload = true
            });

            return downloadInfos;
        }

        /// <summary>
        /// GroupName feeds Name and Description, and ReleaseChannel feeds Description. The base Id
        /// uses DeploymentGroup, so GroupName changes leave Id unchanged.
        /// </summary>
        protected override void OnPropertyChanged(AdvancedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.PropertyName.Equals(nameof(GroupName)))
            {
                RaisePropertyChanged(nameof(Name));
            }

            if (e.PropertyName.Equals(nameof(GroupName)))
            {
                RaisePropertyChanged(nameof(Description));
            }

            if (e.PropertyName.Equals(nameof(ReleaseChannel)))
            {
                RaisePropertyChanged(nameof(Description));
            }
        }
    }
}
