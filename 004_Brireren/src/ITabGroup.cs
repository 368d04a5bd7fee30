/*
 * A named group of tabs with a display order and a colour; tabs join a group by its name.
 */
namespace Brireren
{
    using System.Windows.Media;

    public interface ITabGroup
    {
        string Name { get; }
        string Title { get; }
        int Order { get; }
        object Tag { get; }
        Color Color { get; }
    }
}
