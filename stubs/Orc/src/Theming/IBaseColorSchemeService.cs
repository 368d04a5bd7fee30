// Stand-in for Orc.Theming's base colour scheme service, written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;

namespace Orc.Theming
{
    public interface IBaseColorSchemeService
    {
        event EventHandler<EventArgs> BaseColorSchemeChanged;

        IReadOnlyList<string> GetAvailableBaseColorSchemes();

        string GetBaseColorScheme();

        bool SetBaseColorScheme(string scheme);
    }
}
