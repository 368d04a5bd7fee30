// Stand-in for Orc.FilterBuilder, written for this project; holds only the members the project calls.
using System;
using System.Threading.Tasks;

namespace Orc.FilterBuilder
{
    public interface IFilterSchemeManager
    {
        object Scope { get; set; }

        FilterSchemes FilterSchemes { get; }

        event EventHandler<EventArgs> Loaded;

        event EventHandler<EventArgs> Saved;

        event EventHandler<EventArgs> Updated;

        Task LoadAsync(string fileName = null);

        Task SaveAsync(string fileName = null);

        Task UpdateFiltersAsync();
    }
}
