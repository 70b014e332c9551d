/*
 * Defines a slicer item, the comparer that orders items, and the list that holds them.
 * SlicerItemList wraps a List, adding lookup by label and sorting with SlicerItemComparer. The
 * comparer puts items with SortKey set first. It then puts non-null values before nulls and
 * numbers before strings, compares strings case-insensitively and numbers numerically, and flips
 * part of that order for descending.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using GrapeCity.Documents.Excel.Core;

namespace GrapeCity.Documents.Excel
{
    internal class SlicerItem2
    {
        //* the content of item
        private string label;

        //* the item of name
        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
            }
        }

        /// <summary>
        /// Raw value from the column's value map; the comparer orders by this value, not by Label.
        /// </summary>
        public object Value;

        //* whether item is selected
        public bool Selected;

        //* whether item is exists data in table
        public bool SortKey;

        //* return this slicer item copied，which is the same with member-wiseClone
        public SlicerItem2 Clone()
        {
            return (SlicerItem2)MemberwiseClone();
        }
    }

    internal class SlicerItemComparer : IComparer<SlicerItem2>
    {
        private readonly SlicerSortOrder sortOrder;

        public SlicerItemComparer(SlicerSortOrder sortOrder)
        {
            this.sortOrder = sortOrder;
        }

        //* to compare one item to another，which implements the interface method of icomparer
        public int Compare(SlicerItem2 x, SlicerItem2 y)
        {
            //* first check the items have dat value in table
            int w = 0;
            // A difference in SortKey decides first: comparing y's key to x's puts true before
            // false, so x true and y false gives -1.
            if (x.SortKey.CompareTo(y.SortKey) == 0)
            {
                //* the items have the same hasdata value
                if (x.Value == null && y.Value == null)
                {
                    // The null cases, and the string-versus-double cases below, return directly
                    // and so skip the descending inversion at the end.
                    return 0;
                }
                else if (x.Value != null && y.Value == null)
                {
                    return -1;
                }
                else if (x.Value == null && y.Value != null)
                {
                    return 1;
                }
                else
                {
                    //* if the types of items are number and string,which is same to excel
                    if (x.Value is string && y.Value is double)
                    {
                        return 1;
                    }
                    else if (x.Value is double && y.Value is string)
                    {
                        return -1;
                    }
                    else if (x.Value is string && y.Value is string)
                    {
                        //* for 2 strings
                        w = TypeReflection.CompareIgnoreCase(x.Value.ToString(), y.Value.ToString());
                    }
                    else if (x.Value is double && y.Value is double)
                    {
                        //* convert both items to double
                        double d1 = Convert.ToDouble(x.Value),
                               d2 = Convert.ToDouble(y.Value);

                        // Value pairs of any other types, such as a bool and a double, leave w at
                        // 0 and count as equal.
                        w = d1.CompareTo(d2);
                    }
                }
            }
            else
            {
                //* the items have the different hasdata value
                w = y.SortKey.CompareTo(x.SortKey);
            }

            //* invert the w if descending，which is the same with pivottable
            if (sortOrder == SlicerSortOrder.Descending)
            {
                // Only w is negated. Non-null values therefore stay before nulls, and numbers
                // before strings, in either order, while the SortKey rule and same-type
                // comparisons flip.
                return w * -1;
            }
            else
            {
                return w;
            }
        }
    }
    internal class SlicerItemList : IList<SlicerItem2>
    {
        private readonly List<SlicerItem2> items = new List<SlicerItem2>();

        public SlicerItem2 this[int index]
        {
            get
            {
                return items[index];
            }
            set
            {
                items[index] = value;
            }
        }

        /// <summary>
        /// Finds the first item whose Label equals val; a null val matches an item with a null
        /// Label. The setter replaces that item and does nothing when none matches.
        /// </summary>
        public SlicerItem2 this[string val]
        {
            get
            {
                SlicerItem2 item = null;

                foreach (SlicerItem2 it in items)
                {
                    if (it.Label != null)
                    {
                        if (it.Label == val)
                        {
                            item = it;
                            break;
                        }
                    }
                    else
                    {
                        if (val == null)
                        {
                            item = it;
                            break;
                        }
                    }
                }

                return item;
            }
            set
            {
                for (int t = 0; t < items.Count; t++)
                {
                    if (items[t].Label != null)
                    {
                        if (items[t].Label == val)
                        {
                            items[t] = value;
                            return;
                        }
                    }
                    else
                    {
                        if (val == null)
                        {
                            items[t] = value;
                            return;
                        }
                    }
                }
            }
        }

        public int Count
        {
            get
            {
                return items.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public void Add(SlicerItem2 item)
        {
            items.Add(item);
        }

        public void Clear()
        {
            items.Clear();
        }

        public bool Contains(SlicerItem2 item)
        {
            return items.Contains(item);
        }

        public void CopyTo(SlicerItem2[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<SlicerItem2> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public int IndexOf(SlicerItem2 item)
        {
            return items.IndexOf(item);
        }

        public void Insert(int index,
                            SlicerItem2 item)
        {
            items.Insert(index, item);
        }

        public bool Remove(SlicerItem2 item)
        {
            return items.Remove(item);
        }

        public void RemoveAt(int index)
        {
            items.RemoveAt(index);
        }

        /// <summary>
        /// List.Sort is not stable, so items that compare equal may change their relative order.
        /// </summary>
        public void SortItems(SlicerSortOrder order)
        {
            items.Sort(new SlicerItemComparer(order));
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public void ReverseItems()
        {
            items.Reverse();
        }
    }
}
