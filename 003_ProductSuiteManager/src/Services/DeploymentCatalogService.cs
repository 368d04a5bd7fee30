/*
 * Builds a product's deployment catalog, preferring a published catalog file and otherwise
 * assembling one from per-channel release lists. Both paths fetch files through the download
 * service, so a completed cached copy is used when one exists, and then read the text with the
 * file service. The fallback gives every target type a single group named all holding one entry
 * per channel, and copies each parsed release into every target. Failures in either path are
 * logged rather than thrown, so callers always receive a catalog, possibly one with no targets.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Catel;
using Catel.IO;
using Catel.Logging;
using Catel.MVVM;
using Brireren;
using Brireren.Deployments;
using MethodTimer;
using Orc.FileSystem;

namespace ProductSuiteManager.Services
{
    public class DeploymentCatalogService : IDeploymentCatalogService
    {
        private static readonly ILog Log = LogManager.GetCurrentClassLogger();

        private readonly IReleaseInfoParserService _releaseInfoParserService;
        private readonly IDownloadService _downloadService;
        private readonly Brireren.Deployments.IDeploymentCatalogService _deploymentCatalogService;
        private readonly IFileService _fileService;

        public DeploymentCatalogService(IReleaseInfoParserService releaseInfoParserService, IDownloadService downloadService, 
            Brireren.Deployments.IDeploymentCatalogService deploymentCatalogService, IFileService fileService)
        {
            Argument.IsNotNull(() => releaseInfoParserService);
            Argument.IsNotNull(() => downloadService);
            Argument.IsNotNull(() => deploymentCatalogService);
            Argument.IsNotNull(() => fileService);

            _releaseInfoParserService = releaseInfoParserService;
            _downloadService = downloadService;
            _deploymentCatalogService = deploymentCatalogService;
            _fileService = fileService;
        }

        /// <summary>
        /// Timed by MethodTimer. The fallback is awaited only when the first lookup yields null,
        /// and the returned catalog is never null.
        /// </summary>
        [Time]
        public virtual async Task<DeploymentCatalog> GetCatalogAsync(Product product)
        {
            Argument.IsNotNull(() => product);

            // Note: try to use the modern approach first, in case that fails, fallback to legacy approach

            var catalog = await GetModernCatalogAsync(product) ?? await GetSquirrelCatalogAsync(product);

            return catalog ?? new DeploymentCatalog();
        }

        /// <summary>
        /// Returns null when the product has no catalog URL, when the downloaded text is empty or
        /// whitespace, or when downloading, reading or parsing throws; any of these sends
        /// GetCatalogAsync to the fallback.
        /// </summary>
        protected async Task<DeploymentCatalog> GetModernCatalogAsync(Product product)
        {
            var catalogUri = product.DeploymentCatalogUrl;
            if (string.IsNullOrWhiteSpace(catalogUri))
            {
                Log.Info($"No deployment catalog uri available for '{product}'");
                return null;
            }
            
            try
            {
                var productSlug = product.Name.GetSlug();
                // The cached copy sits in a per-product folder keyed by the slug of the name and
                // is reused on later calls, since no forced download is requested.
                var releaseInfoFile = $"releaseinfo/{productSlug}/catalog.json";
                var localCatalogFile = await _downloadService.DownloadFileAsync(catalogUri, releaseInfoFile);

                var catalogContent = await _fileService.ReadAllTextAsync(localCatalogFile);
                if (string.IsNullOrWhiteSpace(catalogContent))
                {
                    return null;
                }

                return await _deploymentCatalogService.ParseCatalogAsync(catalogContent);
            }
            catch (Exception ex)
            {
                // The exception is swallowed and logged at debug level, and null is returned so
                // the caller tries the fallback.
                Log.Debug(ex, $"Failed to download catalog for product '{product}'");
            }

            return null;
        }

        /// <summary>
        /// Makes one download and parse per channel value, each in its own try block, so a failing
        /// channel is logged and skipped while the other channels still fill the catalog.
        /// </summary>
        protected async Task<DeploymentCatalog> GetSquirrelCatalogAsync(Product product)
        {
            Log.Info("No deployment catalog available, falling back to manual release parsing");

            var catalog = new DeploymentCatalog();

            var productSlug = product.Name.GetSlug();
            foreach (var channel in Catel.Enum<Brireren.DeploymentChannel>.GetValues())
            {
                try
                {
                    var uri = $"https://downloads.product-vendor.example/{productSlug}/{channel.ToString().ToLower()}/releases";
                    // For a channel named Beta, both the URL segment and the cached file name
                    // become beta, giving releaseinfo/{slug}/beta.txt.
                    var releaseInfoFile = $"releaseinfo/{productSlug}/{channel.ToString().ToLower()}.txt";
                    var localReleaseFile = await _downloadService.DownloadFileAsync(uri, releaseInfoFile);

                    var releasesInfo = await _fileService.ReadAllTextAsync(localReleaseFile);
                    var releases = await _releaseInfoParserService.ParseReleasesAsync(releasesInfo, channel);

                    // Targets, the all group and this channel's entry are ensured only after the
                    // list has been fetched and parsed, so a channel whose download or parse
                    // throws gets no entry.
                    AddDeploymentTarget(catalog, DeploymentTargetType.InnoSetup, channel);
                    AddDeploymentTarget(catalog, DeploymentTargetType.Squirrel, channel);

                    foreach (var release in releases)
                    {
                        // Each release is copied into every target, so two target types and three
                        // releases give the channel three entries in each target.
                        foreach (var target in catalog.Targets)
                        {
                            var group = target.Groups.First();
                            // First throws when no entry matches the channel, and the catch below
                            // then logs it as a failure for this channel.
                            var deploymentChannel = group.Channels.First(x => x.Channel == channel);

                            // Only the full package is recorded, named by the version string and
                            // carrying the parsed hash and relative file name.
                            deploymentChannel.Releases.Add(new DeploymentRelease
                            {
                                Name = release.Version.ToString(),
                                Full = new DeploymentReleasePart
                                {
                                    Hash = release.Hash,
                                    RelativeFileName = release.RelativeFileName
                                }
                            });
                        }
                    }

                    Log.Debug($"Found '{releases.Count}' releases for '{product}' on channel '{channel}'");
                }
                catch (Exception ex)
                {
                    var exceptionMessage = $"Failed to retrieve releases for '{product}' => '{channel}'";
                    Log.Error(ex, exceptionMessage);
                }
            }

            return catalog;
        }

        /// <summary>
        /// Find-or-create at each level: the target by the type's name, then the group all, then
        /// the channel entry. Repeated calls for the same target and channel therefore add nothing.
        /// </summary>
        private void AddDeploymentTarget(DeploymentCatalog catalog, DeploymentTargetType targetType, Brireren.DeploymentChannel channel)
        {
            var microsoftTarget = catalog.Targets.FirstOrDefault(x => x.Name == targetType.GetName());
            if (microsoftTarget is null)
            {
                microsoftTarget = new DeploymentTarget
                {
                    Name = targetType.GetName()
                };
                catalog.Targets.Add(microsoftTarget);
            }

            var microsoftDeploymentGroup = microsoftTarget.Groups.FirstOrDefault(x => x.Name == "all");
            if (microsoftDeploymentGroup is null)
            {
                microsoftDeploymentGroup = new DeploymentGroup
                {
                    Name = "all"
                };
                microsoftTarget.Groups.Add(microsoftDeploymentGroup);
            }

            var deploymentChannel = microsoftDeploymentGroup.Channels.FirstOrDefault(x => x.Channel == channel);
            if (deploymentChannel is null)
            {
                // New channel entries are given only a lower-cased name.
                deploymentChannel = new Brireren.Deployments.DeploymentChannel
                {
                    Name = channel.ToString().ToLower()
                };
                microsoftDeploymentGroup.Channels.Add(deploymentChannel);
            }
        }
    }
}
