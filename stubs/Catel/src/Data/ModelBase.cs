// Stand-in for Catel's ModelBase (Catel.Data), written for this project; holds only the members the project calls.
// Minimal: the model property bag is written by the Catel MVVM stand-in; here only change notification.
using System.ComponentModel;

namespace Catel.Data
{
    public abstract class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
