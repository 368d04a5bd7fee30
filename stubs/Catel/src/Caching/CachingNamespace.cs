// Stand-in for Catel's caching namespace (Catel.Caching), written for this project. The project imports
// the namespace but calls nothing from it; this type only makes the namespace exist.
namespace Catel.Caching
{
    internal static class CachingNamespace
    {
    }
}
