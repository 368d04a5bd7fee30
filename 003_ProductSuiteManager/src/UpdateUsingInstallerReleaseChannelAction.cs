/*
 * Queues an update of a product to one version through the plain installer, which needs elevated
 * permissions. GetDownloads adds the same versioned installer file as the plain install action, so
 * both resolve to one local path for a given version.
 */
namespace ProductSuiteManager
{
    using System.Collections.Generic;
    using Catel;
    using Catel.Data;

    public class UpdateUsingInstallerReleaseChannelAction : ReleaseChannelActionBase
    {
        public UpdateUsingInstallerReleaseChannelAction()
        {
        }

        public override bool RequiresElevatedPermissions => true;

        public override string Name
        {
            // Falls back to an empty string when the humanized version is null, so Name is never
            // null.
            get { return Version.ToHumanizedSemanticVersion() ?? ""; }
        }

        public override string Description
        {
            get { return "Update " + ReleaseChannel.Product.Name +  " to " + Version.ToHumanizedSemanticVersion() + " using Installer"; }
        }

        public override List<DownloadInfo> GetDownloads()
        {
            var downloadInfos = base.GetDownloads();

            // The slug tolerates a missing channel or product, but the relative name below reads
            // ReleaseChannel.Channel directly, so ReleaseChannel must still be set.
            var productSlug = ReleaseChannel?.Product?.Name.GetSlug();

            downloadInfos.Add(new DownloadInfo(){
                Url = $"https://downloads.eltara.com/{productSlug}/installer/{productSlug}_{Version.ToHumanizedSemanticVersion()}.exe",
                RelativeFileName = GetRelativeFileName(InstallationType.Installer, string.Empty, ReleaseChannel.Channel, Version.ToHumanizedSemanticVersion())
            });

            return downloadInfos;
        }

        /// <summary>
        /// Name follows Version, and Description follows both Version and ReleaseChannel.
        /// </summary>
        protected override void OnPropertyChanged(AdvancedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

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
