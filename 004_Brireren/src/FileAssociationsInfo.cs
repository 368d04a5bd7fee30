/*
 * Keeps a list of file extensions that starts empty and is never replaced, so callers add to it.
 */
namespace Brireren
{
    using System.Collections.Generic;

    public class FileAssociationsInfo
    {
        public FileAssociationsInfo()
        {
            FileExtensions = new List<string>();
        }

        public List<string> FileExtensions { get; private set; }
    }
}
