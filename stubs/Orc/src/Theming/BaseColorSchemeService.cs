// Stand-in for Orc.Theming's base colour scheme service, written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Catel.Logging;

namespace Orc.Theming
{
    public class BaseColorSchemeService : IBaseColorSchemeService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(BaseColorSchemeService));

        private static readonly string[] Schemes = { "Light", "Dark" };

        private string _baseColorScheme = Schemes[0];

        public event EventHandler<EventArgs> BaseColorSchemeChanged;

        public IReadOnlyList<string> GetAvailableBaseColorSchemes() => Schemes;

        public string GetBaseColorScheme() => _baseColorScheme;

        /// <summary>
        /// Returns true when the scheme changed; an unknown scheme is refused.
        /// </summary>
        public bool SetBaseColorScheme(string scheme)
        {
            var knownScheme = Schemes.FirstOrDefault(x => string.Equals(x, scheme, StringComparison.OrdinalIgnoreCase));
            if (knownScheme is null)
            {
                Log.Warning("Base color scheme '{0}' is not available", scheme);
                return false;
            }

            if (knownScheme == _baseColorScheme)
            {
                return false;
            }

            _baseColorScheme = knownScheme;
            BaseColorSchemeChanged?.Invoke(this, EventArgs.Empty);
            ThemeManager.Current.RaiseThemeChanged();
            return true;
        }
    }
}
