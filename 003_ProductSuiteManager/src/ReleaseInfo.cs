/*
 * Turns one deployment release into a displayable entry. It extracts a semantic version from the
 * release name and copies the timestamp and the full package's hash, relative file name and size.
 * Entries whose name does not parse keep a null Version and report IsValid as false.
 */
namespace ProductSuiteManager
{
    using System;
    using Catel;
    using Catel.Logging;
    using Brireren;
    using Brireren.Deployments;
    using DeploymentChannel = Brireren.DeploymentChannel;
    using SemVersion;

    public class ReleaseInfo
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof (ReleaseInfo));
        #endregion

        #region Constructors
        public ReleaseInfo()
        {

        }

        public ReleaseInfo(ReleaseGroup releaseGroup, DeploymentRelease release, DeploymentChannel channel) 
        {
            Argument.IsNotNull(() => releaseGroup);
            Argument.IsNotNull(() => release);

            ReleaseGroup = releaseGroup;
            Channel = channel;
            Timestamp = release.Timestamp;

            var versionAsString = release.Name;
            // A name that does not start with a digit loses everything up to and including its
            // first hyphen, so 'app-1.2.3-beta.5' becomes '1.2.3-beta.5'. With no hyphen, IndexOf
            // gives -1 and the whole name is kept.
            if (!char.IsDigit(versionAsString[0]))
            {
                var versionSplit = versionAsString.IndexOf("-");
                versionAsString = versionAsString.Substring(versionSplit + 1);
            }

            SemanticVersion versionAsSemVer;
            if (SemanticVersion.TryParse(versionAsString, out versionAsSemVer))
            {
                Version = versionAsSemVer;
            }
            else
            {
                // A name of 'unstable', in any letter case, is expected to fail parsing and is not
                // logged.
                if (!versionAsString.EqualsAnyIgnoreCase("unstable"))
                {
                  Log.Warning($"Failed to parse version '{release.Name}'");
                }
                
            }

            var full = release.Full;
            // Without a full package, Hash and RelativeFileName stay null and Size stays 0.
            if (full != null)
            {
                Hash = full.Hash;
                RelativeFileName = full.RelativeFileName;
                Size = full.Size;
            }
        }
        #endregion

        #region Properties
        public bool IsValid => Version is not null;

        public ReleaseGroup ReleaseGroup { get; private set; }

        public string Hash { get; set; }

        public DeploymentChannel Channel { get; set; }
        public SemanticVersion Version { get; set; }

        public DateTime? Timestamp { get; set; }

        public string RelativeFileName { get; set; }

        public ulong Size { get; set; }
        #endregion

        public override string ToString()
        {
            return Version?.ToString();
        }
    }
}
