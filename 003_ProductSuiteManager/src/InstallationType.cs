/*
 * Records how a product was installed. Unknown is the zero default value.
 */
namespace ProductSuiteManager
{
    public enum InstallationType
    {
        Unknown,
        Squirrel,
        Installer
    }
}
