// Stand-in for Orc.Theming's accent colour service, written for this project; holds only the members the project calls.
using System.Windows.Media;

namespace Orc.Theming
{
    public interface IAccentColorService
    {
        Color GetAccentColor();

        bool SetAccentColor(Color color);
    }
}
