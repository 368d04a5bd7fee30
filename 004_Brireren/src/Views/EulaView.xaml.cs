/*
 * Licence agreement control with one bindable switch for its agree and print buttons.
 */
namespace Brireren.Views
{
    using System.Windows;
    using Catel.Windows.Controls;

    using Catel.Windows.Markup;

    public sealed partial class EulaView : UserControl
    {
        /// <summary>
        /// Defaults to true, so the buttons show unless a host sets the switch to false.
        /// </summary>
        public static readonly DependencyProperty ShowAgreeAndPrintButtonsProperty = DependencyProperty.Register(nameof(ShowAgreeAndPrintButtons), typeof(bool), typeof(EulaView), new PropertyMetadata(true));

        public bool ShowAgreeAndPrintButtons
        {
            get { return (bool)GetValue(ShowAgreeAndPrintButtonsProperty); }
            set { SetValue(ShowAgreeAndPrintButtonsProperty, value); }
        }

        public EulaView()
        {
            InitializeComponent();
        }

    }
}
