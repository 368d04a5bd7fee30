// Stand-in for Orchestra's recently used items service (Orchestra.Services), written for this project; holds only the members the project calls.
// The items (newest first) and the pinned items are kept in recentlyuseditems.xml in the user's roaming application data
// directory, written on every change. Names are compared without case, as they are paths. Pinning copies an item to the
// pinned list and leaves the recent list as it is.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Catel;
using Catel.IO;
using Catel.Logging;
using Catel.Services;
using Orchestra.Models;

namespace Orchestra.Services
{
    public class RecentlyUsedItemsService : IRecentlyUsedItemsService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(RecentlyUsedItemsService));

        private readonly object _lock = new object();
        private readonly string _fileName;
        private readonly List<RecentlyUsedItem> _items = new List<RecentlyUsedItem>();
        private readonly List<RecentlyUsedItem> _pinnedItems = new List<RecentlyUsedItem>();

        public RecentlyUsedItemsService(IAppDataService appDataService)
        {
            Argument.IsNotNull(nameof(appDataService), appDataService);

            _fileName = System.IO.Path.Combine(appDataService.GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming), "recentlyuseditems.xml");

            Load();
        }

        public IEnumerable<RecentlyUsedItem> Items
        {
            get
            {
                lock (_lock)
                {
                    return _items.ToArray();
                }
            }
        }

        public IEnumerable<RecentlyUsedItem> PinnedItems
        {
            get
            {
                lock (_lock)
                {
                    return _pinnedItems.ToArray();
                }
            }
        }

        public event EventHandler<EventArgs> Updated;

        /// <summary>
        /// This stub keeps every added item, so the recent list grows without limit; Orchestra's
        /// service has a maximum item count and drops the oldest items beyond it.
        /// </summary>
        public void AddItem(RecentlyUsedItem item)
        {
            Argument.IsNotNull(nameof(item), item);

            lock (_lock)
            {
                _items.RemoveAll(x => IsSameName(x.Name, item.Name));
                _items.Insert(0, item);
                Save();
            }

            Updated?.Invoke(this, EventArgs.Empty);
        }

        public void RemoveItem(RecentlyUsedItem item)
        {
            Argument.IsNotNull(nameof(item), item);

            lock (_lock)
            {
                if (_items.RemoveAll(x => IsSameName(x.Name, item.Name)) == 0)
                {
                    return;
                }

                Save();
            }

            Updated?.Invoke(this, EventArgs.Empty);
        }

        public void PinItem(string name)
        {
            Argument.IsNotNullOrWhitespace(nameof(name), name);

            lock (_lock)
            {
                if (_pinnedItems.Any(x => IsSameName(x.Name, name)))
                {
                    return;
                }

                var item = _items.FirstOrDefault(x => IsSameName(x.Name, name)) ?? new RecentlyUsedItem(name, DateTime.Now);
                _pinnedItems.Insert(0, item);
                Save();
            }

            Updated?.Invoke(this, EventArgs.Empty);
        }

        public void UnpinItem(string name)
        {
            Argument.IsNotNullOrWhitespace(nameof(name), name);

            lock (_lock)
            {
                if (_pinnedItems.RemoveAll(x => IsSameName(x.Name, name)) == 0)
                {
                    return;
                }

                Save();
            }

            Updated?.Invoke(this, EventArgs.Empty);
        }

        private static bool IsSameName(string name1, string name2) => string.Equals(name1, name2, StringComparison.OrdinalIgnoreCase);

        private void Load()
        {
            if (!File.Exists(_fileName))
            {
                return;
            }

            try
            {
                var root = XDocument.Load(_fileName).Root;
                _items.AddRange(ReadItems(root?.Element("Items")));
                _pinnedItems.AddRange(ReadItems(root?.Element("PinnedItems")));
            }
            catch (Exception ex) when (ex is IOException || ex is XmlException || ex is UnauthorizedAccessException || ex is FormatException)
            {
                Log.Warning(ex, "Cannot read the recently used items from '{0}', starting with none", _fileName);
            }
        }

        private static IEnumerable<RecentlyUsedItem> ReadItems(XElement element)
        {
            if (element is null)
            {
                return Enumerable.Empty<RecentlyUsedItem>();
            }

            return element.Elements("Item")
                .Select(x => new RecentlyUsedItem((string)x.Attribute("Name"), DateTime.Parse((string)x.Attribute("DateTime"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)))
                .Where(x => !string.IsNullOrWhiteSpace(x.Name))
                .ToList();
        }

        private void Save()
        {
            try
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(_fileName));
                var document = new XDocument(new XElement("RecentlyUsedItems",
                    new XElement("Items", _items.Select(WriteItem)),
                    new XElement("PinnedItems", _pinnedItems.Select(WriteItem))));
                document.Save(_fileName);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                Log.Warning(ex, "Cannot write the recently used items to '{0}'", _fileName);
            }
        }

        private static XElement WriteItem(RecentlyUsedItem item)
            => new XElement("Item", new XAttribute("Name", item.Name), new XAttribute("DateTime", item.DateTime.ToString("o", CultureInfo.InvariantCulture)));
    }
}
