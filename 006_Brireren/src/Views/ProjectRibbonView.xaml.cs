/*
 * Code-behind for the project ribbon. It holds two visibility switches, ShowRefresh and ShowSave,
 * and both default to true. Each is synced both ways with the view model, and the view's value
 * wins when both are set. Hosts can therefore hide a button by setting the switch to false in
 * markup.
 */
namespace Brireren.Views
{
    using System.Windows;
    using Catel.MVVM.Views;

    /// <summary>
    /// Interaction logic for ProjectRibbonView.xaml
    /// </summary>
    public partial class ProjectRibbonView
    {
        #region Fields
        /// <summary>
        /// Defaults to true, so refresh is offered unless it is turned off.
        /// </summary>
        public static readonly DependencyProperty ShowRefreshProperty = DependencyProperty.Register(
            nameof(ShowRefresh), typeof(bool), typeof(ProjectRibbonView),
            new PropertyMetadata(true));

        /// <summary>
        /// Defaults to true, so save is offered unless it is turned off.
        /// </summary>
        public static readonly DependencyProperty ShowSaveProperty = DependencyProperty.Register(
            nameof(ShowSave), typeof(bool), typeof(ProjectRibbonView),
            new PropertyMetadata(true));
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectRibbonView" /> class.
        /// </summary>
        public ProjectRibbonView()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the value of the ShowRefresh property.
        /// </summary>
        [ViewToViewModel(MappingType = ViewToViewModelMappingType.TwoWayViewWins)]
        public bool ShowRefresh
        {
            get { return (bool)GetValue(ShowRefreshProperty); }
            set { SetValue(ShowRefreshProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of the ShowSave property.
        /// </summary>
        [ViewToViewModel(MappingType = ViewToViewModelMappingType.TwoWayViewWins)]
        public bool ShowSave
        {
            get { return (bool)GetValue(ShowSaveProperty); }
            set { SetValue(ShowSaveProperty, value); }
        }
        #endregion
    }
}
