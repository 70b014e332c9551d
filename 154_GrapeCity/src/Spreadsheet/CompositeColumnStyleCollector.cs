/*
 * Builds per-row style entries for a column by layering column, row and cell formats into one
 * composite per run of rows. The constructor fetches the column's composited base style once and,
 * outside flatten mode, resolves its named style. Each hook wraps that base as a StyleFormat,
 * composites the row and/or cell format over it, and writes one StyleEntry across the affected
 * rows. ProcessCellStyle walks a row-style jumper, so each run of rows sharing a row style gets
 * its own column–row–cell mix. ProcessColumnStyle writes the base style's fill and font ids
 * directly.
 */
using System;

using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;

#nullable disable

namespace GrapeCity.Spreadsheet
{
    internal class CompositeColumnStyleCollector : ColumnStyleCollector
    {
        /// <summary>
        /// Composited column base style. It holds StyleData.Empty until the constructor fills it,
        /// and IsEmpty on it selects the no-column-style paths below.
        /// </summary>
        private StyleData _columnStyleData = StyleData.Empty;

        public CompositeColumnStyleCollector(Worksheet worksheet, int column, int row, int row2, StyleType type)
            : base(worksheet, column, row, row2, type)
        {
            // Column base style
            worksheet._styleStorage.GetCompositeInfo(worksheet._workbook._styles._compositors, -1, column, ref _columnStyleData, true);
            // A named-style lookup is needed only when the data carries a name or an extended
            // part, and it is skipped in flatten mode.
            if (_columnStyleData._name != null || _columnStyleData._extended != null)
            {
                if (!worksheet._workbook._styles.IsFlattenStyles)
                {
                    _worksheet._styleStorage.LookupNamedStyle(ref _columnStyleData);
                }
            }
        }

        /// <summary>
        /// Writes entries for the cell style cellStyleDataId over rows row..row2, combining it with
        /// the column style and with any row style.
        /// </summary>
        protected override void ProcessCellStyle(int row, int row2, int cellStyleDataId)
        {
            var workbook = _worksheet._workbook;
            var styles = _worksheet._workbook._styles;
            bool bFlattenMode = styles.IsFlattenStyles;
            WorkbookStyleStorage workbookStyleStorage = _worksheet._workbook._styles._workbookStyleStorage;

            // Cell style
            StyleData cellStyleData = workbookStyleStorage._styleDatas._valueLookup[cellStyleDataId];
            if (!bFlattenMode)
            {
                if (cellStyleData._name != null || cellStyleData._extended != null)
                {
                    _worksheet._styleStorage.LookupNamedStyle(ref cellStyleData);
                }
            }
            StyleFormat cellStyle = new StyleFormat(workbookStyleStorage, ref cellStyleData);

            // Column style
            bool isEmptyColumnStyleData = _columnStyleData.IsEmpty();
            StyleFormat columnStyle = isEmptyColumnStyleData ? StyleFormat.Empty
                : new StyleFormat(workbookStyleStorage, ref _columnStyleData);

            StyleFormat style;
            // This column-plus-cell composite is used for runs without a row style. With no column
            // style, the cell style stands alone.
            if (!isEmptyColumnStyleData)
            {
                style = columnStyle;
                Styles.Composite(ref style, ref cellStyle);
            }
            else
            {
                style = cellStyle;
            }

            int r = Row;
            var jumper = GetRowStyleJumper(row, row2);
            int rowStyleDataId;
            StyleEntry[] styleEntries = _styleEntries;

            // The jumper yields runs Index..Index2 of absolute rows that share one row style id,
            // with int.MinValue meaning none. For example, Row 5 and a run 6..8 fill slots 1..3.
            while (jumper.MoveNext())
            {
                if ((rowStyleDataId = jumper.StyleDataId) != int.MinValue)
                {
                    // Row style exists

                    StyleData rowStyleData = workbookStyleStorage._styleDatas._valueLookup[rowStyleDataId];
                    if (!bFlattenMode)
                    {
                        if (rowStyleData._name != null || rowStyleData._extended != null)
                        {
                            _worksheet._styleStorage.LookupNamedStyle(ref rowStyleData);
                        }
                    }
                    StyleFormat rowStyle = new StyleFormat(workbookStyleStorage, ref rowStyleData);

                    // The layers are column, then row, then cell, so each run with a row style
                    // gets its own mix and its own entry.
                    StyleFormat mixStyle = columnStyle;
                    Styles.Composite(ref mixStyle, ref rowStyle);
                    Styles.Composite(ref mixStyle, ref cellStyle);

                    StyleEntry mixStyleEntry = new StyleEntry(ref mixStyle, _type, workbook);
                    for (int i = jumper.Index; i <= jumper.Index2; i++)
                    {
                        styleEntries[i - r] = mixStyleEntry;
                    }
                }
                else
                {
                    // No Row style

                    StyleEntry composited = new StyleEntry(ref style, _type, workbook);
                    for (int i = jumper.Index; i <= jumper.Index2; i++)
                    {
                        styleEntries[i - r] = composited;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the column style composited with the row style rowStyleDataId to every row of
        /// row..row2, with no cell layer.
        /// </summary>
        protected override void ProcessRowStyle(int row, int row2, int rowStyleDataId)
        {
            int r = Row;
            WorkbookStyleStorage workbookStyleStorage = _worksheet._workbook._styles._workbookStyleStorage;

            StyleFormat columnStyle = _columnStyleData.IsEmpty() ? StyleFormat.Empty
                : new StyleFormat(workbookStyleStorage, ref _columnStyleData);
            StyleData rowStyleData = workbookStyleStorage._styleDatas._valueLookup[rowStyleDataId];
            if (rowStyleData._name != null || rowStyleData._extended != null)
            {
                if (!workbookStyleStorage._styles.IsFlattenStyles)
                {
                    _worksheet._styleStorage.LookupNamedStyle(ref rowStyleData);
                }
            }
            StyleFormat rowStyle = new StyleFormat(workbookStyleStorage, ref rowStyleData);
            Styles.Composite(ref columnStyle, ref rowStyle);

            StyleEntry composited = new StyleEntry(ref columnStyle, _type,
                _worksheet._workbook);
            StyleEntry[] styleEntries = _styleEntries;
            for (int i = row; i <= row2; i++)
            {
                styleEntries[i - r] = composited;
            }
        }

        protected override void ProcessColumnStyle(int row, int row2)
        {
            int r = Row;
            StyleEntry[] styleEntries = _styleEntries;

            // Unlike the base version, the fill and font ids come straight from the composited
            // column data, with no applyment or named-style check.
            if (!_columnStyleData.IsEmpty())
            {
                StyleEntry entry = new StyleEntry(_columnStyleData._fillID,
                    _columnStyleData._fontID, _type, _worksheet._workbook);
                for (int i = row; i <= row2; i++)
                {
                    styleEntries[i - r] = entry;
                }
            }
            else
            {
                for (int i = row - r, end = row2 - r; i <= end; i++)
                {
                    styleEntries[i] = StyleEntry.EmptyStyleEntry;
                }
            }
        }
    }
}
