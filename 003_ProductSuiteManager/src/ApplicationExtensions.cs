/*
 * Turns an installed-application record into a Product and fills in install details for each
 * matching channel. For each installed application channel that has a release channel of the same
 * deployment channel, it copies the directory, path and icon. It picks Installer or Squirrel by
 * looking for uninstaller files, and reads the installed version from the executable. A failure on
 * one channel is logged and does not stop the others.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SemVersion;
using Catel;
using Catel.Logging;
using Brireren;

namespace ProductSuiteManager
{
    public static class ApplicationExtensions
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(ApplicationExtensions));
        #endregion

        #region Methods
        public static Product ToProduct(this Application application)
        {
            Argument.IsNotNull(() => application);

            var product = new Product(application.Name)
            {
                Icon = application.Icon,
                Abbreviation = application.Abbreviation,
                Description = application.Description,
                Website = application.Website,
                DeploymentCatalogUrl = application.DeploymentCatalogUrl
            };
            
            // Products whose abbreviation matches one of these four values, ignoring case, are
            // flagged as free. All other products are left untouched.
            if (product.Abbreviation.EqualsAnyIgnoreCase("CTE", "LV", "EI", "ES"))
            {
                product.IsFree = true;
            }

            foreach (var applicationChannel in application.Channels)
            {
                var releaseChannel = product.Channels.FirstOrDefault(x => x.Channel == applicationChannel.DeploymentChannel);
                if (releaseChannel is not null && applicationChannel.IsInstalled)
                {
                    try
                    {
                        // These fields are assigned before any step that can throw. A later
                        // failure therefore still leaves the channel marked installed, with its
                        // directory and path set.
                        releaseChannel.IsInstalled = true;
                        releaseChannel.InstallationType = InstallationType.Installer;
                        releaseChannel.Directory = applicationChannel.Directory;
                        releaseChannel.Path = applicationChannel.Path;
                        releaseChannel.Icon = applicationChannel.Icon;

                        if (!releaseChannel.IsInstalledUsingInstaller())
                        {
                            releaseChannel.InstallationType = InstallationType.Squirrel;
                        }

                        // Reading the file version throws when the path does not exist. That
                        // error, like any failure while parsing the version, lands in the catch
                        // below, and InstalledVersion is then not assigned.
                        var versionInfo = FileVersionInfo.GetVersionInfo(applicationChannel.Path);
                        var productVersion = SemanticVersion.Parse(versionInfo.ProductVersion);

                        releaseChannel.InstalledVersion = SemanticVersion.Parse(productVersion.ToComparableSemanticVersion());
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, $"Failed to determine installation type for '{releaseChannel.NameWithDeploymentChannel}'");
                    }
                }
            }

            return product;
        }

        private static bool IsInstalledUsingInstaller(this ReleaseChannel releaseChannel)
        {
            Argument.IsNotNull(() => releaseChannel);

            if (!releaseChannel.IsInstalled)
            {
                return false;
            }

            // Only the top level of the install directory is searched for unins*.exe files, so one
            // in a subfolder is not found. A channel that is not marked installed returns false
            // before the file system is touched.
            var possibleUninstallLocations = Directory.GetFiles(releaseChannel.Directory, "unins*.exe", SearchOption.TopDirectoryOnly);
            if (possibleUninstallLocations.Length == 0)
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
