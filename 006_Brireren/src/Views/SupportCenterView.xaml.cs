/*
 * Code-behind for the support center. It offers six boolean switches, one for each support tool:
 * support package, fix-it, automatic updates, log viewer, workspace management and command line.
 * Every switch defaults to true, so each tool is visible unless a host sets its switch to false.
 * None of these properties carries a ViewToViewModel attribute, so Catel does not copy them into
 * the view model, and they act only on the view's own bindings.
 */
namespace Brireren.Views
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for SupportCenterView.xaml
    /// </summary>
    public partial class SupportCenterView
    {
        /// <summary>
        /// All six registrations below share this shape: a bool with a default of true.
        /// </summary>
        public static readonly DependencyProperty ShowSupportPackageProperty = DependencyProperty.Register(
            nameof(ShowSupportPackage), typeof(bool), typeof(SupportCenterView),
            new PropertyMetadata(true));

        public static readonly DependencyProperty ShowFixItProperty = DependencyProperty.Register(
            nameof(ShowFixIt), typeof(bool), typeof(SupportCenterView),
            new PropertyMetadata(true));

        public static readonly DependencyProperty ShowAutomaticUpdatesProperty = DependencyProperty.Register(
            nameof(ShowAutomaticUpdates), typeof(bool), typeof(SupportCenterView),
            new PropertyMetadata(true));

        public static readonly DependencyProperty ShowLogViewerProperty = DependencyProperty.Register(
            nameof(ShowLogViewer), typeof(bool), typeof(SupportCenterView),
            new PropertyMetadata(true));

        public static readonly DependencyProperty ShowWorkspaceManagementProperty = DependencyProperty.Register(
            nameof(ShowWorkspaceManagement), typeof(bool), typeof(SupportCenterView),
            new PropertyMetadata(true));

        public static readonly DependencyProperty ShowCommandLineProperty = DependencyProperty.Register(
            nameof(ShowCommandLine), typeof(bool), typeof(SupportCenterView),
            new PropertyMetadata(true));

        /// <summary>
        /// Initializes a new instance of the <see cref="SupportCenterView" /> class.
        /// </summary>
        public SupportCenterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each wrapper below simply casts the stored object back to bool. The cast is safe because
        /// every registration declares bool.
        /// </summary>
        public bool ShowSupportPackage
        {
            get { return (bool) GetValue(ShowSupportPackageProperty); }
            set { SetValue(ShowSupportPackageProperty, value); }
        }

        public bool ShowFixIt
        {
            get { return (bool) GetValue(ShowFixItProperty); }
            set { SetValue(ShowFixItProperty, value); }
        }

        public bool ShowAutomaticUpdates
        {
            get { return (bool) GetValue(ShowAutomaticUpdatesProperty); }
            set { SetValue(ShowAutomaticUpdatesProperty, value); }
        }

        public bool ShowLogViewer
        {
            get { return (bool) GetValue(ShowLogViewerProperty); }
            set { SetValue(ShowLogViewerProperty, value); }
        }

        public bool ShowWorkspaceManagement
        {
            get { return (bool) GetValue(ShowWorkspaceManagementProperty); }
            set { SetValue(ShowWorkspaceManagementProperty, value); }
        }

        public bool ShowCommandLine
        {
            get { return (bool) GetValue(ShowCommandLineProperty); }
            set { SetValue(ShowCommandLineProperty, value); }
        }
    }
}
