// Stand-in for Orc.Search, written for this project; holds only the members the project calls.
using System;

namespace Orc.Search
{
    public interface ISearchService
    {
        event EventHandler<EventArgs> Updating;

        event EventHandler<EventArgs> Updated;

        event EventHandler<SearchEventArgs> Searching;

        event EventHandler<SearchEventArgs> Searched;
    }
}
