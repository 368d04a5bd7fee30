/*
 * Reads and assigns the colour stored for a string key.
 */
namespace Brireren.Coloring
{
    using System.Windows.Media;

    public interface IColoringService
    {
        Color GetColor(string value);
        void SetColor(string value, Color color);
    }
}
