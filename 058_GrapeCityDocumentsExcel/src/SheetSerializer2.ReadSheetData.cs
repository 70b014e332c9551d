/*
 * Reads a worksheet's JSON state with a forward-only Newtonsoft JsonTextReader and applies it to
 * Worksheet3 objects: header cells, row and column cell data, selection, default sizes, filter
 * criteria and condition groups. Nearly every reader records the reader's Depth on entry and loops
 * until the matching End token at that same depth, so the caller resumes just past the structure
 * it handed over. ReadSheetData and ReadDataTableRows walk the row-key, column-key, cell-object
 * nesting and pass each cell object to ReadCell. ReadCell gathers value, formula, array info and
 * style, then writes the cell through the Set* helpers when the object closes. Instance fields
 * Messages, styleKeys, deferredRangesC and autoFilterState carry state across these calls, while
 * cacheMap and valueMap share styles within one pass.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;


namespace GrapeCity.Documents.Excel
{
    internal partial class SheetSerializer2
    {
        /// <summary>
        /// Returns false as soon as any entry whose conType is 1 or 2 has a compareType other than
        /// 0, and true otherwise, including for an empty list. Entries with no conType key are
        /// skipped. An entry with conType 1 or 2 but no compareType throws KeyNotFoundException
        /// from the indexer. Example: [{conType:1, compareType:0}, {conType:2, compareType:3}]
        /// passes the first entry and returns false on the second. A null list is logged and then
        /// rejected with ArgumentException.
        /// </summary>
        internal static bool ValidateConditionTypes(List<Dictionary<string, Object>> item)
        {
            if (item != null)
            {
                foreach (Dictionary<string, Object> map in item)
                {
                    Object conTypeObj = -1;
                    if (map.TryGetValue(@"conType", out conTypeObj))
                    {
                        // Convert.ToInt32 accepts the boxed long or numeric string the JSON reader
                        // produces; a non-numeric string throws FormatException here.
                        var conType = Convert.ToInt32(conTypeObj);
                        if ((conType == 1 || conType == 2))
                        {
                            if ((conType == 1 || conType == 2) && Convert.ToInt32(map["compareType"]) != 0)
                            {
                                return false;
                            }
                        }
                    }
                }
                return true;
            }
            else
            {
                String errorMsg = Resources.ResourceStrings.ExceptionNullArgument2;
                // The error is logged before the throw, so it is recorded even when a caller
                // catches the exception.
                logger.LogError(errorMsg);
                throw new ArgumentException(errorMsg);
            }
        }

        /// <summary>
        /// Makes sure the filter holds a ValueFilterCriteria and then merges every key of every
        /// dictionary into it, in list order. An existing Criteria of another type throws
        /// InvalidCastException on the cast below, and a null list throws when the loop starts.
        /// Because later keys overwrite MatchBlanks, a blank "expected" followed by "ignoreBlank":
        /// false leaves MatchBlanks false. Values keeps duplicates and grows across calls on the
        /// same filter.
        /// </summary>
        internal static void ApplyValidationFlags(FilterColumn filter, List<Dictionary<string, Object>> item)
        {
            if (filter.Criteria == null)
            {
                filter.Criteria = new ValueFilterCriteria();
            }
            ValueFilterCriteria customFilter = ((ValueFilterCriteria)filter.Criteria);

            foreach (Dictionary<string, object> map in item)
            {
                foreach (var pair in map)
                {
                    switch (pair.Key)
                    {
                        case "expected":

                            var val = pair.Value;
                            // A whitespace-only or empty string sets MatchBlanks instead of being
                            // added as a value. A null value is not a string, so it is added to
                            // Values as null. Example: "  " sets MatchBlanks, while "abc" and 5
                            // are both appended.
                            if (val is string && string.IsNullOrWhiteSpace(val.ToString()))
                            {
                                customFilter.MatchBlanks = true;
                            }
                            else
                            {
                                customFilter.Values.Add(pair.Value);
                            }
                            break;
                        case "ignoreBlank":
                            customFilter.MatchBlanks = Convert.ToBoolean(pair.Value);
                            break;
                        default:
                            break;
                    }

                }
            }
        }

        /// <summary>
        /// Turns a numeric operator code into Equal or NotEqual and wraps expected in '*' wildcards
        /// in place through the ref parameter. Codes 2 and 3 append '*', 4 and 5 prepend it, 6 and
        /// 7 do both. Codes 1, 3, 5 and 7 also switch to NotEqual. Code 0 and any unlisted code
        /// return Equal with the text unchanged. Each code matches at most one of the if chains, so
        /// the text is wrapped at most once. Example: expected "ab" with op 7 becomes "*ab*" and
        /// returns NotEqual.
        /// </summary>
        internal static FilterComparison ResolveWildcardOperator(ref string expected, int op)
        {

            FilterComparison op0 = FilterComparison.Equal;

            if (op == 5)
            {
                op0 = FilterComparison.NotEqual;
                expected = @"*" + expected;
            }
            else if (op == 4)
            {
                expected = @"*" + expected;
            }

            if (op == 3)
            {
                op0 = FilterComparison.NotEqual;
                expected = expected + @"*";
            }
            else if (op == 2)
            {
                expected = expected + @"*";
            }

            if (op == 7)
            {
                op0 = FilterComparison.NotEqual;
                expected = @"*" + expected + @"*";
            }
            else if (op == 6)
            {
                expected = @"*" + expected + @"*";
            }

            if (op == 1)
            {
                op0 = FilterComparison.NotEqual;
            }
            return op0;
        }

        /// <summary>
        /// Maps 0 to Equal, 1 to NotEqual, 2 to GreaterThan, 3 to GreaterThanOrEqual, 4 to LessThan
        /// and 5 to LessThanOrEqual. Any other code falls back to the initial Equal.
        /// </summary>
        internal static FilterComparison MapComparisonOperator(int p)
        {
            FilterComparison op = FilterComparison.Equal;
            switch (p)
            {
                case 0:
                    op = FilterComparison.Equal;
                    break;
                case 2:
                    op = FilterComparison.GreaterThan;
                    break;
                case 3:
                    op = FilterComparison.GreaterThanOrEqual;
                    break;
                case 4:
                    op = FilterComparison.LessThan;
                    break;
                case 5:
                    op = FilterComparison.LessThanOrEqual;
                    break;
                case 1:
                    op = FilterComparison.NotEqual;
                    break;
            }
            return op;
        }

        /// <summary>
        /// Uses the same codes as MapComparisonOperator with each inequality mirrored, which is the
        /// comparison that holds when the two operands change sides: 2 gives LessThan and 5 gives
        /// GreaterThanOrEqual. Equal, NotEqual and the fallback for unknown codes stay as they are.
        /// </summary>
        internal static FilterComparison MapReverseComparisonOperator(int p)
        {
            FilterComparison op = FilterComparison.Equal;
            switch (p)
            {
                case 0:
                    op = FilterComparison.Equal;
                    break;
                case 2:
                    op = FilterComparison.LessThan;
                    break;
                case 3:
                    op = FilterComparison.LessThanOrEqual;
                    break;
                case 4:
                    op = FilterComparison.GreaterThan;
                    break;
                case 5:
                    op = FilterComparison.GreaterThanOrEqual;
                    break;
                case 1:
                    op = FilterComparison.NotEqual;
                    break;
            }
            return op;
        }

        /// <summary>
        /// Reads a sort object's properties until its closing brace. Missing properties leave the
        /// caller's ref values unchanged. Note that ascending receives the logical inverse of the
        /// JSON value, so "ascending": true stores false.
        /// </summary>
        internal static void ReadSortOrder(Newtonsoft.Json.JsonTextReader jsonReader, ref bool ascending, ref int index)
        {
            // The depth captured while the reader sits on the opening token equals the depth of
            // the matching closing token. Comparing against it stops the loop at this structure's
            // own end rather than at the end of a nested one.
            int depth = jsonReader.Depth;
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == jsonReader.Depth)
                {
                    break;
                }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    if ((jsonReader.Value as string) == @"index")
                    {
                        jsonReader.Read();
                        index = Convert.ToInt32(jsonReader.Value);
                    }
                    else if ((jsonReader.Value as string) == @"ascending")
                    {
                        jsonReader.Read();
                        ascending = !Convert.ToBoolean(jsonReader.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Expects the reader on a StartArray and appends every Integer token until the matching
        /// EndArray. Floats, strings and nulls are skipped. Integers inside nested arrays are
        /// appended as well, because only the outer EndArray stops the loop.
        /// </summary>
        internal static void ReadIntegerArray(Newtonsoft.Json.JsonTextReader jsonReader, List<int> values)
        {
            int depth = jsonReader.Depth;
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == jsonReader.Depth)
                {
                    break;
                }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Integer)
                {
                    values.Add(Convert.ToInt32(jsonReader.Value, InvariantFormats.e));
                }
            }
        }

        /// <summary>
        /// Expects the reader on the StartArray of group objects. Each object gets a new
        /// ConditionGroup that is added to groups before its properties are read, so an empty
        /// object still yields a group with default values.
        /// </summary>
        internal static void ReadConditionGroups(Newtonsoft.Json.JsonTextReader jsonReader, List<ConditionGroup> groups)
        {
            int depth = jsonReader.Depth;
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == jsonReader.Depth)
                {
                    break;
                }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    int innerDepth = jsonReader.Depth;
                    ConditionGroup condition = new ConditionGroup();
                    groups.Add(condition);
                    while (jsonReader.Read())
                    {
                        if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && innerDepth == jsonReader.Depth)
                        {
                            break;
                        }
                        else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            if ((jsonReader.Value as string) == @"index")
                            {
                                jsonReader.Read();
                                condition.Index = Convert.ToInt32(jsonReader.Value, InvariantFormats.e);
                            }
                            else if ((jsonReader.Value as string) == @"conditions")
                            {
                                // Advancing onto the conditions array's StartArray lets
                                // ReadConditions capture that depth and stop at the array's own
                                // end.
                                jsonReader.Read();

                                ReadConditions(condition, jsonReader);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns each object element of the array into a string-keyed dictionary through
        /// StyleWriter.ReadObjectProperties and appends it to the group in array order. Elements
        /// that are not objects are skipped.
        /// </summary>
        internal static void ReadConditions(ConditionGroup condition, Newtonsoft.Json.JsonTextReader jsonReader)
        {
            int depth = jsonReader.Depth;
            while (jsonReader.Read())
            {

                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == jsonReader.Depth)
                {
                    break;
                }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    Dictionary<string, Object> item = new Dictionary<string, Object>();
                    StyleWriter.ReadObjectProperties(item, jsonReader);
                    condition.Conditions.Add(item);
                }
            }
        }

        /// <summary>
        /// Both out values start at 0, so a property missing from the JSON reports 0. The rowHeight
        /// and colWidth properties are returned to the caller, and the two header-size properties
        /// are written straight onto the sheet.
        /// </summary>
        private void ReadSheetDimensions(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader jsonReader, out double rowHeight, out double colWidth)
        {
            rowHeight = 0;
            colWidth = 0;
            int depth = jsonReader.Depth;
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == jsonReader.Depth)
                {
                    break;
                }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (jsonReader.Value as string)
                    {
                        case @"rowHeight":

                            jsonReader.Read();
                            rowHeight = Convert.ToDouble(jsonReader.Value, InvariantFormats.e);
                            break;

                        case @"colWidth":
                            jsonReader.Read();
                            colWidth = Convert.ToDouble(jsonReader.Value, InvariantFormats.e);
                            break;

                        case @"rowHeaderColWidth":
                            jsonReader.Read();
                            sheet.DefaultRowHeight = Convert.ToDouble(jsonReader.Value, InvariantFormats.e);
                            break;

                        case @"colHeaderRowHeight":
                            jsonReader.Read();
                            sheet.DefaultColumnWidth = Convert.ToDouble(jsonReader.Value, InvariantFormats.e);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Gathers selection ranges into a local list and applies them only after the loop. The
        /// input can be a bare array of range objects or an object whose other property names each
        /// hold one range. Mode, ActivePane and the active index are read from named properties. If
        /// no range is found, selective stays false and the sheet's Region, Index and Cells keep
        /// their previous values, though Mode and ActivePane may already have been changed.
        /// </summary>
        private void ReadSelection(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader jsonReader, out bool selective)
        {
            selective = false;
            int? activeSelectedRangeIndex = 0;
            List<CellRange4> ranges = new List<CellRange4>();
            int depth = jsonReader.Depth;
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == jsonReader.Depth)
                {
                    break;
                }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                {
                    ReadSelectionRanges(jsonReader, ranges);
                    // The loop ends as soon as the array has been consumed, so properties after it
                    // in the enclosing object are not read here.
                    break;
                }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (jsonReader.Value as string)
                    {
                        case @"length":
                            // This continue restarts the outer while loop. The length value that
                            // follows is a primitive token that matches none of the branches, so
                            // it is passed over on the next iteration.
                            continue;

                        case @"selectionPolicy":
                            jsonReader.Read();
                            sheet.Selection.Mode = (ReferenceKind)Convert.ToInt32(jsonReader.Value);
                            break;
                        case @"selectionUnit":
                            jsonReader.Read();
                            sheet.Selection.ActivePane = (RangeUnit)Convert.ToInt32(jsonReader.Value);
                            break;
                        case @"activeSelectedRangeIndex":
                            jsonReader.Read();
                            activeSelectedRangeIndex = Convert.ToInt32(jsonReader.Value);
                            break;
                        default:
                            // Any unrecognised property name is treated as a key holding one range
                            // object. A null result from StyleWriter.ReadRangeObject adds nothing.
                            ReadSelectionRange(sheet, jsonReader, ranges);
                            break;
                    }
                }

            }
            if (ranges.Count > 0)
            {
                selective = true;
                // Region is taken from the first range's top-left cell. Index keeps 0 when
                // activeSelectedRangeIndex was absent, and Cells is replaced with the full list.
                sheet.Selection.Region = new IntPair { First = ranges[0].Row, Second = ranges[0].Column };
                sheet.Selection.Index = (activeSelectedRangeIndex == null ? 1 : activeSelectedRangeIndex.Value);
                sheet.Selection.Cells = ranges;
            }
        }

        /// <summary>
        /// Reads range objects until the first EndArray token, with no depth check. Each
        /// StartObject is parsed by StyleWriter.ReadRangeObject, and null results are dropped.
        /// </summary>
        private void ReadSelectionRanges(Newtonsoft.Json.JsonTextReader jsonReader, List<CellRange4> ranges)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndArray)
                {
                    break;
                }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    CellRange4? range = StyleWriter.ReadRangeObject(jsonReader);
                    if (range != null)
                    {
                        ranges.Add((CellRange4)range);
                    }
                }
            }
        }

        /// <summary>
        /// Parses one range from the current reader position and appends it only when the parse
        /// returns a value.
        /// </summary>
        private void ReadSelectionRange(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader jsonReader, List<CellRange4> ranges)
        {
            CellRange4? range = StyleWriter.ReadRangeObject(jsonReader);
            if (range != null)
            {
                ranges.Add((CellRange4)range);
            }
        }

        /// <summary>
        /// Builds a fresh header worksheet, of RowHeader kind for row headers and ColumnHeader kind
        /// otherwise, and links it to the sheet before any reading. Its properties, cell styles and
        /// dataTable cells are read into that header. Afterwards, every empty cell in the auto-text
        /// column (row headers) or row (column headers) is filled with an AutoTextIndex formula.
        /// Style caches, format regions and the error list are local, so nothing is shared with
        /// other headers or the main sheet except the Messages field.
        /// </summary>
        public void ReadSheetData(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader jsonReader, bool isRow, List<PendingChange> objList)
        {
            Worksheet3 info = new Worksheet3(isRow ? CellKind.RowHeader : CellKind.ColumnHeader);
            if (isRow)
            {
                sheet.PreviousSheet = info;
            }
            else
            {
                sheet.NextSheet = info;
            }
            // cacheMap maps a style name to its parsed NamedStyle so identical cell styles can
            // share one name. valueMap maps a named-style reference to the cells that use it.
            Dictionary<string, NamedStyle> cacheMap = new Dictionary<string, NamedStyle>();
            Dictionary<string, CellSet> valueMap = new Dictionary<string, CellSet>();

            // sp collects the date format regions that ReadCell and SetCellValue assign to OADate
            // values, and errors collects invalid-formula reports. Both exist only for this call.
            RunList<string> sp = new RunList<string>();
            IList<JsonError> errors = new List<JsonError>();
            // Messages is replaced on every call. ReadCell sees this same instance while the
            // dataTable is read, and it ends up as the header's CellValues.Name.
            Messages = new RunList<string>();
            int depth = jsonReader.Depth;
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == jsonReader.Depth)
                {
                    break;
                }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (jsonReader.Value as string)
                    {
                        case @"defaultDataNode":
                            // The defaultDataNode value is stored as text in the header's
                            // identifier field.
                            info.identifier = ReadJsonText(jsonReader);
                            break;
                        case @"columnDataArray":
                            // This Read moves onto the value's opening token, so the callee
                            // records that token's depth and stops at its matching end.
                            jsonReader.Read();
                            ReadColumnStyles(info, jsonReader, cacheMap, valueMap);
                            break;
                        case @"rowDataArray":
                            jsonReader.Read();
                            ReadRowStyles(info, jsonReader, cacheMap, valueMap);
                            break;
                        case @"dataTable":
                            jsonReader.Read();
                            // Header cells use the table-style write path (isPropValueFirst false)
                            // and are never treated as inner-table cells.
                            ReadRowData(info, jsonReader, cacheMap, valueMap, sp, errors, objList, false);
                            break;
                        default:
                            break;
                    }
                }
            }

            info.CellValues.Name = Messages;

            // indexZero is the header column (row headers) or header row (column headers) that
            // receives auto text. An explicit AutoTextIndex of 0 or more is used as given.
            // Otherwise the last header line (count - 1) is used, or 0 when no count is set.
            // Example: RowHeaderAutoTextIndex null and RowHeaderColumnCount 3 give indexZero 2.
            // hdrCount starts at 1 for rows and 2 for columns, and the sheet's AutoText setting
            // overrides it.
            int indexZero = -1;
            int hdrCount = 0;
            if (isRow)
            {
                hdrCount = 1;
                if (sheet.RowHeaderAutoTextIndex != null)
                    indexZero = (int)sheet.RowHeaderAutoTextIndex;
                if (indexZero < 0)
                {
                    if (sheet.RowHeaderColumnCount != null)
                        indexZero = (int)sheet.RowHeaderColumnCount - 1;
                    else
                        indexZero = 0;
                }

                if (sheet.RowHeaderAutoText != null)
                    hdrCount = (int)sheet.RowHeaderAutoText;

            }
            else
            {
                hdrCount = 2;
                if (sheet.ColumnHeaderAutoTextIndex != null)
                    indexZero = (int)sheet.ColumnHeaderAutoTextIndex;
                if (indexZero < 0)
                {
                    if (sheet.ColumnHeaderRowCount != null)
                        indexZero = (int)sheet.ColumnHeaderRowCount - 1;
                    else
                        indexZero = 0;
                }
                if (sheet.ColumnHeaderAutoText != null)
                    hdrCount = (int)sheet.ColumnHeaderAutoText;
            }
            // An hdrCount of 0 turns auto text off. A value of 1 passes false as the second
            // AutoTextIndex argument, and any other non-zero value passes true. Example: column
            // headers left at the default 2 get "AutoTextIndex(false, true)".
            if (hdrCount != 0)
            {
                if (isRow)
                {
                    string val = null;
                    if (hdrCount == 1)
                        val = "AutoTextIndex(true, false)";
                    else
                        val = "AutoTextIndex(true, true)";

                    // Only cells whose GetCellInfo reports None receive the formula, so header
                    // text loaded from dataTable is kept. Every filled cell gets the same formula
                    // text.
                    for (int i = 0; i < sheet.MaxRowCount; i++)
                    {
                        if (info.GetCellInfo(i, indexZero) == ValueTypeFlags.None)
                            info.SetFormula(i, indexZero, val, false, true, null);
                    }
                }
                else
                {
                    String val = null;
                    if (hdrCount == 1)
                        val = "AutoTextIndex(false, false)";
                    else
                        val = "AutoTextIndex(false, true)";
                    for (int i = 0; i < sheet.MaxColumnCount; i++)
                    {
                        // For column headers the emptiness test is a null value from GetValue on
                        // the chosen header row.
                        if (info.GetValue(indexZero, i, false, true) == null)
                            info.SetFormula(indexZero, i, val, false, true, null);
                    }
                }
            }
        }

        /// <summary>
        /// Expects the reader on an object whose property names are row indices. Each row holds an
        /// object whose property names are column indices mapped to cell objects. A Null token at
        /// the starting depth also ends the loop, so "dataTable": null reads nothing. The
        /// calculator's row and column counts are enlarged to index + 1 whenever an index reaches
        /// past them. Example: row key "12" with RowCount 10 raises RowCount to 13.
        /// </summary>
        private void ReadRowData(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader jsonReader, Dictionary<string, NamedStyle> cacheMap, Dictionary<string, CellSet> valueMap, RunList<string> sharedFormulaKey, IList<JsonError> errors, List<PendingChange> objList, bool isInnerTable)
        {

            int depth = jsonReader.Depth;

            int rowIndex = 0;
            int columnIndex = 0;

            while (jsonReader.Read())
            {
                if ((jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject || jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                    && depth == jsonReader.Depth)
                {
                    break;
                }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    rowIndex = Convert.ToInt32(jsonReader.Value);

                    if (rowIndex >= sheet.Calculator.RowCount)
                    {
                        sheet.Calculator.RowCount = rowIndex + 1;
                    }
                    int innerDepth = jsonReader.Depth;
                    // innerDepth is taken on the row's property name, which has the same depth as
                    // the row object's closing token. This Read then steps onto the row's
                    // StartObject before the column loop begins.
                    jsonReader.Read();
                    while (jsonReader.Read())
                    {
                        if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && innerDepth == jsonReader.Depth)
                        {
                            break;
                        }
                        else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            columnIndex = Convert.ToInt32(jsonReader.Value);

                            if (columnIndex >= sheet.Calculator.Columns.Count)
                            {
                                sheet.Calculator.ColumnCount = columnIndex + 1;
                            }
                        }
                        // ReadCell is called on every token inside the row but only acts when the
                        // token is a cell's StartObject. For property names and primitives it
                        // returns immediately. The cell uses the column index from the property
                        // name read just before it.
                        ReadCell(sheet, jsonReader, cacheMap, valueMap, sharedFormulaKey, errors, rowIndex, columnIndex, false, isInnerTable, objList);
                    }
                }
            }
        }

        /// <summary>
        /// Copies a block of serialized rows into range, rebasing indices. The first row key seen
        /// becomes the row offset, and the first column key seen (in the first row read) becomes
        /// the column offset for every row. Example: with range.Row 5, range.EndRow 8 and keys 10,
        /// 11, 12, 13, rows land at 5, 6 and 7, and key 13 maps to 8, which stops the read. A
        /// column outside the range stops both loops through brk. Cells use the property-first
        /// write path with no error list.
        /// </summary>
        internal void ReadDataTableRows(CellRange4 range, Worksheet3 sheet, Newtonsoft.Json.JsonTextReader jsonReader, List<StyleDefinition2> dynamicArrays, Dictionary<string, NamedStyle> cacheMap, Dictionary<string, CellSet> valueMap, RunList<string> sharedFormulaKey, List<PendingChange> objList)
        {
            int depth = jsonReader.Depth;
            int rowIndex = -1;
            int timeRowIndex = -1;
            int columnIndex = -1;
            int timeColumnIndex = -1;
            bool brk = false;
            while (!brk && jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == jsonReader.Depth)
                {
                    break;
                }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    rowIndex = Convert.ToInt32(jsonReader.Value);


                    if (timeRowIndex == -1)
                    {
                        timeRowIndex = rowIndex;
                    }
                    rowIndex = rowIndex - timeRowIndex + range.Row;
                    if (rowIndex < 0 || rowIndex >= range.EndRow)
                    {
                        // The loop stops at the first row outside the range, leaving the remainder
                        // of the JSON object unread by this method.
                        break;
                    }
                    if (rowIndex >= sheet.Calculator.RowCount)
                    {
                        sheet.Calculator.RowCount = rowIndex + 1;
                    }
                    int innerDepth = jsonReader.Depth;
                    jsonReader.Read();
                    while (jsonReader.Read())
                    {
                        if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && innerDepth == jsonReader.Depth)
                        {
                            break;
                        }
                        else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            columnIndex = Convert.ToInt32(jsonReader.Value);
                            if (timeColumnIndex == -1)
                            {
                                timeColumnIndex = columnIndex;
                            }

                            columnIndex = columnIndex - timeColumnIndex + range.Column;

                            if (columnIndex < 0 || columnIndex >= range.EndColumn)
                            {
                                brk = true;
                                break;
                            }
                            if (columnIndex >= sheet.Calculator.Columns.Count)
                            {
                                sheet.Calculator.ColumnCount = columnIndex + 1;
                            }
                        }
                        ReadCell(sheet, jsonReader, cacheMap, valueMap, sharedFormulaKey, null, rowIndex, columnIndex, true, false, objList);

                    }
                }

            }
            // Whatever ReadCell has accumulated in the deferredRangesC field is handed to the
            // caller's dynamicArrays list.
            dynamicArrays.AddRange(deferredRangesC);
        }

        /// <summary>
        /// Handles exactly one cell object. Properties are collected while reading, and the cell is
        /// written when the object's closing brace arrives. With no formula text and no shared id,
        /// or when autoFilterState includes values, only the plain value is written, and only if
        /// one was read. Otherwise the value becomes a cached formula result. Note that &amp;&amp;
        /// binds tighter than ||, so the condition is (no formula &amp;&amp; no shared id) ||
        /// filter includes values. Invalid formulas are logged and reported to errors when a list
        /// was passed, and other exceptions are only logged.
        /// </summary>
        private void ReadCell(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader jsonReader, Dictionary<string, NamedStyle> cacheMap, Dictionary<string, CellSet> valueMap, RunList<string> sharedFormulaKey, IList<JsonError> errors, int rowIndex, int columnIndex, bool isPropValueFirst, bool isInnerTable, List<PendingChange> objList)
        {
            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
            {
                int innerDepth = jsonReader.Depth;
                String formulaString = null;
                int sharedId = -1;
                object curValue = null;
                Dictionary<string, object> arrayInfo = new Dictionary<string, object>();
                IntervalList formattedCells = new IntervalList();
                while (jsonReader.Read())
                {
                    if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && innerDepth == jsonReader.Depth)
                    {
                        // Example: {"value":5} goes to SetCellValue with a boxed long 5.
                        // {"value":5,"formula":"=A1*2"} takes the formula branch with cached
                        // number 5.
                        if (string.IsNullOrEmpty(formulaString) && sharedId < 0 || (autoFilterState != null && autoFilterState.IncludeValues))
                        {
                            if (curValue != null)
                            {
                                SetCellValue(sheet, curValue, sharedFormulaKey, rowIndex, columnIndex, isPropValueFirst, formattedCells);
                            }
                        }
                        else
                        {
                            try
                            {
                                Double curValueNumber = 0;
                                ValueKind2 valType = ValueKind2.Empty;

                                // The cached result is reduced to a double plus a ValueKind2.
                                // Numbers become Number, strings become a text index, booleans
                                // become 1 or 0 as Logical, errors become their integer code, and
                                // anything else becomes a user-object index. With no value the
                                // kind stays Empty and the number stays 0.
                                if (curValue != null)
                                {
                                    if (curValue is long)
                                    {
                                        curValueNumber = (long)curValue;
                                        valType = ValueKind2.Number;
                                    }
                                    else if (curValue is double)
                                    {
                                        curValueNumber = (double)curValue;
                                        valType = ValueKind2.Number;
                                    }
                                    else if (curValue is string)
                                    {
                                        var oaDate = curValue as string;
                                        if (oaDate.Contains(@"OADate"))
                                        {
                                            double dblVal = StyleWriter.ParseOADate(oaDate);

                                            // StyleWriter.ParseOADate returning -1 is treated as
                                            // not a date, so that text is stored as an ordinary
                                            // string result.
                                            if (dblVal != -1)
                                            {
                                                curValueNumber = dblVal;
                                                valType = ValueKind2.Number;
                                                string longDateFormatCode = sheet.Workbook2.Culture.ci[13];
                                                string shortDateFormatCode = sheet.Workbook2.Culture.ci[20];
                                                // A value of at least 1 (approximately) gets the
                                                // culture entry at index 13 as its format, and
                                                // smaller values get the entry at index 20. The cell
                                                // is then subtracted again if formattedCells holds
                                                // it. Because this runs at the closing brace, a
                                                // non-General format from a style anywhere in the
                                                // same cell object is already in formattedCells and
                                                // wins.
                                                sharedFormulaKey.SetRegion(new CellRange4(rowIndex, columnIndex, 1, 1), DoubleExtensions.IsGreaterOrApproxEqual(curValueNumber, 1d) ? longDateFormatCode : shortDateFormatCode);
                                                sharedFormulaKey.SubtractRanges(formattedCells);
                                            }
                                            else
                                            {
                                                curValueNumber = ResolveStringIndex(sheet, oaDate, rowIndex, columnIndex, isPropValueFirst);
                                                valType = ValueKind2.Text;
                                            }
                                        }
                                        else
                                        {
                                            curValueNumber = ResolveStringIndex(sheet, oaDate, rowIndex, columnIndex, isPropValueFirst);
                                            valType = ValueKind2.Text;
                                        }
                                    }
                                    else if (curValue is bool)
                                    {
                                        curValueNumber = (bool)curValue ? 1 : 0;
                                        valType = ValueKind2.Logical;
                                    }
                                    else if (curValue is CalcError)
                                    {
                                        curValueNumber = (int)(CalcError)curValue;
                                        valType = ValueKind2.Error;
                                    }
                                    else
                                    {
                                        ImageSparkline image = curValue as ImageSparkline;
                                        // An ImageSparkline value is replaced by what
                                        // StoreImageData returns before it is stored as a user
                                        // object.
                                        if (image != null)
                                            curValue = sheet.StoreImageData(image);

                                        // noSet is true here, so the object is only registered and
                                        // its index becomes the numeric cached result passed to
                                        // the formula writer.
                                        curValueNumber = SetObjectCell(sheet, curValue, rowIndex, columnIndex, isPropValueFirst, true);
                                        valType = ValueKind2.UserDefined;
                                    }
                                }


                                // Formula info is saved unless a filter state exists that includes
                                // styles.
                                bool saveFormulaInfo = autoFilterState == null || !autoFilterState.IncludeStyles;
                                // Array info that is present means an array formula. rowCount and
                                // colCount default to 1, while row and col must be present; a
                                // missing key throws KeyNotFoundException, which the general catch
                                // below logs. Example: {row:2, col:3, rowCount:2} gives a range at
                                // (2,3) spanning 2 rows and 1 column.
                                if (arrayInfo.Count > 0)
                                {
                                    if (!arrayInfo.ContainsKey(@"rowCount"))
                                    {
                                        arrayInfo.Add(@"rowCount", 1);
                                    }
                                    if (!arrayInfo.ContainsKey(@"colCount"))
                                    {
                                        arrayInfo.Add(@"colCount", 1);
                                    }
                                    CellRange4 arrayInfoRange = new CellRange4(Convert.ToInt32(arrayInfo["row"]), Convert.ToInt32(arrayInfo["col"]), Convert.ToInt32(arrayInfo["rowCount"]), Convert.ToInt32(arrayInfo["colCount"]));
                                    bool isDynamicArray = false;
                                    if (arrayInfo.ContainsKey("isDynamicArray"))
                                        isDynamicArray = Convert.ToBoolean(arrayInfo["isDynamicArray"]);
                                    // A dynamic array whose cached result is an error is narrowed
                                    // to a single cell.
                                    if (valType == ValueKind2.Error && isDynamicArray)
                                    {
                                        arrayInfoRange.RowCount = 1;
                                        arrayInfoRange.ColumnCount = 1;

                                    }
                                    SetFormulaCell(sheet, formulaString, curValueNumber, valType, arrayInfoRange, rowIndex, columnIndex, isPropValueFirst, isDynamicArray, saveFormulaInfo, isInnerTable);
                                    arrayInfo.Clear();
                                }
                                else
                                {
                                    SetFormulaResult(sheet, formulaString, sharedId, curValueNumber, valType, rowIndex, columnIndex, isPropValueFirst, saveFormulaInfo, isInnerTable);
                                }

                            }
                            catch (InvalidFormulaException createFormulaCalcEngineException)
                            {
                                logger.LogWarning(createFormulaCalcEngineException, "Catch InvalidFormulaException in: sheet["
                                           + sheet.Name + "], cell[" + rowIndex + "," + columnIndex + "], formula["
                                           + formulaString + "].");
                                if (errors != null)
                                {
                                    errors.Add(new FormulaJsonError("Invalid formula", sheet.Name, rowIndex, columnIndex, formulaString));
                                }
                            }
                            catch (Exception e)
                            {
                                logger.LogWarning(e, "Catch InvalidFormulaException in: sheet["
                                                       + sheet.Name + "], cell[" + rowIndex + "," + columnIndex + "], formula["
                                                       + formulaString + "].");
                            }
                        }
                        // The locals are reset and the method returns, so control goes back to the
                        // row loop positioned on this cell's EndObject.
                        formulaString = null;
                        sharedId = -1;
                        curValue = null;
                        return;
                    }
                    else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                    {
                        switch (jsonReader.Value as String)
                        {
                            case @"fileGUID":
                                // ReadAsString advances onto the id. The cell position and id are
                                // queued in objList for the caller to resolve after reading.
                                string id = jsonReader.ReadAsString();
                                objList.Add(new PendingChange(new IntPair(rowIndex, columnIndex), id));
                                break;
                            case @"value":

                                jsonReader.Read();
                                // Object and array values are rebuilt by DeserializeJsonValue,
                                // which is told whether an array was found. Primitives keep the
                                // reader's boxed value: long or BigInteger for integers, double
                                // for floats, and string, bool or null otherwise.
                                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartObject || jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    curValue = DeserializeJsonValue(jsonReader, sheet, jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartArray);
                                }
                                else
                                {
                                    curValue = jsonReader.Value;
                                }
                                break;
                            case @"arrayInfo":
                                jsonReader.Read();
                                StyleWriter.ReadObjectProperties(arrayInfo, jsonReader);
                                break;
                            case @"formula":
                                jsonReader.Read();
                                // In object form only the "si" property is used, as the shared
                                // formula id, and other properties are read past. In string form a
                                // leading '=' is removed, so "=SUM(A1:A3)" becomes "SUM(A1:A3)". A
                                // non-string primitive leaves formulaString null.
                                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    int endDepth = jsonReader.Depth;
                                    while (jsonReader.Read())
                                    {
                                        if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && endDepth == jsonReader.Depth)
                                        {
                                            break;
                                        }
                                        else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName ? (jsonReader.Value as string) == @"si" : false)
                                        {
                                            jsonReader.Read();
                                            sharedId = Convert.ToInt32(jsonReader.Value);
                                        }
                                    }
                                }
                                else
                                {
                                    formulaString = jsonReader.Value as string;
                                    if (formulaString != null && formulaString.StartsWith(@"=", StringComparison.Ordinal))
                                    {
                                        formulaString = formulaString.Substring(1);
                                    }
                                }
                                break;
                            case @"style":
                                jsonReader.Read();
                                CellRange4 rangeCell = new CellRange4(rowIndex, columnIndex, 1, 1);
                                // A null style changes nothing. An object style goes to Messages
                                // as JSON text when Messages is set and no filter state exists,
                                // otherwise it is parsed as a cell style. A non-empty string style
                                // is handled in the later branch.
                                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                }
                                else if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.String)
                                {
                                    if (this.Messages != null && !HasFilterState())
                                    {
                                        this.Messages.SetRegion(new CellRange4(rowIndex, columnIndex, 1, 1), ReadJsonText(jsonReader));
                                    }
                                    else
                                    {
                                        // The style is parsed in every case to consume its tokens.
                                        // When filter state is active the result is dropped and
                                        // nothing is stored.
                                        NamedStyle rangeStyle = ReadCellStyle(jsonReader, new CellRange4?(new CellRange4(rowIndex, columnIndex, 1, 1)));

                                        // Each parsed style first gets a unique GUID name. The
                                        // name is kept only if no equivalent cached style is found
                                        // below.
                                        rangeStyle.styleName = System.Guid.NewGuid().ToString();
                                        String curStyleName;
                                        if (!this.HasFilterState())
                                        {
                                            if (rangeStyle.numberFormat != null)
                                            {
                                                IntervalList spanInfoList = new IntervalList();
                                                spanInfoList.AddRegion(rangeCell);
                                                // The number format is registered for this single
                                                // cell whether or not the style is later merged with
                                                // a cached one.
                                                sheet.CellStyles.Cells.Add(spanInfoList, rangeStyle.numberFormat);

                                            }
                                            curStyleName = rangeStyle.styleName;
                                            NamedStyle existStyle = null;
                                            // Linear scan over styleKeys in insertion order for
                                            // the first cached style with the same basedOnName, an
                                            // equal styleResult, and overrides and numberFormat
                                            // that are either the same reference (which covers
                                            // both null) or Equals. Keys with no entry in this
                                            // cacheMap are skipped, because styleKeys is a field
                                            // that can outlive the map.
                                            foreach (var key in styleKeys)
                                            {
                                                NamedStyle value;
                                                if (cacheMap.TryGetValue(key, out value))
                                                {
                                                    if (value != null)
                                                    {
                                                        if (rangeStyle.basedOnName == value.basedOnName && rangeStyle.styleResult.Equals(value.styleResult))
                                                        {
                                                            if (rangeStyle.overrides == value.overrides || (rangeStyle.overrides != null && rangeStyle.overrides.Equals(value.overrides)))
                                                            {
                                                                if (rangeStyle.numberFormat == value.numberFormat || (rangeStyle.numberFormat != null && rangeStyle.numberFormat.Equals(value.numberFormat)))
                                                                {
                                                                    existStyle = value;
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            if (existStyle == null)
                                            {
                                                rangeStyle.styleType = StyleScope.CellStyle;
                                                // A new style is marked as a cell style and stored
                                                // under its GUID in both cacheMap and styleKeys, so
                                                // later cells can match it.
                                                cacheMap.Add(curStyleName, rangeStyle);
                                                styleKeys.Add(curStyleName);
                                            }
                                            else
                                            {
                                                // A match makes the cell reference the existing
                                                // style's name, and the newly parsed style is not
                                                // stored.
                                                curStyleName = existStyle.styleName;
                                            }

                                            // Cells whose style sets a format code other than
                                            // "General" (compared case-insensitively) go into
                                            // formattedCells, which keeps the OADate default date
                                            // format off them.
                                            if ((rangeStyle.styleResult.AppliedFlags & StyleParts.FormatCode) == StyleParts.FormatCode
                                                && !string.Equals(rangeStyle.styleResult.FormatCode, "General", StringComparison.OrdinalIgnoreCase))
                                            {
                                                formattedCells.AddRegion(rangeCell);
                                            }
                                            // One deferred entry per cell records the sheet, the
                                            // style name, the single-cell range and the CellStyle
                                            // scope. ReadDataTableRows hands these entries to its
                                            // caller.
                                            StyleUtilities.Add(deferredRangesC, sheet.Name, curStyleName, rangeCell, StyleScope.CellStyle);
                                        }
                                    }
                                }
                                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.String && !string.IsNullOrEmpty(jsonReader.Value as string) && !HasFilterState())
                                {

                                    // With Messages set, the style name is stored as that cell's
                                    // text, as in the header path. Otherwise it becomes a deferred
                                    // named-style reference, and the cell is added to the CellSet
                                    // for that name in valueMap, which is created on first use.
                                    if (this.Messages != null)
                                    {
                                        this.Messages.SetRegion(new CellRange4(rowIndex, columnIndex, 1, 1), jsonReader.Value as string);
                                    }
                                    else
                                    {
                                        String styleName = (jsonReader.Value as string);
                                        StyleUtilities.Add(deferredRangesC, sheet.Name, styleName, rangeCell, StyleScope.CellStyle | StyleScope.NameStyle);
                                        {

                                            CellSet styleCells;
                                            if (!valueMap.TryGetValue(styleName, out styleCells))
                                            {
                                                styleCells = new CellSet();
                                                valueMap.Add(styleName, styleCells);
                                            }
                                            styleCells.Cells.Add(rowIndex, columnIndex);
                                        }
                                    }
                                }
                                break;
                            case @"tag":
                                object tag = this.ReadTagValue(jsonReader);
                                // The tag value read by ReadTagValue is stored per cell in the
                                // sheet's Pivots cell map.
                                sheet.Pivots.Cells.Add(rowIndex, columnIndex, tag);
                                break;
                            case @"altText":
                                object altText = this.ReadAltText(jsonReader);
                                // A null alt text is not stored, so only string values reach the
                                // Sparklines map.
                                if (altText == null)
                                    break;
                                sheet.Sparklines.Cells.Add(rowIndex, columnIndex, altText);
                                break;
                            case @"bindingPath":
                                try
                                {
                                    jsonReader.Read();
                                    String bindingPath = "";
                                    // An object binding path is flattened with ReadJsonAsString,
                                    // and a string is taken as is. Other token kinds and empty
                                    // strings store nothing.
                                    if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    {
                                        bindingPath = ReadJsonAsString(jsonReader, false);
                                    }
                                    else if (jsonReader.Value is string)
                                    {
                                        bindingPath = (string)jsonReader.Value;
                                    }
                                    if (!string.IsNullOrEmpty(bindingPath))
                                    {
                                        sheet.Tags2.Cells.Add(rowIndex, columnIndex, bindingPath);
                                    }

                                }
                                catch (Exception e)
                                {
                                    // we don't support inline object state
                                    //we skip it
                                    logger.LogDebug(e, "error reading binding path, should be a string value");
                                    // After a failure, tokens are skipped until an EndObject at
                                    // the depth the reader had when the exception was caught.
                                    int skipDepth = jsonReader.Depth;
                                    while (jsonReader.Read())
                                    {
                                        if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && skipDepth == jsonReader.Depth)
                                        {
                                            break;
                                        }
                                    }
                                }
                                break;
                            case @"hyperlink":
                                // Hyperlink parsing, including how far the reader advances, is
                                // left to HyperlinkSerializer.ReadHyperlink.
                                HyperlinkSerializer.ReadHyperlink(jsonReader, sheet, rowIndex, columnIndex);
                                break;

                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes a plain cell value chosen by its runtime type and returns right after the first
        /// matching case. Strings containing "OADate" are matched against the pattern
        /// "/OADate(digits[.digits])/". A match stores the number and sets the same date format
        /// region as ReadCell, while negative or exponent forms such as "/OADate(-1)/" do not match
        /// and stay text. Example: "/OADate(45000.5)/" stores 45000.5 with the format at culture
        /// index 13. Types not listed, such as objects from DeserializeJsonValue, become user
        /// objects.
        /// </summary>
        internal static void SetCellValue(Worksheet3 sheet, object curValue, RunList<string> sharedFormulaKey,
                                         int rowIndex, int columnIndex, bool isPropValueFirst, IntervalList formattedCells)
        {
            if (curValue is long)
            {
                SetLongCell(sheet, (long)curValue, rowIndex, columnIndex, isPropValueFirst);
                return;
            }
            else if (curValue is double)
            {
                SetNumberCell(sheet, (double)curValue, rowIndex, columnIndex, isPropValueFirst);
                return;
            }
            else if (curValue is string)
            {
                string curStr = (string)curValue;

                if (curStr.Contains(@"OADate"))
                {

                    Regex regexOADate = new Regex("/OADate\\((\\d+\\.?\\d*)\\)/", RegexOptions.CultureInvariant);
                    Match matchOADate = regexOADate.Match(curStr);
                    if (matchOADate.Success)
                    {
                        double dateTemp = Convert.ToDouble(matchOADate.Groups[1].Value, InvariantFormats.e);

                        SetNumberCell(sheet, dateTemp, rowIndex, columnIndex, isPropValueFirst);
                        string longDateFormatCode = sheet.Workbook2.Culture.ci[13];
                        string shortDateFormatCode = sheet.Workbook2.Culture.ci[20];
                        sharedFormulaKey.SetRegion(new CellRange4(rowIndex, columnIndex, 1, 1), DoubleExtensions.IsGreaterOrApproxEqual(dateTemp, 1d) ? longDateFormatCode : shortDateFormatCode);
                        sharedFormulaKey.SubtractRanges(formattedCells);
                        return;
                    }
                    else
                    {
                        SetStringCell(sheet, curStr, rowIndex, columnIndex, isPropValueFirst);
                        return;
                    }
                }
                else
                {
                    SetStringCell(sheet, curStr, rowIndex, columnIndex, isPropValueFirst);
                    return;
                }


            }
            else if (curValue is bool)
            {
                SetBoolCell(sheet, (bool)curValue, rowIndex, columnIndex, isPropValueFirst);
                return;
            }
            else if (curValue is CalcError)
            {
                SetErrorCell(sheet, (CalcError)curValue, rowIndex, columnIndex, isPropValueFirst);
                return;
            }
            else if (curValue is System.Numerics.BigInteger)
            {
                // BigInteger values are converted to double through their decimal text, so digits
                // beyond double precision are rounded.
                Double dval = Double.Parse(((System.Numerics.BigInteger)curValue).ToString());
                SetNumberCell(sheet, dval, rowIndex, columnIndex, isPropValueFirst);
                return;
            }
            else if (curValue is List<RichTextRun>)
            {
                SetArrayCell(sheet, curValue as List<RichTextRun>, rowIndex, columnIndex, isPropValueFirst);
                return;
            }
            SetObjectCell(sheet, curValue, rowIndex, columnIndex, isPropValueFirst, false);
            return;

        }

        /// <summary>
        /// In the property-first path, CellData.SetTextValue stores the text and returns its index.
        /// Otherwise the text is added to FormulaTable. If CellFormats reports runs at that index,
        /// the text is added again with both flags true, and the final index is written as a text
        /// cell. The index used is returned in both paths.
        /// </summary>
        private static int SetStringCell(Worksheet3 sheet, String s, int rowIndex, int columnIndex, bool isPropValueFirst)
        {
            int idx;
            if (isPropValueFirst)
            {
                idx = sheet.CellData.SetTextValue(rowIndex, columnIndex, s);
            }
            else
            {
                idx = sheet.Workbook2.FormulaTable.Add(s, false, false);
                if (sheet.Workbook2.CellFormats.HasRuns(idx))
                {
                    idx = sheet.Workbook2.FormulaTable.Add(s, true, true);
                }
                sheet.CellData.SetTextCell(rowIndex, columnIndex, idx, sheet.CellData.RowCount);
            }
            return idx;
        }

        /// <summary>
        /// Works out the text index in the same way as SetStringCell. In the table path it does not
        /// write the cell, because the index is then passed to the formula writer as a cached
        /// result. The property-first path still writes the text through SetTextValue.
        /// </summary>
        private int ResolveStringIndex(Worksheet3 sheet, String s, int rowIndex, int columnIndex, bool isPropValueFirst)
        {
            int idx;
            if (isPropValueFirst)
            {
                idx = sheet.CellData.SetTextValue(rowIndex, columnIndex, s);
            }
            else
            {
                idx = sheet.Workbook2.FormulaTable.Add(s, false, false);
                if (sheet.Workbook2.CellFormats.HasRuns(idx))
                {
                    idx = sheet.Workbook2.FormulaTable.Add(s, true, true);
                }
            }
            return idx;
        }

        /// <summary>
        /// Writes a double through SetNumber in the property-first path, or through SetDoubleCell
        /// with the current CellData.RowCount otherwise.
        /// </summary>
        private static void SetNumberCell(Worksheet3 sheet, double d, int rowIndex, int columnIndex, bool isPropValueFirst)
        {
            if (isPropValueFirst)
            {
                sheet.CellData.SetNumber(rowIndex, columnIndex, d);
            }
            else
            {
                sheet.CellData.SetDoubleCell(rowIndex, columnIndex, d, sheet.CellData.RowCount);
            }
        }

        /// <summary>
        /// Follows the same two paths as SetNumberCell, used for integer values the reader returned
        /// as long.
        /// </summary>
        private static void SetLongCell(Worksheet3 sheet, long d, int rowIndex, int columnIndex, bool isPropValueFirst)
        {
            if (isPropValueFirst)
            {
                sheet.CellData.SetNumber(rowIndex, columnIndex, d);
            }
            else
            {
                sheet.CellData.SetDoubleCell(rowIndex, columnIndex, d, sheet.CellData.RowCount);
            }
        }

        /// <summary>
        /// The same two-path split applied to CalcError values.
        /// </summary>
        private static void SetErrorCell(Worksheet3 sheet, CalcError c, int rowIndex, int columnIndex, bool isPropValueFirst)
        {
            if (isPropValueFirst)
            {
                sheet.CellData.SetError(rowIndex, columnIndex, c);
            }
            else
            {
                sheet.CellData.SetErrorCell(rowIndex, columnIndex, c, sheet.CellData.RowCount);
            }
        }

        /// <summary>
        /// The same two-path split applied to booleans.
        /// </summary>
        private static void SetBoolCell(Worksheet3 sheet, bool curValue, int rowIndex, int columnIndex, bool isPropValueFirst)
        {
            if (isPropValueFirst)
            {
                sheet.CellData.SetBoolean(rowIndex, columnIndex, curValue);
            }
            else
            {
                sheet.CellData.SetBoolCell(rowIndex, columnIndex, curValue, sheet.CellData.RowCount);
            }
        }

        /// <summary>
        /// Always registers the value in UserObjects and returns its index. When noSet is true the
        /// cell itself is not written, which is how ReadCell obtains an index to use as a formula's
        /// cached result.
        /// </summary>
        private static int SetObjectCell(Worksheet3 sheet, object curValue, int rowIndex, int columnIndex, bool isPropValueFirst, bool noSet)
        {
            int idx = sheet.CellData.UserObjects.Add(curValue, 1);
            if (!noSet)
            {
                if (isPropValueFirst)
                {
                    sheet.CellData.SetObjects(rowIndex, columnIndex, 1, 1, idx);
                }
                else
                {
                    sheet.CellData.SetColumnStyle(rowIndex, columnIndex, idx);
                }
            }
            return idx;
        }

        /// <summary>
        /// The property-first path applies the formula across arrayInfoRange through
        /// SetArrayFormulaRange, and the cached value and kind are not used. The other path stores
        /// the formula with its cached result, kind, dynamic-array flag and save flag in one
        /// SetArrayCell call at the given cell.
        /// </summary>
        private void SetFormulaCell(Worksheet3 sheet, string formula, double curValue, ValueKind2 valueKind, CellRange4 arrayInfoRange, int rowIndex, int columnIndex,
                         bool isPropValueFirst, bool isDynamicArray, bool saveFormulaInfo, bool isInnerTable)
        {

            if (isPropValueFirst)
            {
                string fullAddress = null;

                sheet.CellData.SetArrayFormulaRange(arrayInfoRange, formula, isInnerTable, false, out fullAddress);


            }
            else
            {
                sheet.CellData.SetArrayCell(rowIndex, columnIndex, formula, arrayInfoRange, curValue, valueKind, isDynamicArray, isInnerTable, false, saveFormulaInfo);
            }
        }

        /// <summary>
        /// The property-first path stores only the formula text. Otherwise a shared id of 0 or more
        /// is turned into an index by GetRowIndex and written with the cached result through
        /// Calculator.SetCellValue; the formula text is not used in that case. Without a shared id,
        /// the formula text and cached result go to Calculator.SetNumberCell.
        /// </summary>
        private void SetFormulaResult(Worksheet3 sheet, string formula, int sharedFormula, double curValue,
                         ValueKind2 valueKind, int rowIndex, int columnIndex, bool isPropValueFirst, bool saveFormulaInfo,
                         bool isInnerTable)
        {
            if (isPropValueFirst)
            {

                sheet.CellData.SetFormula(rowIndex, columnIndex, formula, isInnerTable, false);
            }
            else
            {
                if (sharedFormula >= 0)
                {
                    int charIndex = sheet.Calculator.Calculator.GetRowIndex(sharedFormula, true);
                    sheet.Calculator.SetCellValue(rowIndex, columnIndex, charIndex, curValue, valueKind, sheet.Calculator.RowCount, saveFormulaInfo);
                }
                else
                {
                    sheet.Calculator.SetNumberCell(rowIndex, columnIndex, formula, curValue, valueKind, isInnerTable, false, saveFormulaInfo);
                }
            }
        }

        /// <summary>
        /// Rich text runs are either stored directly through SetRichText or added to CellFormats,
        /// with the returned index written as a text cell.
        /// </summary>
        private static int SetArrayCell(Worksheet3 sheet, List<RichTextRun> d, int rowIndex, int columnIndex, bool isPropValueFirst)
        {
            int idx;
            if (isPropValueFirst)
            {
                idx = sheet.CellData.SetRichText(rowIndex, columnIndex, d);
            }
            else
            {
                idx = sheet.Workbook2.CellFormats.Add(d);
                sheet.CellData.SetTextCell(rowIndex, columnIndex, idx, sheet.CellData.RowCount);
            }
            return idx;
        }

        /// <summary>
        /// Steps onto the tag value. Objects and arrays are rebuilt as JSON text, starting with the
        /// opening bracket, by AppendJsonTokens, and a trailing comma is dropped. The text is then
        /// deserialized with WorkbookDocument.SharedJsonSerializer when one is set; otherwise the
        /// StringBuilder itself, not a string, is returned. Primitive values return the reader's
        /// boxed Value.
        /// </summary>
        private object ReadTagValue(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            object tagVal = null;
            StringBuilder stringBuilder = new StringBuilder();
            jsonReader.Read();
            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartObject || jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    stringBuilder.Append("{");
                }
                else
                {
                    stringBuilder.Append("[");
                }

                AppendJsonTokens(jsonReader, stringBuilder);
                if (stringBuilder.ToString().EndsWith(",", StringComparison.Ordinal))
                {
                    stringBuilder.Remove(stringBuilder.Length - 1, 1);
                }

                if (WorkbookDocument.SharedJsonSerializer != null)
                {
                    tagVal = WorkbookDocument.SharedJsonSerializer.Deserialize(stringBuilder.ToString());
                }
                else
                {
                    tagVal = stringBuilder;
                }
            }
            else
            {
                tagVal = jsonReader.Value;
            }
            return tagVal;
        }

        private object ReadAltText(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            object altText = null;
            jsonReader.Read();
            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartObject || jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
            {
                ReadJsonAsString(jsonReader, jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartArray);
            }
            else if (jsonReader.Value is string)
            {
                // A string is returned as a JSON string literal: escaped by
                // StyleWriter.EscapeJsonString and wrapped in double quotes, so abc becomes "abc"
                // including the quotes. Other token kinds leave the result null.
                altText = '"' + StyleWriter.EscapeJsonString((string)jsonReader.Value) + '"';
            }

            return altText;
        }
    }
}
