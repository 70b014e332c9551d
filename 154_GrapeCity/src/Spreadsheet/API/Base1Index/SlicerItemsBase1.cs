/*
 * Gives slicer items a one-based view by wrapping a zero-based ISlicerItems and forwarding each
 * call. The indexer and both Select overloads subtract one from every position. Name lookups,
 * Range and the batching calls pass through unchanged.
 */
using System;
using System.Linq;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    internal sealed class SlicerItemsBase1 : GrapeCity.Spreadsheet.Slicers.ISlicerItems
    {
        private GrapeCity.Spreadsheet.Slicers.ISlicerItems _slicerItems;
        public SlicerItemsBase1(GrapeCity.Spreadsheet.Slicers.ISlicerItems slicerItems)
        {
            _slicerItems = slicerItems;
        }

        public GrapeCity.Spreadsheet.Slicers.ISlicerItem this[int index]
        {
            get
            {
                // Index 1 reads the wrapped item 0.
                return _slicerItems[index - 1];
            }
        }

        public GrapeCity.Spreadsheet.Slicers.ISlicerItem this[string name]
        {
            get
            {
                return _slicerItems[name];
            }
        }

        public int Count
        {
            get
            {
                return _slicerItems.Count;
            }
        }

        public void InitializeBatching()
        {
            _slicerItems.InitializeBatching();
        }

        public GrapeCity.Spreadsheet.Slicers.ISlicerItem Range(params string[] names)
        {
            return _slicerItems.Range(names);
        }

        public void Select(params int[] indexes)
        {
            // A null or empty list gives a count of zero, and then nothing is forwarded.
            var count = indexes == null ? 0 : indexes.Length;
            if (count > 0)
            {
                // A new array receives the shifted values, so the caller's array is left as it
                // was. { 2, 5 } is forwarded as { 1, 4 }.
                var i_indexes = new int[count];
                for (var i = 0; i < count; i++)
                {
                    i_indexes[i] = indexes[i]-1;
                }
                _slicerItems.Select(i_indexes);
            }
        }

        public void Select(int start, int end, bool reverse = false)
        {
            // Both ends move down by one, so a call with 1 and 3 forwards 0 and 2. reverse is
            // passed unchanged.
            _slicerItems.Select(start-1, end-1, reverse);
        }

        public void TerminateBatching(bool applyFilter)
        {
            _slicerItems.TerminateBatching(applyFilter);
        }
    }
}
