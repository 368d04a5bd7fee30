namespace Brireren
{
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("Design", "CA1034:Nested types should not be visible")]
    public static class CopyrightUrls
    {
        public const string EltaRa = "https://www.eltara.example/";
        public const string SolteZo = "https://www.soltezo.example/";
    }
}
