/*
 * Finds release-channel configuration files that point updates at the https download host and
 * rewrites that prefix to the http one. CanFix needs only one existing configuration file.
 * ValidateAsync adds one error for each channel whose file contains the https prefix. FixAsync
 * backs up each existing file, rewrites it when the prefix occurs, and asks for a restart if
 * anything changed.
 */
using System.Threading.Tasks;
using Catel.Data;
using Catel.Logging;
using System;
using System.IO;

namespace ProductSuiteManager.Fixers
{
    [Fixer("Automatic updates fail over https", Description = "Checks if the updates are coming in via https, which is currently not supported.")]
    public class HttpsUpdateFixer : ConfigurationFixerBase
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(HttpsUpdateFixer));

        /// <summary>
        /// Matching is a case-sensitive substring test, so only text spelled exactly like this
        /// prefix is found and replaced.
        /// </summary>
        private const string HttpsStart = "https://downloads.eltara.com";
        private const string HttpStart = "http://downloads.eltara.com";
        #endregion

        #region Methods
        public override bool CanFix(Product product)
        {
            foreach (var releaseChannel in product.Channels)
            {
                var configurationFile = releaseChannel.ConfigurationFileName;
                if (File.Exists(configurationFile))
                {
                    return true;
                }
            }

            return false;
        }

        public async override Task<IValidationContext> ValidateAsync(Product product)
        {
            var validationContext = new ValidationContext();

            foreach (var releaseChannel in product.Channels)
            {
                var configurationFile = releaseChannel.ConfigurationFileName;
                if (File.Exists(configurationFile))
                {
                    var contents = await File.ReadAllTextAsync(configurationFile);
                    if (contents.Contains(HttpsStart))
                    {
                        validationContext.Add(BusinessRuleValidationResult.CreateError($"Updates are configured to be received via https for '{releaseChannel.NameWithDeploymentChannel}', which is currently not supported"));
                    }
                }
            }
            return validationContext;
        }

        public async override Task<FixerResult> FixAsync(Product product)
        {
            var restartRequired = false;

            foreach (var releaseChannel in product.Channels)
            {
                var configurationFile = releaseChannel.ConfigurationFileName;
                if (File.Exists(configurationFile))
                {
                    Log.Debug($"Updating configuration '{configurationFile}' for '{releaseChannel.NameWithDeploymentChannel}' to receive updates over http instead of https");

                    // A backup is taken for every existing configuration file before its contents
                    // are checked, so files without the https prefix get one too.
                    CreateFileBackup(configurationFile);

                    var contents = await File.ReadAllTextAsync(configurationFile);
                    if (contents.Contains(HttpsStart))
                    {
                        contents = contents.Replace(HttpsStart, HttpStart);

                        await File.WriteAllTextAsync(configurationFile, contents);

                        // A single rewritten file is enough to make the whole result require a
                        // restart; if no channel matched, the result is false.
                        restartRequired = true;
                    }
                }
            }

            return new FixerResult(restartRequired);
        }
        #endregion
    }
}
