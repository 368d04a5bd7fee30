// Stand-in for Orchestra's recently used items service (Orchestra.Services), written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;
using Orchestra.Models;

namespace Orchestra.Services
{
    public interface IRecentlyUsedItemsService
    {
        IEnumerable<RecentlyUsedItem> Items { get; }

        IEnumerable<RecentlyUsedItem> PinnedItems { get; }

        event EventHandler<EventArgs> Updated;

        void AddItem(RecentlyUsedItem item);

        void RemoveItem(RecentlyUsedItem item);

        void PinItem(string name);

        void UnpinItem(string name);
    }
}
