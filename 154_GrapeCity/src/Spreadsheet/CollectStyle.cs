/*
 * Collects per-row style data for one worksheet column over a row span, through overrides that the
 * base collectors call with a run of rows and a style data id. FlattenColumnStyleCollector works
 * out each run's fill and font. A value the style applies itself wins over its named parent
 * style's value. Otherwise int.MinValue marks it as absent. It then writes one StyleEntry per row
 * into the inherited _styleEntries buffer. ColumnCellStyleFormatCollector keeps only runs whose
 * number format carries a cell type, storing their style ids in an interval array.
 */
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.CalcEngine;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Spreadsheet
{
    internal sealed class FlattenColumnStyleCollector : ColumnStyleCollector
    {
        public FlattenColumnStyleCollector(Worksheet worksheet, int column, int row, int row2, StyleType type) : base(worksheet, column, row, row2, type)
        {
        }

        /// <summary>
        /// Looks up the style data by id in the workbook-wide style storage and resolves fill and
        /// font on their own. A style's own applied value wins, then the named style's applied
        /// value, and int.MinValue means neither supplies one.
        /// </summary>
        protected sealed override void ProcessCellStyle(int row, int row2, int cellStyleDataId)
        {
            var styles = _worksheet._workbook._styles._workbookStyleStorage;
            var styleData = styles._styleDatas._valueLookup[cellStyleDataId];

            // Example: a style applying Font but not Fill, with _xfId 3 whose named style applies
            // Fill, gets the named style's fill id and its own font id.
            int fillId, fontId;
            if ((styleData._applyment & StyleFormatApplyment.Fill) != 0)
            {
                fillId = styleData._fillID;
                if ((styleData._applyment & StyleFormatApplyment.Font) != 0)
                {
                    fontId = styleData._fontID;
                }
                else
                {
                    // An _xfId of zero or less means there is no named parent style to fall back
                    // to.
                    if (styleData._xfId > 0)
                    {
                        var namedStyleData = styles._namedStyleDatas._valueLookup[styleData._xfId];
                        if ((namedStyleData._styleData._applyment & StyleFormatApplyment.Font) != 0)
                        {
                            fontId = namedStyleData._styleData._fontID;
                        }
                        else
                        {
                            fontId = int.MinValue;
                        }
                    }
                    else
                    {
                        fontId = int.MinValue;
                    }
                }
            }
            else
            {
                // The named style is fetched once here and reused for both the fill and the font
                // fallback.
                if (styleData._xfId > 0)
                {
                    var namedStyleData = styles._namedStyleDatas._valueLookup[styleData._xfId];
                    if ((namedStyleData._styleData._applyment & StyleFormatApplyment.Fill) != 0)
                    {
                        fillId = namedStyleData._styleData._fillID;
                    }
                    else
                    {
                        fillId = int.MinValue;
                    }

                    if ((styleData._applyment & StyleFormatApplyment.Font) != 0)
                    {
                        fontId = styleData._fontID;
                    }
                    else
                    {
                        if ((namedStyleData._styleData._applyment & StyleFormatApplyment.Font) != 0)
                        {
                            fontId = namedStyleData._styleData._fontID;
                        }
                        else
                        {
                            fontId = int.MinValue;
                        }
                    }
                }
                else
                {
                    // With no fill and no parent style, only the style's own font can apply.
                    fillId = int.MinValue;
                    if ((styleData._applyment & StyleFormatApplyment.Font) != 0)
                    {
                        fontId = styleData._fontID;
                    }
                    else
                    {
                        fontId = int.MinValue;
                    }
                }
            }

            // One StyleEntry instance is shared by every row in the run rather than built per row.
            var styleEntry = new StyleEntry(fillId, fontId, _type, _worksheet._workbook);
            var entries = _styleEntries;
            var row3 = Row;
            // Rows are absolute sheet rows, so subtracting the collector's start Row maps them
            // into the buffer. For example, Row 10 and a run of 12–14 fills slots 2–4.
            for (int i = row; i <= row2; i++)
            {
                entries[i - row3] = styleEntry;
            }
        }

        /// <summary>
        /// Row-level styles are stored in the same style data table as cell styles, so they resolve
        /// identically.
        /// </summary>
        protected sealed override void ProcessRowStyle(int row, int row2, int rowStyleDataId)
        {
            ProcessCellStyle(row, row2, rowStyleDataId);
        }
    }

    /// <summary>
    /// Records which rows of one column carry a style whose number format defines a cell type.
    /// Conditional formats, column styles and range results contribute nothing.
    /// </summary>
    internal sealed class ColumnCellStyleFormatCollector : ColumnStyleProcessor
    {
        /// <summary>
        /// Maps row intervals to the cell style data id that supplied the cell type.
        /// </summary>
        internal IntervalArray<int> collectedStyleFormat;
        internal int _columnStyleDataId;
        private WorkbookStyleStorage workbookStyleStorage;

        public ColumnCellStyleFormatCollector(Worksheet worksheet, int column, int row, int row2) : base(worksheet, column, row, row2)
        {
            collectedStyleFormat = new IntervalArray<int>();
            var column_styles = worksheet._styleStorage._columnStyles;
            var column_style_data_quick_access_key = column_styles.GetQuickAccessKey(column);
            // A negative quick-access key means the column has no column style, recorded as
            // int.MinValue.
            _columnStyleDataId = column_style_data_quick_access_key >= 0 ? column_styles.GetValueFromQuickAccessKey(column_style_data_quick_access_key) : int.MinValue;
            workbookStyleStorage = _worksheet._workbook._styles._workbookStyleStorage;
        }

        /// <summary>
        /// Only styles whose number format has a non-null _cellType are kept. Other runs leave
        /// their rows unset in collectedStyleFormat.
        /// </summary>
        protected sealed override void ProcessCellStyle(int row, int row2, int cellStyleDataId)
        {
            int number_format_id = workbookStyleStorage._styleDatas._valueLookup[cellStyleDataId]._numberFormatID;
            if (workbookStyleStorage._numberFormats.Get(number_format_id)._cellType != null)
            {
                // IntervalArray.Fill takes a start and a count, so the inclusive row range becomes
                // row2 - row + 1 rows.
                collectedStyleFormat.Fill(row, row2 - row + 1, cellStyleDataId);
            }
        }

        /// <summary>
        /// Intentionally empty: conditional-format, column-style and range callbacks are not
        /// collected here.
        /// </summary>
        protected override void ProcessCfStyle(int row, int row2)
        {
        }
        protected override void ProcessColumnStyle(int row, int row2)
        {
        }
        protected override void ProcessRange(int row, int row2, ref CfExecutedResult result)
        {
        }

        /// <summary>
        /// Row styles are treated exactly like cell styles for cell-type collection.
        /// </summary>
        protected sealed override void ProcessRowStyle(int row, int row2, int rowStyleDataId)
        {
            ProcessCellStyle(row, row2, rowStyleDataId);
        }
    }
}
