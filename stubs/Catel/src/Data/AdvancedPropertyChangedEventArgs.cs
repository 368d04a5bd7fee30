// Stand-in for Catel's AdvancedPropertyChangedEventArgs (Catel.Data), written for this project; holds only the members the project calls.
using System.ComponentModel;

namespace Catel.Data
{
    public class AdvancedPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        public AdvancedPropertyChangedEventArgs(object originalSender, string propertyName, object oldValue = null, object newValue = null)
            : base(propertyName)
        {
            OriginalSender = originalSender;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OriginalSender { get; }

        public object OldValue { get; }

        public object NewValue { get; }

        public bool HasPropertyChanged(string propertyName) => string.IsNullOrEmpty(PropertyName) || PropertyName == propertyName;
    }
}
