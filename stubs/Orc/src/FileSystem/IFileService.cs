// Stand-in for Orc.FileSystem, written for this project; holds only the members the project calls.
using System.IO;
using System.Threading.Tasks;

namespace Orc.FileSystem
{
    public interface IFileService
    {
        bool Exists(string fileName);

        FileStream Create(string fileName);

        FileStream OpenRead(string fileName);

        void Copy(string sourceFileName, string destinationFileName, bool overwrite = false);

        void Delete(string fileName);

        string ReadAllText(string fileName);

        Task<string> ReadAllTextAsync(string fileName);

        void WriteAllText(string fileName, string contents);

        Task WriteAllTextAsync(string fileName, string contents);
    }
}
