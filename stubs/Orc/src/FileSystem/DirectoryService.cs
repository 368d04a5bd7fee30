// Stand-in for Orc.FileSystem, written for this project; holds only the members the project calls.
using System;
using System.IO;
using Catel;

namespace Orc.FileSystem
{
    public class DirectoryService : IDirectoryService
    {
        public bool Exists(string path) => !string.IsNullOrWhiteSpace(path) && Directory.Exists(path);

        public string Create(string path)
        {
            Argument.IsNotNullOrWhitespace(nameof(path), path);
            return Directory.CreateDirectory(path).FullName;
        }

        public void Delete(string path, bool recursive = true)
        {
            if (Exists(path))
            {
                Directory.Delete(path, recursive);
            }
        }

        public string[] GetFiles(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
            => Exists(path) ? Directory.GetFiles(path, searchPattern, searchOption) : Array.Empty<string>();

        public string[] GetDirectories(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
            => Exists(path) ? Directory.GetDirectories(path, searchPattern, searchOption) : Array.Empty<string>();
    }
}
