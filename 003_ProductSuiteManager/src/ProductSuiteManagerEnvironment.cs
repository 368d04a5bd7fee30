/*
 * Base addresses for installer and Squirrel downloads. Both constants hold the same value.
 */
namespace ProductSuiteManager
{
    public static class ProductSuiteManagerEnvironment
    {
        public const string InstallerBaseUrl = "https://downloads.eltara.com";
        public const string SquirrelBaseUrl = "https://downloads.eltara.com";
    }
}
