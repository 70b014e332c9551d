/*
 * Keeps per-column width and XF settings as a list of BiffColInfo entries ordered by firstCol,
 * with GetCreateColumn creating one entry per column. Lookups go through the linear scan in
 * GetColumn, which also yields the insertion point that keeps the order. The getters fall back to
 * width 960 and XF 15 for columns that have no entry. Compact copies the entries into a caller's
 * collection and folds an entry into the previous output entry when its test holds. CleanupFormats
 * clears either that collection or the internal list.
 */
using GrapeCity.QuaveRen.Export.Excel.AR;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.SpreadBuilder
{
	/// <summary>
	/// Summary description for BiffColInfos.
    /// A Column Information Table containing size and formatting information 
    /// for the columns in a sheet.
	/// </summary>
	internal class BiffColInfos
	{
		private List<BiffColInfo>  _colInfos = new List<BiffColInfo>();

		/// <summary>
		/// A null entry is ignored; otherwise width and XF are set to the same defaults the getters
		/// return for missing columns.
		/// </summary>
		public void FillDefault( BiffColInfo colInfo ) 
		{
			if ( null == colInfo )
				return;
			colInfo.width = DEFAULT_EXCEL_COLUMN_WIDTH;
            colInfo.xfIndex = 15;
		}

        internal static readonly int EXCELTWIPSPERCHARACTERWIDTH = 100;

        #region [ default constants ]

        internal static readonly ushort DEFAULT_EXCEL_COLUMN_WIDTH = 960;
        internal static readonly ushort EXCEL_VERTICAL_PLACEMENT_RATIO = 256;
        #endregion
		public BiffColInfos()
		{
		}

		        public void SetColumnWidth(short colIndex, ushort val)
        {
            GetCreateColumn(colIndex).width = val;
        }

        public ushort GetColumnWidth(short argColIndex)
        {
            int nIndex = GetColumn(argColIndex, out var bExists);
            if (!bExists)
            {
                return DEFAULT_EXCEL_COLUMN_WIDTH;
            }

            return _colInfos[nIndex].width;
        }

        public void SetColumnXF(short colIndex, ushort xfIndex)
        {
            GetCreateColumn(colIndex).xfIndex = xfIndex;
        }

        public ushort GetColumnXF(short iCol)
        {
            int nIndex = GetColumn(iCol, out var bExists);
            if (!bExists)
            {
                return 15;
            }

            return _colInfos[nIndex].xfIndex;
        }

        /// <summary>
        /// Returns the index of the first entry whose firstCol is at least col, or Count if there
        /// is none; bExists is true only when that entry starts exactly at col. Example: with
        /// entries at 1, 4 and 9 and col 5, the scan stops at index 2 with bExists false, and 2 is
        /// where a new entry for column 5 goes.
        /// </summary>
        public int GetColumn(short col, out bool bExists)
        {
            BiffColInfo colInfo = null;
            int nIndex;

            for (nIndex = 0; nIndex < _colInfos.Count; ++nIndex)
            {
                colInfo = (BiffColInfo)_colInfos[nIndex];
                if (colInfo.firstCol >= col)
                    break;
            }

            // When the loop ran off the end, colInfo is the last entry, whose firstCol is below
            // col, so bExists stays false.
            if (colInfo != null && colInfo.firstCol == col)
            {
                bExists = true;
            }
            else
            {
                bExists = false;
            }

            return nIndex;
        }
        public BiffColInfo GetCreateColumn(short col)
        {
            BiffColInfo          pColInfo;
            bool                 fExisting = false;
            int                  colPos = GetColumn(col, out fExisting);

            if (!fExisting)
            {
                pColInfo = new BiffColInfo();

                if (pColInfo == null)
                    return null;

                FillDefault(pColInfo);
                pColInfo.firstCol = col;
                pColInfo.lastCol = col;
                // Inserting at the position from GetColumn keeps the list sorted by firstCol.
                _colInfos.Insert(colPos, pColInfo);
            }
            else
                pColInfo = (BiffColInfo) _colInfos[colPos];

            return pColInfo;
        }
		
		/// <summary>
		/// pDest must not be null; each output entry is a fresh copy, so changes to the output
		/// leave the stored entries alone.
		/// </summary>
		public void Compact(ICollection<BiffColInfo> pDest) 
		{
			int             size = _colInfos.Count;
			if (size == 0)
				return ;
		    BiffColInfo     pActive = new BiffColInfo();
		    BiffColInfo     pCur = (BiffColInfo) _colInfos[0];
		
		    pActive.bCollapsed = pCur.bCollapsed;
		    pActive.bHidden = pCur.bHidden;
		    pActive.firstCol = pCur.firstCol;
		    pActive.lastCol = pCur.lastCol;
		    pActive.outlineLevel = pCur.outlineLevel;
		    pActive.reserved1 = pCur.reserved1;
		    pActive.reserved2 = pCur.reserved2;
		    pActive.reserved3 = pCur.reserved3;
		    pActive.width = pCur.width;
		    pActive.xfIndex = pCur.xfIndex;

			for (int n=1; n < size; n++) 
			{
				pCur = (BiffColInfo) _colInfos[n];
				// The current entry extends the active one only when its lastCol equals its own
				// firstCol minus one and its collapsed, hidden, outline, width and XF values
				// match; otherwise the active entry is emitted and a copy of the current one takes
				// its place.
				if (pCur.lastCol == pCur.firstCol-1
					&& pCur.bCollapsed == pActive.bCollapsed
					&& pCur.bHidden == pActive.bHidden
					&& pCur.outlineLevel == pActive.outlineLevel
					&& pCur.width == pActive.width
					&& pCur.xfIndex == pActive.xfIndex			)
					pActive.lastCol++;
				else 
				{
					pDest.Add(pActive);

					pActive = new BiffColInfo();
					pActive.bCollapsed = pCur.bCollapsed;
					pActive.bHidden = pCur.bHidden;
					pActive.firstCol = pCur.firstCol;
					pActive.lastCol = pCur.lastCol;
					pActive.outlineLevel = pCur.outlineLevel;
					pActive.reserved1 = pCur.reserved1;
					pActive.reserved2 = pCur.reserved2;
					pActive.reserved3 = pCur.reserved3;
					pActive.width = pCur.width;
					pActive.xfIndex = pCur.xfIndex;
				}
			}
			
		    // The loop emits an entry only when a new one replaces it, so the final active entry
		    // is added here.
		    pDest.Add(pActive);

		}
		
		/// <summary>
		/// Passing null clears this table's own entries; a non-null collection is cleared instead,
		/// and the table is left untouched.
		/// </summary>
		public void CleanupFormats(ICollection<BiffColInfo> pArray) 
		{	
			if (null == pArray)
				_colInfos.Clear();
			else
				pArray.Clear();
		}

        public int GetNumberofColumns()
        {
            return _colInfos.Count;
        }
    }
}
