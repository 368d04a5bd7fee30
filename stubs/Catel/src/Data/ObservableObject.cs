// Stand-in for Catel's ObservableObject (Catel.Data), written for this project; holds only the members the project calls.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Catel.Data
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) => RaisePropertyChanged(this, new AdvancedPropertyChangedEventArgs(this, propertyName));

        protected void RaisePropertyChanged<TProperty>(Expression<Func<TProperty>> propertyExpression)
        {
            var member = propertyExpression.Body as MemberExpression;
            RaisePropertyChanged(member?.Member.Name ?? string.Empty);
        }

        protected void RaisePropertyChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            OnPropertyChanged(e);
            PropertyChanged?.Invoke(sender, e);
        }

        protected virtual void OnPropertyChanged(AdvancedPropertyChangedEventArgs e)
        {
        }
    }
}
