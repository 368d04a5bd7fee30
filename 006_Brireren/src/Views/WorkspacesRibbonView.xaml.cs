/*
 * Code-behind for the workspaces ribbon. Scope binds two-way by default and is synced with the
 * view model, with the view winning. HasRefreshButton defaults to false and stays in the view.
 */
namespace Brireren.Views
{
    using System.Windows;
    using Catel.MVVM.Views;
    using Catel.Windows.Controls;

    /// <summary>
    /// UserControl to manage workspaces for a specific workspace or for all workspaces.
    /// </summary>
    public sealed partial class WorkspacesRibbonView : UserControl
    {
        #region Fields
        /// <summary>
        /// Same contract as the snapshots Scope, and plain bindings write back to their source.
        /// </summary>
        public static readonly DependencyProperty ScopeProperty = DependencyProperty.Register(
            nameof(Scope), typeof(object), typeof(WorkspacesRibbonView),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Unlike the other visibility switches, this one defaults to false, so refresh must be
        /// opted into.
        /// </summary>
        public static readonly DependencyProperty HasRefreshButtonProperty = DependencyProperty.Register(
            nameof(HasRefreshButton), typeof(bool), typeof(WorkspacesRibbonView),
            new PropertyMetadata(false));
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="WorkspacesRibbonView" /> class.
        /// </summary>
        public WorkspacesRibbonView()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the value of the Scope dependency property.
        /// </summary>
        /// <value>The scope.</value>
        [ViewToViewModel(MappingType = ViewToViewModelMappingType.TwoWayViewWins)]
        public object Scope
        {
            get { return GetValue(ScopeProperty); }
            set { SetValue(ScopeProperty, value); }
        }

        /// <summary>
        /// Not mapped to the view model, so only view bindings observe it.
        /// </summary>
        public bool HasRefreshButton
        {
            get { return (bool) GetValue(HasRefreshButtonProperty); }
            set { SetValue(HasRefreshButtonProperty, value); }
        }
        #endregion
    }
}
