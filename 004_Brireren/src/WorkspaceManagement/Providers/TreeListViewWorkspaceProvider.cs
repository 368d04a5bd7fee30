/*
 * Captures a tree list view's column order and widths as one delimited string in a workspace, and
 * applies such a string back by reordering and resizing the columns the control already has.
 * ProvideInformationAsync and ApplyWorkspaceAsync both do their column work on the control's
 * dispatcher and await that work when an operation is returned. The string built at construction
 * is the layout for workspaces that cannot be edited, so the control's columns must already be in
 * place when the provider is created.
 */
namespace Brireren.WorkspaceManagement.Providers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Threading;
    using Behaviors;
    using Catel;
    using Catel.Collections;
    using Catel.IoC;
    using Catel.Services;
    using Catel.Windows.Threading;
    using Controls;
    using Orc.WorkspaceManagement;

    public class TreeListViewWorkspaceProvider : WorkspaceProviderBase
    {
        #region Constants
        private const string WorkspaceKey = "TreeListView";
        /// <summary>
        /// Separates one column from the next; within a column the four fields are name, display
        /// index, width and a fourth field that is always written empty.
        /// </summary>
        private const string ColumnSeparator = "||";
        private const string ColumnValueSeparator = "++";
        #endregion

        #region Fields
        private readonly TreeListView _treeListView;
        private readonly string _defaultWorkspaceData;
        #endregion

        #region Constructors
        public TreeListViewWorkspaceProvider(TreeListView treeListView, IWorkspaceManager workspaceManager, IDispatcherService dispatcherService, IServiceLocator serviceLocator)
            : base(workspaceManager, serviceLocator, dispatcherService)
        {
            Argument.IsNotNull(() => treeListView);

            _treeListView = treeListView;
            // Snapshot of the starting layout, used in place of the stored value for every
            // non-editable workspace.
            _defaultWorkspaceData = GenerateColumnsData();
        }
        #endregion

        #region IWorkspaceProvider Members
        public override async Task ApplyWorkspaceAsync(IWorkspace workspace)
        {
            Argument.IsNotNull(() => workspace);

            var data = workspace.GetWorkspaceValue<string>(WorkspaceKey, string.Empty);
            if (!workspace.CanEdit)
            {
                data = _defaultWorkspaceData;
            }

            // Empty segments are dropped, so an empty string yields no columns and the control is
            // left untouched.
            var columns = data.Split(new[] { ColumnSeparator }, StringSplitOptions.RemoveEmptyEntries);

            var dispatcherOperation = _treeListView.Dispatcher.BeginInvokeIfRequired(() =>
            {
                var treeColumns = _treeListView.Columns;
                var newColumns = new List<GridViewColumn>();

                if (columns.Length > 0)
                {
#pragma warning disable AvoidImplicitLoopVariableCopy // Loop variable will implicitly copy value
                    foreach (var column in columns)
#pragma warning restore AvoidImplicitLoopVariableCopy // Loop variable will implicitly copy value
                    {
                        // StringSplitOptions.None keeps the empty fourth field that
                        // GenerateColumnsData writes, so each entry it produced splits into four
                        // values.
                        var columnValues = column.Split(new[] { ColumnValueSeparator }, StringSplitOptions.None);

                        var columnName = columnValues[0];
                        var columnIndex = columnValues[1];
                        var columnWidth = columnValues[2];
                        var columnX = columnValues[3];

                        // Columns are matched by name ignoring case, and a stored name with no
                        // matching column is skipped.
                        var gridColumn = treeColumns.FirstOrDefault(x => !newColumns.Contains(x) && GetColumnName(x).EqualsIgnoreCase(columnName));
                        if (gridColumn is not null)
                        {
                            // SetCurrentValue changes the width without replacing a binding or
                            // style on the property; the position comes from the order of the
                            // entries, not from the stored index.
                            gridColumn.SetCurrentValue(GridViewColumn.WidthProperty, StringToObjectHelper.ToDouble(columnWidth));
                            newColumns.Add(gridColumn);
                        }
                    }

                    // The collection is rebuilt in stored order, so a column whose name is absent
                    // from the data is removed.
                    treeColumns.ReplaceRange(newColumns);
                }
            });

            // A null operation means there is nothing to await.
            if (dispatcherOperation is not null)
            {
                await dispatcherOperation;
            }
        }
        #endregion

        #region Methods
        public override async Task ProvideInformationAsync(IWorkspace workspace)
        {
            Argument.IsNotNull(() => workspace);

            var dispatcherOperation = _treeListView.Dispatcher.BeginInvokeIfRequired(() =>
            {
                // Built inside the dispatcher call because it reads the columns' live ActualWidth.
                var data = GenerateColumnsData();

                workspace.SetWorkspaceValue(WorkspaceKey, data);
            });

            if (dispatcherOperation is not null)
            {
                await dispatcherOperation;
            }
        }

        private string GenerateColumnsData()
        {
            var columnsData = new List<string>();

            for (var columnIndex = 0; columnIndex < _treeListView.Columns.Count; columnIndex++)
            {
                var column = _treeListView.Columns[columnIndex];

                var columnName = GetColumnName(column);
                // A NaN actual width is stored as 0.
                var columnWidth = "0";
                var columnDisplayIndex = columnIndex;

                var autoWidth = string.Empty;
                if (!double.IsNaN(column.ActualWidth))
                {
                    columnWidth = ObjectToStringHelper.ToString(column.ActualWidth);
                }

                // Example: columns Name at width 120 and Size with a NaN width give
                // Name++0++120++||Size++1++0++, where the trailing ++ comes from the empty fourth
                // field.
                var columnData = string.Join(ColumnValueSeparator, columnName, columnDisplayIndex, columnWidth, autoWidth);
                columnsData.Add(columnData);
            }

            return string.Join(ColumnSeparator, columnsData);
        }

        /// <summary>
        /// Names a column by its display binding path, else by its GridViewSort property name, else
        /// by an empty string.
        /// </summary>
        private string GetColumnName(GridViewColumn column)
        {
            if (column.DisplayMemberBinding is Binding binding)
            {
                return binding.Path.Path;
            }

            var propertyName = GridViewSort.GetPropertyName(column);
            if (!string.IsNullOrWhiteSpace(propertyName))
            {
                return propertyName;
            }

            return string.Empty;
        }
        #endregion
    }
}
