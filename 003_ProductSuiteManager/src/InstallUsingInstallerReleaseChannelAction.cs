/*
 * Queues installation of one specific version with the plain installer, which needs elevated
 * permissions and gives no automatic updates. Name is the humanized version, and GetDownloads adds
 * the single versioned installer file.
 */
namespace ProductSuiteManager
{
    using System.Collections.Generic;
    using Catel;
    using Catel.Data;
    using Brireren;

    public class InstallUsingInstallerReleaseChannelAction : ReleaseChannelActionBase
    {
        public InstallUsingInstallerReleaseChannelAction()
        {
        }

        public override bool RequiresElevatedPermissions => true;

        public override string Description
        {
            get { return "Install " + ReleaseChannel.Product.Name + " " + Version.ToHumanizedSemanticVersion() + " using installer (no auto updates)"; }
        }

        public override string Name
        {
            get { return Version.ToHumanizedSemanticVersion(); }
        }

        /// <summary>
        /// Example: slug S, humanized version V and channel Beta give a remote file S_V.exe in the
        /// product's installer folder and the local name S/installer/beta/V.exe. The deployment
        /// group is passed as empty, so it never enters the local path. ReleaseChannel, Product and
        /// Version must be set.
        /// </summary>
        public override List<DownloadInfo> GetDownloads()
        {
            var downloadInfos = base.GetDownloads();

            var productSlug = ReleaseChannel.Product.Name.GetSlug();

            downloadInfos.Add(new DownloadInfo()
            {
                Url = $"https://downloads.eltara.com/{productSlug}/installer/{productSlug}_{Version.ToHumanizedSemanticVersion()}.exe",
                RelativeFileName = GetRelativeFileName(InstallationType.Installer, string.Empty, ReleaseChannel.Channel, Version.ToHumanizedSemanticVersion())
            });

            return downloadInfos;
        }

        /// <summary>
        /// Description reads ReleaseChannel and Version, and Name reads Version, so each change
        /// notifies the texts that depend on it.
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
                RaisePropertyChanged(nameof(Description));
            }

            if (e.PropertyName.Equals(nameof(Version)))
            {
                RaisePropertyChanged(nameof(Name));
            }
        }
    }
}
