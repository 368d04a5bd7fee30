#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Catel.IoC;
using Catel.Threading;
using Brireren.Controls;
using Brireren.ViewModels;

namespace Brireren.Views {
    
    
    /// <summary>
    /// RecordDetailsView
    /// </summary>
    public class RecordDetailsView : global::Catel.Windows.Controls.UserControl, global::System.Windows.Markup.IComponentConnector, global::System.Windows.Markup.IStyleConnector {
        private const double ColumnWidth = 100d;
        
        private double _lastNameColumnWidth;
        
        private double _lastGroupByTypeNameColumnWidth;
        
        /// <summary>Identifies the <see cref="GatherMetadataInBackgroundThread"/> dependency property.</summary>
        public static readonly global::System.Windows.DependencyProperty GatherMetadataInBackgroundThreadProperty;
        /// <summary>Identifies the <see cref="AllowFiltering"/> dependency property.</summary>
        public static readonly global::System.Windows.DependencyProperty AllowFilteringProperty;
        /// <summary>Identifies the <see cref="Filter"/> dependency property.</summary>
        public static readonly global::System.Windows.DependencyProperty FilterProperty;
        /// <summary>Identifies the <see cref="AllowGrouping"/> dependency property.</summary>
        public static readonly global::System.Windows.DependencyProperty AllowGroupingProperty;
        /// <summary>Identifies the <see cref="Grouping"/> dependency property.</summary>
        public static readonly global::System.Windows.DependencyProperty GroupingProperty;
        /// <summary>Identifies the <see cref="AllowSortByName"/> dependency property.</summary>
        public static readonly global::System.Windows.DependencyProperty AllowSortByNameProperty;
        /// <summary>Identifies the <see cref="SortByName"/> dependency property.</summary>
        public static readonly global::System.Windows.DependencyProperty SortByNameProperty;
        
        #line 10 "..\..\..\Views\RecordDetailsView.xaml"
        internal global::System.Windows.Controls.Grid layoutRoot;
        
        #line default
        #line hidden
        
        #line 11 "..\..\..\Views\RecordDetailsView.xaml"
        internal global::Brireren.Controls.TreeListView treeListView;
        
        #line default
        #line hidden
        
        #line 13 "..\..\..\Views\RecordDetailsView.xaml"
        internal global::System.Windows.Controls.GridViewColumn nameGridViewColumn;
        
        #line default
        #line hidden
        
        #line 14 "..\..\..\Views\RecordDetailsView.xaml"
        internal global::System.Windows.Controls.GridViewColumn compared1Column;
        
        #line default
        #line hidden
        
        #line 15 "..\..\..\Views\RecordDetailsView.xaml"
        internal global::System.Windows.Controls.GridViewColumn compared2Column;
        
        #line default
        #line hidden
        
        #line 16 "..\..\..\Views\RecordDetailsView.xaml"
        internal global::System.Windows.Controls.GridViewColumn compared3Column;
        
        #line default
        #line hidden
        
        #line 17 "..\..\..\Views\RecordDetailsView.xaml"
        internal global::System.Windows.Controls.GridViewColumn compared4Column;
        
        #line default
        #line hidden
        
