// Stand-in for Catel's AdvancedPropertyChangedEventArgs (Catel.Data), written for this project; holds
// only the members the project calls.
using System.ComponentModel;

namespace Catel.Data
{
    public class AdvancedPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        public AdvancedPropertyChangedEventArgs(object sender, string propertyName)
            : base(propertyName)
        {
            OriginalSender = sender;
            LatestSender = sender;
        }

        public AdvancedPropertyChangedEventArgs(object sender, string propertyName, object oldValue, object newValue)
            : this(sender, propertyName)
        {
            OldValue = oldValue;
            NewValue = newValue;
            IsOldValueMeaningful = true;
            IsNewValueMeaningful = true;
        }

        public object OriginalSender { get; }

        public object LatestSender { get; }

        public object OldValue { get; }

        public object NewValue { get; }

        public bool IsOldValueMeaningful { get; }

        public bool IsNewValueMeaningful { get; }
    }
}
