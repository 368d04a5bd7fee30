// Stand-in for Catel's property-changed helpers (Catel), written for this project; holds only the members the project calls.
using System.ComponentModel;

namespace Catel
{
    public static class PropertyChangedEventArgsExtensions
    {
        /// <summary>
        /// True when the event names the property, or names none (an empty name means every property changed).
        /// </summary>
        public static bool HasPropertyChanged(this PropertyChangedEventArgs e, string propertyName)
            => string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == propertyName;
    }
}
