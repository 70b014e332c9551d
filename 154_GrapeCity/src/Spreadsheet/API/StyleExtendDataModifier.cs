/*
 * Provides two style modifiers used by the worksheet API. One fills in a fixed number format on
 * cells lacking a positive format id. The other writes a whole StyleFormat, or a copy of stored
 * style data, onto each cell of a rectangle. Each rewrites a cell's StyleData in Intern and
 * returns the interned id, using Int32.MinValue for empty data and Int32.MinValue + 1 where the
 * cell is left as it was.
 */
using System;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Core;

namespace GrapeCity.Spreadsheet.API
{
    sealed class NumberFormat2EmptyCellModifier : StyleModifier
    {
        int _numFmtId;

        public NumberFormat2EmptyCellModifier(WorksheetStyleStorage worksheetStyleStorage, int numFmtId)
            : base(worksheetStyleStorage)
        {
            _numFmtId = numFmtId;
        }

        internal override int Intern(ref StyleData cellStyleData, bool updateApplyment)
        {
            // Only cells whose format id is zero or less, including Int32.MinValue for none, are
            // changed. For example, with _numFmtId 5, a cell with id 0 gets 5, while a cell with
            // id 7 or 5 is left alone.
            if (cellStyleData._numberFormatID <= 0 && cellStyleData._numberFormatID != _numFmtId)
            {
                cellStyleData._numberFormatID = _numFmtId;
                if (updateApplyment)
                {
                    // The applyment flag is set because a format id is set here.
                    cellStyleData._applyment = (StyleFormatApplyment)(((byte)cellStyleData._applyment) | (byte)1);
                }
                if (cellStyleData.IsEmpty())
                    return int.MinValue;
                return _styleDataStorage.Intern(ref cellStyleData, 0);
            }
            else
                return Int32.MinValue + 1;
        }

        internal override void Modify(ref NamedStyleData namedStyleData)
        {
        }

        /// <summary>
        /// Only the rectangle is used; the other arguments are ignored and the result is always
        /// true.
        /// </summary>
        internal bool NumberFormat2EmptyCells(int r, int c, int r2, int c2, int styleDataId, WorkbookStyleStorage workbookStyleStorage, Worksheet targetWorksheet, bool notifyUI)
        {
            Apply(r, c, r2, c2);
            return true;
        }
    }

    sealed class StyleFormatModifier : StyleModifier
    {
        internal StyleFormat _styleFormat;
        int _styleDataId;
        bool _noBorder;

        public StyleFormatModifier(WorksheetStyleStorage worksheetStyleStorage)
            : base(worksheetStyleStorage)
        {
        }

        public bool KeepUnlocked { get; set; }

        /// <summary>
        /// Copies the style format and sets _styleDataId to Int32.MinValue, so that Intern builds
        /// each cell from the format's parts.
        /// </summary>
        public void Apply(int row, int column, int row2, int column2, ref StyleFormat styleFormat, bool noBorder)
        {
            _styleFormat = styleFormat;
            _noBorder = noBorder;
            _styleDataId = Int32.MinValue;
            Apply(row, column, row2, column2);
        }

        /// <summary>
        /// Makes Intern copy the stored style data with this id over each cell instead.
        /// </summary>
        public void Apply(int row, int column, int row2, int column2, int styleDataId, bool noBorder)
        {
            _noBorder = noBorder;
            _styleDataId = styleDataId;
            Apply(row, column, row2, column2);
        }

        /// <summary>
        /// Releases the font, fill and number format entries left unused after interning, and the
        /// border entry too unless borders are skipped.
        /// </summary>
        private protected override void CleanTemporaryIntern(int id, ref StyleData cellStyleData)
        {
            ReleaseUnusedFont(ref cellStyleData);
            if (!_noBorder)
            {
                ReleaseUnusedBorder(ref cellStyleData);
            }
            ReleaseUnusedFill(ref cellStyleData);
            ReleaseUnusedNumberFormat(ref cellStyleData);
        }

        internal override int Intern(ref StyleData cellStyleData, bool updateApplyment)
        {
            if (_styleDataId != Int32.MinValue)
            {
                // With noBorder, the cell keeps its own border id while everything else comes from
                // the stored style data.
                if (_noBorder)
                {
                    var border = cellStyleData._borderID;
                    cellStyleData = _workbookStyleStorage._styleDatas._valueLookup[_styleDataId];
                    cellStyleData._borderID = border;
                }
                else
                {
                    cellStyleData = _workbookStyleStorage._styleDatas._valueLookup[_styleDataId];
                }
                // KeepUnlocked clears Locked after the copy, so the source's protection does not
                // lock these cells.
                if (KeepUnlocked)
                {
                    cellStyleData._protection.Locked = false;
                }
            }
            else
            {
                FontImpl.FontModifier.Modify(_workbookStyleStorage, ref _styleFormat._font, ref cellStyleData, updateApplyment, false);
                if (!_noBorder)
                {
                    BordersImpl.BorderModifier.Modify(_workbookStyleStorage, false, BordersIndex.All, ref _styleFormat._border, ref _styleFormat._border._top, ref cellStyleData, updateApplyment);
                }
                // When these helpers return Int32.MinValue + 1, the cell's current id stays in
                // place.
                int id = CellStyleImpl.InternNumberFormat(_worksheetStyleStorage, _styleFormat._numFmt);
                if (id != Int32.MinValue + 1)
                    cellStyleData._numberFormatID = id;
                id = FillImpl.FillModifier.Modify(_workbookStyleStorage, false, ref _styleFormat._fill, ref cellStyleData, updateApplyment);
                if (id != Int32.MinValue + 1)
                    cellStyleData._fillID = id;
                // Alignment and protection are replaced outright, and the quote prefix is set or
                // cleared as a single bit of the state.
                cellStyleData._alignment = _styleFormat._alignment;
                cellStyleData._protection = _styleFormat._protection;
                if (_styleFormat._quotePrefix)
                {
                    cellStyleData._state = cellStyleData._state | StyleDataState.QuotePrefix;
                }
                else
                {
                    cellStyleData._state = (StyleDataState)(((byte)cellStyleData._state) & (byte)(~StyleDataState.QuotePrefix));
                }
            }
            if (_styleDataStorage != null)
                return _styleDataStorage.Intern(ref cellStyleData, 0);
            else
                return _dxfStyleDataStorage.InternWithRefCount(ref cellStyleData, 0);
        }

        internal override void Modify(ref NamedStyleData namedStyleData)
        {
        }
    }
}
