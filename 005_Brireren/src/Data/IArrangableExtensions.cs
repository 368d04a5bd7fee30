/*
 * Renumbers ordered items 1, 2, 3 and so on after one item's Position has changed. The changed
 * item goes to its requested slot, and the item it collided with is moved aside. The method is a
 * lazy iterator: positions are rewritten only while the result is enumerated, so a caller must
 * enumerate it fully for every item to be renumbered.
 */
using Brireren;

using System.Collections.Generic;
using System.Linq;
using Catel.Logging;

namespace Brireren.Data
{
    public static class IArrangableExtensions
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(IArrangableExtensions));
        #endregion

        #region Methods
        public static IEnumerable<TArrangable> UpdatePositions<TArrangable>(this IEnumerable<TArrangable> sourceCollection, TArrangable changedItem = null)
            where TArrangable : class, IArrangable
        {
            Log.Debug("Updating IArrangable items position");

            var position = changedItem?.Position ?? 0;

            var arrangables = sourceCollection as IList<TArrangable> ?? sourceCollection.ToList();

            // Both lists are built before any renumbering, so they reflect the original positions.
            var rightItems = (from x in arrangables
                              where x.Position < position
                              orderby x.Position
                              select x).ToList();

            var leftItems = (from x in arrangables
                             where x.Position > position
                             orderby x.Position
                             select x).ToList();

            position = 1;

            foreach (var rightItem in rightItems)
            {
                rightItem.Position = position++;
                yield return rightItem;
            }

            var replacedItem = (from x in arrangables
                                where x != changedItem && changedItem != null && x.Position == changedItem.Position
                                select x).FirstOrDefault();

            if (changedItem != null && replacedItem != null)
            {
                // At this point, position equals one plus the number of items below the requested
                // slot. With A1, B2, C3 and C set to 2, the result is C at 2 and B at 3. With A
                // set to 2 instead, the result is B at 1, A at 2 and C at 3.
                if (position < changedItem.Position)
                {
                    replacedItem.Position = position++;
                    yield return replacedItem;

                    changedItem.Position = position++;
                    yield return changedItem;
                }
                else
                {
                    changedItem.Position = position++;
                    yield return changedItem;

                    replacedItem.Position = position++;
                    yield return replacedItem;
                }
            }

            if (changedItem != null && replacedItem == null)
            {
                changedItem.Position = position++;
                yield return changedItem;
            }

            foreach (var leftItem in leftItems)
            {
                leftItem.Position = position++;
                yield return leftItem;
            }
        }
        #endregion
    }
}
