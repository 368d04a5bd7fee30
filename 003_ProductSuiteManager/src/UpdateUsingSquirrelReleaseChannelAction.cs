/*
 * Queues an update through the self-updating installer. When IsDifferentGroup is set, CanAddAsync
 * asks the user through the message service to confirm a major update. GetDownloads builds the
 * same setup file as the self-updating install action from GroupName and the channel, always
 * forcing the download. The message service is resolved from the default service locator when the
 * action is constructed.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Catel.Data;
using Catel.IoC;
using Catel.Services;
using Brireren;

namespace ProductSuiteManager
{
    using Catel;

    public class UpdateUsingSquirrelReleaseChannelAction : ReleaseChannelActionBase
    {
        private readonly IMessageService _messageService;

        public UpdateUsingSquirrelReleaseChannelAction()
        {
            var serviceLocator = ServiceLocator.Default;
            // Resolved at construction, so IMessageService must be registered with the default
            // locator before any instance is created.
            _messageService = serviceLocator.ResolveType<IMessageService>();
        }

        /// <summary>
        /// Serialized flag marking the update as crossing into another group. It alone decides
        /// whether confirmation is asked.
        /// </summary>
        [IncludeInSerialization]
        public bool IsDifferentGroup { get; set; }

        [IncludeInSerialization]
        public string GroupName { get { return DeploymentGroup; } set { DeploymentGroup = value; } }

        public override string Name
        {
            get { return $"{Version.ToHumanizedSemanticVersion()} ({ReleaseChannel.Channel} channel)"; }
        }

        public override string Description
        {
            get { return $"Update {ReleaseChannel.Product.Name} to {Version.ToHumanizedSemanticVersion()} using Squirrel ({ReleaseChannel.Channel} channel)"; }
        }

        public override async Task<bool> CanAddAsync()
        {
            if (IsDifferentGroup)
            {
                // Yes returns true, and No or any other result returns false.
                var result = await _messageService.ShowAsync("This is a *major* update, are you sure you want to update to a new major version?", "Update major version?", MessageButton.YesNo, MessageImage.Warning);
                if(result == MessageResult.Yes)
                {
                    return true;
                }
                return false;
            }
            
            return true;
        }

        public override List<DownloadInfo> GetDownloads()
        {
            var downloadInfos = base.GetDownloads();

            var productSlug = ReleaseChannel.Product.Name.GetSlug();

            // Example: slug S, GroupName "4" and channel Release give S/4/release/S.exe. The all
            // group drops the group segment.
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
        /// Name and Description both read ReleaseChannel and Version. GroupName and
        /// IsDifferentGroup appear in neither text, so their changes notify nothing.
        /// </summary>
        protected override void OnPropertyChanged(AdvancedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

           if (e.PropertyName.Equals(nameof(ReleaseChannel)))
            {
                RaisePropertyChanged(nameof(Name));
            }

            if (e.PropertyName.Equals(nameof(ReleaseChannel)))
            {
                RaisePropertyChanged(nameof(Description));
            }

            if (e.PropertyName.Equals(nameof(Version)))
            {
                RaisePropertyChanged(nameof(Name));
            }

            if (e.PropertyName.Equals(nameof(Version)))
            {
                RaisePropertyChanged(nameof(Description));
            }
        }
    }
}
