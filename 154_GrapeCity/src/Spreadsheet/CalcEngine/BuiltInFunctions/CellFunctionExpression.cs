/*
 * Implements the CELL worksheet function, which reports one piece of information about a cell. The
 * first argument is an info-type keyword, and the optional second argument is a reference whose
 * top-left cell is the target. The keyword is lower-cased, translated to its English key for
 * language packages other than English and Japanese, and matched against a switch in which each
 * case computes the answer. Most cases find the target cell through GetTopLeftReference. With only
 * one argument, the formula's own cell is used. Failures are reported by setting context.Error
 * rather than by writing an error into the result.
 */
using System;
using System.Linq;
using System.Text;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class CellFunctionExpression : MultiArgumentsFunctionExpression
    {
        #region ctor

        public CellFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }
        #endregion
        /// <summary>
        /// Only the keyword argument at index 0 is reduced to a single cell, wrapped and implicitly
        /// intersected; the reference at index 1 stays a reference so its source, address and area
        /// list can be read.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return expressionIndex == 0;
        }
        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return expressionIndex == 0;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return expressionIndex == 0;
        }

        /// <summary>
        /// The keyword value sits at startIndex and the optional reference at startIndex + 1.
        /// ExpressionCount of 1 means no reference was supplied. Context row and column are
        /// zero-based, which is why the row and col cases add one.
        /// </summary>
        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            //Tokenize argument per the spec https://support.office.com/en-us/article/CELL-function-51bd39a5-f338-4dbe-a33f-955d67c2b2cf 
            //"Note: the value argument must be in double quotes except when used in conditional formatting, 
            //where double quotes are not necessary."
            string type = ((PrimitiveValue) context.GetValue(startIndex)).GetText(context, true).ToLower(context.Culture);
            var package = context.LanguagePackage;
            // English and Japanese packages use the English keys directly; any other package maps
            // its localized keyword to the key through GetArgument before the switch.
            if (package != LanguagePackage.English && package != LanguagePackage.Japanese)
            {
                type = package.GetArgument(this._function, type);
            }

            switch (type)
            {
                case "address":
                    if (ExpressionCount == 1)
                    {
                        // Without a reference, the formula's own cell is returned in absolute A1
                        // form, for example row 0, column 0 gives $A$1.
                        result.SetValue(FormulaEngine.UnparseA1AbsoluteReference(context._contextRow, context._contextColumn));
                        break;
                    }
                    else
                    {
                        Value operand = context.GetValue(startIndex + 1);
                        switch (operand._valueType)
                        {
                            case ValueType.ReferenceWithOffset:
                            case ValueType.Reference:
                                RangeReference reference = operand.GetAccessibleReference(context);
                                IReferenceSource refSource = ((PrimitiveValue)operand)._refSource;
                                // A workbook and sheet prefix is written only when the reference
                                // carries a source that differs from the formula's own source and
                                // that source is a WorksheetBase; a reference on the same sheet
                                // gets the bare address. Only the top-left cell is written, even
                                // for a range.
                                if (refSource != null && refSource != context._contextRefSource &&
                                    (refSource as WorksheetBase) is WorksheetBase worksheet)
                                {
                                    // The cached builder is handed back through
                                    // GetStringAndRelease below, so it must not be kept after the
                                    // result is set.
                                    StringBuilder sb = StringBuilderCache.Acquire();
                                    string name = worksheet.Name;
                                    bool worksheetEncode = Expression.IsEncodeRequired(name);
                                    string workbookName = worksheet._workbook.Name;
                                    bool workbookEncode = Expression.IsEncodeRequired(workbookName);
                                    // If either name needs encoding per IsEncodeRequired, the
                                    // whole [book]sheet prefix is wrapped in apostrophes and
                                    // embedded apostrophes are doubled, so a sheet named O'Neil is
                                    // written as O''Neil.
                                    if (workbookEncode || worksheetEncode)
                                    {
                                        sb.Append('\'');
                                        sb.Append('[');
                                        sb.Append(workbookName.Replace("'", "''"));
                                        sb.Append(']');
                                        sb.Append(name.Replace("'", "''"));
                                        sb.Append('\'');
                                        sb.Append('!');
                                        FormulaEngine.UnparseA1AbsoluteReference(ref reference._topLeft, sb);
                                    }
                                    else
                                    {
                                        sb.Append('[');
                                        sb.Append(workbookName);
                                        sb.Append(']');
                                        sb.Append(name);
                                        sb.Append('!');
                                        FormulaEngine.UnparseA1AbsoluteReference(ref reference._topLeft, sb);
                                    }

                                    result.SetValue(StringBuilderCache.GetStringAndRelease(sb));
                                }
                                else
                                {
                                    result.SetValue(FormulaEngine.UnparseA1AbsoluteReference(reference._topLeft._row, reference._topLeft._column));
                                }

                                break;
                            // Multi-area references list every area, separated by commas. The
                            // first area contributes only its top-left cell, while later areas
                            // with more than one cell are written as ranges. For example, areas
                            // A1:B2, C3 and D4:E5 give $A$1,$C$3,$D$4:$E$5. No sheet prefix is
                            // added here.
                            case ValueType.MultiReference:
                                var sb1 = new StringBuilder();
                                int count = operand.ReferenceCount;
                                RangeReference rrr = operand.GetAccessibleMultiReference(context, 0);
                                FormulaEngine.UnparseA1AbsoluteReference(ref rrr._topLeft, sb1);
                                if (1 < count)
                                {
                                    int i = 1;
                                    do
                                    {
                                        sb1.Append(',');
                                        rrr = operand.GetAccessibleMultiReference(context, i);
                                        if (rrr.IsOneCell())
                                        {
                                            FormulaEngine.UnparseA1AbsoluteReference(ref rrr._topLeft, sb1);
                                        }
                                        else
                                        {
                                            FormulaEngine.UnparseA1AbsoluteReference(ref rrr._topLeft, sb1);
                                            sb1.Append(':');
                                            FormulaEngine.UnparseA1AbsoluteReference(ref rrr._bottomRight, sb1);
                                        }
                                    } while (++i < count);
                                }

                                result.SetValue(sb1.ToString());
                                break;
                            // An error operand passes its own error code through instead of
                            // #VALUE!.
                            case ValueType.Error:
                                context.Error = ((PrimitiveValue)operand)._error;
                                break;
                            default:
                                context.Error = CalcError.Value;
                                break;
                        }
                    }
                    break;
                case "col":
                    if (ExpressionCount == 1)
                    {
                        // Zero-based column index 2 becomes the one-based number 3.
                        result.SetValue(context._contextColumn + 1);
                        break;
                    }
                    else
                    {
                        Value operand = context.GetValue(startIndex + 1);
                        switch (operand._valueType)
                        {
                            case ValueType.ReferenceWithOffset:
                            case ValueType.Reference:
                                result.SetValue(operand.GetAccessibleReference(context)._topLeft._column + 1);
                                break;
                            case ValueType.MultiReference:
                                // For a multi-area reference, only the first area's top-left
                                // column counts.
                                result.SetValue(operand.GetAccessibleMultiReference(context, 0)._topLeft._column + 1);
                                break;
                            case ValueType.Error:
                                context.Error = ((PrimitiveValue)operand)._error;
                                break;
                            default:
                                context.Error = CalcError.Value;
                                break;
                        }
                    }
                    break;
                case "row":
                    if (ExpressionCount == 1)
                    {
                        result.SetValue(context._contextRow + 1);
                        break;
                    }
                    else
                    {
                        Value operand = context.GetValue(startIndex + 1);
                        switch (operand._valueType)
                        {
                            case ValueType.ReferenceWithOffset:
                            case ValueType.Reference:
                                result.SetValue(operand.GetAccessibleReference(context)._topLeft._row + 1);
                                break;
                            case ValueType.MultiReference:
                                result.SetValue(operand.GetAccessibleMultiReference(context, 0)._topLeft._row + 1);
                                break;
                            case ValueType.Error:
                                context.Error = ((PrimitiveValue)operand)._error;
                                break;
                            default:
                                context.Error = CalcError.Value;
                                break;
                        }
                    }
                    break;
                case "color":
                {
                    // Returns 1 when the target cell's number format colors negative values and 0
                    // otherwise. A missing format (int.MinValue) or format id 0 gives 0 without
                    // fetching a formatter.
                    IReferenceSource rs = GetTopLeftReference(context, startIndex, out int row, out int column);
                    if (!(rs is Worksheet worksheet))
                    {
                        context.Error = CalcError.Value;
                        break;
                    }

                    int id = worksheet._workbook._styles.GetDisplayNumberFormatId(worksheet, row, column);
                    if(id == int.MinValue || id == 0)
                    {
                        result.SetValue(0d);
                        break;
                    }

                    IFormatter formatter = worksheet._workbook._styles.GetFormatter(id, context.Culture);
                    result.SetValue(formatter.IsFormattedColorForNegativeValues() ? 1d : 0d);
                }
                break;
                case "format":
                {
                    // Returns a short code that describes the cell's display number format. The
                    // code is a letter (F, comma, C, P, S, D or G), followed by a decimal count or
                    // variant number, and sometimes a trailing "-".
                    IReferenceSource rs = GetTopLeftReference(context, startIndex, out int row, out int column);
                    if (!(rs is Worksheet worksheet))
                    {
                        context.Error = CalcError.Value;
                        break;
                    }

                    Workbook workbook = worksheet._workbook;
                    int id = workbook._styles.GetDisplayNumberFormatId(worksheet, row, column);
                    // No display format id at all yields "G".
                    if (id == int.MinValue)
                    {
                        result.SetValue("G");
                        break;
                    }

                    // Each recognized built-in id gets a first code here. The inner switch only
                    // exits itself, so the format-string checks and the formatter fallback below
                    // still run and can replace this value.
                    switch (id)
                    {
                        case 1:
                            result.SetValue("F0");
                            break;
                        case 3:
                            result.SetValue(",0");
                            break;
                        case 2:
                            result.SetValue("F2");
                            break;
                        case 4:
                            result.SetValue(",2");
                            break;
                        case 37:
                            result.SetValue("C0");
                            break;
                        case 38:
                            result.SetValue("C0-");
                            break;
                        case 7:
                            result.SetValue("C2");
                            break;
                        case 8:
                            result.SetValue("C2-");
                            break;
                        case 9:
                            result.SetValue("P0");
                            break;
                        case 10:
                            result.SetValue("P2");
                            break;
                        case 11:
                            result.SetValue("S2");
                            break;
                        case 14:
                        case 22:
                            result.SetValue("D4");
                            break;
                        case 15:
                            result.SetValue("D1");
                            break;
                        case 16:
                            result.SetValue("D2");
                            break;
                        case 17:
                            result.SetValue("D3");
                            break;
                        case 18:
                            result.SetValue("D7");
                            break;
                        case 19:
                            result.SetValue("D6");
                            break;
                        case 20:
                            result.SetValue("D9");
                            break;
                        case 21:
                            result.SetValue("D8");
                            break;
                    }

                    // The stored format string is compared literally. A match sets the code and
                    // returns from the whole method at once, so nothing after it runs.
                    NumberFormat nf = worksheet._workbook._styles._workbookStyleStorage._numberFormats.Get(id);
                    string format = nf._formatString;
                    switch (format)
                    {
                        case "0":
                            result.SetValue("F0");
                            return;
                        case "#,##0":
                            result.SetValue(",0");
                            return;
                        case "0.00":
                            result.SetValue("F2");
                            return;
                        case "#,##0.00":
                            result.SetValue(",2");
                            return;
                        case "$#,##0_);($#,##0)":
                            result.SetValue("C0");
                            return;
                        case "$#,##0_);[Red]($#,##0)":
                            result.SetValue("C0-");
                            return;
                        case "$#,##0.00_);($#,##0.00)":
                        case "\"$\"#,##0.00_);\\(\"$\"#,##0.00\\)":
                            result.SetValue("C2");
                            return;
                        case "$#,##0.00_);[Red]($#,##0.00)":
                        case "\"$\"#,##0.00_);[Red]\\(\"$\"#,##0.00\\)":
                            result.SetValue("C2-");
                            return;
                        case "0%":
                            result.SetValue("P0");
                            return;
                        case "0.00%":
                            result.SetValue("P2");
                            return;
                        case "0.00E+00":
                            result.SetValue("S2");
                            return;
                        case "mm/dd/yy":
                        case "m/d/yy":
                        case "m/d/yy h:mm":
                            result.SetValue("D4");
                            return;
                        case "d-mmm-yy":
                        case "dd-mmm-yy":
                            result.SetValue("D1");
                            return;
                        case "d-mmm":
                        case "dd-mmm":
                            result.SetValue("D2");
                            return;
                        case "mmm-yy":
                            result.SetValue("D3");
                            return;
                        case "mm/dd":
                            result.SetValue("D5");
                            return;
                        case "h:mm AM/PM":
                            result.SetValue("D7");
                            return;
                        case "h:mm:ss AM/PM":
                            result.SetValue("D6");
                            return;
                        case "h:mm":
                            result.SetValue("D9");
                            return;
                        case "h:mm:ss":
                            result.SetValue("D8");
                            return;
                    }

                    // The fallback inspects section 0 of the format. Currency takes priority over
                    // scientific, then percentage, then a plain number, which becomes "," when it
                    // has a group separator and "F" otherwise. The decimal count and an optional
                    // "-" for colored negatives follow. For example, a currency format with two
                    // decimals and colored negatives gives "C2-".
                    IFormatter formatter = nf.GetFormatter(workbook, workbook._workbookSet.Culture);
                    StringBuilder sb = new StringBuilder();
                    if (formatter.ContainsCurrencyFormat(0))
                        sb.Append("C");
                    else if (formatter.ContainsScientificFormat(0))
                        sb.Append("S");
                    else if (formatter.ContainsPercentage(0))
                        sb.Append("P");
                    else if (formatter.ContainsNumberFormat(0))
                    {
                        if (formatter.ContainsGroupSeparator(0))
                            sb.Append(",");
                        else
                            sb.Append("F");
                    }
                    else
                    {
                        // A format with none of those kinds, such as pure text or a custom
                        // pattern, reports "G".
                        result.SetValue("G");
                        break;
                    }

                    sb.Append(formatter.GetDecimalPartLength(0));
                    if (formatter.IsFormattedColorForNegativeValues())
                        sb.Append("-");

                    result.SetValue(sb.ToString());
                }
                break;
                case "parentheses":
                {
                    // Returns 1 when positive values are formatted with parentheses and 0
                    // otherwise. As in the color case, no format id or id 0 gives 0.
                    IReferenceSource rs = GetTopLeftReference(context, startIndex, out int row, out int column);
                    if (!(rs is Worksheet worksheet))
                    {
                        context.Error = CalcError.Value;
                        break;
                    }

                    int id = worksheet._workbook._styles.GetDisplayNumberFormatId(worksheet, row, column);
                    if (id == int.MinValue || id == 0)
                    {
                        result.SetValue(0d);
                        break;
                    }

                    IFormatter formatter = worksheet._workbook._styles.GetFormatter(id, context.Culture);
                    result.SetValue(formatter.IsFormattedWithParenthesesForPositiveValues() ? 1d : 0d);
                }
                break;
                case "contents":
                    if (ExpressionCount == 1)
                    {
                        // The cell's value is written straight into result, so CONTENTS returns
                        // whatever kind of value the cell holds, not a converted string.
                        context._contextRefSource.GetValue(context, context._contextRow, context._contextColumn, ref result);
                        break;
                    }
                    else
                    {
                        Value operand = context.GetValue(startIndex + 1);
                        switch (operand._valueType)
                        {
                            case ValueType.ReferenceWithOffset:
                            case ValueType.Reference:
                                var rr = operand.GetAccessibleReference(context);
                                (operand.ReferenceSource ?? context._contextRefSource).GetValue(context,
                                    rr._topLeft._row, rr._topLeft._column, ref result);
                                break;
                            case ValueType.MultiReference:
                                var rrr = operand.GetAccessibleMultiReference(context, 0);
                                (operand.ReferenceSource ?? context._contextRefSource).GetValue(context,
                                    rrr._topLeft._row, rrr._topLeft._column, ref result);
                                break;
                            case ValueType.Error:
                                context.Error = ((PrimitiveValue)operand)._error;
                                break;
                            default:
                                context.Error = CalcError.Value;
                                break;
                        }
                    }
                    break;
                case "filename":
                {
                    IReferenceSource rs;
                    // With one argument, the formula's own source is used; with a reference, that
                    // reference's source is used, falling back to the formula's source.
                    if (ExpressionCount == 1)
                        rs = context._contextRefSource;
                    else
                    {
                        Value operand = context.GetValue(startIndex + 1);
                        rs = operand.ReferenceSource ?? context._contextRefSource;
                    }

                    if (rs == null)
                    {
                        result.SetValue("");
                        break;
                    }

                    // A worksheet names itself within its workbook, a workbook uses its active
                    // sheet, and an external workbook returns its FullName as is. Any other source
                    // gives an empty string.
                    if (rs is WorksheetBase ws)
                        result.SetValue(GenerateFileName(ws._workbook, ws));
                    else if (rs is Workbook wb)
                        result.SetValue(GenerateFileName(wb, wb.ActiveSheet));
                    else if (rs is ExternalWorkbook ewb)
                        result.SetValue(ewb.FullName);
                    else
                        result.SetValue("");
                }
                break;
                case "prefix":
                {
                    // Maps the target cell's horizontal alignment to a prefix character:
                    // apostrophe for left, justify and distributed; caret for the center kinds;
                    // double quote for right; and backslash for fill.
                    IReferenceSource rs = GetTopLeftReference(context, startIndex, out int row, out int column);
                    if (!(rs is Worksheet worksheet))
                    {
                        context.Error = CalcError.Value;
                        break;
                    }

                    Alignment alignment = worksheet.GetStyleFormat(row, column, false)._alignment;
                    switch (alignment.HAlignment)
                    {
                        case HorizontalAlignment.General:
                            // Under General alignment, an apostrophe is returned only when the
                            // cell's stored data type is one of the text or object kinds; numbers
                            // and other types give an empty string.
                            ColumnData.DataType dataType = worksheet.GetDataType(row, column);
                            if (dataType == ColumnData.DataType.Object || dataType == ColumnData.DataType.InternedString ||
                                dataType == ColumnData.DataType.String2)
                                result.SetValue("'");
                            else
                                result.SetValue("");
                            break;
                        case HorizontalAlignment.Left:
                        case HorizontalAlignment.Justify:
                        case HorizontalAlignment.Distributed:
                            result.SetValue("'");
                            break;
                        case HorizontalAlignment.Center:
                        case HorizontalAlignment.CenterAcrossSelection:
                            result.SetValue("^");
                            break;
                        case HorizontalAlignment.Right:
                            result.SetValue("\"");
                            break;
                        case HorizontalAlignment.Fill:
                            result.SetValue("\\");
                            break;
                        default:
                            result.SetValue("");
                            break;
                    }
                }
                break;
                case "protect":
                {
                    IReferenceSource rs = GetTopLeftReference(context, startIndex, out int row, out int column);
                    if (!(rs is Worksheet worksheet))
                    {
                        context.Error = CalcError.Value;
                        break;
                    }

                    // Returns the integer 1 for a locked cell and 0 otherwise, read from the
                    // cell's style protection.
                    result.SetValue(worksheet.GetStyleFormat(row, column, false)._protection.Locked ? 1 : 0);
                }
                break;
                // Reads the target cell straight from the column storage. A missing column or an
                // Empty value gives "b", text gives "l", and every other kind, including numbers,
                // logicals and errors, gives "v". The cast requires the context to be a
                // SpreadEvaluationContext.
                case "type":
                {
                    IReferenceSource rs = GetTopLeftReference(context, startIndex, out int row, out int column);
                    if (!(rs is WorksheetBase worksheet))
                    {
                        context.Error = CalcError.Value;
                        break;
                    }

                    ColumnData columnData =
                        worksheet._dataStorage[column];
                    if (columnData == null)
                    {
                        result.SetValue("b");
                        break;
                    }

                    // The cell value is loaded into result only so its type can be tested; it is
                    // then replaced by the one-letter code.
                    columnData.GetValue((SpreadEvaluationContext)context, row, ref result);
                    switch (result._valueType)
                    {
                        case ValueType.Empty:
                            result.SetValue("b");
                            break;
                        case ValueType.Text:
                            result.SetValue("l");
                            break;
                        default:
                            result.SetValue("v");
                            break;
                    }
                }
                break;
                case "width":
                {
                    IReferenceSource rs = GetTopLeftReference(context, startIndex, out int row, out int column);
                    if (!(rs is Worksheet worksheet))
                    {
                        context.Error = CalcError.Value;
                        break;
                    }

                    // The column's pixel width is converted to characters and rounded half away
                    // from zero, so 8.5 characters reports 9.
                    int px = worksheet._layoutManager._columnAxis.GetSize(column);
                    result.SetValue(Math.Round(worksheet._workbook._styles._unitConverter.PixelsToCharacters(px),
                        MidpointRounding.AwayFromZero));
                }
                break;
                default:
                    // Any keyword that matches no case, including one the language package could
                    // not translate, gives #VALUE!.
                    context.Error = CalcError.Value;
                    break;
            }
        }

        /// <summary>
        /// Builds path + separator + "[workbook]" + sheet name. An unsaved workbook with no path
        /// yields an empty string. The separator is added only when the path does not already end
        /// with one, so "dir" and "dir" plus a separator both give "dir", then the separator, then
        /// "[Book]Sheet".
        /// </summary>
        private string GenerateFileName(Workbook workbook, WorksheetBase worksheet)
        {
            string path = workbook.Path;
            if (string.IsNullOrEmpty(path))
                return "";
            if (path[path.Length - 1] == global::System.IO.Path.DirectorySeparatorChar)
                return path + "[" + workbook.Name + "]" + worksheet.Name;
            else
                return path + global::System.IO.Path.DirectorySeparatorChar + "[" + workbook.Name + "]" + worksheet.Name;
        }

        /// <summary>
        /// Resolves the target cell and its source for the cell-based cases. With one argument, it
        /// uses the formula's own cell and source. A single reference gives its top-left cell, and
        /// a multi-area reference gives the top-left cell of its first area. Both use the
        /// reference's source or fall back to the formula's.
        /// </summary>
        private IReferenceSource GetTopLeftReference(EvaluationContext context, int startIndex, out int row, out int column)
        {
            if (ExpressionCount == 1)
            {
                row = context._contextRow;
                column = context._contextColumn;
                return context._contextRefSource;
            }
            Value operand = context.GetValue(startIndex + 1);
            switch (operand._valueType)
            {
                case ValueType.ReferenceWithOffset:
                case ValueType.Reference:
                    RangeReference rr = operand.GetAccessibleReference(context);
                    row = rr._topLeft._row;
                    column = rr._topLeft._column;
                    return operand.ReferenceSource ?? context._contextRefSource;
                case ValueType.MultiReference:
                    RangeReference rrr = operand.GetAccessibleMultiReference(context, 0);
                    row = rrr._topLeft._row;
                    column = rrr._topLeft._column;
                    return operand.ReferenceSource ?? context._contextRefSource;

                // For error and non-reference operands, it sets context.Error, zeroes row and
                // column, and returns null, so the callers' worksheet type check fails and they
                // stop.
                case ValueType.Error:
                    context.Error = ((PrimitiveValue)operand)._error;
                    row = column = 0;
                    return null;
                default:
                    context.Error = CalcError.Value;
                    row = column = 0;
                    return null;
            }
        }

        internal override ExpressionFlags GuessReturnTypeCore()
        {
            // Text or a number: the flags hold one returned-type code, and that mix is Variant.
            return ExpressionFlags.Variant;
        }
    }
}
