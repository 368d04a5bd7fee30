/*
 * Turns any value into a Color; the optional salt lets the same value map to different colours.
 */
namespace Brireren.Coloring;

using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;

[SuppressMessage("Design", "CA1000:Do not declare static members on generic types")]
public interface IColorGenerator
{
    Color Generate(object value, string salt = null);
}
