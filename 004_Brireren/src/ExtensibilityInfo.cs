/*
 * Holds the selected extensibility mode in a single settable property.
 */
namespace Brireren
{
    public class ExtensibilityInfo
    {
        public ExtensibilityMode Mode { get; set; }

        public ExtensibilityInfo()
        {
        }
    }
}
