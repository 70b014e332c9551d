/*
 * Three ISort implementations collect sort fields and run a sort through CellRange.SortCore,
 * differing in where their settings live. RangeSort keeps match case, orientation, range and
 * fields in the sheet's SheetComments record. TableSort sorts a table's data range and keeps
 * orientation, match case and header in its own fields. SortStateSort keeps them in a sort state
 * attached to an AutoFilterColumn. Each Apply copies the fields into a list, drops the first row
 * when Header is set and sorting by columns, then calls SortCore.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// 排序类
    /// </summary>
    internal class RangeSort : ISort
    {
        private readonly Worksheet2 _worksheet;
        private ISortFields _sortFields;
        private bool header = false;

        /// <summary>
        /// 获取或设置一个值，该值指示排序是否区分大小写。
        /// </summary>
        public bool MatchCase
        {
            get
            {
                // Match case is stored in the IsColumnBased flag of the sheet-level record.
                return this._worksheet.Core.SheetComments.IsColumnBased;
            }
            set
            {
                this._worksheet.Core.SheetComments.IsColumnBased = value;
            }
        }

        /// <summary>
        /// 获取或设置指定的排序方向。
        /// </summary>
        public SortOrientation Orientation
        {
            get
            {
                if (!this._worksheet.Core.SheetComments.IsRowBased)
                {
                    return SortOrientation.Columns;
                }
                return SortOrientation.Rows;
            }
            set
            {
                // Any value other than Columns stores row-based; Columns clears the flag.
                this._worksheet.Core.SheetComments.IsRowBased = (value != SortOrientation.Columns);
            }
        }

        /// <summary>
        /// 获取或设置需要排序的范围。
        /// </summary>
        public IRange Range
        {
            get
            {
                return new CellRange(this._worksheet, this._worksheet.Core.SheetComments.Range, ResizeUnit.Cell);
            }
            set
            {
                // Only the first area of a multi-area range is stored.
                this._worksheet.Core.SheetComments.Range = ((CellRange)value).CellRanges[0];
            }
        }

        /// <summary>
        /// 获取排序字段集合。
        /// </summary>
        public ISortFields SortFields
        {
            get
            {
                // Created once over the sheet record, so fields added through it persist in that
                // record.
                if (this._sortFields == null)
                {
                    this._sortFields = new SortFieldCollection(this, this._worksheet.Core.SheetComments, this._worksheet);
                }
                return this._sortFields;
            }
        }

        public bool Header
        {
            get
            {
                return this.header;
            }
            set
            {
                this.header = value;
            }
        }

        /// <summary>
        /// 初始化RangeSort的新实例。
        /// </summary>
        public RangeSort(Worksheet2 worksheet)
        {
            this._worksheet = worksheet;
        }

        /// <summary>
        /// 应用排序设置。
        /// </summary>
        public void Apply()
        {
            if (this.Range == null)
            {
                throw new InvalidOperationException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionRangeEmpty2);
            }
            // Fields are gathered in collection order, and that is the order handed to SortCore.
            List<SortFieldBase> list = new List<SortFieldBase>();
            for (int i = 0; i < this.SortFields.Count; i++)
            {
                SortFieldBase sortFieldBase = this.SortFields[i] as SortFieldBase;
                list.Add(sortFieldBase);
            }
            CellRange range = this.Range as CellRange;
            // A range starting at row r with 10 rows becomes row r+1 with 9 rows, so the header
            // stays in place. Row-oriented sorts keep the full range.
            if (this.Header && (this.Orientation == SortOrientation.Columns))
            {
                var area = range.CellRanges[0];
                area.Row = area.Row + 1;
                area.RowCount = area.RowCount - 1;
                range = new CellRange(this._worksheet, area, ResizeUnit.Cell);
            }
            range.SortCore(this.Orientation, this.MatchCase, false, list.ToArray());
        }
    }

    /// <summary>
    /// 在table中的排序
    /// </summary>
    internal class TableSort : ISort
    {
        private readonly ExcelTable _filter;
        private readonly GrapeCity.Documents.Excel.Core.Table.TableModel _info;
        private ISortFields _sortFields;
        private SortOrientation _orientation;
        private bool _matchCase;
        private bool _header;
        internal IWorksheet2 SortInfo
        {
            get { return this._info.Sheet as IWorksheet2; }
        }

        /// <summary>
        /// The table's data range as stored in CellFormats; this is what Apply sorts.
        /// </summary>
        internal IRange KeyRange
        {
            get { return new CellRange(_filter.Context, _info.CellFormats.Range, ResizeUnit.Cell); }
        }
        public IRange Range
        {
            get
            {
                // Widens one row upward when the table has a header row: data at row r with 5 rows
                // reads as row r-1 with 6 rows.
                CellRange4 range = this._info.CellFormats.Range;
                if (this._info.HasHeaderRow)
                {
                    range.Row -= 1; range.RowCount += 1;
                }
                return new CellRange(_filter.Context, range, ResizeUnit.Cell); ;
            }
            set
            {
                // The range follows the table, so setting it always throws.
                throw new InvalidOperationException();
            }
        }

        public bool MatchCase
        {
            get
            {
                return this._matchCase;
            }
            set
            {
                this._matchCase = value;
            }
        }

        public SortOrientation Orientation
        {
            get
            {
                return this._orientation;
            }
            set
            {
                // Tables sort only by columns; Rows throws and keeps the old value.
                if (value == SortOrientation.Rows)
                {
                    throw new NotSupportedException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionNotSupportedValue2 + value);
                }
                this._orientation = value;
            }
        }

        public ISortFields SortFields
        {
            get
            {
                if (this._sortFields == null)
                {
                    // Fields live in the table's CellFormats record and sort against the table's
                    // sheet.
                    this._sortFields = new SortFieldCollection(this, this._info.CellFormats, this._filter.Context);
                }
                return this._sortFields;
            }
        }

        public bool Header
        {
            get
            {
                return this._header;
            }
            set
            {
                this._header = value;
            }
        }

        public TableSort(ExcelTable filter, GrapeCity.Documents.Excel.Core.Table.TableModel info)
        {
            this._filter = filter;
            this._info = info;
            // Goes through the setter, which accepts Columns.
            this.Orientation = SortOrientation.Columns;
        }

        /// <summary>
        /// 应用排序设置。
        /// </summary>
        public void Apply()
        {
            if (this.KeyRange == null)
            {
                throw new InvalidOperationException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionRangeEmpty2);
            }
            List<SortFieldBase> list = new List<SortFieldBase>();
            for (int i = 0; i < this.SortFields.Count; i++)
            {
                list.Add(this.SortFields[i] as SortFieldBase);
            }
            CellRange range = this.KeyRange as CellRange;
            // The trim starts from KeyRange, which already excludes any table header row.
            if (this.Header && (this.Orientation == SortOrientation.Columns))
            {
                var area = range.CellRanges[0];
                area.Row = area.Row + 1;
                area.RowCount = area.RowCount - 1;
                range = new CellRange(range.OwnerSheet, area, ResizeUnit.Cell);
            }
            // Passes true as the third flag, unlike the other two sorts.
            range.SortCore(this.Orientation, this.MatchCase, true, list.ToArray());
        }
    }


    internal class SortStateSort : ISort
    {
        private AutoFilter info;
        private AutoFilterColumn advanceFilter;
        private readonly Worksheet2 worksheet;
        private ISortFields _sortFields;

        /// <summary>
        /// On first use a sort state is created whose range is the filter range moved down one row
        /// and one row shorter: filter rows r to r+9 give sort rows r+1 to r+9.
        /// </summary>
        public SortStateSort(Worksheet2 worksheet, AutoFilterColumn sortInfo)
        {
            this.worksheet = worksheet;
            this.advanceFilter = sortInfo;
            if (sortInfo.SortState == null)
            {
                sortInfo.SortState = new AutoFilter();
                var sourceData = sortInfo.Range;
                sourceData.Row += 1;
                sourceData.RowCount -= 1;
                sortInfo.SortState.Range = sourceData;
            }
            info = sortInfo.SortState;
        }

        public IRange Range
        {
            get
            {
                return new CellRange(this.worksheet, info.Range, ResizeUnit.Cell);
            }
            // Stores the first area as the sort range and sets the filter range to that area
            // extended one row upward, keeping the header row above the sorted rows.
            set
            {
                info.Range = ((CellRange)value).CellRanges[0];
                var otRange = info.Range;
                otRange.Row -= 1;
                otRange.RowCount += 1;
                this.advanceFilter.Range = otRange;
            }
        }

        public bool MatchCase
        {
            get
            {
                // Match case shares the IsColumnBased flag, as in RangeSort.
                return info.IsColumnBased;
            }
            set
            {
                info.IsColumnBased = value;
            }
        }

        public SortOrientation Orientation
        {
            get
            {
                if (!info.IsRowBased) return SortOrientation.Columns;
                return SortOrientation.Rows;
            }
            set
            {
                // Only Rows sets row-based; Columns clears it.
                info.IsRowBased = (value == SortOrientation.Rows);
            }
        }

        public ISortFields SortFields
        {
            get
            {
                if (this._sortFields == null)
                {
                    this._sortFields = new SortFieldCollection(this, info, this.worksheet);
                }
                return this._sortFields;
            }
            // Replaces the collection built on first read; the next read returns the assigned
            // object.
            set
            {
                this._sortFields = value;
            }
        }

        /// <summary>
        /// Always false, and writes are ignored, so the header trim in Apply never runs; the sort
        /// range already leaves out the filter's first row.
        /// </summary>
        public bool Header
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        public void Apply()
        {
            if (this.Range == null)
            {
                throw new InvalidOperationException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionRangeEmpty2);
            }
            List<SortFieldBase> list = new List<SortFieldBase>();
            for (int i = 0; i < this.SortFields.Count; i++)
            {
                SortFieldBase sortFieldBase = this.SortFields[i] as SortFieldBase;
                list.Add(sortFieldBase);
            }
            CellRange range = this.Range as CellRange;
            if (this.Header && (this.Orientation == SortOrientation.Columns))
            {
                var area = range.CellRanges[0];
                area.Row = area.Row + 1;
                area.RowCount = area.RowCount - 1;
                range = new CellRange(this.worksheet, area, ResizeUnit.Cell);
            }
            range.SortCore(this.Orientation, this.MatchCase, false, list.ToArray());
        }
    }
}
