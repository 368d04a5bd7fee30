// Stand-in for Catel's PropertyChangedEventArgs extension methods (Catel), written for this project;
// holds only the members the project calls.
using System.ComponentModel;

namespace Catel
{
    public static class PropertyChangedEventArgsExtensions
    {
        /// <summary>
        /// True when the named property changed, or when all properties changed (empty name).
        /// </summary>
        public static bool HasPropertyChanged(this PropertyChangedEventArgs e, string propertyName)
            => string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == propertyName;
    }
}
