/*
 * Holds a sheet's rows as BiffRow objects in an OrderedDictionary keyed by the boxed row number.
 * The indexer inserts each new row at its sorted place, so entries stay in ascending row order and
 * the first and last entries give the row range. The column range is found by asking every row's
 * cell collection.
 */
using System;
using System.Collections.Specialized;

namespace GrapeCity.SpreadBuilder
{
    internal class BiffRowTable
    {
        private DDSheet m_ownerSheet;
        /// <summary>
        /// Entry order is row order, which GetFirstRow and GetLastRow rely on when they read index
        /// 0 and the last index.
        /// </summary>
        internal OrderedDictionary _rowsDic = new OrderedDictionary();

        internal BiffRowTable(DDSheet ownerSheet)
        {
            this.OwnerSheet = ownerSheet;
        }

        internal int GetFirstRow()
        {
            if (this._rowsDic.Count == 0)
            {
                return -1;
            }
            return ((BiffRow) this._rowsDic[0]).Row;
        }

        internal int GetLastRow()
        {
            if (this._rowsDic.Count <= 0)
            {
                return -1;
            }
            return ((BiffRow) this._rowsDic[this._rowsDic.Count - 1]).Row;
        }

        /// <summary>
        /// Smallest first column over all rows. Because -1 marks "nothing yet", the first row's
        /// value is always taken as the starting point. Returns -1 when there are no rows.
        /// </summary>
        internal int GetFirstCol()
        {
            int num = -1;
            foreach (BiffRow row in this._rowsDic.Values)
            {
                int firstCol = row.BiffCells.GetFirstCol();
                num = (firstCol < num) || (num == -1) ? firstCol : num;
            }
            return num;
        }

        /// <summary>
        /// Largest last column over all rows; -1 when there are no rows.
        /// </summary>
        internal int GetLastCol()
        {
            int num = -1;
            foreach (BiffRow row in this._rowsDic.Values)
            {
                int lastCol = row.BiffCells.GetLastCol();
                if (lastCol > num)
                {
                    num = lastCol;
                }
            }
            return num;
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return this._rowsDic.Values.GetEnumerator();
        }

        internal DDSheet OwnerSheet
        {
            get
            {
                return this.m_ownerSheet;
            }
            set
            {
                this.m_ownerSheet = value;
            }
        }

        internal void Clear()
        {
            this._rowsDic.Clear();
        }

        /// <summary>
        /// Returns the existing row, or null when it is absent and bCreateIfNotExists is false;
        /// otherwise creates the row and inserts it so ascending order is kept.
        /// </summary>
        internal BiffRow this[int iRow, bool bCreateIfNotExists]
        {
            get
            {
                object rowObj = _rowsDic[(object) iRow];
                if (rowObj == null)
                {
                    if (!bCreateIfNotExists)
                        return null;
                    BiffRow biffRow = new BiffRow(OwnerSheet, iRow);
                    // Scans from the end, so rows appended in increasing order need only one
                    // check. Example: with rows 2, 5, 9 and iRow 7, the check against 9 fails and
                    // the check against 5 passes. 7 goes in at index 2, giving 2, 5, 7, 9.
                    for (int index = _rowsDic.Count - 1; index > -1; --index)
                    {
                        if (iRow > ((BiffRow) _rowsDic[index]).Row)
                        {
                            _rowsDic.Insert(index + 1, (object) iRow, (object) biffRow);
                            return biffRow;
                        }
                    }
                    // No existing row is lower, so the new row goes first.
                    _rowsDic.Insert(0, (object) iRow, (object) biffRow);
                    return biffRow;
                }
                return (BiffRow) rowObj;
            }
        }
        internal int Count
        {
            get
            {
                return this._rowsDic.Count;
            }
        }
    }
}
