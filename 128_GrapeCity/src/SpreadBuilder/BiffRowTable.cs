/*
 * Stores a sheet's rows in an OrderedDictionary keyed by row number and kept in ascending row
 * order, so positional access gives the first and last rows. The indexer finds or creates rows in
 * that order, and the column bounds are gathered from each row's cell table.
 */
using GrapeCity.QuaveRen.Export.Excel.AR;
using System.Collections;
using System.Collections.Specialized;

namespace GrapeCity.SpreadBuilder
{
    internal class BiffRowTable
    {
        private DDSheet m_ownerSheet;
        internal OrderedDictionary _rowsDic = new OrderedDictionary();

        internal BiffRowTable(DDSheet ownerSheet)
        {
            OwnerSheet = ownerSheet;
        }

        internal int GetFirstRow()
        {
            if (_rowsDic.Count == 0)
                return -1;

            // An int argument indexes by position, so index 0 is the lowest row.
            return ((BiffRow)_rowsDic[0]).Row;
        }

        internal int GetLastRow()
        {
            if (_rowsDic.Count <= 0)
                return -1;

            return ((BiffRow)_rowsDic[_rowsDic.Count - 1]).Row;
        }

        internal int GetFirstCol()
        {
            int minFirstCol = -1;
            foreach (BiffRow curRow in _rowsDic.Values)
            {
                int srowFirstCol = curRow.BiffCells.GetFirstCol();
                // A row with no cells reports 0 from its table and pulls the minimum to 0; -1
                // comes back only when there are no rows.
                minFirstCol = srowFirstCol < minFirstCol || minFirstCol == -1 ? srowFirstCol : minFirstCol;
            }

            return minFirstCol;
        }

        internal int GetLastCol()
        {
            int maxLastCol = -1;
            foreach (BiffRow curRow in _rowsDic.Values)
            {
                int srowLastCol = curRow.BiffCells.GetLastCol();
                if (srowLastCol > maxLastCol)
                    maxLastCol = srowLastCol;
            }

            return maxLastCol;
        }

        public IEnumerator GetEnumerator()
        {
            return _rowsDic.Values.GetEnumerator();
        }

        internal DDSheet OwnerSheet
        {
            get => m_ownerSheet;
            set => m_ownerSheet = value;
        }

        internal void Clear()
        {
            _rowsDic.Clear();
        }

        internal BiffRow this[int iRow, bool bCreateIfNotExists]
        {
            get
            {
                // The cast to object selects lookup by key, whereas an int would index by
                // position; a missing key yields null.
                var pRow = (BiffRow)_rowsDic[(object)iRow];
                if (pRow != null)
                    return pRow;
                if (!bCreateIfNotExists)
                    return null;

                var pRecord = new BiffRow(OwnerSheet, iRow);
                int i;
                // Scans back from the end for the last row below iRow and inserts after it. For
                // example, with rows 2, 5 and 9 and iRow 7, the scan stops at 5 and inserts at
                // position 2. If no row is lower, the new row goes first.
                for (i = _rowsDic.Count - 1; i > -1; i--)
                    if (iRow > ((BiffRow)_rowsDic[i]).Row)
                    {
                        _rowsDic.Insert(i + 1, iRow, pRecord);
                        return pRecord;
                    }

                _rowsDic.Insert(0, iRow, pRecord);
                return pRecord;
            }
        }
        internal int Count => _rowsDic.Count;


    }
}
