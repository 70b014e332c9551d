/*
 * Worksheet for a header or corner sub-area. The constructor zeroes the boolean properties and
 * flags of the default row and column axis data. InitDefaultStyle applies alignment defaults by
 * sub-type. Row and column insertion and removal hooks are overridden to do nothing, and
 * AutoTextIndex is re-exposed internally.
 */
using System;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API;

namespace GrapeCity.Spreadsheet.Win
{
    class SubWorksheetBridge : SubWorksheet
    {
        public SubWorksheetBridge(Worksheet worksheet, WorksheetSubType type, Factory factory) 
            : base(worksheet, type, factory)
        {
            _layoutManager._rowAxis._defaultAxisData.BooleanProperties = 0;
            _layoutManager._rowAxis._defaultAxisData.Flags = 0;
            _layoutManager._columnAxis._defaultAxisData.BooleanProperties = 0;
            _layoutManager._columnAxis._defaultAxisData.Flags = 0;
           
        }

        /// <summary>
        /// Corner sheets get wrap text at index 0 with flag false. Other sheets get vertical
        /// centering over indexes 0 through RowCount-1 with flag true, plus wrapping when there is
        /// exactly one row. With more than one row, a second pass applies wrap text alone to index
        /// 0. For example, RowCount 3 centres 0..2 and then wraps 0; RowCount 0 applies nothing.
        /// </summary>
        public void InitDefaultStyle()
        {
            StyleData storeData;
            CellStyleImpl.StyleDataModifier styleDataModifier = new CellStyleImpl.StyleDataModifier(_styleStorage);
            
            if (this.SubType == WorksheetSubType.Corner)
            {
                // Each pass starts from StyleData.Empty, so only the alignment property set in
                // that pass is carried.
                storeData = StyleData.Empty;
                storeData._alignment.WrapText = true;
                styleDataModifier._styleData = storeData;
               styleDataModifier.ApplyRowsOrColumns(0, 0, false);
            }
            else
            {
                storeData = StyleData.Empty;
                storeData._alignment.VAlignment = VerticalAlignment.Center;
                if (this.RowCount == 1)
                    storeData._alignment.WrapText = true;

                if (this.RowCount >= 1)
                {
                    styleDataModifier._styleData = storeData;
                    styleDataModifier.ApplyRowsOrColumns(0, this.RowCount - 1, true);
                }

                if (this.RowCount > 1)
                {
                    storeData = StyleData.Empty;
                    storeData._alignment.WrapText = true;
                    styleDataModifier._styleData = storeData;
                    styleDataModifier.ApplyRowsOrColumns(0, 0, true);
                }
            }
        }

        /// <summary>
        /// Empty overrides mean the base class's extra work for inserting or removing columns and
        /// rows does not run on this sheet.
        /// </summary>
        internal override void InsertColumnExtra(int column, int count)
        {
        }

        internal override void InsertRowExtra(int row, int count)
        {
        }

        internal override void RemoveColumnExtra(int column, int count)
        {
        }

        internal override void RemoveRowExtra(int row, int count)
        {
        }

        internal new int AutoTextIndex
        {
            get { return base.AutoTextIndex; }
            set { base.AutoTextIndex = value; }
        }

        protected internal override string GetColumnLabel(int row, int column)
        {
            return base.GetColumnLabel(row, column);
        }
    }
}
