// Stand-in for Orc.FilterBuilder, written for this project; holds only the members the project calls.
using System;
using Catel;

namespace Orc.FilterBuilder
{
    /// <summary>
    /// The selected filter of the schemes of one filter scheme manager: a selected filter that the manager no longer holds
    /// after it loads or updates its schemes is deselected.
    /// </summary>
    public class FilterService : IFilterService
    {
        private readonly IFilterSchemeManager _filterSchemeManager;
        private FilterScheme _selectedFilter;

        public FilterService()
        {
        }

        public FilterService(IFilterSchemeManager filterSchemeManager)
        {
            Argument.IsNotNull(nameof(filterSchemeManager), filterSchemeManager);

            _filterSchemeManager = filterSchemeManager;
            _filterSchemeManager.Loaded += OnFilterSchemesChanged;
            _filterSchemeManager.Updated += OnFilterSchemesChanged;
        }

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

        private void OnFilterSchemesChanged(object sender, EventArgs e)
        {
            if (_selectedFilter is not null && !_filterSchemeManager.FilterSchemes.Schemes.Contains(_selectedFilter))
            {
                SelectedFilter = null;
            }
        }
    }
}
