/*
 * Page orientation; Portrait is 0, so it is the default value.
 */
namespace Brireren.Printing
{
    public enum Orientation
    {
        Portrait,
        Landscape
    }
}
