// Stand-in for Fluent.Ribbon's backstage, written for this project; holds only the members the project calls.
using System.Windows;
using System.Windows.Controls;

namespace Fluent
{
    public class Backstage : ContentControl
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(Backstage),
            new PropertyMetadata(false, (d, e) => ((Backstage)d).IsOpenChanged?.Invoke(d, e)));

        public event DependencyPropertyChangedEventHandler IsOpenChanged;

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }
    }
}
