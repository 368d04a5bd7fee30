/*
 * Extensibility level: none, single or multiple.
 */
namespace Brireren
{
    public enum ExtensibilityMode
    {
        None,
        Single,
        Multiple
    }
}
