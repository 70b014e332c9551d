/*
 * Extends the core Styles for Win worksheets in three ways. It resolves formatters for number
 * formats whose cell type carries ISpreadWinNumberFormatExtendData, building them through the
 * overridable CreateSpreadFormatter. It picks a general formatter by cell style, then row style,
 * then column format. In legacy mode it swaps in its own compositor pipeline. When a worksheet has
 * view indexes, it maps each requested view row and column to model coordinates, reads the stored
 * style there, and applies any matched conditional format before producing StyleEntry values.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;

using winFormatter = GrapeCity.Spreadsheet.Win.SpreadFormatter;

using newFormatter = GrapeCity.Spreadsheet.Formatter;

namespace GrapeCity.Spreadsheet.Win
{
    internal class SpreadStyles : Styles
    {
        public SpreadStyles(SpreadWorkbook workbook, bool legacyMode) : base(workbook)
        {
            // Only legacy mode gets the below-layer table compositor and the replacement
            // compositor set; otherwise the base pipeline is left as built.
            if (legacyMode)
            {
                this.AddLowLayerTableCompositor(new BelowLayerTableCompositor());
                this.InjectCompositors();
            }
        }

        internal void AddLowLayerTableCompositor(IStyleFormatCompositor compositor)
        {
            base.AddLowLayerTableCompositor(compositor);
        }

        /// <summary>
        /// When the cell type carries Win extension data, its parse format, provider and own
        /// formatter decide the result instead of the base lookup.
        /// </summary>
        internal override IFormatter GetFormatter(ref NumberFormat numFmt, CultureInfo culture)
        {
            if (numFmt._cellType is ISpreadWinNumberFormatExtendData winData)
            {
                winData.GetParseFormat(out var provider, out var formatString);
                return CreateSpreadFormatter(winData.GetFormatter(), formatString, provider);
            }

            return base.GetFormatter(ref numFmt, culture);
        }

        /// <summary>
        /// Each compositor is built with its property-only flag set to false, and the Sheet one
        /// names that flag explicitly.
        /// </summary>
        public void InjectCompositors()
        {
            CellCompositor cell = new CellCompositor(false);
            ColumnCompositor column = new ColumnCompositor(false);
            RowCompositor worksheetRow = new RowCompositor(false);
            SheetCompositor worksheet = new SheetCompositor(propertyOnly: false);
            AlternatingRowStyleCompositor alterRow = new AlternatingRowStyleCompositor(false);

            // RejectCompositors runs first to remove whatever is held at the same five steps
            // before the new instances are injected at Cell, Row, Column, Sheet and AboveSheet.
            RejectCompositors();
            base.InjectCompositor(CompositeSteps.Cell, cell);
            base.InjectCompositor(CompositeSteps.Row, worksheetRow);
            base.InjectCompositor(CompositeSteps.Column, column);
            base.InjectCompositor(CompositeSteps.Sheet, worksheet);
            base.InjectCompositor(CompositeSteps.AboveSheet, alterRow);
        }
        public void RejectCompositors()
        {
            base.RejectCompositor(CompositeSteps.Cell);
            base.RejectCompositor(CompositeSteps.Row);
            base.RejectCompositor(CompositeSteps.Column);
            base.RejectCompositor(CompositeSteps.Sheet);
            base.RejectCompositor(CompositeSteps.AboveSheet);
        }

        /// <summary>
        /// belowNumFmtId uses int.MinValue to mean no lower-layer format.
        /// </summary>
        internal override IFormatter GetFormatter(int numberFormatId, int belowNumFmtId, CultureInfo culture)
        {
            NumberFormat numberFormat = _workbookStyleStorage._numberFormats.Get(numberFormatId);
            ISpreadWinNumberFormatExtendData fmt = numberFormat._cellType as ISpreadWinNumberFormatExtendData;
            if (fmt != null)
            {
                fmt.GetParseFormat(out var winFormatProvider, out var parseFormat);
                var win_formatter = fmt.GetFormatter();
                // The fallback applies only when the format has a parse string but no formatter of
                // its own, and a lower layer exists. The lower layer's Win formatter is used if it
                // has one, otherwise null, but the parse string and provider always come from the
                // upper format. In every other Win case the cell type builds the formatter for the
                // culture.
                if (win_formatter == null && parseFormat != null && belowNumFmtId != int.MinValue)
                {
                    numberFormat = _workbookStyleStorage._numberFormats.Get(belowNumFmtId);
                    fmt = numberFormat._cellType as ISpreadWinNumberFormatExtendData;
                    if (fmt != null)
                        win_formatter = fmt.GetFormatter();
                    return CreateSpreadFormatter(win_formatter, parseFormat, winFormatProvider);
                }
                else
                    return ((ICellType)fmt).GetFormatter(culture) as Formatter;
            }
            else
                return base.GetFormatter(numberFormatId, belowNumFmtId, culture);
        }

        /// <summary>
        /// The implementation here always returns null; subclasses override this virtual method to
        /// build a real formatter.
        /// </summary>
        internal virtual SpreadFormatter CreateSpreadFormatter(object formatter, string formatString, IFormatProvider formatInfo)
        {
            return null;
        }

        /// <summary>
        /// int.MinValue marks an unset style or format id throughout.
        /// </summary>
        internal override IFormatter GetGeneralFormatter(Worksheet worksheet, int cellStyleID, int rowStyleID, int columnNumberFormatId, CultureInfo culture)
        {
            Styles styles = ((WorksheetBase)worksheet)._workbook._styles;
            WorkbookStyleStorage workbookStyleStorage = styles._workbookStyleStorage;
            WorksheetStyleStorage worksheetStyleStorage = worksheet._styleStorage;
            int numberFormatID = int.MinValue;
            // A cell style only decides the format if its own number format id is set. If it holds
            // int.MinValue, the row style is consulted next. Named or extended entries are
            // resolved through the worksheet's named styles first, unless the styles are
            // flattened.
            if (cellStyleID != int.MinValue)
            {
                StyleData styleEntry = ((GenericStorage<StyleData>)workbookStyleStorage._styleDatas)._valueLookup[cellStyleID];
                if (styleEntry._name != null || styleEntry._extended != null)
                {
                    if (!styles.IsFlattenStyles)
                        worksheetStyleStorage.LookupNamedStyle(ref styleEntry);
                }

                numberFormatID = styleEntry._numberFormatID;
            }

            if (numberFormatID == int.MinValue && rowStyleID != int.MinValue)
            {
                StyleData styleEntry = ((GenericStorage<StyleData>)workbookStyleStorage._styleDatas)._valueLookup[rowStyleID];
                if (styleEntry._name != null || styleEntry._extended != null)
                {
                    if (!styles.IsFlattenStyles)
                        worksheetStyleStorage.LookupNamedStyle(ref styleEntry);
                }

                numberFormatID = styleEntry._numberFormatID;
            }

            // Example: a cell style with no number format and a row style with id 12 call
            // GetFormatter(12, columnNumberFormatId, culture). The column format then serves as
            // the lower layer.
            if (numberFormatID != int.MinValue)
                return styles.GetFormatter(numberFormatID, columnNumberFormatId, culture);

            // With neither a cell nor a row format, the column's format id alone decides.
            return styles.GetFormatter(columnNumberFormatId, culture);
        }

        /// <summary>
        /// Fills one StyleEntry per view column from column to column2 on one view row.
        /// </summary>
        internal override void CollectCellStyleByRow(Worksheet worksheet, int column, int column2, int row, StyleType type, ref StyleEntry[] styleEntries)
        {
            var spreadSheet = (SpreadWorksheet)(Worksheet)worksheet;
            // Without view indexes, view and model coordinates coincide and the base collector is
            // used.
            if (spreadSheet.HasViewIndexes)
            {
                // A new array is sized column2 - column + 1, so columns 3 to 5 give three entries
                // at indexes 0 to 2. An array passed in is written at the same offsets without any
                // size check.
                if (styleEntries == null)
                    styleEntries = new StyleEntry[column2 - column + 1];

                CfExecutedResult result;
                Workbook workbook = worksheet._workbook;
                FormatConditions formatConditions = worksheet._formatConditions;
                StyleFormat format;

                bool isRowChanged = spreadSheet.ContainRowViewIndexes();
                bool isColumnChanged = spreadSheet.ContainColumnViewIndexes();

                // The row is fixed for the whole loop, so its model index is mapped once. Columns
                // are mapped one by one inside the loop.
                int modelRow = isRowChanged ? spreadSheet.GetModelRowFromViewRow(row) : row;

                for (int i = column; i <= column2; i++)
                {
                    int modelColumn = isColumnChanged ? spreadSheet.GetModelColumnFromViewColumn(i) : i;

                    // Styles and conditional formats are stored by model position, so both are
                    // looked up with the mapped indexes.
                    format = worksheet.GetStyleFormat(modelRow, modelColumn, false);

                    if (formatConditions != null)
                    {
                        result = formatConditions.Execute(modelRow, modelColumn, null);
                        // Only a successful match on a rule that carries a style changes the
                        // format; its format is composited with the cell's, passed as the parent.
                        if (result.Success && result._isMatchedStylishRule)
                        {
                            StyleFormat parentStyle = result.Format;
                            Composite(ref format, ref parentStyle);
                        }
                    }
                    else
                        result = CfExecutedResult.EmptyInternal;

                    // The composed format overwrites the result's Format, so each entry holds the
                    // merged style together with the rest of the conditional result. Without
                    // conditions, that is the empty result.
                    result.Format = format;
                    styleEntries[i - column] = new StyleEntry(ref result, type, workbook);
                }
            }
            else
                base.CollectCellStyleByRow(worksheet, column, column2, row, type, ref styleEntries);
        }

        /// <summary>
        /// Mirrors the row version along one view column: the fixed column is mapped once, and each
        /// row from row to row2 is mapped inside the loop.
        /// </summary>
        internal override void CollectCellStyleByColumn(Worksheet worksheet, int row, int row2, int column, StyleType type, ref StyleEntry[] styleEntries)
        {
            var spreadSheet = (SpreadWorksheet)(Worksheet)worksheet;
            if (spreadSheet.HasViewIndexes)
            {
                // A new array is sized row2 - row + 1 and indexed by i - row.
                if (styleEntries == null)
                    styleEntries = new StyleEntry[row2 - row + 1];

                CfExecutedResult result;
                Workbook workbook = worksheet._workbook;
                FormatConditions formatConditions = worksheet._formatConditions;
                StyleFormat format;

                int modelColumn = spreadSheet.ContainColumnViewIndexes()
                    ? spreadSheet.GetModelColumnFromViewColumn(column)
                    : column;

                bool isRowChanged = spreadSheet.ContainRowViewIndexes();


                for (int i = row; i <= row2; i++)
                {
                    int modelRow = isRowChanged ? spreadSheet.GetModelRowFromViewRow(i) : i;

                    format = worksheet.GetStyleFormat(modelRow, modelColumn, false);

                    if (formatConditions != null)
                    {
                        result = formatConditions.Execute(modelRow, modelColumn, null);
                        if (result.Success && result._isMatchedStylishRule)
                        {
                            StyleFormat parentStyle = result.Format;
                            Composite(ref format, ref parentStyle);
                        }
                    }
                    else
                        result = CfExecutedResult.EmptyInternal;

                    result.Format = format;
                    styleEntries[i - row] = new StyleEntry(ref result, type, workbook);
                }
            }
            else
                base.CollectCellStyleByColumn(worksheet, row, row2, column, type, ref styleEntries);
        }

        /// <summary>
        /// Exposes the base DEFAULT_COLUMN_WIDTH value through a static property.
        /// </summary>
        internal static int DefaultNormalColumnWidth => DEFAULT_COLUMN_WIDTH;
    }
}
