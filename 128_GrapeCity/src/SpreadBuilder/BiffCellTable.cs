/*
 * Holds the cells of one row keyed by column index, in a sorted list so keys run in ascending
 * column order and the first and last keys give the row's column bounds. The typed setters handle
 * three cases. If the column is absent, they create a cell with the default XF. If the existing
 * cell has the same value type, they update it in place. If it has another type, they replace it
 * with a new cell that keeps the old XF index. AddCell, Remove and Clear maintain a cached highest
 * column, so GetLastCol need not read the keys on every call.
 */
using GrapeCity.QuaveRen.Export.Excel.AR;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.SpreadBuilder
{
    internal class BiffCellTable
    {
        /// <summary>
        /// SortedList keeps columns ordered, so enumeration and First/Last on Keys follow column
        /// order.
        /// </summary>
        private readonly IDictionary<int, Cells.CellBase> _cellsDic = new SortedList<int, Cells.CellBase>();
        /// <summary>
        /// Cached highest column key; -1 means empty or not yet loaded, in which case GetLastCol
        /// reads it from the keys.
        /// </summary>
        private int _maxCol = -1;

        #region Constructors (1)

        internal BiffCellTable(BiffRow parentRow)
        {
            _parentRow = parentRow;
        }

        #endregion Constructors

        #region Properties (4)

        internal int Count => _cellsDic.Count;

        internal BiffRow OwnerRow => _parentRow;

        #endregion Properties

        #region Indexers (1)

        /// <summary>
        /// A missing column returns null unless creation is requested, in which case a blank cell
        /// with the default XF is added.
        /// </summary>
        internal Cells.CellBase this[int col, bool bCreateIfNotExists]
        {
            get
            {
                if (!_cellsDic.TryGetValue(col, out var pCellBase))
                    return bCreateIfNotExists ? SetCellBlank(col) : null;
                return pCellBase;
            }
        }

        #endregion Indexers

        #region Methods (16)

        // Public Methods (8) 

        internal Cells.CellBlank SetCellBlank(int iColumn)
        {
            if (!_cellsDic.TryGetValue(iColumn, out var pCellBase))
            {
                var pCell = new Cells.CellBlank(OwnerRow, iColumn, BiffRow.DEFAULT_CELL_XF);
                AddCell(iColumn, pCell);
                return pCell;
            }

            // An existing blank is returned as it is, keeping its XF.
            if (Cells.CellValueTypes.Blank == pCellBase.CellValueType)
                return (Cells.CellBlank)pCellBase;

            // A cell of another type is replaced, and its XF index is carried over so formatting
            // survives the type change; the key already exists, so _maxCol needs no update.
            var pCell2 = new Cells.CellBlank(OwnerRow, iColumn, pCellBase.XFIndex);
            _cellsDic[iColumn] = pCell2;
            return pCell2;
        }

        internal Cells.CellNumber SetCellNumber(int iColumn, double dblValue)
        {
            if (!_cellsDic.TryGetValue(iColumn, out var pCellBase))
            {
                var pCell = new Cells.CellNumber(OwnerRow, iColumn, BiffRow.DEFAULT_CELL_XF);
                AddCell(iColumn, pCell);

                pCell.ValueNumber = dblValue;
                return pCell;
            }

            // Same-type cell: only the value changes, and the object and its XF are kept.
            if (Cells.CellValueTypes.Double == pCellBase.CellValueType)
            {
                var pExisting = (Cells.CellNumber)pCellBase;
                pExisting.ValueNumber = dblValue;
                return pExisting;
            }

            Cells.CellNumber pCell2 = new Cells.CellNumber(OwnerRow, iColumn, pCellBase.XFIndex);
            _cellsDic[iColumn] = pCell2;
            pCell2.ValueNumber = dblValue;
            return pCell2;
        }

        internal Cells.CellLabel SetCellLabel(int iColumn, string sValue)
        {
            if (!_cellsDic.TryGetValue(iColumn, out var pCellBase))
            {
                var pCell = new Cells.CellLabel(OwnerRow, iColumn, BiffRow.DEFAULT_CELL_XF);
                AddCell(iColumn, pCell);
                pCell.ValueText = sValue;
                return pCell;
            }

            if (Cells.CellValueTypes.Text == pCellBase.CellValueType)
            {
                var pExisting = (Cells.CellLabel)pCellBase;
                pExisting.ValueText = sValue;
                return pExisting;
            }

            var pCell2 = new Cells.CellLabel(OwnerRow, iColumn, pCellBase.XFIndex);
            _cellsDic[iColumn] = pCell2;
            pCell2.ValueText = sValue;
            return pCell2;
        }

        internal Cells.CellBool SetCellBoolean(int iColumn, bool theValue)
        {
            if (!_cellsDic.TryGetValue(iColumn, out var pCellBase))
            {
                var pCell = new Cells.CellBool(OwnerRow, iColumn, BiffRow.DEFAULT_CELL_XF);
                AddCell(iColumn, pCell);
                pCell.ValueBool = theValue;
                return pCell;
            }

            if (Cells.CellValueTypes.Boolean == pCellBase.CellValueType)
            {
                var pExisting = (Cells.CellBool)pCellBase;
                pExisting.ValueBool = theValue;
                return pExisting;
            }

            var pCell2 = new Cells.CellBool(OwnerRow, iColumn, pCellBase.XFIndex);
            _cellsDic[iColumn] = pCell2;
            pCell2.ValueBool = theValue;
            return pCell2;
        }

        internal Cells.CellError SetCellError(int iColumn, Cells.BiffCellBoolErrValues theValue)
        {
            // True and False share the enumeration with the error codes but belong to boolean
            // cells, so they are rejected before any cell is touched.
            switch (theValue)
            {
                case Cells.BiffCellBoolErrValues.False:
                case Cells.BiffCellBoolErrValues.True:
                    throw new System.ArgumentException("Cannot be a boolean value.");
                default:
                    if (!_cellsDic.TryGetValue(iColumn, out var pCellBase))
                    {
                        var pCell = new Cells.CellError(OwnerRow, iColumn, BiffRow.DEFAULT_CELL_XF);
                        AddCell(iColumn, pCell);
                        pCell.ValueError = theValue;
                        return pCell;
                    }

                    if (Cells.CellValueTypes.Error == pCellBase.CellValueType)
                    {
                        var pExisting = (Cells.CellError)pCellBase;
                        pExisting.ValueError = theValue;
                        return pExisting;
                    }

                    var pCell2 = new Cells.CellError(OwnerRow, iColumn, pCellBase.XFIndex);
                    _cellsDic[iColumn] = pCell2;
                    pCell2.ValueError = theValue;
                    return pCell2;
            }
        }

        /// <summary>
        /// The first key is the lowest column; an empty row reports 0, not -1.
        /// </summary>
        internal int GetFirstCol() => Count == 0 ? 0 : _cellsDic[_cellsDic.Keys.First()].Column;

        /// <summary>
        /// Example: with cells at columns 2 and 7 and _maxCol at -1, key 7 is read and cached, so
        /// later calls skip Keys.Last until Remove or Clear changes the cache.
        /// </summary>
        internal int GetLastCol() =>
            Count == 0 ? 0 : _cellsDic[_maxCol < 0 ? (_maxCol = _cellsDic.Keys.Last()) : _maxCol].Column;

        /// <summary>
        /// Yields cells in ascending column order.
        /// </summary>
        public IEnumerator<Cells.CellBase> GetEnumerator()
        {
            return _cellsDic.Select(p => p.Value).GetEnumerator();
        }

        public void Clear()
        {
            _cellsDic.Clear();
            _maxCol = -1;
        }

        public void Remove(int column)
        {
            _cellsDic.Remove(column);
            // The cache is recomputed from the keys because the removed column may have been the
            // highest; it becomes -1 when the row is left empty.
            _maxCol = _cellsDic.Count > 0 ? _cellsDic.Keys.Last() : -1;
        }

        // Private Methods (1) 

        private void AddCell(int columnIndex, Cells.CellBase c)
        {
            // Indexer assignment overwrites an existing key instead of throwing; Max keeps the
            // cache at the highest column added.
            _cellsDic[columnIndex] = c;
            _maxCol = System.Math.Max(_maxCol, columnIndex);
        }

        #endregion Methods

        private readonly BiffRow _parentRow;
    }
}
