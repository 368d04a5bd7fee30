// Stand-in for Orc.Search, written for this project; holds only the members the project calls.
// The project indexes and searches nothing through this service, so its events are never raised.
using System;

namespace Orc.Search
{
    public class SearchService : ISearchService
    {
#pragma warning disable CS0067 // Nothing in the project indexes or searches.
        public event EventHandler<EventArgs> Updating;

        public event EventHandler<EventArgs> Updated;

        public event EventHandler<SearchEventArgs> Searching;

        public event EventHandler<SearchEventArgs> Searched;
#pragma warning restore CS0067
    }
}
