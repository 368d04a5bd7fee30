// Stand-in for Orc.SupportPackage, written for this project; holds only the members the project calls.
// A temporary folder that the providers fill; deleted when disposed.
using System;
using System.IO;

namespace Orc.SupportPackage
{
    public class SupportPackageContext : ISupportPackageContext, IDisposable
    {
        public SupportPackageContext()
        {
            RootDirectory = Path.Combine(Path.GetTempPath(), "SupportPackage_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(RootDirectory);
        }

        public string RootDirectory { get; }

        public string GetFile(string relativeFilePath)
        {
            var fileName = Path.GetFullPath(Path.Combine(RootDirectory, relativeFilePath));
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            return fileName;
        }

        public void Dispose()
        {
            if (Directory.Exists(RootDirectory))
            {
                Directory.Delete(RootDirectory, true);
            }
        }
    }
}
