/*
 * Finds a product of the suite on this machine from its names. Each deployment channel is installed
 * in a folder named after the product's directory followed by the channel's suffix (FlexGrid,
 * FlexGrid_beta, FlexGrid_alpha), either under the user's local application data folder (a
 * Squirrel install, beside its update.exe) or under the company's folder in Program Files (an
 * installer install, beside its unins*.exe). A channel is installed when the product's executable
 * is in that folder; only installed channels are listed.
 */
namespace Brireren
{
    using System;
    using System.IO;

    public abstract class AppDetectorBase : IAppDetector
    {
        public abstract string Name { get; }

        public abstract string Description { get; }

        public abstract string Company { get; }

        public abstract string ExecutableName { get; }

        public abstract string DirectoryName { get; }

        public abstract string Abbreviation { get; }

        public abstract string Website { get; }

        public abstract string CopyrightUrl { get; set; }

        public abstract string Documentation { get; set; }

        public Application FindApplication()
        {
            var application = new Application
            {
                Name = Name,
                Abbreviation = Abbreviation,
                Description = Description,
                Website = Website
            };

            var squirrelRoot = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            var programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            // Where a system has no Program Files folder, only the Squirrel installs are looked for.
            var installerRoot = string.IsNullOrEmpty(programFiles) ? null : Path.Combine(programFiles, Company);

            foreach (var deploymentChannel in Enum.GetValues<DeploymentChannel>())
            {
                var folderName = DirectoryName + deploymentChannel.ToDescription("_", "");

                foreach (var root in new[] { squirrelRoot, installerRoot })
                {
                    if (string.IsNullOrEmpty(root))
                    {
                        continue;
                    }

                    var directory = Path.Combine(root, folderName);
                    var path = Path.Combine(directory, ExecutableName);
                    if (File.Exists(path))
                    {
                        application.Channels.Add(new ApplicationChannel
                        {
                            DeploymentChannel = deploymentChannel,
                            IsInstalled = true,
                            Directory = directory,
                            Path = path
                        });
                        break;
                    }
                }
            }

            return application;
        }
    }
}
