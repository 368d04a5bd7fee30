/*
 * Abstract marker base for configuration fixers; it adds nothing to FixerBase.
 */
namespace ProductSuiteManager.Fixers
{
    public abstract class ConfigurationFixerBase : FixerBase
    {
    }
}
