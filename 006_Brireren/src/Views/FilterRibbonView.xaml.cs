/*
 * A ribbon view that exposes its filter settings as dependency properties and maps each one
 * two-way to the Catel view model, with the view's value winning on conflict. Input comes through
 * RawCollection, FilteringFunc, Mode, AutoApplyFilter, EnableAutoCompletion and Scope, and the
 * result is exposed through FilteredCollection. The static constructor registers these properties
 * for Catel's property subscription, which is how view-side changes reach the view model.
 */
namespace Brireren.Views
{
    using System;
    using System.Collections;
    using System.Windows;
    using Catel.MVVM.Views;
    using Catel.Windows.Controls;
    using Orc.FilterBuilder;

    /// <summary>
    /// Interaction logic for FilterRibbonView.xaml
    /// </summary>
    public partial class FilterRibbonView
    {
        static FilterRibbonView()
        {
            // A static constructor runs once per type before the first instance, so the property
            // subscriptions are registered before any view is built.
            ViewExtensions.AutoDetectViewPropertiesToSubscribe(typeof(FilterRibbonView));
        }

        public FilterRibbonView()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Register the RawCollection property so it is known in the class.
        /// </summary>

        public static readonly DependencyProperty RawCollectionProperty =
            DependencyProperty.Register(nameof(RawCollection), typeof(IEnumerable), typeof(FilterRibbonView),
                new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        [ViewToViewModel(MappingType = ViewToViewModelMappingType.TwoWayViewWins)]
        public IEnumerable RawCollection
        {
            // This is the source to filter and defaults to null, so until it is bound the view
            // model gets no items.
            get { return (IEnumerable) GetValue(RawCollectionProperty); }
            set { SetValue(RawCollectionProperty, value); }
        }

        /// <summary>
        /// Register the FilteredCollection property so it is known in the class.
        /// </summary>

        public static readonly DependencyProperty FilteredCollectionProperty =
            DependencyProperty.Register(nameof(FilteredCollection), typeof(IList), typeof(FilterRibbonView),
                new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        [ViewToViewModel(MappingType = ViewToViewModelMappingType.TwoWayViewWins)]
        public IList FilteredCollection
        {
            // Typed as IList rather than IEnumerable, so the receiving side can add and clear
            // items in place. It defaults to null until a list is bound.
            get { return (IList) GetValue(FilteredCollectionProperty); }
            set { SetValue(FilteredCollectionProperty, value); }
        }

        /// <summary>
        /// Register the AutoApplyFilter dependency property so it is know in the class.
        /// </summary>
        public static readonly DependencyProperty AutoApplyFilterProperty =
            DependencyProperty.Register("AutoApplyFilter", typeof(bool), typeof(FilterRibbonView),
                new PropertyMetadata(true));

        /// <summary>
        /// Define if the filter will be automatically applied when the value is changed.
        /// </summary>
        [ViewToViewModel(MappingType = ViewToViewModelMappingType.TwoWayViewWins)]
        public bool AutoApplyFilter
        {
            // Defaults to true, so filtering follows each value change unless a caller turns it
            // off. The registered name is a string literal and must stay equal to the property
            // name for the mapping to find it.
            get { return (bool) GetValue(AutoApplyFilterProperty); }
            set { SetValue(AutoApplyFilterProperty, value); }
        }

        /// <summary>
        /// Register the EnableAutoCompletion dependency property so it is know in the class.
        /// </summary>
        public static readonly DependencyProperty EnableAutoCompletionProperty =
            DependencyProperty.Register("EnableAutoCompletion", typeof(bool), typeof(FilterRibbonView),
                new PropertyMetadata(true));

        /// <summary>
        /// Define if the filter value will be automatically completed.
        /// </summary>
        [ViewToViewModel(MappingType = ViewToViewModelMappingType.TwoWayViewWins)]
        public bool EnableAutoCompletion
        {
            // Defaults to true; like AutoApplyFilter, it is registered under a literal name that
            // must match the property.
            get { return (bool) GetValue(EnableAutoCompletionProperty); }
            set { SetValue(EnableAutoCompletionProperty, value); }
        }

        /// <summary>
        /// Register the FilteringFunc dependency property so it is know in the class.
        /// </summary>
        public static readonly DependencyProperty FilteringFuncProperty =
            DependencyProperty.Register("FilteringFunc", typeof(Func<object, bool>), typeof(FilterRibbonView),
                new PropertyMetadata(null));

        /// <summary>
        /// If AutoApplyFilter is true , this function will be called when each element of the collection is evaluated
        /// to define if it will be added in FilteredCollection.
        /// </summary>
        [ViewToViewModel(MappingType = ViewToViewModelMappingType.TwoWayViewWins)]
        public Func<object, bool> FilteringFunc
        {
            // Defaults to null, and the cast then returns null, so code that reads it must handle
            // the unset case.
            get { return (Func<object, bool>) GetValue(FilteringFuncProperty); }
            set { SetValue(FilteringFuncProperty, value); }
        }

        /// <summary>
        /// Register the Mode dependency property so it is know in the class.
        /// </summary>
        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.Register("Mode", typeof(FilterBuilderMode), typeof(FilterRibbonView),
                new PropertyMetadata(default(FilterBuilderMode)));

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        [ViewToViewModel(MappingType = ViewToViewModelMappingType.TwoWayViewWins)]
        public FilterBuilderMode Mode
        {
            // Defaults to default(FilterBuilderMode), the enum's zero value, until a mode is set
            // or bound.
            get { return (FilterBuilderMode) GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        /// <summary>
        /// Register the Scope property so it is known in the class.
        /// </summary>
        public static readonly DependencyProperty ScopeProperty = DependencyProperty.Register(
            nameof(Scope), typeof(object), typeof(FilterRibbonView), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        [ViewToViewModel(MappingType = ViewToViewModelMappingType.TwoWayViewWins)]
        public object Scope
        {
            // Only this property uses FrameworkPropertyMetadata with BindsTwoWayByDefault, so a
            // plain binding on Scope writes back to its source. The other properties need an
            // explicit two-way binding for view-side changes to reach the source.
            get { return GetValue(ScopeProperty); }
            set { SetValue(ScopeProperty, value); }
        }
        #endregion
    }
}
