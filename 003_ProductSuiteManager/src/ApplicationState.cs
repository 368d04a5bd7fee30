/*
 * Names the application's phases. CheckForUpdates is the zero default.
 */
namespace ProductSuiteManager
{
    public enum ApplicationState
    {
        CheckForUpdates,
        Select,
        Apply
    }
}
