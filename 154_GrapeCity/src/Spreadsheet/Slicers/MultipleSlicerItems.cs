/*
 * Groups an array of slicer items so they can be indexed, looked up by value and selected
 * together, and lets the group itself stand in as one slicer item. Name lookups scan the array and
 * compare each item's Value, and Range builds a new group from the matches. Selection changes are
 * pushed to the member items, while the group's own item properties report null or false.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Slicers
{
    internal sealed class MultipleSlicerItems : ISlicerItem, ISlicerItems
    {
        /// <summary>
        /// Stored as passed rather than copied, so changes to the caller's array show through the
        /// indexers and selection methods.
        /// </summary>
        private ISlicerItem[] _slicerItems;
        public MultipleSlicerItems(ISlicerItem[] slicerItems)
        {
            _slicerItems = slicerItems;
        }

        public ISlicerItem this[int index]
        {
            get
            {
                return _slicerItems[index];
            }
        }

        /// <summary>
        /// Matches against each item's Value, not Name, and returns null when nothing matches.
        /// </summary>
        public ISlicerItem this[string name]
        {
            get
            {
                return GetSlicerItem(name);
            }
        }

        public string Caption
        {
            get { return null; }
        }

        public bool Selected
        {
            get
            {
                // Reads false even when every member is selected; only the setter acts on the
                // members.
                return false;
            }

            set
            {
                foreach (ISlicerItem item in _slicerItems)
                {
                    item.Selected = value;
                }
            }
        }

        private ISlicerItem GetSlicerItem(string name)
        {
            for (int i = 0; i < _slicerItems.Length; i++)
            {
                // The first match wins, so items sharing a Value are never reached past the
                // earliest one.
                if (_slicerItems[i].Value == name)
                {
                    return _slicerItems[i];
                }
            }
            return null;
        }

        public bool HasData
        {
            get { return false; }
        }

        public string Name
        {
            get { return null; }
        }

        public string Value
        {
            get { return null; }
        }

        public string SourceNameStandard
        {
            get { return null; }
        }

        public string SourceName
        {
            get { return null; }
        }
        public int Count
        {
            get { return this._slicerItems.Length; }
        }
        public void InitializeBatching()
        {
        }

        public ISlicerItem Range(params string[] names)
        {
            // Names with no match are dropped, so a group of {a, b} asked for ("a", "x") yields a
            // group of one item.
            if (names == null) return null;

            int len = names.Length;
            List<ISlicerItem> temp = new List<ISlicerItem>(len);

            for (int i = 0; i < len; i++)
            {
                ISlicerItem item = GetSlicerItem(names[i]);
                if (item != null)
                {
                    temp.Add(item);
                }
            }
            return new MultipleSlicerItems(temp.ToArray());
        }

        public void Select(params int[] indexes)
        {
            // Sorting the caller's array in place lets one pass walk items and indexes together:
            // {3, 1} becomes {1, 3}, so items 1 and 3 are selected and every other item is
            // cleared.
            Array.Sort(indexes);
            int index = 0;
            for (int i = 0; i < this._slicerItems.Length; i++)
            {
                if (index < indexes.Length && i == indexes[index])
                {
                    this._slicerItems[i].Selected = true;
                    index++;
                }
                else
                {
                    this._slicerItems[i].Selected = false;
                }
            }
        }

        /// <summary>
        /// Both bounds are inclusive; reverse toggles each item, otherwise items are only selected
        /// and those outside the range keep their state.
        /// </summary>
        public void Select(int start, int end, bool reverse = false)
        {
            if (reverse)
            {
                for (int i = start; i <= end; i++)
                {
                    this._slicerItems[i].Selected = !this._slicerItems[i].Selected;
                }
                return;
            }

            for (int i = start; i <= end; i++)
            {
                this._slicerItems[i].Selected = true;
            }
        }

        public void TerminateBatching(bool applyFilter)
        {
        }
    }
}
