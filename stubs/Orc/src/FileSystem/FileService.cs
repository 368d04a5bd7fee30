// Stand-in for Orc.FileSystem, written for this project; holds only the members the project calls.
using System.IO;
using System.Threading.Tasks;
using Catel;

namespace Orc.FileSystem
{
    public class FileService : IFileService
    {
        public bool Exists(string fileName) => !string.IsNullOrWhiteSpace(fileName) && File.Exists(fileName);

        public FileStream Create(string fileName)
        {
            Argument.IsNotNullOrWhitespace(nameof(fileName), fileName);
            EnsureDirectory(fileName);
            return File.Create(fileName);
        }

        public FileStream OpenRead(string fileName)
        {
            Argument.IsNotNullOrWhitespace(nameof(fileName), fileName);
            return File.OpenRead(fileName);
        }

        public void Copy(string sourceFileName, string destinationFileName, bool overwrite = false)
        {
            Argument.IsNotNullOrWhitespace(nameof(sourceFileName), sourceFileName);
            Argument.IsNotNullOrWhitespace(nameof(destinationFileName), destinationFileName);
            EnsureDirectory(destinationFileName);
            File.Copy(sourceFileName, destinationFileName, overwrite);
        }

        public void Delete(string fileName)
        {
            if (Exists(fileName))
            {
                File.Delete(fileName);
            }
        }

        public string ReadAllText(string fileName) => File.ReadAllText(fileName);

        public Task<string> ReadAllTextAsync(string fileName) => File.ReadAllTextAsync(fileName);

        public void WriteAllText(string fileName, string contents)
        {
            EnsureDirectory(fileName);
            File.WriteAllText(fileName, contents);
        }

        public Task WriteAllTextAsync(string fileName, string contents)
        {
            EnsureDirectory(fileName);
            return File.WriteAllTextAsync(fileName, contents);
        }

        private static void EnsureDirectory(string fileName)
        {
            var directory = Path.GetDirectoryName(Path.GetFullPath(fileName));
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }
    }
}
