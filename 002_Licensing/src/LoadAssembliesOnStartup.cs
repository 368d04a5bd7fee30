using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Module to load all required types during application startups
/// </summary>
[SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
public static class LoadAssembliesOnStartup
{
    internal static void LoadTypesOnStartup()
    {
    }
}
