// Stand-in for Orc.FilterBuilder, written for this project; holds only the members the project calls.
using System;

namespace Orc.FilterBuilder
{
    public interface IFilterService
    {
        FilterScheme SelectedFilter { get; set; }

        event EventHandler<EventArgs> SelectedFilterChanged;
    }
}
