// Stand-in for Catel's LINQ namespace (Catel.Linq), written for this project. The project imports the
// namespace but calls nothing from it; this type only makes the namespace exist.
namespace Catel.Linq
{
    internal static class LinqNamespace
    {
    }
}
