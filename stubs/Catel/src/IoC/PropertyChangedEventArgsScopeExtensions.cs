// Stand-in for Catel's HasPropertyChanged (see PropertyChangedEventArgsExtensions in namespace Catel), written for this
// project. Some views call it while importing Catel.IoC but not Catel, so it is reachable from Catel.IoC too. Being
// generic, it loses to the Catel one wherever both namespaces are imported, so no call becomes ambiguous.
using System.ComponentModel;

namespace Catel.IoC
{
    public static class PropertyChangedEventArgsScopeExtensions
    {
        /// <summary>
        /// True when the named property changed, or when all properties changed (empty name).
        /// </summary>
        public static bool HasPropertyChanged<TEventArgs>(this TEventArgs e, string propertyName)
            where TEventArgs : PropertyChangedEventArgs
            => Catel.PropertyChangedEventArgsExtensions.HasPropertyChanged(e, propertyName);
    }
}
