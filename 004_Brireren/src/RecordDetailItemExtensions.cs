/*
 * Reorders, searches, filters and regroups trees of RecordDetailItem lists. Every method works in
 * place on the list it is given and recurses through each item's Children. Sorting is either by
 * name or by a name-to-position dictionary that the caller owns and that grows as unseen names
 * turn up. FindRecordDetailItem uses the five compared-value properties, cached in static
 * reflection fields, to find the item that owns a given value object. Group replaces the list's
 * contents with new group items, built either from categories in the settings or from item types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Catel;
using Catel.Collections;
using Catel.Reflection;

namespace Brireren
{
    public static class RecordDetailItemExtensions
    {
        #region Methods
        /// <summary>
        /// None leaves the whole tree untouched. Otherwise siblings are sorted by name, ordinal and
        /// ignoring case, and each Children list is then sorted the same way. List.Sort is
        /// unstable, so names that differ only in case may end up in either order.
        /// </summary>
        public static void SortItemsByName(this List<RecordDetailItem> items, RecordSortingOrder sortingOrder)
        {
            Argument.IsNotNull(() => items);

            if (sortingOrder == RecordSortingOrder.None)
            {
                return;
            }

            // Multiplying the comparison by -1 flips the order: b, A, c sorts to A, b, c ascending
            // and to c, b, A descending.
            var compareInverter = 1;
            if (sortingOrder == RecordSortingOrder.Descending)
            {
                compareInverter = -1;
            }

            items.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase) * compareInverter);

            foreach (RecordDetailItem item in items)
            {
                var childItems = item.Children;
                if (childItems is not null)
                {
                    SortItemsByName(childItems, sortingOrder);
                }
            }
        }

        /// <summary>
        /// The same positions dictionary is used at every depth, so a name has one position
        /// wherever it appears in the tree. The dictionary is changed in place when names are
        /// missing from it, and the caller keeps those additions.
        /// </summary>
        public static void SortItemsByPosition(this List<RecordDetailItem> items, Dictionary<string, int> positions)
        {
            Argument.IsNotNull(() => items);
            Argument.IsNotNull(() => positions);

            // This must run before the OrderBy, because the indexer lookup throws for a name that
            // has no entry.
            EnsureItemsHavePositions(items, positions);

            // OrderBy is stable, so items that share a position keep their current relative order.
            // ReplaceRange writes the result back into the same list instance.
            items.ReplaceRange(items.OrderBy(x => positions[x.Name]).ToList());

            foreach (RecordDetailItem item in items)
            {
                var childItems = item.Children;
                if (childItems is not null)
                {
                    SortItemsByPosition(childItems, positions);
                }
            }
        }

        /// <summary>
        /// Missing names get positions after the current maximum, in alphabetical order. With Id=0,
        /// Name=3 and unknown items Zip and Age, Age gets 4 and Zip gets 5. With an empty
        /// dictionary, the -1 default makes numbering start at 0.
        /// </summary>
        private static void EnsureItemsHavePositions(List<RecordDetailItem> items, Dictionary<string, int> positions)
        {
            var unknownItems = items.Where(x => !positions.ContainsKey(x.Name))
                .OrderBy(x => x.Name)
                .ToList();

            if (unknownItems.Any())
            {
                var highestPosition = positions.Values.DefaultIfEmpty(-1).Max() + 1;

                foreach (var unknownItem in unknownItems)
                {
                    positions[unknownItem.Name] = highestPosition++;
                }
            }
        }

        /// <summary>
        /// Searches depth-first, checking each parent before its children. An item matches when one
        /// of its five compared values is the same object as value, compared by reference and not
        /// by content. Returns the first match, or null.
        /// </summary>
        public static RecordDetailItem FindRecordDetailItem(this List<RecordDetailItem> recordDetailItems, RecordDetailItemValue value)
        {
            Argument.IsNotNull(() => recordDetailItems);
            Argument.IsNotNull(() => value);

            foreach (var recordDetailItem in recordDetailItems)
            {
                foreach (var propertyInfo in _comparedValueProperties)
                {
                    if (propertyInfo.GetValue(recordDetailItem) is RecordDetailItemValue comparedValue && ReferenceEquals(comparedValue, value))
                    {
                        return recordDetailItem;
                    }
                }

                var found = recordDetailItem.Children.FindRecordDetailItem(value);
                if (found is not null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// A blank filter matches everything. Otherwise the item matches if the filter occurs,
        /// ignoring case, in its name, in its value's string form, in any of its five compared
        /// values, or in any descendant. A parent therefore matches when only a child does; filter
        /// ab matches an item named Tab.
        /// </summary>
        public static bool MatchesFilter(this RecordDetailItem item, string filter)
        {
            if (string.IsNullOrWhiteSpace(filter))
            {
                return true;
            }

            if (item.Name.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }

            var valueStr = ObjectToStringHelper.ToString(item.Value);
            if (!string.IsNullOrWhiteSpace(valueStr))
            {
                if (valueStr.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }

            if (MatchesFilter(item.ComparedValue1, filter))
            {
                return true;
            }

            if (MatchesFilter(item.ComparedValue2, filter))
            {
                return true;
            }

            if (MatchesFilter(item.ComparedValue3, filter))
            {
                return true;
            }

            if (MatchesFilter(item.ComparedValue4, filter))
            {
                return true;
            }

            if (MatchesFilter(item.ComparedValue5, filter))
            {
                return true;
            }

            foreach (var childItem in item.Children)
            {
                if (MatchesFilter(childItem, filter))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A null compared value never matches, and neither does a value whose string form is
        /// blank.
        /// </summary>
        public static bool MatchesFilter(this RecordDetailItemValue itemValue, string filter)
        {
            if (itemValue is null)
            {
                return false;
            }

            var valueStr = ObjectToStringHelper.ToString(itemValue.Value);
            if (!string.IsNullOrWhiteSpace(valueStr))
            {
                if (valueStr.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Any grouping value other than Type or Category leaves the list unchanged.
        /// </summary>
        public static void Group(this List<RecordDetailItem> items, IEnumerable<RecordDetailItemSettings> itemsSettings, RecordGrouping grouping)
        {
            switch (grouping)
            {
                case RecordGrouping.None:
                    break;

                case RecordGrouping.Type:
                    GroupByType(items, itemsSettings, grouping);
                    break;

                case RecordGrouping.Category:
                    GroupItemsByCategory(items, itemsSettings, grouping);
                    break;
            }
        }

        /// <summary>
        /// An item is dropped from the list entirely when no settings entry has an AttributeName
        /// equal to its name (ordinal, case-sensitive) or when that entry is not visible. The
        /// remaining items are bucketed by category, and a blank category counts as No category.
        /// </summary>
        private static void GroupItemsByCategory(List<RecordDetailItem> items, IEnumerable<RecordDetailItemSettings> itemsSettings, RecordGrouping grouping)
        {
            Argument.IsNotNull(() => items);
            Argument.IsNotNull(() => itemsSettings);

            var groupedItems = new Dictionary<string, List<RecordDetailItem>>();

            foreach (var item in items)
            {
                var itemsSettingsList = itemsSettings as IList<RecordDetailItemSettings> ?? itemsSettings.ToArray();
                var itemSettings = itemsSettingsList.FirstOrDefault(x => string.Equals(x.AttributeName, item.Name));
                if (itemSettings is not null && itemSettings.IsVisible)
                {
                    var itemCategory = itemSettings.Category;
                    if (string.IsNullOrWhiteSpace(itemCategory))
                    {
                        itemCategory = "No category";
                    }

                    if (!groupedItems.TryGetValue(itemCategory, out var groupedItemsList))
                    {
                        groupedItemsList = new List<RecordDetailItem>();
                        groupedItems[itemCategory] = groupedItemsList;
                    }
                    groupedItemsList.Add(item);
                }
            }

            // The list is rebuilt in place with named categories in alphabetical order and No
            // category last. TryGetValue skips the appended No category key when no item fell into
            // it.
            items.Clear();

            var unknownCategoryName = "No category";
            foreach (var key in groupedItems.Keys
                .Where(x => !string.Equals(unknownCategoryName, x))
                .OrderBy(x => x)
                .Concat(new [] { unknownCategoryName }))
            {
                if (groupedItems.TryGetValue(key, out var groupItems))
                {
                    var group = new RecordDetailItem
                    {
                        Name = key
                    };

                    group.Children.AddRange(groupItems);

                    items.Add(group);
                }
            }
        }

        /// <summary>
        /// Items with no Type are grouped under IObjectWithMetadata and shown as Objects. Typed
        /// items first have their own Children grouped the same way, recursively. The children of
        /// Objects items are left as they are.
        /// </summary>
        private static void GroupByType(List<RecordDetailItem> items, IEnumerable<RecordDetailItemSettings> itemsSettings, RecordGrouping grouping)
        {
            var groupedItems = new Dictionary<Type, List<RecordDetailItem>>();
            var groupNames = new Dictionary<Type, string>();

            foreach (var item in items)
            {
                var itemType = item.Type ?? typeof(Orc.Metadata.IObjectWithMetadata);
                if (!groupedItems.ContainsKey(itemType))
                {
                    groupedItems[itemType] = new List<RecordDetailItem>();
                    groupNames[itemType] = (itemType == typeof(Orc.Metadata.IObjectWithMetadata)) ? "Objects" : itemType.UnwrapIfNullable().ConvertToUserFriendlyString();
                }

                if (itemType != typeof(Orc.Metadata.IObjectWithMetadata))
                {
                    var childItems = item.Children;
                    if (childItems is not null && childItems.Count > 0)
                    {
                        Group(childItems, itemsSettings, grouping);
                    }
                }

                groupedItems[itemType].Add(item);
            }

            items.Clear();

            // Groups are added in order of display name, not in the order their types were first
            // seen.
            foreach (var groupName in groupNames.OrderBy(x => x.Value))
            {
                var key = groupName.Key;

                var group = new RecordDetailItem
                {
                    Name = groupNames[key]
                };

                var groupItems = groupedItems[key];
                group.Children.AddRange(groupItems);

                items.Add(group);
            }
        }

        private static readonly PropertyInfo _comparedValue1PropertyInfo = typeof(RecordDetailItem).GetPropertyEx("ComparedValue1", true, false, true);
        private static readonly PropertyInfo _comparedValue2PropertyInfo = typeof(RecordDetailItem).GetPropertyEx("ComparedValue2", true, false, true);
        private static readonly PropertyInfo _comparedValue3PropertyInfo = typeof(RecordDetailItem).GetPropertyEx("ComparedValue3", true, false, true);
        private static readonly PropertyInfo _comparedValue4PropertyInfo = typeof(RecordDetailItem).GetPropertyEx("ComparedValue4", true, false, true);
        private static readonly PropertyInfo _comparedValue5PropertyInfo = typeof(RecordDetailItem).GetPropertyEx("ComparedValue5", true, false, true);

        /// <summary>
        /// Static fields initialize in textual order, so this list must stay below the five fields
        /// it reads. If it were moved above them, it would hold nulls.
        /// </summary>
        private static readonly List<PropertyInfo> _comparedValueProperties = new List<PropertyInfo>
        {
            _comparedValue1PropertyInfo, 
            _comparedValue2PropertyInfo, 
            _comparedValue3PropertyInfo, 
            _comparedValue4PropertyInfo, 
            _comparedValue5PropertyInfo
        };
        #endregion
    }
}
