// Stand-in for Orchestra's RecentlyUsedItem (Orchestra.Models), written for this project; holds only the members the project calls.
using System;

namespace Orchestra.Models
{
    public class RecentlyUsedItem
    {
        public RecentlyUsedItem(string name, DateTime dateTime)
        {
            Name = name;
            DateTime = dateTime;
        }

        public string Name { get; }

        public DateTime DateTime { get; }
    }
}
