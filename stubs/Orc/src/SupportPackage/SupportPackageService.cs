// Stand-in for Orc.SupportPackage, written for this project; holds only the members the project calls.
// Builds a support package: every ISupportPackageProvider class found in the loaded assemblies writes its
// files into a temporary folder, which is zipped with the application's roaming data folder (under "appdata/",
// where providers also export files, such as the workspaces) without the files and folders of the artifacts the user
// left out, together with the folders of the artifacts the user kept. The artifacts come from every
// ISupportPackageContentProvider registered in the service locator (under any tag).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Catel;
using Catel.IoC;
using Catel.Logging;
using Catel.Reflection;
using Catel.Services;
using ApplicationDataTarget = Catel.IO.ApplicationDataTarget;

namespace Orc.SupportPackage
{
    public class SupportPackageService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(SupportPackageService));

        private readonly ITypeFactory _typeFactory;
        private readonly IServiceLocator _serviceLocator;
        private readonly IAppDataService _appDataService;

        public SupportPackageService(ITypeFactory typeFactory, IServiceLocator serviceLocator, IAppDataService appDataService)
        {
            Argument.IsNotNull(nameof(typeFactory), typeFactory);
            Argument.IsNotNull(nameof(serviceLocator), serviceLocator);
            Argument.IsNotNull(nameof(appDataService), appDataService);

            _typeFactory = typeFactory;
            _serviceLocator = serviceLocator;
            _appDataService = appDataService;
        }

        public List<SupportPackageFileSystemArtifact> GetSupportPackageFileSystemArtifacts()
        {
            var artifacts = new List<SupportPackageFileSystemArtifact>();

            foreach (var contentProvider in _serviceLocator.ResolveTypes<ISupportPackageContentProvider>())
            {
                try
                {
                    artifacts.AddRange(contentProvider.GetSupportPackageFileSystemArtifacts().Where(x => x is not null));
                }
                catch (Exception ex)
                {
                    Log.Warning(ex, "Content provider '{0}' failed, its artifacts are left out", contentProvider.GetType().Name);
                }
            }

            return artifacts;
        }

        public async Task<bool> CreateSupportPackageAsync(string zipFileName, IEnumerable<SupportPackageFileSystemArtifact> artifacts)
        {
            Argument.IsNotNullOrWhitespace(nameof(zipFileName), zipFileName);

            var artifactList = (artifacts ?? Enumerable.Empty<SupportPackageFileSystemArtifact>()).ToList();
            var excludedPatterns = artifactList.OfType<SupportPackageFileNamePattern>().Where(x => !x.IncludeInSupportPackage).ToList();
            var excludedDirectories = artifactList.OfType<SupportPackageDirectory>().Where(x => !x.IncludeInSupportPackage && !string.IsNullOrWhiteSpace(x.DirectoryName))
                .Select(x => Path.TrimEndingDirectorySeparator(Path.GetFullPath(x.DirectoryName)) + Path.DirectorySeparatorChar).ToList();

            Log.Info("Creating support package '{0}'", zipFileName);

            using (var context = new SupportPackageContext())
            {
                foreach (var provider in CreateInstances<ISupportPackageProvider>())
                {
                    try
                    {
                        await provider.ProvideAsync(context);
                    }
                    catch (Exception ex)
                    {
                        Log.Warning(ex, "Support package provider '{0}' failed", provider.GetType().Name);
                    }
                }

                var directory = Path.GetDirectoryName(Path.GetFullPath(zipFileName));
                Directory.CreateDirectory(directory);
                if (File.Exists(zipFileName))
                {
                    File.Delete(zipFileName);
                }

                var appDataDirectory = _appDataService.GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming);
                using (var archive = ZipFile.Open(zipFileName, ZipArchiveMode.Create))
                {
                    foreach (var (root, entryRoot) in new[] { (context.RootDirectory, string.Empty), (appDataDirectory, "appdata/") })
                    {
                        var fileNames = Directory.Exists(root) ? Directory.GetFiles(root, "*", SearchOption.AllDirectories) : Array.Empty<string>();
                        foreach (var fileName in fileNames)
                        {
                            // The package itself may be written into the roaming folder, and so may a folder the user left out.
                            if (excludedPatterns.Any(x => x.IsMatch(Path.GetFileName(fileName))) || Path.GetFullPath(fileName) == Path.GetFullPath(zipFileName)
                                || excludedDirectories.Any(x => Path.GetFullPath(fileName).StartsWith(x, StringComparison.OrdinalIgnoreCase)))
                            {
                                continue;
                            }

                            AddFile(archive, fileName, entryRoot + Path.GetRelativePath(root, fileName));
                        }
                    }

                    foreach (var supportPackageDirectory in artifactList.OfType<SupportPackageDirectory>().Where(x => x.IncludeInSupportPackage))
                    {
                        var directoryName = supportPackageDirectory.DirectoryName;
                        if (string.IsNullOrWhiteSpace(directoryName) || !Directory.Exists(directoryName))
                        {
                            continue;
                        }

                        var entryRoot = "directories/" + new DirectoryInfo(directoryName).Name;
                        foreach (var fileName in Directory.GetFiles(directoryName, "*", SearchOption.AllDirectories))
                        {
                            AddFile(archive, fileName, entryRoot + "/" + Path.GetRelativePath(directoryName, fileName));
                        }
                    }
                }
            }

            return true;
        }

        private static void AddFile(ZipArchive archive, string fileName, string entryName)
        {
            try
            {
                using (var source = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (var target = archive.CreateEntry(entryName.Replace('\\', '/')).Open())
                {
                    source.CopyTo(target);
                }
            }
            catch (IOException ex)
            {
                Log.Warning(ex, "File '{0}' could not be added to the support package", fileName);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Warning(ex, "File '{0}' could not be added to the support package", fileName);
            }
        }

        private IEnumerable<T> CreateInstances<T>()
        {
            var types = TypeCache.GetTypesImplementingInterface(typeof(T))
                .Where(x => x.IsClass && !x.IsAbstract && !x.ContainsGenericParameters)
                .Distinct()
                .OrderBy(x => x.FullName, StringComparer.Ordinal);

            foreach (var type in types)
            {
                T instance;
                try
                {
                    instance = (T)_typeFactory.CreateInstance(type);
                }
                catch (Exception ex)
                {
                    Log.Warning(ex, "Cannot create '{0}'", type.FullName);
                    continue;
                }

                yield return instance;
            }
        }
    }
}
