/*
 * Declares featureToggles.csv, written by FeatureTogglesSupportPackageProvider, as the support
 * package artifact titled Feature toggles.
 */
namespace Brireren.Services
{
    using System.Collections.Generic;
    using Orc.SupportPackage;

    public class FeatureTogglesSupportPackageContentProvider : ISupportPackageContentProvider
    {
        #region Methods
        public IEnumerable<SupportPackageFileSystemArtifact> GetSupportPackageFileSystemArtifacts()
        {
            yield return new SupportPackageFileNamePattern("Feature toggles", new[] { "featureToggles.csv" }, true);
        }
        #endregion
    }
}
