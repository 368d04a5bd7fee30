/*
 * Code-behind for the snapshots ribbon. Its only state is Scope, an untyped object that binds
 * two-way by default. The same value is also synced with the view model, with the view winning.
 */
namespace Brireren.Views
{
    using System.Windows;
    using Catel.MVVM.Views;
    using Catel.Windows.Controls;

    /// <summary>
    /// UserControl to manage snapshots for a specific workspace or for all workspaces.
    /// </summary>
    public sealed partial class SnapshotsRibbonView : UserControl
    {
        #region Fields
        /// <summary>
        /// BindsTwoWayByDefault makes plain bindings write back to their source without
        /// Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty ScopeProperty = DependencyProperty.Register(
            nameof(Scope), typeof(object), typeof(SnapshotsRibbonView),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SnapshotsRibbonView" /> class.
        /// </summary>
        public SnapshotsRibbonView()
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
        #endregion
    }
}
