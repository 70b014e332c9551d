/*
 * Holds the values of one pivot cache field, along with flag bits that describe what kinds of
 * values appear and the numeric range they span. Each flag property reads or toggles a single bit
 * of one shared attribute mask. Count, Add and RemoveAt work directly on the backing array. Merge
 * folds a newly built item set into the current one: the new items come first, old items no longer
 * present are appended after them, and it returns a map from old positions to new positions so
 * callers can re-point stored indexes. Clone builds a second instance from the items, flags, range
 * and calculated-item indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.PivotTables
{
    internal class PivotSharedItems : ICloneable<PivotSharedItems>
    {
        #region fields

        /// <summary>
        /// Backing array of item values. It may be null, and Count then reports 0. Merge replaces
        /// it as a whole, while Add and RemoveAt resize it in place.
        /// </summary>
        internal PivotValue[] _items;
        /// <summary>
        /// Clone carries this array over; nothing else in this class reads or writes it.
        /// </summary>
        internal int[] CalculatedItemIndexes;
        /// <summary>
        /// Bit mask behind every Contains* and LongText property; Merge ORs the incoming mask into
        /// it.
        /// </summary>
        PivotSharedItemsAttributes _attr;
        /// <summary>
        /// NaN in _minValue and _maxValue means no numeric range is known; both constructors and
        /// Merge rely on this.
        /// </summary>
        internal double _minValue;
        internal double _maxValue;

        #endregion

        #region constructors

        public PivotSharedItems()
        {
            // A fresh instance starts as text-only with no dates and with semi-mixed types; the
            // second constructor overwrites this mask.
            _attr = PivotSharedItemsAttributes.SemiMixedTypes | PivotSharedItemsAttributes.NonDateTime | PivotSharedItemsAttributes.Text;
            _minValue = _maxValue = double.NaN;
        }

        public PivotSharedItems(PivotValue[] pivotValues, PivotSharedItemsAttributes sharedItemsAttr, double minValue, double maxValue)
            : this()
        {
            _items = pivotValues;
            _attr = sharedItemsAttr;
            // Both bounds are kept only when minValue is finite; otherwise both stay NaN, whatever
            // maxValue holds.
            if (!CoreRT.IsInfinityOrNaN(minValue))
            {
                _minValue = minValue;
                _maxValue = maxValue;
            }
        }
        #endregion

        #region properties
        /// <summary>
        /// Returns the raw mask, so callers can test several flags at once instead of going through
        /// the single-bit properties below.
        /// </summary>
        internal PivotSharedItemsAttributes Attributes
        {
            get { return _attr; }
        }

        /// <summary>
        /// Each property of this form tests one flag and, when set, ORs the bit in or masks it out,
        /// leaving every other bit alone.
        /// </summary>
        internal bool ContainsSemiMixedTypes
        {
            get => (_attr & PivotSharedItemsAttributes.SemiMixedTypes) != 0;
            set
            {
                if (value)
                    _attr |= PivotSharedItemsAttributes.SemiMixedTypes;
                else
                    _attr &= ~PivotSharedItemsAttributes.SemiMixedTypes;
            }
        }

        internal bool ContainsNonDate
        {
            get => (_attr & PivotSharedItemsAttributes.NonDateTime) != 0;
            set
            {
                if (value)
                    _attr |= PivotSharedItemsAttributes.NonDateTime;
                else
                    _attr &= ~PivotSharedItemsAttributes.NonDateTime;
            }
        }

        internal bool ContainsDate
        {
            get => (_attr & PivotSharedItemsAttributes.DateTime) != 0;
            set
            {
                if (value)
                    _attr |= PivotSharedItemsAttributes.DateTime;
                else
                    _attr &= ~PivotSharedItemsAttributes.DateTime;
            }
        }

        internal bool ContainsString
        {
            get => (_attr & PivotSharedItemsAttributes.Text) != 0;
            set
            {
                if (value)
                    _attr |= PivotSharedItemsAttributes.Text;
                else
                    _attr &= ~PivotSharedItemsAttributes.Text;
            }
        }

        internal bool ContainsBlank
        {
            get => (_attr & PivotSharedItemsAttributes.Blank) != 0;
            set
            {
                if (value)
                    _attr |= PivotSharedItemsAttributes.Blank;
                else
                    _attr &= ~PivotSharedItemsAttributes.Blank;
            }
        }

        internal bool ContainsMixedTypes
        {
            get => (_attr & PivotSharedItemsAttributes.MixedType) != 0;
            set
            {
                if (value)
                    _attr |= PivotSharedItemsAttributes.MixedType;
                else
                    _attr &= ~PivotSharedItemsAttributes.MixedType;
            }
        }

        internal bool ContainsNumber
        {
            get => (_attr & PivotSharedItemsAttributes.Number) != 0;
            set
            {
                if (value)
                    _attr |= PivotSharedItemsAttributes.Number;
                else
                    _attr &= ~PivotSharedItemsAttributes.Number;
            }
        }

        internal bool ContainsInteger
        {
            get => (_attr & PivotSharedItemsAttributes.Integer) != 0;
            set
            {
                if (value)
                    _attr |= PivotSharedItemsAttributes.Integer;
                else
                    _attr &= ~PivotSharedItemsAttributes.Integer;
            }
        }


        internal bool LongText
        {
            get => (_attr & PivotSharedItemsAttributes.LongText) != 0;
            set
            {
                if (value)
                    _attr |= PivotSharedItemsAttributes.LongText;
                else
                    _attr &= ~PivotSharedItemsAttributes.LongText;
            }
        }

        internal double MinValue { get { return _minValue; } }

        internal double MaxValue { get { return _maxValue; } }

        /// <summary>
        /// A null item array counts as empty rather than throwing.
        /// </summary>
        internal int Count
        {
            get
            {
                if (_items != null)
                    return _items.Length;
                return 0;
            }
        }

        #endregion

        #region methods
        /// <summary>
        /// Worked example: old [B, A, C] and new [C, D, A]. The old indexes sorted by value give
        /// [1, 0, 2], so uniqueSet becomes [A, B, C]. C is found at 2, so old index 2 maps to 0; D
        /// is not found; A maps old index 1 to 2. The result so far is [C, D, A]. B was not found,
        /// so it is appended at 3, giving [C, D, A, B] with oldIndexesMapping [3, 2, 0]. When there
        /// are no old items, the new array is taken as is and the mapping stays null.
        /// </summary>
        internal void Merge(PivotSharedItems newSharedItems, out int[] oldIndexesMapping)
        {
            var oldItems = this._items;
            var newItems = newSharedItems._items;
            oldIndexesMapping = null;
            if (oldItems != null)
            {
                int oldCount = oldItems.Length;
                var uniqueSet = new DynamicArray<PivotValue>(0);

                // Sorts positions rather than values, so each hit in the sorted copy can be traced
                // back to the old item's original index.
                int[] oldSortedIdx = ArrayHelper.Generate(oldCount);
                Array.Sort(oldSortedIdx, new IndirectAscendingComparer<PivotValue>(oldItems));

                oldIndexesMapping = new int[oldCount];

                for (int i = 0; i < oldCount; i++)
                {
                    uniqueSet.Add(ref oldItems[oldSortedIdx[i]]);
                }

                var oldExistsInNew = new bool[oldCount];
                var mergedItems = new List<PivotValue>();
                if (newItems != null)
                {
                    for (int i = 0, count = newItems.Length; i < count; i++)
                    {
                        var newItem = newItems[i];
                        // A non-negative result is a position in the sorted copy, which
                        // oldSortedIdx turns back into the old item's index.
                        int newIndex = uniqueSet.BinarySearch(newItem, Comparer<PivotValue>.Default);
                        if (newIndex >= 0)
                        {
                            int oldIndex = oldSortedIdx[newIndex];

                            oldExistsInNew[oldIndex] = true;

                            oldIndexesMapping[oldIndex] = i;
                        }
                        mergedItems.Add(newItem);
                    }
                }

                // Old items that vanished are appended after every new item, so the new items keep
                // their own positions unchanged.
                int prevAppendCount = mergedItems.Count;
                for (int i = 0; i < oldCount; i++)
                {
                    if (!oldExistsInNew[i])
                    {
                        // A vanished item is marked unused unless it is a calculated item; a
                        // calculated item keeps whatever flag it already had.
                        oldItems[i].IsUnusedItem = oldItems[i].IsUnusedItem || !oldItems[i].IsCalculatedItem;
                        mergedItems.Add(oldItems[i]);
                        oldIndexesMapping[i] = prevAppendCount++;
                    }
                }
                _items = mergedItems.ToArray();
            }
            else
            {
                _items = newItems;
            }
            _attr |= newSharedItems._attr;

            // An incoming set without a numeric range clears the range entirely. Otherwise the
            // ranges are widened together: for example, 1..5 merged with 3..9 gives 1..9, and NaN
            // merged with 3..9 gives 3..9.
            if (double.IsNaN(newSharedItems.MinValue))
            {
                _minValue = _maxValue = double.NaN;
            }
            else
            {
                _minValue = double.IsNaN(_minValue) ? newSharedItems.MinValue : Math.Min(_minValue, newSharedItems.MinValue);
                _maxValue = double.IsNaN(_maxValue) ? newSharedItems.MaxValue : Math.Max(_maxValue, newSharedItems.MaxValue);
            }
        }

        internal void Add(PivotValue pivotValue)
        {
            // Grows the array by exactly one slot, so repeated calls reallocate each time; _items
            // must already be non-null.
            int oldCount = _items.Length;
            Array.Resize(ref _items, oldCount + 1);
            _items[oldCount] = pivotValue;
        }

        /// <summary>
        /// Shifts the tail left over the removed slot, then trims the last one. For example, with
        /// length 5 and index 1, elements 2..4 move to 1..3 and the length becomes 4. Removing the
        /// last index skips the copy.
        /// </summary>
        internal void RemoveAt(int cacheItemIndex)
        {
            int count = _items.Length - 1;
            if (cacheItemIndex < count)
            {
                Array.Copy(_items, cacheItemIndex + 1, _items, cacheItemIndex, count - cacheItemIndex);
            }
            Array.Resize(ref _items, count);
        }

        public PivotSharedItems Clone()
        {
            PivotSharedItems clone = new PivotSharedItems();
            clone._attr = _attr;
            if (_items != null)
                clone._items = ArrayHelper.Clone(_items, _items.Length);
            clone._maxValue = _maxValue;
            clone._minValue = _minValue;

            if (CalculatedItemIndexes != null)
                clone.CalculatedItemIndexes = ArrayHelper.Clone(CalculatedItemIndexes, _items.Length);
            return clone;
        }
        #endregion
    }
}
