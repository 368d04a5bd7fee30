/*
 * Plain tab group; TabService keeps a default one with a null name for ungrouped tabs.
 */
namespace Brireren
{
    using System.Windows.Media;

    public class TabGroup : ITabGroup
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public int Order { get; set; }
        public object Tag { get; set; }
        public Color Color { get; set; }

        public override string ToString()
        {
            return Name ?? string.Empty;
        }
    }
}
