/*
 * Parses a release listing with one entry per line into ReleaseInfo objects for one deployment
 * channel. Each line is split on spaces into a hash and a package file name. Delta packages are
 * skipped, and the version is cut out of the full-package name. A line that fails to parse is
 * logged and skipped, and the rest of the list is still read.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Brireren;
using MethodTimer;

namespace ProductSuiteManager.Services
{
    public class ReleaseInfoParserService : IReleaseInfoParserService
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(ReleaseInfoParserService));

        private static readonly string[] NewlineSplitters = new[] { "\r\n", "\n" };
        #endregion

        #region Methods
        [Time]
        public async Task<List<ReleaseInfo>> ParseReleasesAsync(string contents, DeploymentChannel channel)
        {
            Argument.IsNotNullOrWhitespace(() => contents);

            var releases = new List<ReleaseInfo>();
            var lines = contents.Split(NewlineSplitters, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lines)
            {
                try
                {
                    // Skip deltas completely
                    if (line.Contains("-delta.nupkg"))
                    {
                        continue;
                    }

                    var releaseInfoValues = line.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    // A line with fewer than two space-separated fields throws here and lands in
                    // the catch.
                    var filename = releaseInfoValues[1];

                    filename = filename.Replace("-full.nupkg", string.Empty);

                    // For example, 'App-1.2.0-full.nupkg' loses its '-full.nupkg' suffix and
                    // everything up to the first dash, leaving '1.2.0'. With no dash, IndexOf
                    // gives -1 and the whole name is kept.
                    var indexOf = filename.IndexOf("-");

                    // Add 1 to indexOf so *.feature.1.0.0.nupkg will become 1.0.0.nupkg. Without it, it'll end back at feature* which is not what we wan
                    filename = filename.Substring(indexOf + 1);

                    var release = new ReleaseInfo
                    {
                        Hash = releaseInfoValues[0],
                        Channel = channel,
                        Version = filename,
                        RelativeFileName = $"{channel.ToString().ToLower()}/{releaseInfoValues[1]}"
                    };

                    releases.Add(release);
                }
                catch (Exception ex)
                {
                    Log.Warning(ex, $"Failed to parse release info '{line}'");
                }
            }

            return releases;
        }
        #endregion
    }
}
