/*
 * Returns the palette colour that belongs to a string value.
 */
namespace Brireren.Coloring;

using System.Windows.Media;

public interface IColorPaletteProvider
{
    Color GetColor(string value);
}
