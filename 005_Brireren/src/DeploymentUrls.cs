/*
 * Holds the download base address for each brand; each ends with a slash, and as constants they
 * are inlined into callers at build time.
 */
namespace Brireren
{
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("Design", "CA1034:Nested types should not be visible")]
    public static class DeploymentUrls
    {
        public const string EltaRa = "https://downloads.eltara.example/";
        public const string SolteZo = "https://downloads.soltezo.example/";
    }
}
