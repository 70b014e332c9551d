/*
 * Extension methods that reach into a worksheet's internal style storage, data storage, formula
 * engine, layout and view for the Windows spreadsheet layer. Style ids all index the workbook's
 * shared style-data storage, where int.MinValue means "no style". When the workbook flattens
 * styles, the sheet-level style (row and column both -1) is kept as a run of column styles
 * covering every column, and the setters and getters here read and write it that way. Whole-sheet
 * copying goes through SpreadWinCopyTo, which calls SpreadWinStyleCopyTo to intern the source's
 * fonts, borders, fills, number formats and style data into the target workbook and remap the
 * stored ids. Formula text is produced or parsed between EnterContext and ExitContext on the
 * workbook's formula engine, and any parser flag changed for the call is put back afterwards.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.API;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// Static helpers only; every method acts on the Worksheet passed in and keeps no state of its
    /// own.
    /// </summary>
    internal static class WorksheetExtension
    {
        /// <summary>
        /// Sets the direct style id.
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="styleId">The style identifier.</param>
        internal static void SetDirectStyleId(this Worksheet worksheet, int row, int column, int styleId, bool numberFormatChanged = false)
        {
            // Both indices -1 address the sheet-level style. When styles are flattened, it is
            // written into the column styles rather than stored as a single sheet entry.
            if (row == -1 && column == -1 && worksheet._workbook._styles.IsFlattenStyles)
            {
                // A sheet with zero columns has nothing to fill, so the style is dropped in that
                // case.
                int columnCount = worksheet._columnCount;
                if (columnCount > 0)
                {
                    // Writes styleId across one row at row -1, from column 0 for columnCount
                    // columns. GetDirectStyleInfo reads this run back from _columnStyles.
                    worksheet._styleStorage.Fill(-1, 0, 1, worksheet._columnCount, styleId, true);
                }
            }
            else
            {
                // Every other address, including the sheet-level one when styles are not
                // flattened, is stored directly. No reference count is taken here, unlike the int
                // overload of SetStyleInfo.
                worksheet._styleStorage.SetStyle(row, column, styleId);
            }
            // The UI is told about number format changes only when the caller asks for it. The
            // same row and column, -1 included, are passed as both corners of the notified range.
            if (numberFormatChanged)
            {
                worksheet.NotifyUIManager(row, column, row, column, UI.ActionCategory.NumberFormats);
            }
        }

        /// <summary>
        /// Gets the direct style information.
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <returns></returns>
        internal static object GetDirectStyleInfo(this Worksheet worksheet, int row, int column)
        {
            // The cast assumes the workbook is a SpreadWorkbook; book is used without a null check
            // below.
            SpreadWorkbook book = worksheet._workbook as SpreadWorkbook;
            // Returns one of three things: null when no direct style exists, a string when the
            // style data carries a name, or a BaseStyleInfo. In flatten mode the sheet-level
            // request is answered by combining all column styles.
            if (row == -1 && column == -1 && book._styles.IsFlattenStyles)
            {
                BaseStyleInfo styleInfo = book.CreateEmptyStyleInfo();
                // Fill writes the sheet-level style into this column-style array, so its length
                // tells whether a complete sheet style exists.
                IntervalArray<int> columnStyles = worksheet._styleStorage._columnStyles;
                if (columnStyles.DataLength == 0
                    || columnStyles.DataLength != worksheet.ColumnCount)
                {
                    // 若直接樣式id的長度不一致，因為直接只能是Empty或完整的
                    // 故此處直接返回Empty
                    return styleInfo;
                }
                StyleDataStorage styleDatas = book._styles._workbookStyleStorage._styleDatas;
                int index = 0;
                // The first stored value seeds the combination, and each block returned by
                // NextNonEmptyBlock is then merged into it.
                int extendedIndex = columnStyles._values[index];
                StyleData combinedStyleData = styleDatas.Get(extendedIndex);
                int newIndex;
                // Each attribute keeps its value only while every block agrees. Example: two
                // column blocks with font ids 3 and 3 and fill ids 2 and 5 give font 3 and fill
                // int.MinValue, so the result shows the font but no fill.
                while ((index = columnStyles.NextNonEmptyBlock(index, out newIndex, out extendedIndex)) != -1)
                {
                    StyleData styleData = styleDatas.Get(extendedIndex);
                    if (!combinedStyleData._alignment.Equals(styleData._alignment))
                    {
                        combinedStyleData._alignment = Alignment.EmptyInternal;
                    }
                    if (combinedStyleData._borderID != styleData._borderID)
                    {
                        combinedStyleData._borderID = int.MinValue;
                    }
                    if (combinedStyleData._fillID != styleData._fillID)
                    {
                        combinedStyleData._fillID = int.MinValue;
                    }
                    if (combinedStyleData._fontID != styleData._fontID)
                    {
                        combinedStyleData._fontID = int.MinValue;
                    }
                    if (combinedStyleData._numberFormatID != styleData._numberFormatID)
                    {
                        combinedStyleData._numberFormatID = int.MinValue;
                    }
                    if (!combinedStyleData._protection.Equals(styleData._protection))
                    {
                        combinedStyleData._protection = CellProtection.EmptyInternal;
                    }
                    // If either side has no extended data, the combined extended data becomes
                    // null. Extended data survives only when both sides have it.
                    if (combinedStyleData._extended == null)
                    {
                        if (styleData._extended != null)
                        {
                            combinedStyleData._extended = null;
                        }
                    }
                    else if (styleData._extended == null)
                    {
                        combinedStyleData._extended = null;
                    }
                    else
                    {
                        // The combining is done on the result of Clone, not on the instance taken
                        // from the first block's style data.
                        SpreadWinExtendData extendedData = (SpreadWinExtendData)combinedStyleData._extended;
                        extendedData = (SpreadWinExtendData)extendedData.Clone();
                        extendedData.ProcessCombineStyle(styleData._extended as SpreadWinExtendData);
                        combinedStyleData._extended = extendedData;
                    }
                }
                // The merged data is converted into the fresh style info, which is returned even
                // when every attribute ended up cleared.
                book.ConvertToStyleInfo(ref combinedStyleData, styleInfo, true);
                return styleInfo;
            }

            // Not the flatten sheet-level case: read the stored id for the cell, row, column or
            // sheet.
            int styleDataId = worksheet._styleStorage.GetStyle(row, column);
            if (styleDataId != int.MinValue)
            {
                StyleData styleData = book._styles._workbookStyleStorage._styleDatas.Get(styleDataId);
                BaseStyleInfo styleInfo;
                if (!styleData.IsEmpty())
                {
                    // A named style is reported by its name only, so the caller must tell a string
                    // result apart from a BaseStyleInfo.
                    if (!string.IsNullOrEmpty(styleData._name))
                    {
                        return styleData._name;
                    }
                    styleInfo = book.CreateEmptyStyleInfo();
                    book.ConvertToStyleInfo(ref styleData, styleInfo, true);
                }
                else
                {
                    // An id that resolves to empty style data still yields an empty BaseStyleInfo
                    // rather than null, so a present-but-empty direct style can be told apart from
                    // no style.
                    styleInfo = book.CreateEmptyStyleInfo();
                }
                return styleInfo;
            }
            // int.MinValue means nothing is stored directly at this address.
            return null;
        }
        /// <summary>
        /// Registers the style info with the workbook to get its style-data id, stores the id at
        /// the address and returns it so the caller can reuse it.
        /// </summary>
        internal static int SetStyleInfo(this Worksheet worksheet, int row, int column, BaseStyleInfo styleInfo)
        {
            Workbook workbook = worksheet.Workbook;
            int styleId = ((SpreadWorkbook)workbook).SetStyleInfo(styleInfo);
            // Same flatten sheet-level rule as SetDirectStyleId: the id is spread across all
            // column styles, and the int overload, which handles reference counts, is bypassed.
            if (row == -1 && column == -1 && worksheet._workbook._styles.IsFlattenStyles)
            {
                int columnCount = worksheet._columnCount;
                if (columnCount > 0)
                {
                    worksheet._styleStorage.Fill(-1, 0, 1, columnCount, styleId, true);
                }
            }
            else
            {
                // All other addresses go through the int overload below, which adjusts the
                // workbook's reference count before storing.
                SetStyleInfo(worksheet, row, column, styleId);
            }
            return styleId;
        }

        /// <summary>
        /// Sets the style information.
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="styleDataId">The style data identifier.</param>
        internal static void SetStyleInfo(this Worksheet worksheet, int row, int column, int styleDataId)
        {
            // Stores a style-data id at an address. int.MinValue clears that address instead of
            // storing anything.
            WorksheetStyleStorage styleStorage = worksheet._styleStorage;
            if (styleDataId == int.MinValue)
            {
                // Clears a 1x1 block at the address. For -1 indices this is whatever the storage
                // treats as the row, column or sheet entry.
                styleStorage.Clear(row, column, 1, 1);
            }
            else
            {
                bool increaseRefCount = true;
                // Re-setting the sheet-level style to the id it already holds must not count the
                // same use twice, so the count is skipped when the stored id already matches.
                if (row == -1 && column == -1)
                {
                    increaseRefCount = !(styleStorage.GetStyle(-1, -1) == styleDataId);
                }
                // Any other address always adds one reference to the id, whatever was stored there
                // before.
                if (increaseRefCount)
                {
                    ((SpreadWorkbook)worksheet._workbook).IncreaseRefCount(styleDataId);
                }

                styleStorage.SetStyle(row, column, styleDataId);
            }
        }
        /// <summary>
        /// Resolves a style name to a workbook style id and stores it directly. The workbook call
        /// chooses the id; no reference count is adjusted here.
        /// </summary>
        internal static int SetStyleName(this Worksheet worksheet, int row, int column, string styleName)
        {
            int styleId = ((SpreadWorkbook)worksheet._workbook).SetWorksheetStyleName(styleName);
            worksheet._styleStorage.SetStyle(row, column, styleId);
            return styleId;
        }

        internal static void RefineAccessibleReferences(this Worksheet worksheet, GrapeCity.Spreadsheet.Reference[] rangeRefs)
        {
            // Thin forwards to the worksheet's RefineAccessibleRangeReference, one for an array of
            // references and one for a single reference passed by ref.
            worksheet.RefineAccessibleRangeReference(rangeRefs);
        }

        internal static void RefineAccessibleReferences(this Worksheet worksheet, ref GrapeCity.Spreadsheet.Reference rangeRefs)
        {
            worksheet.RefineAccessibleRangeReference(ref rangeRefs);
        }

        /// <summary>
        /// Follows a chain of parent style names and composes each parent's style data into one
        /// accumulated StyleData, starting from the workbook's empty style data.
        /// </summary>
        internal static StyleData ComposeParentStyle(this Worksheet worksheet, string parentName)
        {
            StyleData combinedStyleData = StyleUtils.GetEmptyStyleData(worksheet.Workbook);
            StyleDataStorage styleDatas = worksheet._styleStorage._workbookStyleStorage._styleDatas;
            // The walk ends when the next name is empty, a name cannot be found, or a style has no
            // SpreadWinExtendData to name its parent. Example: parent "Base" whose extended data
            // names no parent is composed once, then parentName becomes null and the loop stops.
            while (!string.IsNullOrEmpty(parentName))
            {
                int parentId;
                SpreadWorksheet spreadSheet = worksheet as SpreadWorksheet;
                // A SpreadWorksheet resolves names to its own style ids in the shared style-data
                // storage. Any other worksheet falls back to the workbook's default named styles.
                if (spreadSheet != null)
                {
                    parentId = spreadSheet.FindStyleIdByName(parentName);
                    if (parentId == int.MinValue)
                    {
                        break;
                    }
                    StyleData parentStyleData = styleDatas.Get(parentId);

                    SpreadWinExtendData parentExtendData;
                    if ((parentExtendData = parentStyleData._extended as SpreadWinExtendData) != null)
                    {
                        // The next name is read before composing, so the loop moves one level up
                        // each pass.
                        parentName = parentExtendData.GetParent();
                    }
                    else
                    {
                        parentName = null;
                    }

                    // The accumulated data is passed first and the parent second on every pass, so
                    // styles nearer the start of the chain are composed before their ancestors.
                    CompositorUtils.Compose(spreadSheet, ref combinedStyleData, ref parentStyleData, false);
                }
                else
                {
                    SpreadWorkbook book = worksheet.Workbook as SpreadWorkbook;
                    // A default named style is stored as BaseStyleInfo and must be converted to
                    // StyleData before it can be composed.
                    BaseStyleInfo style = book.FindDefaultNamedStyle(parentName);
                    if (style == null)
                    {
                        break;
                    }

                    var parentStyleData = book.ConvertFromStyleInfo(style);

                    SpreadWinExtendData parentExtendData;
                    if ((parentExtendData = parentStyleData._extended as SpreadWinExtendData) != null)
                    {
                        parentName = parentExtendData.GetParent();
                    }
                    else
                    {
                        parentName = null;
                    }

                    CompositorUtils.Compose(worksheet, ref combinedStyleData, ref parentStyleData, false);
                }
            }
            return combinedStyleData;
        }



        /// <summary>
        /// Returns the number format of the cell's manually flattened style, or NumberFormat.Empty
        /// when either the style or its number format id is int.MinValue.
        /// </summary>
        internal static NumberFormat GetManualFlattenCellNumberFormat(this Worksheet worksheet, int row, int column)
        {
            int styleId = worksheet._styleStorage.GetManualFlattenStyleDataId(row, column);
            if (styleId == int.MinValue)
            {
                return NumberFormat.Empty;
            }
            WorkbookStyleStorage storage = worksheet._workbook._styles._workbookStyleStorage;
            // Reads the style data through _valueLookup by id directly, without the Get accessor
            // used elsewhere in this class.
            int numberFormatId = storage._styleDatas._valueLookup[styleId]._numberFormatID;
            if (numberFormatId == int.MinValue)
            {
                return NumberFormat.Empty;
            }
            else
            {
                return storage._numberFormats.Get(numberFormatId);
            }
        }

        /// <summary>
        /// Returns the cell's style id. When the stored id stands for a named style, the name is
        /// resolved through the sheet instead.
        /// </summary>
        internal static int GetCellStyleId(this Worksheet worksheet, int row, int column)
        {
            int index = worksheet._styleStorage.GetStyle(row, column);
            SpreadWorksheet sheet = worksheet as SpreadWorksheet;

            string styleName;
            // TryGetName reports whether the stored index refers to a named style and gives its
            // name.
            if (WorkbookExtension.TryGetName(worksheet._workbook, index, out styleName))
            {
                if (sheet != null)
                {
                    return sheet.FindStyleIdByName(styleName);
                }
                // Only a SpreadWorksheet can resolve a style name, so other worksheets report no
                // style.
                return int.MinValue;
            }
            else
            {
                return index;
            }
        }

        /// <summary>
        /// Builds the composite style for a cell. It starts from empty style data carrying extended
        /// data created for alterIndex, and the storage composes each applicable level into it.
        /// </summary>
        internal static StyleData GetCompositeStyleData(this Worksheet worksheet, int row, int column, int alterIndex, bool ignoreSheetLevel = false, bool getExtendDataOnly = true)
        {
            WorksheetStyleStorage storage = worksheet._styleStorage;
            WorkbookSet bookSet = worksheet._workbookSet;
            SpreadsheetFactoryBridge factory = bookSet._factory as SpreadsheetFactoryBridge;
            StyleData baseStyleData = StyleData.Empty;
            // The extended data is created per call for the given alterIndex, which
            // Export_AdjustStyleForSpanCells derives from the row and the alternating row count.
            baseStyleData._extended = factory.CreateExtendData(alterIndex);
            IStyleCompositor[] finalCompositors = storage._workbookStyleStorage._styles._compositors;
            // With no compositors registered for the workbook, null is passed and the storage's
            // own composing path is used.
            if (finalCompositors == null)
            {
                storage.GetCompositeInfo(null, row, column, ref baseStyleData, ignoreSheetLevel);
            }
            else
            {
                // getExtendDataOnly picks the factory's customize compositors (the default);
                // otherwise the workbook's full compositor list is used. ignoreSheetLevel is
                // passed through unchanged.
                storage.GetCompositeInfo(
                    getExtendDataOnly ?
                         factory.GetCustomizeStyleCompositors(false, true) :
                         finalCompositors,
                    row, column, ref baseStyleData, ignoreSheetLevel);
            }
            return baseStyleData;
        }

        internal static StyleFormat GetDirectStyleFormat(this Worksheet worksheet, int row, int column)
        {
            return worksheet.GetDirectStyleFormat(row, column);
        }

        /// <summary>
        /// Composes the full style with all workbook compositors and returns the workbook's
        /// converted style info for it. wrapText reports the composed wrap setting.
        /// </summary>
        internal static BaseStyleInfo GetCompositeStyleInfoFromModelOnly(this Worksheet worksheet, int row, int column, int alterIndex, out bool wrapText)
        {
            StyleData compositeStyleData = GetCompositeStyleData(worksheet, row, column, alterIndex, false, false);
            // An empty composite means no style applies; the caller gets null and wrapText false.
            if (compositeStyleData.IsEmpty())
            {
                wrapText = false;
                return null;
            }

            // Wrap counts only when the WrapText attribute is marked as set and its value is true;
            // an unset attribute reads as false.
            wrapText = compositeStyleData._alignment.IsSet(AlignmentAttributes.WrapText) && compositeStyleData._alignment.WrapText;
            return ((SpreadWorkbook)worksheet.Workbook).FindConvertedStyle(ref compositeStyleData);
        }

        #region 基于RowCount、ColumnCount与Storage的判斷

        /// <summary>
        /// The flag picks the data storage (true) or the style storage (false) for the check.
        /// </summary>
        internal static bool IsStorageEmpty(Worksheet worksheet, bool isDataStorage)
        {
            if (isDataStorage)
            {
                return worksheet._dataStorage.IsEmpty();
            }
            else
            {
                return worksheet._styleStorage.IsEmpty();
            }
        }

        /// <summary>
        /// Same selector as IsStorageEmpty, applied to a single row.
        /// </summary>
        internal static bool IsRowUsed(Worksheet worksheet, bool isDataStorage, int rowIndex)
        {
            if (isDataStorage)
            {
                return worksheet._dataStorage.IsRowUsed(rowIndex);
            }
            else
            {
                return worksheet._styleStorage.IsRowUsed(rowIndex);
            }
        }

        internal static bool IsDataEmpty(this Worksheet worksheet)
        {
            return worksheet._dataStorage.IsEmpty();
        }

        /// <summary>
        /// The data-storage searches below forward to WorksheetDataStorage. cellFormula is passed
        /// on so the storage can narrow the search to formula cells.
        /// </summary>
        internal static int NextNonEmptyDataRowInColumn(this Worksheet worksheet, int column, int row,
            ref NextNonResult lastStatus, bool cellFormula = false)
        {
            return worksheet._dataStorage.NextNonEmptyRowInColumn(column, row, ref lastStatus, cellFormula);
        }

        internal static int NextNonEmptyDataColumnInRow(this Worksheet worksheet, int row, int column,
            bool cellFormula = false)
        {
            return worksheet._dataStorage.NextNonEmptyColumnInRow(row, column, cellFormula);
        }

        internal static int NextNonEmptyDataRow(this Worksheet worksheet, int row, bool cellFormula = false)
        {
            return worksheet._dataStorage.NextNonEmptyRow(row, cellFormula);
        }

        #endregion 基于RowCount、ColumnCount与Storage的判斷

        /// <summary>
        /// The worksheet is not used. Both plain array formulas and range-final array formulas
        /// count as array expressions.
        /// </summary>
        internal static bool IsArrayExpression(this Worksheet worksheet, Expression exp)
        {
            return exp != null && (exp._exprType == ExpressionTypes.ArrayFormula
                                   || exp._exprType == ExpressionTypes.RangeFinalArrayFormula);
        }

        /// <summary>
        /// Returns the formula text of a cell, or an empty string for negative indices or a cell
        /// with no expression. The out flags report an array formula, with its range, and a
        /// row/column formula wrapper.
        /// </summary>
        internal static string GetFormula(this Worksheet worksheet, int row, int column,
            out bool isArrayFormula, out RangeReference rangeRef, bool isRequiredFullSyntax, out bool isRowColumnFormula)
        {
            isArrayFormula = false;
            isRowColumnFormula = false;
            rangeRef = default;

            if (row < 0 || column < 0) { return String.Empty; }

            var exp = worksheet.GetExpression(row, column);
            // Checked before the null test; an is-test on null yields false, so an empty cell
            // reports isRowColumnFormula false.
            isRowColumnFormula = exp is RowColumnFormulaWrapGCExpression;
            if (exp == null) { return String.Empty; }

            isArrayFormula = exp._exprType == ExpressionTypes.ArrayFormula
                              || exp._exprType == ExpressionTypes.RangeFinalArrayFormula;
            // For an array formula, rangeRef receives the array's range; otherwise it stays
            // default.
            if (isArrayFormula)
            {
                rangeRef = (RangeReference)((GrapeCity.Spreadsheet.CalcEngine.ArrayFormulaExpression)exp).Range;
            }

            return UnParseFormula(worksheet, exp, row, column, isArrayFormula, rangeRef, isRequiredFullSyntax);
        }

        /// <summary>
        /// Unparses an expression with the formula engine placed at the given cell, or at an array
        /// formula's top-left corner, then restores the engine's IsRequiredFullSyntax setting.
        /// </summary>
        internal static string UnParseFormula(this Worksheet worksheet, Expression expression,
            int row, int column, bool isArrayFormula, RangeReference arrayFormulaRangeReference, bool isRequiredFullSyntax)
        {
            var parser = worksheet.Workbook.FormulaEngine;
            // The engine is shared by the workbook, so its current full-syntax setting is saved
            // here and put back after unparsing.
            var fullSyntax = parser.IsRequiredFullSyntax;
            parser.IsRequiredFullSyntax = isRequiredFullSyntax;
            // The context cell decides how relative references are written. An array formula is
            // unparsed relative to its range's first cell, not the queried cell. The last argument
            // is true when the workbook set uses A1 reference style.
            parser.EnterContext(worksheet, isArrayFormula ? arrayFormulaRangeReference.Row : row, isArrayFormula ? arrayFormulaRangeReference.Column : column, worksheet.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1);
            var formula = parser.Unparse(expression);
            // ExitContext must follow EnterContext before the engine is used again, and the
            // full-syntax setting is restored only after it.
            parser.ExitContext();
            parser.IsRequiredFullSyntax = fullSyntax;

            return formula;
        }

        /// <summary>
        /// Wraps the expression in an ArrayFormulaExpression covering the rectangle from (row,
        /// column) to (row2, column2) and sets it on that whole range.
        /// </summary>
        internal static void SetArrayExpression(this Worksheet worksheet, int row, int column, int row2, int column2,
            Expression expression)
        {
            expression = new GrapeCity.Spreadsheet.CalcEngine.ArrayFormulaExpression(worksheet, new Reference(row, column, row2, column2), expression);
            worksheet.SetExpression(row, column, row2, column2, expression, false, true);
        }


        /// <summary>
        /// Creates a fresh enumerator over the sheet's data or styles with the given filter; the
        /// enumerators hold the worksheet passed in.
        /// </summary>
        internal static WorksheetDataEnumerator CreateDataEnumerator(this Worksheet worksheet, IncludeContents dataFilter = IncludeContents.DataAndFormula)
        {
            return new WorksheetDataEnumerator(worksheet, dataFilter);
        }

        internal static WorksheetStyleEnumerator CreateStyleEnumerator(this Worksheet worksheet, WorksheetStyleEnumerator.Filter filter = WorksheetStyleEnumerator.Filter.Cell)
        {
            return new WorksheetStyleEnumerator(worksheet, filter);
        }

        /// <summary>
        /// Returns one (start, end) pair per interval stored in the row-style array, in storage
        /// order. A null or empty array gives an empty list.
        /// </summary>
        internal static List<Tuple<int, int>> GetRowStyleIntervals(this Worksheet worksheet)
        {
            List<Tuple<int, int>> list = new List<Tuple<int, int>>();
            var rowStyles = worksheet._styleStorage._rowStyles;
            if (rowStyles != null && rowStyles._elementCount != 0)
            {
                for (int i = 0, count = rowStyles._elementCount; i < count; ++i)
                {
                    // Each pair holds the interval's start and end index as stored, so whether the
                    // end is inclusive follows the interval array's own rule.
                    list.Add(new Tuple<int, int>(rowStyles._startIndexes[i], rowStyles._endIndexes[i]));
                }
            }
            return list;
        }

        /// <summary>
        /// Same as GetRowStyleIntervals, for the column-style intervals.
        /// </summary>
        internal static List<Tuple<int, int>> GetColumnStyleIntervals(this Worksheet worksheet)
        {
            List<Tuple<int, int>> list = new List<Tuple<int, int>>();
            var columnStyles = worksheet._styleStorage._columnStyles;
            if (columnStyles != null && columnStyles._elementCount != 0)
            {
                for (int i = 0, count = columnStyles._elementCount; i < count; ++i)
                {
                    list.Add(new Tuple<int, int>(columnStyles._startIndexes[i], columnStyles._endIndexes[i]));
                }
            }
            return list;
        }

        /// <summary>
        /// In flatten mode the manually flattened style id is returned; otherwise the id stored
        /// directly at the address.
        /// </summary>
        internal static int GetStyleId(this Worksheet worksheet, int row, int column)
        {
            bool isToFlat = worksheet.Workbook.Styles.IsFlattenStyles;
            if (!isToFlat)
            {
                return worksheet._styleStorage.GetStyle(row, column);
            }
            else
            {
                return worksheet._styleStorage.GetManualFlattenStyleDataId(row, column);
            }
        }

        /// <summary>
        /// Always the directly stored id, whatever the flatten setting.
        /// </summary>
        internal static int GetDirectStyleId(this Worksheet worksheet, int row, int column)
        {
            return worksheet._styleStorage.GetStyle(row, column);
        }

        /// <summary>
        /// Converts a style-data id into what callers store: null for a negative id, the style name
        /// for a named style, or a BaseStyleInfo.
        /// </summary>
        internal static object GetStyleInfo(this Worksheet worksheet, int styleDataId, bool forImporting = false)
        {
            if (styleDataId < 0)
            {
                return null;
            }
            SpreadWorkbook book = worksheet.Workbook as SpreadWorkbook;
            StyleData styleData = book.Styles._workbookStyleStorage._styleDatas.Get(styleDataId);
            // Id 0 never returns a name, even if its style data has one; it is always converted to
            // a BaseStyleInfo.
            if (styleDataId != 0)
            {
                if (!string.IsNullOrEmpty(styleData._name))
                {
                    return styleData._name;
                }
            }

            BaseStyleInfo styleInfo = book.CreateEmptyStyleInfo();

            // Empty style data yields an empty BaseStyleInfo. The third argument of the conversion
            // is false only for id 0.
            if (!styleData.IsEmpty())
            {
                book.ConvertToStyleInfo(ref styleData, styleInfo, styleDataId != 0);
                // When importing, the info keeps the raw style data alongside the converted values
                // and is marked as importing.
                if (forImporting)
                {
                    styleInfo.importingData = styleData;
                    styleInfo.importing = true;
                }
            }
            return styleInfo;
        }

        /// <summary>
        /// Unparses an expression for a cell, a whole row (column -1) or a whole column (row -1).
        /// Any other combination, including both -1, gives an empty string.
        /// </summary>
        internal static string UnParseScExpression(this Worksheet worksheet, Expression expression, int row, int column)
        {
            if (row >= 0 && column >= 0)
            {
                if (expression == null) { return string.Empty; }

                var fe = worksheet.Workbook.FormulaEngine;
                // Unlike UnParseFormula, this does not change the engine's full-syntax setting;
                // the value read from it is not used.
                fe.EnterContext(worksheet, row, column, worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1);
                var isRequiredFullSyntax = fe.GetIsRequiredFullSyntax();
                var formula = fe.Unparse(expression);
                fe.ExitContext();

                return formula;
            }
            else if (row >= 0 && column == -1)
            {
                if (!(expression is RowColumnFormulaWrapGCExpression wrapExpression))
                {
                    return string.Empty;
                }

                var fe = worksheet.Workbook.FormulaEngine;
                // The wrapped expression is unparsed with the context at column 0 of the row, so
                // relative references are written from the row's first cell.
                fe.EnterContext(worksheet, row, 0, worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1);
                var formula = fe.Unparse(wrapExpression.WrapGCExpression);
                fe.ExitContext();

                return formula;

            }
            else if (row == -1 && column >= 0)
            {
                if (!(expression is RowColumnFormulaWrapGCExpression columnWrapExpression))
                {
                    return string.Empty;
                }

                var fe = worksheet.Workbook.FormulaEngine;
                // Column formulas are unparsed from row 0 of the column, mirroring the row case.
                fe.EnterContext(worksheet, 0, column, worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1);
                var formula = fe.Unparse(columnWrapExpression.WrapGCExpression);
                fe.ExitContext();

                return formula;
            }

            return string.Empty;
        }

        /// <summary>
        /// Copies a sub-worksheet through the Worksheet overload, then carries over AutoTextIndex,
        /// which the base overload does not copy.
        /// </summary>
        internal static void SpreadWinCopyTo(this SubWorksheet sourceWorksheet,
            SubWorksheet targetWorksheet,
            out int[] mapStyleDataIds, out int[] dxfMapStyleDataIds,
            bool requireClone)
        {
            SpreadWinCopyTo((Worksheet)sourceWorksheet, (Worksheet)targetWorksheet, out mapStyleDataIds, out dxfMapStyleDataIds, requireClone);
            targetWorksheet.AutoTextIndex = sourceWorksheet.AutoTextIndex;
        }

        /// <summary>
        /// Copy
        /// </summary>
        /// <param name="sourceWorksheet"></param>
        /// <param name="targetWorksheet"></param>
        /// <param name="mapStyleDataIds"></param>
        /// <param name="requireClone: requireClone for without MergedCell object, need it because Table's ctor has a dependence on MergedCell"></param>
        internal static void SpreadWinCopyTo(this Worksheet sourceWorksheet,
            Worksheet targetWorksheet,
            out int[] mapStyleDataIds,
            out int[] dxfMapStyleDataIds,
            bool requireClone)
        {
            // Settings are copied first. The calculation settings below are written to the
            // target's whole workbook set, not only to this sheet.
            targetWorksheet.Behaviors = sourceWorksheet.Behaviors;

            sourceWorksheet._options?.CopyTo(targetWorksheet.Options);

            targetWorksheet.WorkbookSet.CalculationEngine.ReferenceStyle = sourceWorksheet.WorkbookSet.CalculationEngine.ReferenceStyle;
            targetWorksheet.WorkbookSet.CalculationEngine.MaximumIterations = sourceWorksheet.WorkbookSet.CalculationEngine.MaximumIterations;
            targetWorksheet.WorkbookSet.CalculationEngine.Iterative = sourceWorksheet.WorkbookSet.CalculationEngine.Iterative;
            targetWorksheet.WorkbookSet.CalculationEngine.MaximumChange = sourceWorksheet.WorkbookSet.CalculationEngine.MaximumChange;

            GrapeCity.Spreadsheet.CalcEngine.SpreadsheetFormulaEngine parserTo = targetWorksheet._workbook._formulaEngine;
            GrapeCity.Spreadsheet.CalcEngine.SpreadsheetFormulaEngine parserFrom = sourceWorksheet._workbook._formulaEngine;
            // Both engines get a sheet-less context at (0, 0) for the duration of the copy. They
            // are exited in the restore block further down, before headers and footers are copied.
            parserFrom.EnterContext(null, 0, 0);
            parserTo.EnterContext(null, 0, 0);

            // The original full-syntax settings are saved so they can be restored once the copy is
            // done.
            bool toIsRequiredFullSyntax = parserTo.GetIsRequiredFullSyntax();
            bool fromIsRequiredFullSyntax = parserFrom.GetIsRequiredFullSyntax();
            // 注意一定要在新建Table時強制要求全語法，否則部分代碼(如Parser.DeleteName())會把結構化的引用解析成字符串
            parserFrom.SetExplicitCulture(CultureInfo.InvariantCulture);
            parserFrom.SetIsRequiredFullSyntax(true);
            // When both sheets share one engine, it is configured only once here and restored only
            // once later.
            if (!ReferenceEquals(parserFrom, parserTo))
            {
                parserTo.SetIsRequiredFullSyntax(true);
                parserTo.SetExplicitCulture(CultureInfo.InvariantCulture);
            }

            // Counts are copied as raw fields. Header and footer sizes are set only when the
            // target has those sheets; a missing source sheet gives 0.
            targetWorksheet._rowCount = sourceWorksheet._rowCount;
            targetWorksheet._columnCount = sourceWorksheet._columnCount;
            if (targetWorksheet.ColumnHeader != null)
            {
                targetWorksheet.ColumnHeader.RowCount = sourceWorksheet.ColumnHeader == null ? 0 : sourceWorksheet.ColumnHeader.RowCount;
            }
            if (targetWorksheet.ColumnFooter != null)
            {
                targetWorksheet.ColumnFooter.RowCount = sourceWorksheet.ColumnFooter == null ? 0 : sourceWorksheet.ColumnFooter.RowCount;
            }
            if (targetWorksheet.RowHeader != null)
            {
                targetWorksheet.RowHeader.ColumnCount = sourceWorksheet.RowHeader == null ? 0 : sourceWorksheet.RowHeader.ColumnCount;
            }

            // A null source background leaves the target's existing background in place.
            if (sourceWorksheet.BackgroundImage != null)
            {
                targetWorksheet.BackgroundImage = sourceWorksheet.BackgroundImage;
            }
            targetWorksheet.TabColor = sourceWorksheet.TabColor;

            // The view is cloned for the target rather than shared with the source.
            targetWorksheet._view = sourceWorksheet._view.Clone(targetWorksheet);

            dxfMapStyleDataIds = null;//bug#13707
            // requireClone copies the style storage as-is, so the ids still refer to the source
            // workbook's style data and no id maps are produced (both outs stay null).
            if (requireClone)
            {
                mapStyleDataIds = null;
                // The clone cannot stay tied to the source: its workbook storage and owner are
                // repointed at the target below.
                targetWorksheet._styleStorage = sourceWorksheet._styleStorage.Clone();
                //clone styles have the referenced storage of the source worksheet which maybe from diffrent workbook
                targetWorksheet._styleStorage._workbookStyleStorage = targetWorksheet._workbook._styles._workbookStyleStorage;
                targetWorksheet._styleStorage._worksheet = targetWorksheet;
            }
            else
            {
                // Otherwise every referenced style part is interned into the target workbook and
                // the stored ids are remapped; both maps are filled.
                SpreadWinStyleCopyTo(sourceWorksheet, targetWorksheet, out mapStyleDataIds, out dxfMapStyleDataIds);
            }
            Tables srcTables = null;
            // Tables and names are copied only for normal sheets, so sub-sheets such as headers
            // and footers skip this block and srcTables stays null.
            if (targetWorksheet.SubType == WorksheetSubType.Normal)
            {
                srcTables = sourceWorksheet.Tables;

                //bug#16997
                if (srcTables != null && srcTables.Count > 0)
                {
                    // Tables get the differential-format map so their style references point at
                    // the target's ids. The map is null on the clone path.
                    srcTables.SpreadWinCopyTo(targetWorksheet.Tables, dxfMapStyleDataIds);
                }

                //it is necessary because of names do not have the concept of worksheets
                ((SpreadNameManager)sourceWorksheet._workbook._names).SpreadWinCopyTo(sourceWorksheet, targetWorksheet);
                // Defined names are reparsed after tables are copied, so names that refer to
                // tables can resolve.
                targetWorksheet._workbook._names.ParseDefinedNames(false, false, false);
                //parse time set must lately than names

                if (targetWorksheet.Tables != null && targetWorksheet.Tables.Count > 0)
                {
                    // LoadAfterImport runs after names are parsed, which is the order the existing
                    // comment requires.
                    targetWorksheet.Tables.LoadAfterImport();
                }
            }

            // The copy replaces expressions from the source into the target, using the source
            // engine and evaluation context as parser and reference context.
            AdjustExpressionData adjustInfo = new AdjustExpressionData();
            adjustInfo.SetParser(sourceWorksheet._workbook._formulaEngine, sourceWorksheet._workbookSet._calcEngine._evaluationContext);
            adjustInfo.ChangingSource = sourceWorksheet;
            adjustInfo.ContextSource = sourceWorksheet;
            adjustInfo.TargetSource = targetWorksheet;
            // 這裡copy的時候不會重定位結構化參考(見WorksheetDataStorage.Copy注釋),故重定位表格之後需要手動重定約結構化引用中涉及的表格
            // 與Table.SpreadWinCopyTo配合使用
            adjustInfo.Type = AdjustType.CopyRange | AdjustType.JustRepaceExpression;
            // Data managers are copied only when the source has one; the target's manager is
            // expected to be a SpreadDataManagerBase as well.
            if (sourceWorksheet._dataStorage._dataManager != null)
            {
                SpreadDataManagerBase sourceManager = sourceWorksheet.DataManager as SpreadDataManagerBase;
                sourceManager.CopyTo(targetWorksheet.DataManager as SpreadDataManagerBase);
            }
            // Copies the whole source grid from (0, 0) to (0, 0) in the target, with the adjust
            // info above applied to formulas.
            sourceWorksheet._dataStorage.Copy(0, 0, 0, 0, sourceWorksheet._rowCount, sourceWorksheet._columnCount,
                targetWorksheet._dataStorage,true, true,true,
                ref adjustInfo, true, true, false, true, Worksheet.CopyType.General, PasteSpecialOperation.None);

            //copy sparklines
            sourceWorksheet.Sparklines.Copy(0, 0, targetWorksheet.Sparklines, 0, 0
                , sourceWorksheet._rowCount, sourceWorksheet._columnCount, false);

            (sourceWorksheet.LayoutManager as SpreadWinLayoutManager).SpreadWinCopyTo(targetWorksheet.LayoutManager as SpreadWinLayoutManager);


            #region Adjust Table ExpressionData

            // Structured references in copied formulas still name the source tables. This block
            // walks every formula in the target and retargets those references.
            if (srcTables != null && srcTables.Count > 0)
            {
                // cloneTables is filled from the source table collection and handed to the
                // retargeting call.
                Table[] cloneTables = new Table[srcTables.Count];
                for (int i = 0; i < srcTables.Count; i++)
                {
                    cloneTables[i] = srcTables[i];
                }

                var targetCalcEngine = targetWorksheet._workbookSet._calcEngine;
                // The retargeting call is told whether both sheets share one calculation engine.
                var sameCalcEngines = targetCalcEngine == sourceWorksheet._workbookSet._calcEngine;
                var targetParser = targetWorksheet._workbook._formulaEngine;
                var targetStorage = targetWorksheet._dataStorage;
                // Visits non-empty columns in storage order, stopping past the target's last
                // column.
                var nextColumn = targetStorage.NextNonEmptyQuickAccessKey(-1, out var columnData, out var columnIndex);
                var endColumnIndex = targetWorksheet.ColumnCount - 1;
                var startRowIndex = 0;
                var endRowIndex = targetWorksheet.RowCount - 1;
                var jumper = new ColumnDataJumper();
                var expressionRanges = targetCalcEngine._expressionRanges;

                // Each column is scanned over rows 0 to RowCount-1, one contiguous formula block
                // at a time.
                while (columnIndex != -1 && columnIndex <= endColumnIndex)
                {
                    jumper.Init(columnData, startRowIndex, endRowIndex);
                    while (jumper.MoveNextFormulaBlock())
                    {
                        var formulas = columnData._formulaDataHeap.Values;
                        var index = jumper.ArrayIndex;
                        var endIndex = index + jumper.Length;
                        var row = jumper.RowIndex;

                        while (index < endIndex)
                        {
                            // Each formula entry points at an expression range shared by
                            // consecutive cells that use the same expression.
                            int exprRangeIndex = formulas[index]._exprRangeIndex;
                            if ((expressionRanges[exprRangeIndex].Expression._exprFlags & ExpressionFlags.StructuredReference) != 0)
                            {
                                // Only expressions flagged as holding a structured reference are
                                // retargeted; a result that is the same instance means nothing
                                // changed.
                                var expression = CalculationEngine.RetargetStructuredReferenceExpression(expressionRanges[exprRangeIndex].Expression, cloneTables, targetParser, sameCalcEngines);
                                if (!ReferenceEquals(expression, expressionRanges[exprRangeIndex].Expression))
                                {
                                    // The new expression is interned in the target engine so equal
                                    // expressions share one instance.
                                    expression = targetCalcEngine.Intern(expression);
                                    // If the whole expression range lies inside the scanned rows,
                                    // the range is updated in place once and all its rows are
                                    // skipped. Example: a range of 5 rows moves index and row
                                    // forward by 5.
                                    if (expressionRanges[exprRangeIndex]._startRow >= startRowIndex
                                        && expressionRanges[exprRangeIndex]._endRow <= endRowIndex)
                                    {
                                        expressionRanges[exprRangeIndex].ReplaceExpression(targetCalcEngine, expression);
                                        // Array-wrap nodes are left where they are; other nodes
                                        // are moved to the untouched calc nodes so they are
                                        // recalculated.
                                        if (expressionRanges[exprRangeIndex].CalcNodeType != CalcNodeType.ExpressionRangeArrayWrap)
                                        {
                                            targetCalcEngine.MoveToUntouchedCalcNode(exprRangeIndex);
                                        }
                                        int rowCount = expressionRanges[exprRangeIndex].RowCount;
                                        index += rowCount;
                                        // After skipping, the loop continues inside the block, or
                                        // breaks once the block is used up, so the shared ++index
                                        // and ++row are not applied.
                                        if (index < endIndex)
                                        {
                                            row += rowCount;
                                            continue;
                                        }
                                        break;
                                    }

                                    // A range reaching outside the scanned rows gets the new
                                    // expression cell by cell instead.
                                    columnData.SetExpression(row, expression);
                                    // SetExpression can change the engine's expression ranges, so
                                    // the local reference is refreshed before the next lookup.
                                    expressionRanges = targetCalcEngine._expressionRanges;
                                }
                            }
                            ++index;
                            ++row;
                        }
                    }
                    // Advances to the next non-empty column after finishing this one.
                    nextColumn = targetStorage.NextNonEmptyQuickAccessKey(nextColumn, out columnData, out columnIndex);
                }
            }

            #endregion

            // Visibility and sheet protection are copied; workbook protection is copied onto the
            // target's workbook.
            targetWorksheet.Visible = sourceWorksheet.Visible;
            targetWorksheet._protection = sourceWorksheet._protection;

            // workbook protection should also be copied for consistent warnings.
            targetWorksheet.Workbook._protection = sourceWorksheet.Workbook._protection;

            // Validations and conditional formats use the differential-format map, which is null
            // when requireClone was set.
            if (sourceWorksheet._dataValidations != null)
            {
                sourceWorksheet._dataValidations.SpreadWinCopyTo(targetWorksheet.DataValidations, dxfMapStyleDataIds);
            }
            if (sourceWorksheet._formatConditions != null)
            {
                sourceWorksheet._formatConditions.SpreadWinCopyTo(targetWorksheet.FormatConditions, dxfMapStyleDataIds);
            }
            targetWorksheet._protection = sourceWorksheet._protection;

            // restore
            parserFrom.SetIsRequiredFullSyntax(fromIsRequiredFullSyntax);
            parserFrom.RestoreDefaultCulture();
            parserTo.ExitContext();
            parserFrom.ExitContext();
            if (!ReferenceEquals(parserFrom, parserTo))
            {
                parserTo.SetIsRequiredFullSyntax(toIsRequiredFullSyntax);
                parserTo.RestoreDefaultCulture();
            }

            #region copy Header/Footer

            // Header, row header and footer sheets are copied by the same routine with
            // requireClone false, so their style ids are remapped. The id maps they produce are
            // not used.
            var headerSheetFrom = sourceWorksheet._columnHeader;
            if (headerSheetFrom != null)
            {
                SpreadWinCopyTo(headerSheetFrom,
                    targetWorksheet._columnHeader,
                    out var mapStyleIdsHeader,
                    out var dxfMapStyleIdsHeader,
                    false);
            }

            var rowHeaderSheetFrom = sourceWorksheet._rowHeader;
            if (rowHeaderSheetFrom != null)
            {
                SpreadWinCopyTo(rowHeaderSheetFrom,
                    targetWorksheet._rowHeader,
                    out var mapStyleIdsRowHeader,
                    out var dxfMapStyleIdsRowHeader,
                    false);
            }

            var footerSheetFrom = sourceWorksheet._columnFooter;
            if (footerSheetFrom != null)
            {
                SpreadWinCopyTo(footerSheetFrom,
                    targetWorksheet._columnFooter,
                    out var mapStyleIdsFooter,
                    out var dxfMapStyleIdsFooter,
                    false);
            }

            #endregion

            #region Page Setup

            // Page setup is copied only when the source has one.
            sourceWorksheet._pageSetup?.CopyTo(targetWorksheet.PageSetup);

            #endregion

            #region Copy Shape

            // Drawings are copied only when the target workbook is not using the shape engine. The
            // target's drawing is created on demand first.
            if (sourceWorksheet._drawing != null && !targetWorksheet.Workbook.CompatibleFeatures.ShapeEngine)
            {
                if (targetWorksheet._drawing == null)
                {
                    targetWorksheet._drawing = targetWorksheet._workbookSet._factory.CreateWorksheetDrawing(targetWorksheet);
                }
                sourceWorksheet._drawing.CopyTo(targetWorksheet._drawing);
            }

            #endregion
        }

        /// <summary>
        /// Asks the action manager for array-formula observers in the rectangle. Example: row 2
        /// with rowCount 3 queries rows 2 to 4; any observer found gives true.
        /// </summary>
        internal static bool ContainArrayFormula(this Worksheet worksheet, int row, int column, int rowCount, int columnCount)
        {
            int actionObservedCount = 0;
            worksheet._actionManager.QueryObjectRanges(row, column, row + rowCount - 1, column + columnCount - 1,
                true, ActionObserverType.ArrayFormula, out actionObservedCount);
            return actionObservedCount != 0;
        }

        internal static bool ContainArrayFormula(this Worksheet worksheet)
        {
            // The no-range overload just reports whether array formulas are enabled for the sheet.
            return worksheet.IsFormulaArrayEnable();
        }

        /// <summary>
        /// Copy Styles,<para>worksheet to worksheet</para>  <para> will not copy the <seealso cref="StyleName"/> </para>
        /// </summary>
        /// <param name="sourceWorksheet">The source worksheet.</param>
        /// <param name="destWorksheet">The dest worksheet.</param>
        /// <param name="mapsStyleIds">The maps style ids.</param>
        internal static void SpreadWinStyleCopyTo(this Worksheet sourceWorksheet,
            Worksheet destWorksheet, out int[] mapsStyleIds, out int[] dxfMapsStyleIds)
        {
            // Builds per-part id maps from the source workbook's storages into the destination's,
            // then remaps the sheet's style ids. Only items with a positive reference count are
            // copied; unreferenced slots keep 0 in every map.
            StyleDataStorage srcDataStyle = sourceWorksheet._workbook._styles._workbookStyleStorage._styleDatas;
            DifferentialFormatStorage srcDifferentialStyle = sourceWorksheet._workbook._styles._workbookStyleStorage._differentialFormats;

            WorkbookStyleStorage destWBStorage = destWorksheet._workbook._styles._workbookStyleStorage;
            WorkbookStyleStorage sourceWBStorage = sourceWorksheet._workbook._styles._workbookStyleStorage;
            bool destFlatten = destWorksheet._workbook._styles.IsFlattenStyles;

            int srcDifferentialCount = srcDifferentialStyle._valuesLength;
            int srcStyleCount = srcDataStyle._valuesLength;
            int srcFontCount = sourceWBStorage._fonts._valuesLength;
            int srcBorderCount = sourceWBStorage._borders._valuesLength;
            int srcFillCount = sourceWBStorage._fills._valuesLength;
            int srcFormatCount = sourceWBStorage._numberFormats._innerStorage._valuesLength;
            NumberFormat[] currentBuiltsInFormats = sourceWBStorage._numberFormats._customizableBuiltInFormats;
            int srcCurrentBuiltSinFormatsLength = currentBuiltsInFormats == null ? 0 : currentBuiltsInFormats.Length;

            // mapsStyleIds and dxfMapsStyleIds are indexed by source style-data and
            // differential-format ids and hold destination ids.
            mapsStyleIds = new int[srcStyleCount];
            dxfMapsStyleIds = new int[srcDifferentialCount];//bug#13707

            int[] intFontIndices = new int[srcFontCount];
            int[] intBorderIndices = new int[srcBorderCount];
            int[] intFillIndices = new int[srcFillCount];
            // The number format map is indexed by format id, not storage position, so it is sized
            // for both stored and customizable built-in formats and grows if an id is larger.
            int[] intNumberFormatIndices = new int[srcFormatCount + srcCurrentBuiltSinFormatsLength];

            #region Fonts


            long[] fontRefCounts = sourceWBStorage._fonts._refCounts;
            Font[] srcFonts = sourceWBStorage._fonts._valueLookup;
            FontStorage desDataFont = destWBStorage._fonts;
            if (srcFontCount > 0)
            {
                // Font 0 is mapped to destination 0 without interning, and the loop starts at 1.
                intFontIndices[0] = 0;// default font
                for (var index = 1; index < srcFontCount; index++)//skip default font index
                {
                    // 使用已经被使用的StyleData来复制
                    if (fontRefCounts[index] > 0)
                    {
                        intFontIndices[index] = desDataFont.Intern(srcFonts[index], 0);
                    }
                }
            }

            #endregion

            #region Borders

            // The shared ref-count array now holds border counts. Every border, index 0 included,
            // is interned when referenced.
            fontRefCounts = sourceWBStorage._borders._refCounts;
            var srcBorders = sourceWBStorage._borders._valueLookup;
            var desBorder = destWBStorage._borders;
            for (int i = 0; i < srcBorderCount; i++)
            {
                if (fontRefCounts[i] > 0)
                {
                    intBorderIndices[i] = desBorder.Intern(srcBorders[i], 0);
                }
            }
            #endregion

            #region Fills

            fontRefCounts = sourceWBStorage._fills._refCounts;
            var srcFills = sourceWBStorage._fills._valueLookup;
            var destFill = destWBStorage._fills;
            // Fills 0 and 1 map to themselves without interning. With one fill or none the loop
            // does not run and the array keeps zeros.
            if (srcFillCount > 1)
            {
                intFillIndices[0] = 0;//default fill
                intFillIndices[1] = 1;//gray125 fill
                for (int index = 2; index < srcFillCount; index++)//skip default fill and gray125 fill
                {
                    // 使用已经被使用的StyleData来复制
                    if (fontRefCounts[index] > 0)
                    {
                        intFillIndices[index] = destFill.Intern(srcFills[index], 0);
                    }
                }
            }
            #endregion

            #region NumberFormats

            var srcFormats = sourceWBStorage._numberFormats._innerStorage._valuesLength;

            fontRefCounts = sourceWBStorage._numberFormats._innerStorage._refCounts;
            var srcNumberFormats = sourceWBStorage._numberFormats._innerStorage._valueLookup;
            var destNumberFormat = destWBStorage._numberFormats;


            int formatLength = srcFormats + srcCurrentBuiltSinFormatsLength;
            // Stored formats are mapped by their _id. While an id does not fit, the map length
            // doubles. Example: length 10 and id 25 grows to 20, then 40.
            for (int i = 0; i < srcFormats; i++)
            {
                if (fontRefCounts[i] > 0)
                {
                    int formatIndex = srcNumberFormats[i]._id;
                    while (formatLength <= formatIndex)
                    {
                        Array.Resize(ref intNumberFormatIndices, formatLength <<= 1);
                    }
                    intNumberFormatIndices[formatIndex] = destNumberFormat.Intern(srcNumberFormats[i], 0);
                }
            }

            // Customizable built-in formats are kept separately with their own reference counts
            // and mapped into the same id-indexed array.
            if (srcCurrentBuiltSinFormatsLength > 0)
            {
                fontRefCounts = sourceWBStorage._numberFormats._customizableBuiltInFormatRefs;
                srcNumberFormats = sourceWBStorage._numberFormats._customizableBuiltInFormats;
                for (int i = 0; i < srcCurrentBuiltSinFormatsLength; i++)
                {
                    if (fontRefCounts[i] > 0)
                    {
                        int formatIndex = srcNumberFormats[i]._id;
                        while (formatLength <= formatIndex)
                        {
                            Array.Resize(ref intNumberFormatIndices, formatLength <<= 1);
                        }
                        intNumberFormatIndices[formatIndex] = destNumberFormat.Intern(srcNumberFormats[i], 0);
                    }
                }
            }
            #endregion

            fontRefCounts = srcDataStyle._refCounts;
            var srcStyles = srcDataStyle._valueLookup;
            var destXF = destWBStorage._styleDatas;

            //556665 tabletexttable sheet 218, row 15, forecolor can't be apply...
            int defaultDxfId = ((SpreadWorkbook)destWorksheet.Workbook).GetDefaultDxfId();
            #region StyleData
            // Each referenced style data has its font, border and fill ids remapped through the
            // maps above; int.MinValue, meaning unset, is left alone.
            for (int index = 0; index < srcStyleCount; index++)
            {
                if (fontRefCounts[index] > 0)
                {
                    StyleData srcItem = srcStyles[index];

                    if (srcItem._fontID != int.MinValue)
                    {
                        srcItem._fontID = intFontIndices[srcItem._fontID];
                    }

                    if (srcItem._borderID != int.MinValue)
                    {
                        srcItem._borderID = intBorderIndices[srcItem._borderID];
                    }

                    if (srcItem._fillID != int.MinValue)
                    {
                        srcItem._fillID = intFillIndices[srcItem._fillID];
                    }
                    // Number format ids are remapped only if they fit the map and are either 164
                    // or higher or a customizable built-in format; other ids are kept unchanged.
                    if (srcItem._numberFormatID != int.MinValue && srcItem._numberFormatID < formatLength)
                    {
                        if (srcItem._numberFormatID >= 164 || BuiltInNumberFormats.IsCustomizableBuiltInFormat(srcItem._numberFormatID))
                        {
                            srcItem._numberFormatID = intNumberFormatIndices[srcItem._numberFormatID];
                        }
                    }
                    ////557235 Can't get ForeColor by calling cell.get_DisplayFormat
                    srcItem._xfId = defaultDxfId;

                    // Interning returns the destination id, which may be an existing entry if an
                    // equal style data is already there.
                    mapsStyleIds[index] = destXF.Intern(ref srcItem, 0);
                }
            }
            #endregion

            #region DifferentialFormats
            //bug#13707拷贝主题格式
            fontRefCounts = srcDifferentialStyle._refCounts;
            // Differential formats go through the same remap; srcStyles now holds the source
            // differential formats.
            srcStyles = srcDifferentialStyle._valueLookup;

            var theDesDiffer = destWBStorage._differentialFormats;

            for (int index = 0; index < srcDifferentialCount; index++)
            {
                if (fontRefCounts[index] > 0)
                {
                    var item = srcStyles[index];
                    // A negative xf id becomes 0 only when the destination workbook flattens
                    // styles.
                    if (item._xfId < 0 && destFlatten)
                    {
                        item._xfId = 0;
                    }

                    if (item._fontID != int.MinValue)
                    {
                        item._fontID = intFontIndices[item._fontID];
                        var font = desDataFont.Get(item._fontID);
                        // Besides remapping the id, each part is also interned into the
                        // differential-format storage's own tables. The returned value is not
                        // used.
                        var xfId = theDesDiffer.InternFont(ref font);
                    }

                    if (item._borderID != int.MinValue)
                    {
                        item._borderID = intBorderIndices[item._borderID];

                        var border = desBorder.Get(item._borderID);
                        var xfId = theDesDiffer.InternBorder(ref border);
                    }

                    if (item._fillID != int.MinValue)
                    {
                        item._fillID = intFillIndices[item._fillID];
                        var fill = destFill.Get(item._fillID);
                        var xfId = theDesDiffer.InternFill(ref fill);
                    }

                    // For differential formats, only customizable built-in number format ids are
                    // remapped.
                    if (item._numberFormatID != int.MinValue
                        && BuiltInNumberFormats.IsCustomizableBuiltInFormat(item._numberFormatID)) // 557569 applyNumberFormat whith no numFmtId...
                    {
                        item._numberFormatID = intNumberFormatIndices[item._numberFormatID];
                        var format = destNumberFormat.Get(item._numberFormatID);
                        var xfId = theDesDiffer.InternNumberFormat(ref format);//bug#17741把不作为流样式的number format继续编入numfmts中，否则排除，将可能导致导出的xml损坏
                    }

                    // The remapped differential format is interned and its destination id recorded
                    // for tables, validations and conditional formats.
                    dxfMapsStyleIds[index] = theDesDiffer.Intern(ref item, 0);
                }
            }
            #endregion

            // Row, column and cell style arrays are cloned with source ids still in them.
            // RemapStyleIds then replaces them through mapsStyleIds, also given the source
            // sheet-level style id.
            destWorksheet._styleStorage._rowStyles = sourceWorksheet._styleStorage._rowStyles.Clone();
            destWorksheet._styleStorage._columnStyles = sourceWorksheet._styleStorage._columnStyles.Clone();
            destWorksheet._styleStorage._cellStyles = sourceWorksheet._styleStorage._cellStyles.Clone(true);
            // 此時styleStorage仍然不完全等于mapsStyleIds的數組
            StyleUtils.RemapStyleIds(destWorksheet, mapsStyleIds, sourceWorksheet._styleStorage.GetStyle(-1, -1));
        }

        /// <summary>
        /// The helpers from here to GetColumnStylesColumnCount read the row-style and column-style
        /// interval arrays directly.
        /// </summary>
        internal static bool HasRowGotStyle(this Worksheet worksheet, int row)
        {
            return worksheet._styleStorage._rowStyles.Get(row);
        }

        internal static int GetRowStylesRowCount(this Worksheet worksheet)
        {
            return worksheet._styleStorage._rowStyles.DataLength;
        }

        internal static int NextNonEmptyInColumnStyles(this Worksheet worksheet, int column)
        {
            int styleDataId;
            return NextNonEmptyInColumnStyles(worksheet, column, out styleDataId);
        }

        internal static int NextNonEmptyInColumnStyles(this Worksheet worksheet, int column, out int styleDataId)
        {
            // Returns the next column after the given one that has a column style, and that
            // style's id.
            return worksheet._styleStorage._columnStyles.NextNonEmptyIndex(column, out styleDataId);
        }

        internal static bool HasColumnGotStyle(this Worksheet worksheet, int column)
        {
            return worksheet._styleStorage._columnStyles.Get(column);
        }

        internal static int GetColumnStylesColumnCount(this Worksheet worksheet)
        {
            return worksheet._styleStorage._columnStyles.DataLength;
        }

        /// <summary>
        /// Finds the next row after row in which any cell has a cell-level style, or -1. Each row
        /// check scans every styled column, so a search costs rows times columns.
        /// </summary>
        internal static int NextNonEmptyRowInCellStyles(this Worksheet worksheet, int row)
        {
            // Nothing can follow the last row, so the search ends at once.
            if (row + 1 >= worksheet.RowCount)
            {
                return -1;
            }
            // A negative start means "from the beginning": row 0 is tested here because the loop
            // below starts at row 1. Example: row -1 with only row 0 styled returns 0.
            if (row < 0)
            {
                if (HasAnyCellInRowGotStyle(worksheet, 0))
                {
                    return 0;
                }
                row = 0;
            }
            int rowCount = worksheet.RowCount;
            while (++row < rowCount)
            {
                if (HasAnyCellInRowGotStyle(worksheet, row))
                {
                    return row;
                }
            }
            return -1;
        }

        internal static int NextNonEmptyColumnInRowInCellStyles(this Worksheet worksheet, int row, int column)
        {
            int styleDataId;
            return NextNonEmptyColumnInRowInCellStyles(worksheet, row, column, out styleDataId);
        }

        /// <summary>
        /// Searches columns after column whose cell-style array has an entry at row. styleDataId
        /// gets that entry's id, or stays -1 when none is found.
        /// </summary>
        internal static int NextNonEmptyColumnInRowInCellStyles(this Worksheet worksheet, int row, int column, out int styleDataId)
        {
            styleDataId = -1;

            // Rows outside the sheet and a column already at the last one return -1 without
            // searching.
            if (row < 0 || row >= worksheet.RowCount || column + 1 >= worksheet.ColumnCount)
            {
                return -1;
            }

            SparseArray<IntervalArray<int>> cellStyles = worksheet._styleStorage._cellStyles;
            IntervalArray<int> array = null;

            while ((column = cellStyles.NextNonEmptyIndex(column, out array)) > -1)
            {
                int key = array.GetQuickAccessKey(row);
                // A non-negative quick-access key means the interval array has a value at this
                // row.
                if (key >= 0)
                {
                    styleDataId = array.GetValueFromQuickAccessKey(key);
                    return column;
                }
            }
            return -1;
        }

        /// <summary>
        /// True when any column's cell-style array has an entry at the row; rows past RowCount are
        /// false.
        /// </summary>
        internal static bool HasAnyCellInRowGotStyle(this Worksheet worksheet, int row)
        {
            if (row >= worksheet.RowCount)
            {
                return false;
            }
            foreach (var array in worksheet._styleStorage._cellStyles)
            {
                if (array.GetQuickAccessKey(row) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the column's cell-style array exists and holds any data; columns past
        /// ColumnCount are false.
        /// </summary>
        internal static bool HasAnyCellInColumnGotStyle(this Worksheet worksheet, int column)
        {
            if (column >= worksheet.ColumnCount)
            {
                return false;
            }
            IntervalArray<int> array = worksheet._styleStorage._cellStyles[column];
            return array != null && array.DataLength > 0;
        }


        /// <summary>
        /// Empty only when no row, column or cell styles exist and no sheet-level style is set.
        /// </summary>
        internal static bool IsStyleStorageEmpty(this Worksheet worksheet)
        {
            return worksheet._styleStorage._columnStyles.DataLength == 0 &&
                   worksheet._styleStorage._rowStyles.DataLength == 0 &&
                   worksheet._styleStorage._cellStyles.DataLength == 0 &&
                   worksheet._styleStorage.GetStyle(-1, -1) == int.MinValue;
        }

        internal static int FirstNonEmptyStyleRow(this Worksheet worksheet)
        {
            return worksheet._styleStorage.FirstNonEmptyRow();
        }

        internal static int LastNonEmptyStyleRow(this Worksheet worksheet)
        {
            return worksheet._styleStorage.LastNonEmptyRow();
        }

        internal static int LastNonEmptyStyleColumn(this Worksheet worksheet, out int cellColumn)
        {
            return worksheet._styleStorage.LastNonEmptyColumn(out cellColumn);
        }

        internal static int FirstNonEmptyStyleColumn(this Worksheet worksheet, out int cellColumn)
        {
            return worksheet._styleStorage.FirstNonEmptyColumn(out cellColumn);
        }

        /// <summary>
        /// Returns one past the index of the first column met by PreviousNonEmptyIndex whose
        /// cell-style array holds data, or 0 when there is none.
        /// </summary>
        internal static int GetCellStylesColumnCount(this Worksheet worksheet)
        {
            SparseArray<IntervalArray<int>> storage = worksheet._styleStorage._cellStyles;

            if (storage.DataLength == 0)
            {
                return 0;
            }
            IntervalArray<int> array = null;
            int columnIndex = -1;
            while ((columnIndex = storage.PreviousNonEmptyIndex(columnIndex, out array)) > -1)
            {
                if (array.DataLength > 0)
                {
                    return columnIndex + 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Uses the largest cell-style DataLength of any column as the row count. Example: columns
        /// with lengths 4 and 9 give 9.
        /// </summary>
        internal static int GetCellStylesRowCount(this Worksheet worksheet)
        {
            SparseArray<IntervalArray<int>> storage = worksheet._styleStorage._cellStyles;

            if (storage.DataLength == 0)
            {
                return 0;
            }
            IntervalArray<int> array = null;
            int columnIndex = -1;
            int styleCount = 0;
            while ((columnIndex = storage.NextNonEmptyIndex(columnIndex, out array)) > -1)
            {
                styleCount = Math.Max(styleCount, array.DataLength);
            }
            return styleCount;
        }

        /// <summary>
        /// Walks a caller-supplied sorted list of columns forward from currentListIndex. A negative
        /// index starts at the first entry; otherwise the index advances by one first.
        /// </summary>
        internal static int NextNonEmptyColumnInRowInCellStylesFromSortedListIndex(this Worksheet worksheet, int row, List<int> listColumnIndex, ref int currentListIndex)
        {
            if (currentListIndex < 0)
            {
                currentListIndex = 0;
            }
            else
            {
                ++currentListIndex;
            }

            int listCount = listColumnIndex.Count;
            if (currentListIndex >= listCount)
            {
                return -1;
            }
            SparseArray<IntervalArray<int>> cellStyles = worksheet._styleStorage._cellStyles;
            IntervalArray<int> array = null;

            // currentListIndex stays on the entry that matched, so the next call resumes after it;
            // when nothing matches it ends at listCount. Example: list [2, 5, 9] with index 0
            // checks 5 and then 9.
            do
            {
                int actualColumn = listColumnIndex[currentListIndex];
                array = cellStyles[actualColumn];
                int key = array.GetQuickAccessKey(row);
                if (key >= 0)
                {
                    return actualColumn;
                }
            } while (++currentListIndex < listCount);
            return -1;
        }

        /// <summary>
        /// Backward counterpart: steps the index down first and clamps an index past the end to the
        /// last entry.
        /// </summary>
        internal static int PreviousNonEmptyColumnInRowInCellStylesFromSortedListIndex(this Worksheet worksheet, int row, List<int> listColumnIndex, ref int currentListIndex)
        {
            --currentListIndex;
            int listCount = listColumnIndex.Count;
            if (currentListIndex < 0 || listCount == 0)
            {
                return -1;
            }
            if (currentListIndex >= listCount)
            {
                currentListIndex = listCount - 1;
            }
            SparseArray<IntervalArray<int>> cellStyles = worksheet._styleStorage._cellStyles;
            IntervalArray<int> array = null;

            // The index stays on the matching entry, or ends at -1 when none matches.
            do
            {
                int actualColumn = listColumnIndex[currentListIndex];
                array = cellStyles[actualColumn];
                int key = array.GetQuickAccessKey(row);
                if (key >= 0)
                {
                    return actualColumn;
                }
            } while (--currentListIndex >= 0);
            return -1;
        }

        /// <summary>
        /// Asks the data storage for a non-empty column in the row starting from -1; rows past
        /// RowCount are false.
        /// </summary>
        internal static bool HasAnyCellInRowGotData(this Worksheet worksheet, int row, bool cellFormula = false)
        {
            if (row >= worksheet.RowCount)
            {
                return false;
            }
            return worksheet.NextNonEmptyDataColumnInRow(row, -1, cellFormula) != -1;
        }

        internal static bool HasDirectStyleInfo(this Worksheet worksheet, int row, int column)
        {
            return worksheet._styleStorage.GetStyle(row, column) != int.MinValue;
        }

        /// <summary>
        /// Addresses past the sheet's size and columns with no ColumnData count as empty.
        /// </summary>
        internal static bool HasCellGotData(this Worksheet worksheet, int row, int column,
            IncludeContents includeContents)
        {
            if (column >= worksheet.ColumnCount || row >= worksheet.RowCount)
            {
                return false;
            }
            ColumnData columnData = worksheet._dataStorage[column];
            return columnData != null && columnData.IsEmpty(row, includeContents) == false;
        }

        /// <summary>
        /// Without cellFormula, any content in the column counts. With cellFormula, only a real
        /// formula counts, not a row/column formula wrapper.
        /// </summary>
        internal static bool HasAnyCellInColumnGotData(this Worksheet worksheet, int column, bool cellFormula = false)
        {
            if (column >= worksheet.ColumnCount)
            {
                return false;
            }
            ColumnData columnData = worksheet._dataStorage[column];
            if (columnData != null)
            {
                if (!cellFormula)
                {
                    return columnData.IsEmpty() == false;
                }
                // The scan runs from the first to the last non-empty row; endRow is exclusive, so
                // a last index of -1 gives 0 and the column is treated as empty.
                var startRow = columnData.FirstNonEmptyIndex();
                var endRow = columnData.LastNonEmptyIndex() + 1;
                if (startRow < 0 || endRow == 0)//bug#24651
                {
                    return false;
                }
                while (startRow < endRow)
                {
                    if (!columnData.IsEmpty(startRow))
                    {
                        Expression expression = columnData.GetExpression(startRow);
                        if (expression != null && !(expression is RowColumnFormulaWrapGCExpression))
                        {
                            return true;
                        }
                    }
                    startRow++;
                }
            }
            return false;
        }

        /// <summary>
        /// Same forward list walk as the cell-style version, but tests data content with
        /// includeContents; empty entries advance the index and the loop stops at listCount.
        /// </summary>
        internal static int NextNonEmptyColumnInRowInDataStorageFromSortedListIndex(this Worksheet worksheet, int row, List<int> listColumnIndex, ref int currentListIndex,
            IncludeContents includeContents)
        {
            if (currentListIndex < 0)
            {
                currentListIndex = 0;
            }
            else
            {
                ++currentListIndex;
            }

            int listCount = listColumnIndex.Count;
            if (currentListIndex >= listCount)
            {
                return -1;
            }
            WorksheetDataStorage dataStorage = worksheet._dataStorage;

            do
            {
                int actualColumn = listColumnIndex[currentListIndex];
                ColumnData data = dataStorage[actualColumn];
                if (data.IsEmpty(row, includeContents))
                {
                    ++currentListIndex;
                    continue;
                }
                return actualColumn;
            } while (currentListIndex < listCount);
            return -1;
        }

        /// <summary>
        /// Backward list walk over the data storage, mirroring
        /// PreviousNonEmptyColumnInRowInCellStylesFromSortedListIndex.
        /// </summary>
        internal static int PreviousNonEmptyColumnInRowInDataStorageFromSortedListIndex(this Worksheet worksheet, int row, List<int> listColumnIndex, ref int currentListIndex,
            IncludeContents includeContents)
        {
            --currentListIndex;
            int listCount = listColumnIndex.Count;
            if (currentListIndex < 0 || listCount == 0)
            {
                return -1;
            }
            if (currentListIndex >= listCount)
            {
                currentListIndex = listCount - 1;
            }

            WorksheetDataStorage dataStorage = worksheet._dataStorage;

            do
            {
                int actualColumn = listColumnIndex[currentListIndex];
                ColumnData data = dataStorage[actualColumn];
                if (data.IsEmpty(row, includeContents))
                {
                    --currentListIndex;
                    continue;
                }
                return actualColumn;
            } while (currentListIndex >= 0);
            return -1;
        }

        internal static int FirstNonEmptyDataRow(this Worksheet worksheet)
        {
            return worksheet._dataStorage.FirstNonEmptyRow();
        }

        internal static int LastNonEmptyDataRow(this Worksheet worksheet)
        {
            return worksheet._dataStorage.LastNonEmptyRow();
        }

        internal static int FirstNonEmptyDataColumn(this Worksheet worksheet)
        {
            return worksheet._dataStorage.FirstNonEmptyColumn();
        }

        internal static int LastNonEmptyDataColumn(this Worksheet worksheet)
        {
            return worksheet._dataStorage.LastNonEmptyColumn();
        }

        internal static int NextNonEmptyDataColumn(this Worksheet worksheet, int column)
        {
            return worksheet._dataStorage.NextNonEmptyColumn(column);
        }

        internal static int GetEndRowIndexInColumn(this Worksheet worksheet, int column, bool ignoreFormula)
        {
            return worksheet._dataStorage.GetEndRowIndexInColumn(column, ignoreFormula);
        }

        public static int GetEndColumnIndexInRow(this Worksheet worksheet, int row)
        {
            return worksheet._dataStorage.GetEndColumnIndexInRow(row);
        }

        /// <summary>
        /// Counts are one past the last non-empty index, so a last index of -1 gives 0.
        /// </summary>
        internal static int GetDataColumnCount(this Worksheet worksheet)
        {
            return worksheet._dataStorage.LastNonEmptyColumn() + 1;
        }

        internal static int GetDataRowCount(this Worksheet worksheet)
        {
            return worksheet._dataStorage.LastNonEmptyRow() + 1;
        }

        /// <summary>
        /// Searches backward for a row holding data. Row 0 has nothing before it; a negative or
        /// too-large row starts at the last row and checks that row itself. Example: RowCount 100
        /// and row -1 checks 99, then 98, and so on.
        /// </summary>
        internal static int PreviousNonEmptyRowInDataStorage(this Worksheet worksheet, int row, bool cellFormula = false)
        {
            if (row == 0)
            {
                return -1;
            }
            int rowCount = worksheet.RowCount;
            if (row < 0 || row >= rowCount)
            {
                row = rowCount - 1;
                if (worksheet.HasAnyCellInRowGotData(row, cellFormula))
                {
                    return row;
                }
            }
            while (--row >= 0)
            {
                if (worksheet.HasAnyCellInRowGotData(row, cellFormula))
                {
                    return row;
                }
            }
            return -1;
        }

        internal static int PreviousNonEmptyColumnInRowInDataStorage(this Worksheet worksheet, int row, int column,
            bool cellFormula = false)
        {
            Object _;
            Expression __;
            return worksheet.PreviousNonEmptyColumnInRowInDataStorage(row, column, cellFormula, out _, out __);
        }

        /// <summary>
        /// Walks backward through non-empty columns before column. With cellFormula set, columns
        /// whose cell has no expression, or only a row/column wrapper, are skipped.
        /// </summary>
        internal static int PreviousNonEmptyColumnInRowInDataStorage(this Worksheet worksheet, int row, int column,
            bool cellFormula, out object value, out Expression expression)
        {
            value = null;
            expression = null;
            // Rows outside the sheet, and column 0, which has nothing before it, return -1.
            if (row < 0 || row >= worksheet.RowCount || column == 0)
            {
                return -1;
            }
            WorksheetDataStorage storage = worksheet._dataStorage;
            column = storage.PreviousNonEmptyColumn(column);
            while (column > -1)
            {
                ColumnData data = storage[column];

                if (data != null)
                {
                    Object val = data.GetValue(row);
                    value = val;
                    if (cellFormula)
                    {
                        Expression exp = data.GetExpression(row);
                        if (exp == null || exp is RowColumnFormulaWrapGCExpression)
                        {
                            column = storage.PreviousNonEmptyColumn(column);
                            continue;
                        }
                    }
                    return column;
                }
                column = storage.PreviousNonEmptyColumn(column);
            }
            return -1;
        }

        /// <summary>
        /// Snapshots row heights for automatic sizing: row -1 means all rows. Rows with a custom
        /// size, and hidden rows when ignoreHidden is set, are marked -1 so SetAutoHeights leaves
        /// them alone.
        /// </summary>
        internal static int[] GetAutoHeights(this Worksheet worksheet, int row, int row2, bool ignoreHidden = false)
        {
            if (row == -1)
            {
                row = 0;
                row2 = worksheet.RowCount - 1;
            }
            int rowCount = row2 - row + 1;
            int[] arr = new int[rowCount];
            WorksheetAxisStorage rowStorage = worksheet._layoutManager._rowAxis;
            for (int r = row; r <= row2; r++)
            {
                if (rowStorage.HasCustomSize(r) || (ignoreHidden && rowStorage.GetHidden(r)))
                {
                    arr[r - row] = -1;
                }
                else
                {
                    arr[r - row] = rowStorage.GetSize(r);
                }
            }

            return arr;
        }

        /// <summary>
        /// Writes back heights produced by GetAutoHeights. startRow -1 matches the whole-sheet
        /// snapshot, and -1 entries are skipped. Example: [20, -1, 18] at row 0 sets rows 0 and 2
        /// only.
        /// </summary>
        internal static void SetAutoHeights(this Worksheet worksheet, int[] autoHeights, int startRow)
        {
            if (startRow == -1)
            {
                startRow = 0;
            }
            WorksheetAxisStorage rowStorage = worksheet._layoutManager._rowAxis;
            int autoHeight;
            int length = autoHeights.Length;
            for (int i = 0; i < length; i++)
            {
                autoHeight = autoHeights[i];
                if (autoHeight != -1)
                {
                    rowStorage.SetAutoSize(startRow + i, autoHeight);
                }
            }
            // Drawing layout is invalidated from startRow only when the array is not empty.
            if (length != 0)
            {
                worksheet.Drawing.InvalidateLayout(startRow, 0);
            }
        }

        /// <summary>
        /// A complex border, as reported by its SpreadWinBorderExtendData, sets only
        /// isComplexBorder. Otherwise each side flag tells whether that side has a setting.
        /// </summary>
        internal static void GetBorderSettings(ref Border border, out bool hasLeftSide, out bool hasRightSide,
            out bool hasTopSize, out bool hasBottomSide, out bool isComplexBorder)
        {
            hasLeftSide =
                hasRightSide =
                    hasTopSize =
                        hasBottomSide =
                            isComplexBorder = false;

            if (border._extend != null
                && (((SpreadWinBorderExtendData)border._extend).ContainsComplexBorder()))
            {
                isComplexBorder = true;
            }
            else
            {
                hasLeftSide = border.Left.HasSetting();
                hasRightSide = border.Right.HasSetting();
                hasTopSize = border.Top.HasSetting();
                hasBottomSide = border.Bottom.HasSetting();
            }
        }

        /// <summary>
        /// Rewrites the styles of a merged span so only its outer edges keep the top-left cell's
        /// border. Every cell gets its own style id based on which edges it touches.
        /// </summary>
        internal static void Export_AdjustStyleForSpanCells(this Worksheet worksheet, int row, int column, int row2, int column2, bool isSaveAlterStyle, int alternatingRowCount)
        {
            WorkbookStyleStorage storage = worksheet._styleStorage._workbookStyleStorage;

            // The top-left cell's composite style is the base for every cell. With alternating
            // styles the alter index is row modulo alternatingRowCount; otherwise -1.
            StyleData baseData = GetCompositeStyleData(worksheet,
                row, column,
                isSaveAlterStyle ? row % alternatingRowCount : -1,
                false, false);

            // With no border there is nothing to split, and the span's styles are left unchanged.
            if (baseData._borderID != int.MinValue)
            {
                Border border = storage._borders.Get(baseData._borderID);
                bool hasOrgLeft, hasOrgRight, hasOrgTop, hasOrgBottom, isComplexBorder;
                GetBorderSettings(ref border,
                    out hasOrgLeft, out hasOrgRight, out hasOrgTop, out hasOrgBottom, out isComplexBorder);

                Border clonedBorder;
                StyleData clonedData;
                var valueLookup = border._extend as GrapeCity.Spreadsheet.Win.SpreadWinBorderExtendData;
                // Cells touching the same set of edges share one new style id; a 0 entry means
                // that combination has not been interned yet.
                int[] strechedBorderMap = new int[16]; // 16 : Left | Top | Right | Bottom

                Sides flag;
                for (int c = column; c <= column2; c++)
                {
                    // Left and right depend on the column, top and bottom on the row. Example: a
                    // 3x3 span uses nine combinations, while in a 4x4 span the four inner cells
                    // share the no-edge entry.
                    flag = Sides.None;

                    if (c == column) { flag |= Sides.Left; };
                    if (c == column2) { flag |= Sides.Right; };

                    for (int r = row; r <= row2; r++)
                    {
                        var flag1 = flag;
                        clonedBorder = Border.Empty;

                        if (r == row) { flag1 |= Sides.Top; };
                        if (r == row2) { flag1 |= Sides.Bottom; };

                        int newId;
                        if ((newId = strechedBorderMap[(int)flag1]) == 0)
                        {
                            // A complex border is rebuilt per cell by its extended data from the
                            // cell's position in the span; otherwise only the matching outer sides
                            // are copied from the original.
                            if (isComplexBorder)
                            {
                                StyleUtils.SetBorderExtendData(ref clonedBorder,
                                    valueLookup.CreateComplexBorderForSpanCells(
                                        r, c, row, column, row2, column2)
                                    );
                            }
                            else
                            {
                                if (r == row && hasOrgTop)
                                {
                                    clonedBorder.Top = border.Top;
                                }
                                if (r == row2 && hasOrgBottom)
                                {
                                    clonedBorder.Bottom = border.Bottom;
                                }
                                if (c == column && hasOrgLeft)
                                {
                                    clonedBorder.Left = border.Left;
                                }
                                if (c == column2 && hasOrgRight)
                                {
                                    clonedBorder.Right = border.Right;
                                }
                            }
                            clonedData = baseData;
                            // The first cell of each combination interns the border and style
                            // data. Later cells with the same combination only add a reference to
                            // that id.
                            clonedData._borderID = storage._borders.Intern(ref clonedBorder, 1);

                            newId = storage._styleDatas.Intern(ref clonedData, 1);
                            strechedBorderMap[(int)flag1] = newId;
                        }
                        else
                        {
                            storage._styleDatas.IncreaseRefCount(newId);
                        }


                        // Each cell's direct style is overwritten with the id for its edge
                        // combination.
                        worksheet._styleStorage.SetStyle(r, c, newId);
                    }
                }
            }
        }

        /// <summary>
        /// Swaps in a clone of the style storage bound to this worksheet and this workbook's style
        /// storage, and returns the original so Export_RestoreStyleStorage can put it back.
        /// </summary>
        public static object Export_BackupStyleStorage(this Worksheet worksheet)
        {
            var newStyleStorage = worksheet._styleStorage.Clone();
            newStyleStorage._workbookStyleStorage = worksheet._workbook.Styles._workbookStyleStorage;

            var oldStorage = worksheet._styleStorage;

            worksheet._styleStorage = newStyleStorage;
            newStyleStorage._worksheet = worksheet;

            return oldStorage;
        }

        /// <summary>
        /// Restores the storage returned by Export_BackupStyleStorage and rebinds its owner to this
        /// worksheet.
        /// </summary>
        public static void Export_RestoreStyleStorage(this Worksheet worksheet, object styleStorage)
        {
            worksheet._styleStorage = (WorksheetStyleStorage)styleStorage;
            worksheet._styleStorage._worksheet = worksheet;
        }

        /// <summary>
        /// Asks the action manager whether pasting into the range should be refused. The exception
        /// type and message are returned for the caller to raise.
        /// </summary>
        internal static bool ShouldStopClipboardPasting(this Worksheet worksheet, int row, int column, int row2,
            int column2, List<Table> clonedClipboardTables,
            RangeReference[] arrayFormulaRanges,string[] arrayFormulaStrings,
            List<GrapeCity.Spreadsheet.Reference> mergedCells, Worksheet targetWorksheet,
            out Type exceptionType, out string exceptionMsg)
        {
            // The range is first narrowed to the accessible area, and the action data is built for
            // the narrowed range.
            worksheet.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);
            ActionData actionData = worksheet._workbookSet._commandManager.CreateActionData(worksheet, row, column, row2, column2,
                -1,- 1, false, Actions.Worksheet, 65545, null, targetWorksheet);
            if (clonedClipboardTables != null && clonedClipboardTables.Count > 0)
            {
                actionData.ChangingTables = clonedClipboardTables;
            }
            var parser = worksheet.Workbook.FormulaEngine;
            // Array formulas are parsed as R1C1 between StrictR1C1Boundary and
            // UnstrictR1C1Boundary. arrayFormulaRanges must have at least as many entries as
            // arrayFormulaStrings.
            parser.StrictR1C1Boundary();

            if (arrayFormulaStrings != null)
            {
                var count = arrayFormulaStrings.Length;
                for (int i = 0; i < count; i++)
                {
                    var range = arrayFormulaRanges[i];
                    actionData.AddExpression(worksheet.GetArrayFormulaExpression(range.Row,
                        range.Column,
                        range.Row2,
                        range.Column2,
                        arrayFormulaStrings[i], true));
                }
            }
            parser.UnstrictR1C1Boundary();

            if (mergedCells != null)
            {
                var count = mergedCells.Count;
                for (int i = 0; i < count; i++)
                {
                    actionData.AddMergedCell(mergedCells[i]);
                }
            }
            exceptionType = null;
            exceptionMsg = null;
            bool shouldStop = false;
            // When processing is stopped, the result supplies the exception type and details;
            // otherwise both outs stay null.
            if (worksheet._actionManager.ShouldStopProcessing(ref actionData))
            {
                exceptionType = actionData.Result.GetExceptionType();
                exceptionMsg = actionData.Result.Details;
                shouldStop = true;
            }
            // The changing-tables processing action is cleared whether or not processing was
            // stopped.
            actionData.ClearChangingTablesProcessingAction();


            return shouldStop;
        }

        /// <summary>
        /// Same check for a cut, using the clear action with the range's own top-left corner as the
        /// destination and the caller's options.
        /// </summary>
        internal static bool ShouldStopClipboardCutting(this Worksheet worksheet, int row, int column, int row2,
            int column2, ManipulationOptions options, Worksheet targetWorksheet,
            out Type exceptionType, out string exceptionMsg)
        {
            ActionData actionData = worksheet._workbookSet._commandManager.CreateActionData(worksheet, row, column, row2, column2, row, column,
                    false, Actions.Worksheet, WorkbookSet.ACTION_NAME_CLEAR, null, targetWorksheet);
            actionData._options = (BaseManipulationOptions)options;

            exceptionType = null;
            exceptionMsg = null;
            bool shouldStop = false;
            if (worksheet._actionManager.ShouldStopProcessing(ref actionData))
            {
                exceptionType = actionData.Result.GetExceptionType();
                exceptionMsg = actionData.Result.Details;
                shouldStop = true;
            }
            actionData.ClearChangingTablesProcessingAction();
            return shouldStop;
        }

        /// <summary>
        /// Same check for a fill from the rowCount by columnCount block at (row, column) toward
        /// (toRow, toColumn). Example: row 2 with rowCount 3 covers rows 2 to 4.
        /// </summary>
        internal static bool ShouldStopFillRange(this Worksheet worksheet, int row, int column,
            int toRow, int toColumn, int rowCount, int columnCount, ManipulationOptions options,
            out Type exceptionType, out string exceptionMsg)
        {
            var commandManager = worksheet.WorkbookSet.CommandManager;
            var action = WorkbookSet.ACTION_NAME_FILL;
            var actionData = commandManager.CreateActionData(worksheet, row, column, row + rowCount - 1,
                column + columnCount - 1, toRow, toColumn, false, Actions.Worksheet, action, null, worksheet);

            actionData._options = (BaseManipulationOptions)options;

            exceptionType = null;
            exceptionMsg = null;
            bool shouldStop = false;
            if (worksheet._actionManager.ShouldStopProcessing(ref actionData))
            {
                exceptionType = actionData.Result.GetExceptionType();
                exceptionMsg = actionData.Result.Details;
                shouldStop = true;
            }
            actionData.ClearChangingTablesProcessingAction();
            return shouldStop;
        }

        /// <summary>
        /// Parses the formula with the context at (row, column). A1 style is used only when isR1C1
        /// is false. On success the expression is wrapped as an array formula over the rectangle;
        /// on failure the parser's output is returned unwrapped.
        /// </summary>
        internal static Expression GetArrayFormulaExpression(this Worksheet worksheet, int row, int column, int row2,
            int column2, String arrayFormula, bool isR1C1)
        {
            var parser = worksheet.Workbook.FormulaEngine;
            parser.EnterContext(worksheet, row, column, !isR1C1);
            Expression crt;
            if (parser.Parse(arrayFormula, out crt))
            {
                crt = new GrapeCity.Spreadsheet.CalcEngine.ArrayFormulaExpression(worksheet, new Reference(row, column, row2, column2), crt);
            }
            parser.ExitContext();
            return crt;
        }

        /// <summary>
        /// The single-cell overloads forward to the range versions with the cell as both corners.
        /// </summary>
        internal static void SetQuotePrefix(this Worksheet worksheet, int row, int column, bool isQuote)
        {
            worksheet.SetQuotePrefix(row, column, row, column, isQuote);
        }

        internal static void SetQuotePrefix(this Worksheet worksheet, int row, int column, int row2, int column2, bool isQuote)
        {
            CellStyleImpl.StyleDataModifier sdm = new CellStyleImpl.StyleDataModifier(worksheet._styleStorage);
            StyleData sd = StyleData.Empty;
            // A StyleData with only the state set is applied over the range. Clearing the prefix
            // uses the modifier's clear-prefix state rather than an empty one.
            sd._state = isQuote ? StyleDataState.QuotePrefix : CellStyleImpl.CLEAR_QUOTE_PREFIX;
            sdm._styleData = sd;
            sdm.Apply(row, column, row2, column2);
        }

        internal static void SetWrapText(this Worksheet worksheet, int row, int column, bool value)
        {
            worksheet.SetWrapText(row, column, row, column, value);
        }

        internal static void SetWrapText(this Worksheet worksheet, int row, int column, int row2, int column2, bool value)
        {
            // The modifier applies a style data holding only the wrap setting over the range.
            CellStyleImpl.StyleDataModifier sdm = new CellStyleImpl.StyleDataModifier(worksheet._styleStorage);
            StyleData sd = StyleData.Empty;
            sd._alignment.WrapText = value;
            sdm._styleData = sd;
            sdm.Apply(row, column, row2, column2);
        }

        internal static void SetFirstSelection(this Worksheet worksheet, int row, int column, int row2, int column2)
        {
            // The first selection is inserted at index 0 of the view's selection list.
            worksheet._view.InsertSelection(0, row, column, row2, column2);
        }

        internal static void SetSelection(this Worksheet worksheet, int index, int row, int column, int row2, int column2)
        {
            // SetSelection and InsertSelection forward the index and range to the view unchanged.
            worksheet._view.SetSelection(index, row, column, row2, column2);
        }

        internal static void InsertSelection(this Worksheet worksheet, int index, int row, int column, int row2, int column2)
        {
            worksheet._view.InsertSelection(index, row, column, row2, column2);
        }
    }
}
