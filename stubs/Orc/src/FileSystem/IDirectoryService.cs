// Stand-in for Orc.FileSystem, written for this project; holds only the members the project calls.
using System.IO;

namespace Orc.FileSystem
{
    public interface IDirectoryService
    {
        bool Exists(string path);

        string Create(string path);

        void Delete(string path, bool recursive = true);

        string[] GetFiles(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly);

        string[] GetDirectories(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly);
    }
}
