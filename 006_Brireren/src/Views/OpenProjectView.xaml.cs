/*
 * Code-behind for the open-project view. It adds one switch, ShowOpenInExplorerButtons, which
 * defaults to true and is kept in step with a matching view-model property through Catel's
 * view-to-view-model mapping.
 */
namespace Brireren.Views
{
    using System.Windows;
    using Catel.MVVM.Views;

    /// <summary>
    /// Interaction logic for OpenProjectView.xaml
    /// </summary>
    public partial class OpenProjectView
    {
        #region Fields
        /// <summary>
        /// Defaults to true, so the buttons this switch governs are shown unless a consumer sets it
        /// to false.
        /// </summary>
        public static readonly DependencyProperty ShowOpenInExplorerButtonsProperty = DependencyProperty.Register(
            nameof(ShowOpenInExplorerButtons), typeof(bool), typeof(OpenProjectView),
            new PropertyMetadata(true));
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="OpenProjectView" /> class.
        /// </summary>
        public OpenProjectView()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the value of the ShowOpenInExplorerButtons property.
        /// </summary>
        [ViewToViewModel(MappingType = ViewToViewModelMappingType.TwoWayViewWins)]
        public bool ShowOpenInExplorerButtons
        {
            // TwoWayViewWins syncs this value both ways with the view model, and the view's value
            // takes precedence when both are set.
            get { return (bool)GetValue(ShowOpenInExplorerButtonsProperty); }
            set { SetValue(ShowOpenInExplorerButtonsProperty, value); }
        }
        #endregion
    }
}
