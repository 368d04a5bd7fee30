// Stand-in for Catel's reflection helpers (Catel.Reflection), written for this project; holds only
// the members the project calls.
using System;
using System.Reflection;

namespace Catel.Reflection
{
    public static class AssemblyHelper
    {
        public static Assembly GetEntryAssembly() => Assembly.GetEntryAssembly() ?? typeof(AssemblyHelper).Assembly;
    }

    public static class AssemblyExtensions
    {
        public static string Company(this Assembly assembly) => assembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company ?? string.Empty;

        public static string Title(this Assembly assembly) => assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title ?? assembly.GetName().Name;

        public static string Version(this Assembly assembly) => assembly.GetName().Version?.ToString();

        public static string InformationalVersion(this Assembly assembly)
            => assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;

        public static string Product(this Assembly assembly) => assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? string.Empty;

        public static string Copyright(this Assembly assembly) => assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright ?? string.Empty;

        public static string Description(this Assembly assembly) => assembly.GetCustomAttribute<AssemblyDescriptionAttribute>()?.Description ?? string.Empty;
    }
}
