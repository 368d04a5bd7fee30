/*
 * User control for the deployment channel; the code only loads its markup.
 */
namespace Brireren.Views
{
    using Catel.Windows.Controls;

    public partial class DeploymentChannelView : UserControl
    {
        public DeploymentChannelView()
        {
            InitializeComponent();
        }
    }
}
