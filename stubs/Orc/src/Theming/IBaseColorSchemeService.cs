// Stand-in for Orc.Theming's base colour scheme service, written for this project; holds only the members the project calls.
using System;

namespace Orc.Theming
{
    public interface IBaseColorSchemeService
    {
        event EventHandler<EventArgs> BaseColorSchemeChanged;

        string GetBaseColorScheme();

        bool SetBaseColorScheme(string scheme);
    }
}
