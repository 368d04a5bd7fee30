// Stand-in for Orc.Search, written for this project; holds only the members the project calls.
using System;

namespace Orc.Search
{
    public class SearchEventArgs : EventArgs
    {
        public SearchEventArgs(string filter)
        {
            Filter = filter;
        }

        public string Filter { get; }
    }
}