        #line 18 "..\..\..\Views\RecordDetailsView.xaml"
        internal global::System.Windows.Controls.GridViewColumn compared5Column;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        static RecordDetailsView() {
            GatherMetadataInBackgroundThreadProperty = global::System.Windows.DependencyProperty.Register("GatherMetadataInBackgroundThread", typeof(bool), typeof(RecordDetailsView), new global::System.Windows.PropertyMetadata(false));
            AllowFilteringProperty = global::System.Windows.DependencyProperty.Register("AllowFiltering", typeof(bool), typeof(RecordDetailsView), new global::System.Windows.PropertyMetadata(true));
            FilterProperty = global::System.Windows.DependencyProperty.Register("Filter", typeof(string), typeof(RecordDetailsView), new global::System.Windows.FrameworkPropertyMetadata(string.Empty, global::System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
            AllowGroupingProperty = global::System.Windows.DependencyProperty.Register("AllowGrouping", typeof(bool), typeof(RecordDetailsView), new global::System.Windows.PropertyMetadata(true));
            GroupingProperty = global::System.Windows.DependencyProperty.Register("Grouping", typeof(global::Brireren.RecordGrouping), typeof(RecordDetailsView), new global::System.Windows.PropertyMetadata(global::Brireren.RecordGrouping.None, delegate(global::System.Windows.DependencyObject sender, global::System.Windows.DependencyPropertyChangedEventArgs e) {
                        ((RecordDetailsView)sender).OnGroupByTypeChanged();
                    }));
            AllowSortByNameProperty = global::System.Windows.DependencyProperty.Register("AllowSortByName", typeof(bool), typeof(RecordDetailsView), new global::System.Windows.PropertyMetadata(true));
            SortByNameProperty = global::System.Windows.DependencyProperty.Register("SortByName", typeof(global::Brireren.RecordSortingOrder), typeof(RecordDetailsView), new global::System.Windows.PropertyMetadata(global::Brireren.RecordSortingOrder.None));
            global::Catel.MVVM.Views.ViewExtensions.AutoDetectViewPropertiesToSubscribe(typeof(RecordDetailsView));
        }

        public RecordDetailsView() {
            var typeFactory = this.GetTypeFactory();
            this.Resources["RecordDetailsDragHandler"] = typeFactory.CreateInstance<global::Brireren.DragAndDrop.RecordDetailsDragHandler>();
            this.Resources["RecordDetailsDropHandler"] = typeFactory.CreateInstance<global::Brireren.DragAndDrop.RecordDetailsDropHandler>();
            this.InitializeComponent();
            this.GetServiceLocator().ResolveType<global::Orc.WorkspaceManagement.IWorkspaceManager>().AddProviderAsync(typeFactory.CreateInstanceWithParametersAndAutoCompletion<global::Brireren.WorkspaceManagement.Providers.TreeListViewWorkspaceProvider>(this.treeListView));
        }
        
        /// <summary>
        /// Gets or sets the GatherMetadataInBackgroundThread value.
        /// </summary>
        [global::Catel.MVVM.Views.ViewToViewModel("", MappingType=global::Catel.MVVM.Views.ViewToViewModelMappingType.TwoWayViewWins)]
        public bool GatherMetadataInBackgroundThread {
            get {
                return ((bool)(this.GetValue(RecordDetailsView.GatherMetadataInBackgroundThreadProperty)));
            }
            set {
                this.SetValue(RecordDetailsView.GatherMetadataInBackgroundThreadProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the AllowFiltering value.
        /// </summary>
        [global::Catel.MVVM.Views.ViewToViewModel("", MappingType=global::Catel.MVVM.Views.ViewToViewModelMappingType.TwoWayViewWins)]
        public bool AllowFiltering {
            get {
                return ((bool)(this.GetValue(RecordDetailsView.AllowFilteringProperty)));
            }
            set {
                this.SetValue(RecordDetailsView.AllowFilteringProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the Filter value.
        /// </summary>
        [global::Catel.MVVM.Views.ViewToViewModel("", MappingType=global::Catel.MVVM.Views.ViewToViewModelMappingType.TwoWayViewModelWins)]
        public string Filter {
            get {
                return ((string)(this.GetValue(RecordDetailsView.FilterProperty)));
            }
            set {
                this.SetValue(RecordDetailsView.FilterProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the AllowGrouping value.
        /// </summary>
        [global::Catel.MVVM.Views.ViewToViewModel("", MappingType=global::Catel.MVVM.Views.ViewToViewModelMappingType.TwoWayViewWins)]
        public bool AllowGrouping {
            get {
                return ((bool)(this.GetValue(RecordDetailsView.AllowGroupingProperty)));
            }
            set {
                this.SetValue(RecordDetailsView.AllowGroupingProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the Grouping value.
        /// </summary>
        [global::Catel.MVVM.Views.ViewToViewModel("", MappingType=global::Catel.MVVM.Views.ViewToViewModelMappingType.ViewModelToView)]
        public global::Brireren.RecordGrouping Grouping {
            get {
                return ((global::Brireren.RecordGrouping)(this.GetValue(RecordDetailsView.GroupingProperty)));
            }
            set {
                this.SetValue(RecordDetailsView.GroupingProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the AllowSortByName value.
        /// </summary>
        [global::Catel.MVVM.Views.ViewToViewModel("", MappingType=global::Catel.MVVM.Views.ViewToViewModelMappingType.TwoWayViewWins)]
        public bool AllowSortByName {
            get {
                return ((bool)(this.GetValue(RecordDetailsView.AllowSortByNameProperty)));
            }
            set {
                this.SetValue(RecordDetailsView.AllowSortByNameProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the SortByName value.
        /// </summary>
        [global::Catel.MVVM.Views.ViewToViewModel("", MappingType=global::Catel.MVVM.Views.ViewToViewModelMappingType.ViewModelToView)]
        public global::Brireren.RecordSortingOrder SortByName {
            get {
                return ((global::Brireren.RecordSortingOrder)(this.GetValue(RecordDetailsView.SortByNameProperty)));
            }
            set {
                this.SetValue(RecordDetailsView.SortByNameProperty, value);
            }
        }
        
        protected override void OnViewModelChanged() {
            base.OnViewModelChanged();

            Update();
        }

        protected override void OnViewModelPropertyChanged(global::System.ComponentModel.PropertyChangedEventArgs e) {
            base.OnViewModelPropertyChanged(e);

            if (e.HasPropertyChanged(nameof(RecordDetailsViewModel.Items))) {
                Update();
            }
        }

        private void OnGroupByTypeChanged() {
            if (nameGridViewColumn.ActualWidth > 5d) {
                if (Grouping != RecordGrouping.None) {
                    _lastNameColumnWidth = nameGridViewColumn.ActualWidth;
                } else {
                    _lastGroupByTypeNameColumnWidth = nameGridViewColumn.ActualWidth;
                }
            }

            Update(false);
        }

        private void Update(bool storeColumnInfo = true) {
            if (storeColumnInfo && nameGridViewColumn.ActualWidth > 5d) {
                if (Grouping != RecordGrouping.None) {
                    _lastGroupByTypeNameColumnWidth = nameGridViewColumn.ActualWidth;
                } else {
                    _lastNameColumnWidth = nameGridViewColumn.ActualWidth;
                }
            }

            treeListView.SetCurrentValue(ItemsControl.ItemsSourceProperty, null);

            if (ViewModel is not RecordDetailsViewModel vm) {
                return;
            }

            var items = vm.Items;
            if (items is null) {
                return;
            }

            var treeListViewItems = ConvertToTree(items);

            var deepestLevel = CalculateDeepestLevel(treeListViewItems);

            AnimateColumnIfRequired(compared1Column, ColumnWidth, x => vm.RootMetadata.Count > 1);
            AnimateColumnIfRequired(compared2Column, ColumnWidth, x => vm.RootMetadata.Count > 2);
            AnimateColumnIfRequired(compared3Column, ColumnWidth, x => vm.RootMetadata.Count > 3);
            AnimateColumnIfRequired(compared4Column, ColumnWidth, x => vm.RootMetadata.Count > 4);
            AnimateColumnIfRequired(compared5Column, ColumnWidth, x => vm.RootMetadata.Count > 5);

            nameGridViewColumn.SetCurrentValue(GridViewColumn.WidthProperty, GetNameColumnWidth(deepestLevel));

            treeListView.SetCurrentValue(ItemsControl.ItemsSourceProperty, treeListViewItems);
        }

        private List<TreeListViewItem> ConvertToTree(List<RecordDetailItem> items, TreeListViewItem? parent = null) {
            var result = new List<TreeListViewItem>();

            foreach (var item in items) {
                var treeListViewItem = new TreeListViewItem {
                    Header = item,
                    IsExpanded = true
                };

                result.Add(treeListViewItem);

                parent?.Items.Add(treeListViewItem);

                if (item.Children.Count > 0) {
                    ConvertToTree(item.Children, treeListViewItem);
                }
            }

            return result;
        }

        private int CalculateDeepestLevel(List<TreeListViewItem> items, int parentLevel = 0)
        {
            var result = parentLevel + 1;

            foreach (var item in items)
            {
                var itemsControl = item.Items;
                if (itemsControl is null || itemsControl.Count <= 0)
                {
                    continue;
                }

                var level = CalculateDeepestLevel(itemsControl.Cast<TreeListViewItem>().ToList(), parentLevel + 1);
                if (level > result)
                {
                    result = level;
                }
            }

            return result;
        }

        private double GetNameColumnWidth(int deepestLevel) {
            var result = Math.Max(150d, (ColumnWidth + (deepestLevel * 19)));

            if (Grouping != RecordGrouping.None) {
                if (_lastGroupByTypeNameColumnWidth > 0d) {
                    result = _lastGroupByTypeNameColumnWidth;
                }
            } else {
                if (_lastNameColumnWidth > 0d) {
                    result = _lastNameColumnWidth;
                }
            }

            return result;
        }

        private void AnimateColumnIfRequired(GridViewColumn column, double to, Func<GridViewColumn, bool> func) {
            if (!func(column)) {
                return;
            }

            if (column.Width > 1d) {
                // Already visible, animate no longer needed
                return;
            }

            var dispatcher = column.Dispatcher;
            var from = column.Width;
            var step = (to - from) / 30;

            _ = TaskHelper.Run(async () => {
                var currentValue = from;

                for (var i = 0; i < 30; i++) {
                    currentValue += step;

                    var value = currentValue;

                    await dispatcher.InvokeAsync(() => {
                        column.SetCurrentValue(GridViewColumn.WidthProperty, value);
                    });

                    await Task.Delay(10);
                }

                await dispatcher.InvokeAsync(() => {
                    column.SetCurrentValue(GridViewColumn.WidthProperty, to);
                });
            }, true);
        }

        private void OnContextMenuOpened(object sender, RoutedEventArgs e) {
            var contextMenu = (ContextMenu) sender;
            contextMenu.SetCurrentValue(FrameworkElement.TagProperty, ViewModel);
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "5.0.6.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            global::System.Uri resourceLocater = new global::System.Uri("/Brireren.Ui.Apps;component/views/recorddetailsview.xaml", global::System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\RecordDetailsView.xaml"
            global::System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "5.0.6.0")]
        internal global::System.Delegate _CreateDelegate(global::System.Type delegateType, string handler) {
            return global::System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "5.0.6.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification="Generated code.")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Generated code.")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification="Generated code.")]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 3:
            this.layoutRoot = ((System.Windows.Controls.Grid)(target));
            return;
            case 4:
            this.treeListView = ((Brireren.Controls.TreeListView)(target));
            return;
            case 5:
            this.nameGridViewColumn = ((System.Windows.Controls.GridViewColumn)(target));
            return;
            case 6:
            this.compared1Column = ((System.Windows.Controls.GridViewColumn)(target));
            return;
            case 7:
            this.compared2Column = ((System.Windows.Controls.GridViewColumn)(target));
            return;
            case 8:
            this.compared3Column = ((System.Windows.Controls.GridViewColumn)(target));
            return;
            case 9:
            this.compared4Column = ((System.Windows.Controls.GridViewColumn)(target));
            return;
            case 10:
            this.compared5Column = ((System.Windows.Controls.GridViewColumn)(target));
            return;
            }
            this._contentLoaded = true;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "5.0.6.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification="Generated code.")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Generated code.")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification="Generated code.")]
        void global::System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            ((System.Windows.Controls.ContextMenu)(target)).Opened += new System.Windows.RoutedEventHandler(this.OnContextMenuOpened);
            break;
            case 2:
            ((System.Windows.Controls.ContextMenu)(target)).Opened += new System.Windows.RoutedEventHandler(this.OnContextMenuOpened);
            break;
            }
        }
    }
}

#pragma warning restore 1591
