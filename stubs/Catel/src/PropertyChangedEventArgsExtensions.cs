// Stand-in for Catel's PropertyChangedEventArgs extensions (Catel), written for this project; holds only the members the project calls.
using System.ComponentModel;

namespace Catel
{
    public static class PropertyChangedEventArgsExtensions
    {
        /// <summary>
        /// True when the event is about the given property, or about all properties (empty name).
        /// </summary>
        public static bool HasPropertyChanged(this PropertyChangedEventArgs e, string propertyName)
            => string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == propertyName;
    }
}
