// Stand-in for Orc.SupportPackage, written for this project; holds only the members the project calls.
// Files written by the providers whose names match one of the patterns (wildcards * and ?).
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Orc.SupportPackage
{
    public class SupportPackageFileNamePattern : SupportPackageFileSystemArtifact
    {
        public SupportPackageFileNamePattern(string title, string[] fileNamePatterns, bool includeInSupportPackage)
            : base(title, includeInSupportPackage)
        {
            FileNamePatterns = fileNamePatterns ?? Array.Empty<string>();
        }

        public string[] FileNamePatterns { get; }

        public bool IsMatch(string fileName)
        {
            return FileNamePatterns.Any(pattern => Regex.IsMatch(fileName,
                "^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase));
        }
    }
}
