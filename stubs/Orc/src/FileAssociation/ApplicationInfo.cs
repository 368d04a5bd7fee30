// Stand-in for Orc.FileAssociation's application info, written for this project; holds only the members the project calls.
using System.Collections.Generic;
using System.Reflection;

namespace Orc.FileAssociation
{
    public class ApplicationInfo
    {
        public ApplicationInfo(Assembly assembly)
        {
            Name = assembly.GetName().Name;
            Company = assembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company ?? string.Empty;
            Title = assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title ?? Name;
            Location = assembly.Location;
        }

        public string Name { get; }

        public string Company { get; }

        public string Title { get; }

        public string Location { get; }

        public List<string> SupportedExtensions { get; } = new List<string>();
    }
}
