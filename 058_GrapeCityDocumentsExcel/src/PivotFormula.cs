/*
 * Represents one calculated item of a pivot cache by its position in the cache's CalculatedItems
 * list. Formula converts that item's stored text for display, and Name builds a caption from the
 * items it filters on. Setting Index moves the entry within the shared list and refreshes the
 * tables that use the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Excel
{
    internal class PivotFormula : IPivotFormula
    {
        private readonly PivotCache2 _cache;

        #region fields

        /// <summary>
        /// Calculated index
        /// </summary>
        private int _index;

        /// <summary>
        /// Calculated Name
        /// </summary>
        private string _name;

        #endregion

        #region Properties

        /// <summary>
        /// This is the cache's own list, so Move changes it for every reader.
        /// </summary>
        private List<CellFilter> Items => _cache.CalculatedItems;

        /// <inheritdoc />
        public string Formula => _cache.Worksheet.GetNameText(Items[_index].escapedText, null);

        /// <inheritdoc />
        public int Index
        {
            get => _index;
            set
            {
                // Setting the same index does nothing and skips the refresh.
                if (_index == value)
                {
                    return;
                }
                else
                {
                    Move(_index, value);
                }
                _index = value;
                (_cache.Worksheet.DataTables as PivotTableManager).RefreshTablesForCache(_cache);
            }
        }

        /// <inheritdoc />
        public string Name
        {
            get
            {
                // The name is built on first read and reused afterwards.
                if (_name == null)
                {
                    // sort
                    var list = new List<FilterItem>(Items[_index].Filter.Items);
                    // The sort is by descending Position; for example, positions 0, 2 and 1 become
                    // 2, 1 and 0.
                    list.Sort(Compare);

                    var builder = new System.Text.StringBuilder();
                    for (var i = 0; i < list.Count; i++)
                    {
                        FilterItem refItem = list[i];
                        int nIndex4 = refItem.Position;
                        // Only the first value of each filter item is used, and items with no
                        // values add nothing.
                        if (refItem.Values != null && refItem.Values.Count > 0)
                        {
                            int nIndex3 = refItem.Values[0];
                            string caption = _cache.FormatItemValue(_cache.Fields[nIndex4], nIndex3);
                            // Captions containing a space are wrapped in single quotes, and the
                            // captions are joined with single spaces.
                            if (caption.Contains(" "))
                            {
                                caption = "'" + caption + "'";
                            }
                            builder.Append(caption);
                            if (i != list.Count - 1)
                            {
                                builder.Append(" ");
                            }
                        }
                    }
                    _name = builder.ToString();
                }
                return _name;
            }
        }
        #endregion

        public PivotFormula(PivotCache2 cache, int calcIndex)
        {
            _cache = cache;
            _index = calcIndex;
        }

        /// <summary>
        /// Returns 1 when the first position is lower, which gives descending order.
        /// </summary>
        private static int Compare(FilterItem ref1, FilterItem ref2)
        {
            int result = -1;
            if (ref1.Position == ref2.Position)
            {
                result = 0;
            }
            else if (ref1.Position < ref2.Position)
            {
                result = 1;
            }
            return result;
        }

        /// <summary>
        /// Example: with items A, B and C, moving 0 to 2 removes A and reinserts it last, giving B,
        /// C, A.
        /// </summary>
        private void Move(int oldIndex, int newIndex)
        {
            var temp = Items[oldIndex];
            Items.Remove(temp);
            Items.Insert(newIndex, temp);
        }
    }
}
