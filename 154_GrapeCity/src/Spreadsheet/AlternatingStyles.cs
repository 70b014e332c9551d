/*
 * Keeps the ordered list of stripe styles for either the rows or the columns of one worksheet, as
 * chosen by _isRow. Count grows the list with new AlternatingStyle objects or deletes the surplus,
 * and the explicit interface setters redraw the sheet while stripes are enabled. Composite and
 * CompositeBorder choose a stripe for a row or column index by cycling through the list, then
 * apply it to a format or border being built. CopyTo reproduces the list's format ids in another
 * set, importing them when the two workbooks use different dxf collections.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Provides access to the set of <see cref="AlternatingStyle"/>.
    /// </summary>
    internal sealed class AlternatingStyles : IAlternatingStyles
    {
        private Worksheet _worksheet;
        private DynamicArray<AlternatingStyle> _styles;
        /// <summary>
        /// True for row stripes and false for column stripes; it decides only which axis of the
        /// layout manager is queried when hidden items are skipped.
        /// </summary>
        private bool _isRow;

        public AlternatingStyles(Worksheet worksheet, bool isRow)
        {
            _worksheet = worksheet;
            _isRow = isRow;
            // A new set starts enabled and counts hidden rows or columns when cycling.
            Enabled = IncludeHidden = true;
            _styles = new DynamicArray<AlternatingStyle>(0);
        }

        public IStyle this[int index] => _styles._innerArray[index];

        internal bool Enabled { get; set; }
        bool IAlternatingStyles.Enabled
        {
            get => Enabled;
            set
            {
                // Redraws only when the value actually changes.
                if (Enabled != value)
                {
                    Enabled = value;
                    RefreshUI();
                }
            }
        }

        internal bool IncludeHidden { get; set; }
        bool IAlternatingStyles.IncludeHidden
        {
            get => IncludeHidden;
            set
            {
                // Unlike Enabled, this redraws on every assignment, but only while stripes are
                // enabled.
                IncludeHidden = value;
                if (Enabled) RefreshUI();
            }
        }

        internal int Count
        {
            get => _styles._size;
            set
            {
                // Negative values are ignored. Shrinking from 3 to 1 deletes the styles at indexes
                // 1 and 2 and clears their slots. Growing appends new stripes bound to the
                // workbook style storage.
                if (value >= 0)
                {
                    var count = _styles._size;
                    if (count > value)
                    {
                        AlternatingStyle[] style = _styles._innerArray;
                        for (int i = value; i != count; ++i)
                        {
                            style[i].Delete();
                            style[i] = null!;
                        }
                    }
                    else if (count < value)
                    {
                        do
                        {
                            _styles.Add(new AlternatingStyle(_worksheet, _worksheet._workbook._styles._workbookStyleStorage));
                        }
                        while (++count != value);
                    }

                    // Sets the logical size in both directions, after the deletions or additions.
                    _styles._size = value;
                }
            }
        }
        int IAlternatingStyles.Count
        {
            get => Count;
            set
            {
                Count = value;
                if (Enabled) RefreshUI();
            }
        }

        private void RefreshUI()
        {
            var worksheet = this._worksheet;
            worksheet.NotifyUIManager(0, 0, worksheet._rowCount - 1, worksheet._columnCount - 1, ActionCategory.Layout | ActionCategory.Border, true, false);
        }

        internal void Composite(int index, ref StyleFormat resultFormat)
        {
            // With no stripes, nothing is composited. When hidden items count, the stripe is index
            // modulo count; for example, index 5 with two stripes uses stripe 1.
            var count = _styles._size;
            if (count != 0)
            {
                if (IncludeHidden)
                    index %= count;
                else
                {
                    var layout = _worksheet._layoutManager;
                    var intervalBitmap = _isRow
                        ? layout.GetRowAxisVisibilityAsIntervalBitmap(0, index, false)
                        : layout.GetColumnAxisVisibilityAsIntervalBitmap(0, index);
                    // Subtracts the count that the visibility bitmap reports for 0..index before
                    // taking the modulo. For example, index 5 with a reported count of 1 and two
                    // stripes gives (5 - 1) % 2 = 0. A negative difference leaves the format
                    // unchanged.
                    index = (index - intervalBitmap.GetItemCount(0, index)) % count;
                    if (index < 0) return;
                }
                Styles.Composite(ref resultFormat, _styles._innerArray[index], BorderSides.Default, false);
            }
        }

        /// <summary>
        /// Uses the same stripe selection as Composite, but applies it to a border instead of a
        /// whole format.
        /// </summary>
        internal void CompositeBorder(int index, ref Border resultBorder)
        {
            var count = _styles._size;
            if (count != 0)
            {
                if (IncludeHidden)
                    index %= count;
                else
                {
                    var layout = _worksheet._layoutManager;
                    var intervalBitmap = _isRow
                        ? layout.GetRowAxisVisibilityAsIntervalBitmap(0, index, false)
                        : layout.GetColumnAxisVisibilityAsIntervalBitmap(0, index);
                    index = (index - intervalBitmap.GetItemCount(0, index)) % count;
                    if (index < 0) return;
                }
                Styles.CompositeBorder(ref resultBorder, _styles._innerArray[index], BorderSides.Default);
            }
        }

        /// <summary>
        /// target is cast directly, so it must be an AlternatingStyles. Its Count is set to match
        /// first so the slots exist. Each source stripe whose DxfId is not int.MinValue then passes
        /// its id to the same slot. The id is imported into the target workbook's collection when
        /// the collections differ, and a reference is added for the new holder.
        /// </summary>
        internal void CopyTo(IAlternatingStyles target)
        {
            var srcDxfs = this._worksheet._workbook._styles._workbookStyleStorage._extendDxfs;
            var destationAlternatingStyles = (AlternatingStyles)(object)target;
            var destDxfs = destationAlternatingStyles._worksheet._workbook._styles._workbookStyleStorage._extendDxfs;
            var srcStyles = _styles._innerArray;
            var count = _styles._size;
            destationAlternatingStyles.Count = count;
            var dstStyles = destationAlternatingStyles._styles._innerArray;
            for (var i = 0; i < count; i++)
            {
                var id = srcStyles[i].DxfId;
                if (id != int.MinValue)
                {
                    if (!ReferenceEquals(srcDxfs, destDxfs)) id = destDxfs.Import(srcDxfs, id);
                    dstStyles[i].DxfId = id;
                    destDxfs.IncreaseRefCount(id);
                }
            }
        }
    }
}
