// Stand-in for Orc.FilterBuilder, written for this project; holds only the members the project calls.
using System;

namespace Orc.FilterBuilder
{
    public class FilterService : IFilterService
    {
        private FilterScheme _selectedFilter;

        public FilterScheme SelectedFilter
        {
            get => _selectedFilter;
            set
            {
                if (ReferenceEquals(_selectedFilter, value))
                {
                    return;
                }

                if (_selectedFilter is not null)
                {
                    _selectedFilter.IsSelected = false;
                }

                _selectedFilter = value;
                if (value is not null)
                {
                    value.IsSelected = true;
                }

                SelectedFilterChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler<EventArgs> SelectedFilterChanged;
    }
}
