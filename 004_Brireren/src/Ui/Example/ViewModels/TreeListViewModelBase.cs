/*
 * Keeps the sorting state of each column for a tree-list view model. The SortColumn command cycles
 * a column through none, ascending and descending. After each change the active columns are
 * renumbered, so their Order gives their priority. Entries are created on the first click, handed
 * to InitializeSorting for subclasses, and kept in one dictionary that GetSortings and GetSorting
 * read.
 */
namespace Brireren.Ui.Example.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Catel.Data;
    using Catel.Logging;
    using Catel.MVVM;

    public abstract class TreeListViewModelBase : ViewModelBase
    {
        #region Fields        
        private static readonly ILog Log = LogManager.GetLogger(typeof(TreeListViewModelBase));

        /// <summary>
        /// Keyed by property name; entries are never removed, and a column switched off stays with
        /// SortingOrder None and Order -1.
        /// </summary>
        private readonly Dictionary<string, Sorting> _sortings = new Dictionary<string, Sorting>();        
        #endregion

        #region Constructors
        public TreeListViewModelBase()
        {
            SortColumn = new TaskCommand<string>(OnSortColumnExecuteAsync);
        }
        #endregion

        #region Properties
        public TaskCommand<string> SortColumn { get; private set; }        
        #endregion

        #region Methods
        private async Task OnSortColumnExecuteAsync(string propertyName)
        {
            await ToggleSortingAsync(propertyName);
        }

        public List<Sorting> GetSortings()
        {
            // Returned in dictionary order, not by Order, and only for columns that have a
            // direction.
            return _sortings.Values.Where(x => x.SortingOrder != RecordSortingOrder.None).ToList();
        }

        private async Task ToggleSortingAsync(string propertyName)
        {
            if (!_sortings.TryGetValue(propertyName, out var sorting))
            {
                sorting = new Sorting
                {
                    TargetType = null,
                    PropertyName = propertyName,
                    SortingOrder = RecordSortingOrder.None,
                };

                InitializeSorting(sorting);
                _sortings[propertyName] = sorting;
                // Raised only when the entry is first created, so a binding to the property named
                // after the column plus "Sorting" can pick up the new object.
                RaisePropertyChanged(propertyName + "Sorting");
            }
           
            switch (sorting.SortingOrder)
            {
                case RecordSortingOrder.None:
                    sorting.SortingOrder = RecordSortingOrder.Ascending;
                    // int.MaxValue puts a newly enabled column after all active ones before
                    // renumbering.
                    sorting.Order = int.MaxValue;
                    break;

                case RecordSortingOrder.Ascending:
                    sorting.SortingOrder = RecordSortingOrder.Descending;
                    break;

                case RecordSortingOrder.Descending:
                    sorting.SortingOrder = RecordSortingOrder.None;
                    break;
            }

            if (sorting.SortingOrder == RecordSortingOrder.None)
            {
                sorting.Order = -1;

            }
            // Worked example: enabling A gives it Order 0, because it is the only active column.
            // Enabling B then gives A 1 and B 2. Switching A off afterwards leaves B alone, with
            // Order 0.
            var enabledSortings = _sortings.Values.Where(x => x.Order >= 0).OrderBy(x => x.Order).ToList();
            var hideAll = enabledSortings.Count == 1;
            for (int i = 0; i < enabledSortings.Count; i++)
            {
                enabledSortings[i].Order = hideAll ? 0 : i+1;
            }
        }
        protected virtual void InitializeSorting(Sorting sorting)
        {
        }

        protected Sorting GetSorting(string propertyName)
        {
            if (_sortings.TryGetValue(propertyName, out var sorting))
            {
                return sorting;
            }

            return null;
        }
        #endregion
    }
}
