using System;
using System.Collections.Generic;


namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Represents a collection that stores <see cref="ListItem"/> objects.
    /// </summary>
    public class MatchedComboItemCollection : MatchedListItemCollection
    {
        /// <summary>
        /// Wraps the given list directly, so lookups see later changes to it.
        /// </summary>
        internal MatchedComboItemCollection(List<ListItem> itemList) : base(itemList)
        {
        }

        /// <summary>
        /// Determines whether a specified <see cref="ListItem"/> item has already been Added to a target collection.
        /// </summary>
        /// <param name="item">The item to locate in the collection.</param>
        /// <returns>true if item is found in the collection; otherwise, false.</returns>
        public bool Contains(ListItem item)
        {
            // Uses the list's default equality, which for a class without an override is reference
            // identity.
            return _listItems.Contains(item);
        }

        /// <summary>
        /// Returns the zero-based index of the specified <see cref="ListItem"/> item at the first occurrence in a target collection.
        /// </summary>
        /// <param name="item">The item to locate in the collection.</param>
        /// <returns>The first index of item item if found in the list, otherwise  -1.</returns>
        public int IndexOf(ListItem item)
        {
            // Returns -1 when the item is absent; with duplicates, only the first index is
            // returned.
            return _listItems.IndexOf(item);
        }
    }
}
