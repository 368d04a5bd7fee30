/*
 * A status bar separator whose appearance comes entirely from its markup.
 */
namespace Brireren.Controls
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for StatusSeparator.xaml
    /// </summary>
    public partial class StatusSeparator : System.Windows.Controls.UserControl
    {
        public StatusSeparator()
        {
            InitializeComponent();
        }
    }
}
