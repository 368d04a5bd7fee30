/*
 * Unlike the other views, this is a plain WPF UserControl with no Catel base and no analytics
 * tracking.
 */
using System.Windows;
using System.Windows.Controls;

namespace ProductSuiteManager.Views
{
    /// <summary>
    /// Interaction logic for WelcomeView.xaml
    /// </summary>
    public partial class WelcomeView
    {
        public WelcomeView()
        {
            InitializeComponent();
        }
    }
}
