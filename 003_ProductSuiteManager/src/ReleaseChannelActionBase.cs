/*
 * Base model for every queueable release-channel action. Assigning ReleaseChannel copies the
 * product abbreviation and channel into plain properties. DeploymentChannel and Version are marked
 * for serialization, which goes through a custom modifier. Id is computed on each read, so a
 * change to ReleaseChannel or DeploymentGroup re-raises Id for bound views. Subclasses supply Name
 * and Description and may override elevation, CanAddAsync and GetDownloads, using
 * GetRelativeFileName to place downloaded files.
 */
namespace ProductSuiteManager
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Data;
    using Catel.Logging;
    using Catel.Runtime.Serialization;
    using Brireren;
    using SemVersion;

    [SerializerModifier(typeof(Serialization.ReleaseChannelActionBaseModifier))]
    public abstract class ReleaseChannelActionBase : ModelBase, IReleaseChannelAction
    {
        private ReleaseChannel _releaseChannel;

        public abstract string Name { get; }

        public abstract string Description { get; }

        protected ReleaseChannelActionBase()
        {
        }

        public virtual string Id
        {
            get
            {
                // Example: product "Foo", channel Beta and group "2" on an
                // InstallUsingSquirrelReleaseChannelAction give
                // "Foo_Beta_2_InstallUsingSquirrelReleaseChannelAction". An empty or whitespace
                // group is left out. ReleaseChannel and its Product must be set.
                var idBuilder = new StringBuilder(string.Format("{0}_{1}", ReleaseChannel.Product.Name, ReleaseChannel.Channel));
                if (!string.IsNullOrWhiteSpace(DeploymentGroup))
                {
                    idBuilder.Append("_" + DeploymentGroup);
                }
                idBuilder.Append("_" + GetType().Name);

                return idBuilder.ToString();
            }
        }

        public ReleaseChannel ReleaseChannel
        {
            get { return _releaseChannel; }
            set
            {
                // A null channel clears the abbreviation and resets DeploymentChannel to Release.
                _releaseChannel = value;
                ProductAbbreviation = value?.Product?.Abbreviation;
                DeploymentChannel = value?.Channel ?? DeploymentChannel.Stable;
            }
        }

        /// <summary>
        /// Gets or sets the deployment channel in which the action must be applied.
        /// </summary>
        /// <value>
        /// The deployment channel.
        /// </value>
        [IncludeInSerialization]
        public DeploymentChannel DeploymentChannel { get; set; }

        [IncludeInSerialization]
        public SemanticVersion Version { get; set { field = value; RaisePropertyChanged(nameof(Version)); } }

        /// <summary>
        /// Gets or sets the name of the deployment group.
        /// </summary>
        /// <value>
        /// The name of the deployment group.
        /// </value>
        public string DeploymentGroup { get; set { field = value; RaisePropertyChanged(nameof(DeploymentGroup)); } }

        /// <summary>
        /// Gets or sets the abbreviation of the product.
        /// </summary>
        /// <value>
        /// The abbreviation of the product.
        /// </value>
        [IncludeInSerialization]
        public string ProductAbbreviation { get; set; }

        public virtual bool RequiresElevatedPermissions => false;

        /// <summary>
        /// Accepts every action by default. The body has no await, so it completes synchronously.
        /// </summary>
        public virtual async Task<bool> CanAddAsync()
        {
            return true;
        }

        /// <summary>
        /// Returns a new empty list on each call, which overrides extend with their own entries.
        /// </summary>
        public virtual List<DownloadInfo> GetDownloads()
        {
            return new List<DownloadInfo>();
        }

        protected string GetRelativeFileName(InstallationType installationType, string deploymentGroup, DeploymentChannel channel, string version)
        {
            // Example: product slug S, Installer, no group, channel Beta and version "1.0" give
            // S/installer/beta/1.0.exe with the platform separator. A group G is inserted as
            // S/installer/G/beta/1.0.exe.
            var productPath = Path.Combine(ReleaseChannel?.Product?.Name.GetSlug(), installationType.ToString().ToLower());
            if (!string.IsNullOrWhiteSpace(deploymentGroup))
            {
                productPath = Path.Combine(productPath, deploymentGroup);
            }

            return Path.Combine(productPath, channel.ToString().ToLower(), version + ".exe");
        }

        public override string ToString()
        {
            return Description;
        }

        protected override void OnPropertyChanged(AdvancedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Id is rebuilt from ReleaseChannel and DeploymentGroup, so a change to either must
            // also notify Id.
            if(e.PropertyName.Equals(nameof(ReleaseChannel)))
            {
                RaisePropertyChanged(nameof(Id));
            }

            if (e.PropertyName.Equals(nameof(DeploymentGroup)))
            {
                RaisePropertyChanged(nameof(Id));
            }
        }
    }
}
