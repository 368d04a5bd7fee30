// Stand-in for Catel's ObservableObject (Catel.Data), written for this project; holds only the
// members the project calls.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Catel.Data
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
            => RaisePropertyChanged(new AdvancedPropertyChangedEventArgs(this, propertyName));

        protected void RaisePropertyChanged<TProperty>(Expression<Func<TProperty>> propertyExpression)
            => RaisePropertyChanged(((MemberExpression)propertyExpression.Body).Member.Name);

        protected void RaisePropertyChanged(string propertyName, object oldValue, object newValue)
            => RaisePropertyChanged(new AdvancedPropertyChangedEventArgs(this, propertyName, oldValue, newValue));

        protected void RaisePropertyChanged(AdvancedPropertyChangedEventArgs e)
        {
            OnPropertyChanged(e);
        }

        /// <summary>
        /// Raises <see cref="PropertyChanged"/>; overrides call the base to keep listeners informed.
        /// </summary>
        protected virtual void OnPropertyChanged(AdvancedPropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }
    }
}
