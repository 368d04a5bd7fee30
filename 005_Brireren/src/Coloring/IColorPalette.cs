/*
 * A named palette that lists its colours.
 */
namespace Brireren.Coloring;

using System.Collections.Generic;
using System.Windows.Media;

public interface IColorPalette
{
    string Name { get; }
    IEnumerable<Color> GetColors();
}
