/*
 * Exposes one element of a table style. Each read of the border, fill or font wrapper builds a new
 * object over the style's storage and the element's formatting. StripeSize and Clear change the
 * element and then call ApplyChange. ApplyChange asks the UI to repaint every table in the
 * workbook whose style has the same name.
 */
using System;
using GrapeCity.Spreadsheet.API;

namespace GrapeCity.Spreadsheet
{
    internal sealed class TableStyleElementImpl : ITableStyleElement
    {
        private TableStyle _tableStyle;
        private TableStyleElementType _type;

        public TableStyleElementImpl(TableStyle tableStyle, TableStyleElementType type)
        {
            _tableStyle = tableStyle;
            _type = type;
        }

        public IBorders Borders
        {
            get
            {
                var tableStyle = _tableStyle;
                return new BordersImpl(tableStyle._styleStorage, 0, tableStyle[_type].Formatting, tableStyle.BuiltIn, (int)_type >= 28);
            }
        }

        public IInterior Interior
        {
            get
            {
                var tableStyle = _tableStyle;
                return new FillImpl(tableStyle._styleStorage, tableStyle[_type].Formatting, tableStyle.BuiltIn, (int)_type >= 28);
            }
        }

        public IFont Font
        {
            get
            {
                var tableStyle = _tableStyle;
                return new FontImpl(tableStyle._styleStorage, tableStyle[_type].Formatting, tableStyle.BuiltIn, (int)_type >= 28);
            }
        }

        /// <summary>
        /// HasFormat is false only when the element's DxfId equals int.MinValue.
        /// </summary>
        public bool HasFormat => _tableStyle[_type].DxfId != int.MinValue;

        public int StripeSize
        {
            get => _tableStyle._tableStyleElements[(int)_type]._size;
            set
            {
                // A built-in style ignores the new size but still triggers a repaint.
                if (!_tableStyle.BuiltIn)
                {
                    _tableStyle._tableStyleElements[(int)_type]._size = value;
                }
                ApplyChange();
            }
        }

        public void Clear()
        {
            _tableStyle[_type].Clear();
            ApplyChange();
        }

        private void ApplyChange()
        {
            var style = _tableStyle;
            var workbook = style._styleStorage._workbook;
            var worksheets = ((IWorkbook)workbook).Worksheets;
            IWorksheet worksheet;
            IRange range;
            // Visits every table on every worksheet and matches tables by style name, so the cost
            // grows with the workbook's total number of tables.
            for (var i = 0; i < worksheets.Count; i++)
            {
                worksheet = worksheets[i];
                for (var j = 0; j < worksheet.Tables.Count; j++)
                {
                    if (worksheet.Tables[j].TableStyle.Name == style.Name)
                    {
                        range = worksheet.Tables[j].Range;
                        // Invalidates the table's full rectangle from its first row and column to
                        // its last.
                        workbook.WorkbookSet.UIManager.Invalidate(worksheet, range.Row, range.Column, range.Row2, range.Column2, UI.ActionCategory.General);
                    }
                }
            }
        }

    }
}
