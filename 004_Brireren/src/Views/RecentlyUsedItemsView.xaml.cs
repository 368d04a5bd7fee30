/*
 * Catel user control for the recently used list that exposes one switch,
 * ShowOpenInExplorerButtons, which defaults to true and is kept in sync with the view model. The
 * static constructor makes Catel watch that mapped property.
 */
using System.Windows;
using Catel.Windows.Controls;
using Catel.MVVM.Views;
using Orc.FileSystem;

namespace Brireren.Views
{
    public partial class RecentlyUsedItemsView : UserControl
    {
        /// <summary>
        /// With TwoWayViewWins, values flow both ways, and when the view and the view model differ,
        /// the view's value is used; so the default of true, or a value set by the host, overrides
        /// the view model's value.
        /// </summary>
        [ViewToViewModel(MappingType = ViewToViewModelMappingType.TwoWayViewWins)]
        public bool ShowOpenInExplorerButtons
        {
            get { return (bool)GetValue(ShowOpenInExplorerButtonsProperty); }
            set { SetValue(ShowOpenInExplorerButtonsProperty, value); }
        }

        /// <summary>
        /// Register the ShowOpenInExplorerButtons property.
        /// </summary>
        public static readonly DependencyProperty ShowOpenInExplorerButtonsProperty = DependencyProperty.Register(nameof(ShowOpenInExplorerButtons), typeof(bool), typeof(RecentlyUsedItemsView), new PropertyMetadata(true));


        static RecentlyUsedItemsView()
        {
            ViewExtensions.AutoDetectViewPropertiesToSubscribe(typeof(RecentlyUsedItemsView));
        }

        #region Constructors
        public RecentlyUsedItemsView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
