/*
 * Converts worksheet content between JSON and the in-memory sheet model. Cells go out through
 * WriteCellData as a nested object of row keys, then column keys, then a cell object with "f"
 * (formula) and "v" (value); ApplyJsonText reads that same shape back. AppendJsonTokens and
 * ReadJsonAsString turn a nested JSON value back into text so JsonSerializer2 can build an object
 * from it. The row and column style readers record styles in the caller's dictionaries and in the
 * instance collections chartNameRefs and columnStyleNames, and ApplyCellStyle with its fill
 * helpers turns a style property dictionary into a CellFormat3. Each reader saves reader.Depth on
 * entry and stops at the closing token of that same depth, leaving the reader on it for the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.DX;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel
{
    internal partial class SheetSerializer2
    {
        /// <summary>
        /// Re-serializes the contents of the object or array the reader is on, stopping at its
        /// matching end token, which has the same Depth as the start token. The opening bracket is
        /// not written here but the closing one is. Every value gets a trailing comma. Example: on
        /// the start of {"a":1,"b":[true]}, the builder receives "a":1,"b":[true]}, with a final
        /// comma after the brace.
        /// </summary>
        internal static void AppendJsonTokens(Newtonsoft.Json.JsonTextReader reader, StringBuilder builder)
        {
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth)
                {
                    // Every value adds a comma, so the last one is removed before closing. For
                    // example "1,2," becomes "1,2]," and not "1,2,],". An empty container such as
                    // {} yields just "},".
                    if (builder.Length > 0 && builder[builder.Length - 1] == ',')
                    {
                        builder.Length--;
                    }
                    builder.Append("},");
                    break;
                }

                // Same depth test as for objects. A nested array's end token has a greater depth
                // than the saved one, so only the matching closer ends this call.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth)
                {
                    if (builder.Length > 0 && builder[builder.Length - 1] == ',')
                    {
                        builder.Length--;
                    }
                    builder.Append("],");
                    break;
                }

                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        // A property name gets a colon and no comma, because the value token that
                        // follows adds the separator.
                        builder.Append("\"").Append((string)reader.Value).Append("\"").Append(":");
                        break;
                    case Newtonsoft.Json.JsonToken.StartObject:
                        builder.Append("{");
                        // The opener is written here. The recursive call writes the contents and
                        // the closer with its trailing comma, so this container counts as one
                        // comma-separated value in the enclosing list.
                        AppendJsonTokens(reader, builder);
                        break;
                    case Newtonsoft.Json.JsonToken.StartArray:
                        builder.Append("[");
                        AppendJsonTokens(reader, builder);
                        break;
                    case Newtonsoft.Json.JsonToken.String:
                        // String values go through StyleWriter.EscapeJsonString before they are
                        // wrapped in quotes, so the rebuilt text still parses.
                        builder.Append("\"").Append(StyleWriter.EscapeJsonString(reader.Value.ToString())).Append("\"").Append(",");
                        break;
                    case Newtonsoft.Json.JsonToken.Null:
                        builder.Append("null").Append(",");
                        break;
                    case Newtonsoft.Json.JsonToken.Boolean:
                        // Boolean.ToString gives "True" or "False", and these are lowered to the
                        // JSON literals true and false.
                        builder.Append(reader.Value.ToString().ToLowerInvariant()).Append(",");
                        break;
                    case Newtonsoft.Json.JsonToken.Float:
                        // G17 with the invariant culture keeps every bit of the double and always
                        // uses '.' as the decimal point. For example 0.1 becomes
                        // 0.10000000000000001.
                        builder.Append(((double)reader.Value).ToString("G17", CultureInfo.InvariantCulture)).Append(",");
                        break;
                    default:
                        // Integers and all other token kinds are appended in their default string
                        // form.
                        builder.Append(reader.Value).Append(",");
                        break;
                }
            }
        }

        /// <summary>
        /// The reader must be on a StartObject or StartArray token. On return it sits on the
        /// matching end token, so the calling loop in ApplyJsonCell can keep reading that cell's
        /// properties.
        /// </summary>
        public static object DeserializeJsonValue(Newtonsoft.Json.JsonTextReader reader, Worksheet3 sheet, bool isArray)
        {
            string text = ReadJsonAsString(reader, isArray);
            return new JsonSerializer2().Configure(text, isArray).Deserialize(text);
        }

        /// <summary>
        /// Gives back the full text of the nested object or array under the reader, brackets
        /// included, with no trailing comma.
        /// </summary>
        public static string ReadJsonAsString(Newtonsoft.Json.JsonTextReader reader, bool isArray)
        {
            StringBuilder sb = new StringBuilder();
            AppendJsonTokens(reader, sb);
            char open = ((!isArray) ? '{' : '[');
            // AppendJsonTokens leaves out the outermost opener and ends with a comma after the
            // closer. The opener is added at the front here and the last character is removed:
            // "a":1}, becomes {"a":1}.
            sb.Insert(0, open);
            sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        /// <summary>
        /// The reader starts before the first token at Depth 0, which is the depth
        /// ApplyJsonCellRows saves as its stop depth.
        /// </summary>
        public static void ApplyJsonText(string json, Worksheet3 sheet)
        {
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(new StreamReader(stream));
                ApplyJsonCellRows(sheet, reader);
            }
        }

        /// <summary>
        /// Expects {"row":{"column":{cell}}}, the shape WriteCellData produces. Row and column keys
        /// are decimal index strings.
        /// </summary>
        private static void ApplyJsonCellRows(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader)
        {
            int depth = reader.Depth;
            int row = 0;
            int column = 0;
            while (reader.Read())
            {
                // Stops at the top-level EndObject, or when the whole document is the literal
                // null.
                if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject || reader.TokenType == Newtonsoft.Json.JsonToken.Null) && depth == reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    // Convert.ToInt32 parses the key string, so "12" gives row 12. A key that is
                    // not numeric throws FormatException.
                    row = Convert.ToInt32(reader.Value);
                    int rowDepth = reader.Depth;
                    // Steps onto the row's StartObject, so the inner loop starts at the first
                    // column key and rowDepth matches the row object's closing token.
                    reader.Read();
                    while (reader.Read())
                    {
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && rowDepth == reader.Depth)
                        {
                            break;
                        }

                        if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            column = Convert.ToInt32(reader.Value);
                        }

                        // Called for every token in the row. It does nothing unless the token is a
                        // StartObject. The column PropertyName sets column first, and on the next
                        // pass the cell object after it is read in full at that column.
                        ApplyJsonCell(sheet, reader, row, column);
                    }
                }
            }
        }

        /// <summary>
        /// Reads one cell object {"f":…,"v":…} and applies it when its closing brace is reached, so
        /// the order of "f" and "v" inside the object does not matter.
        /// </summary>
        private static void ApplyJsonCell(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader, int row, int column)
        {
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                return;
            }

            int depth = reader.Depth;
            string formula = null;
            object value = null;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth)
                {
                    // A non-empty formula takes precedence, and any "v" read alongside it is
                    // discarded. Without a formula, a null or missing value leaves the cell
                    // untouched.
                    if (string.IsNullOrEmpty(formula))
                    {
                        if (value != null)
                        {
                            // static cell
                            sheet.StoreCell(row, column, value);
                        }
                    }
                    else
                    {
                        // formula cell
                        // use row/col instead of cell address to prevent time-consuming calculations;
                        if (formula.StartsWith("="))
                            formula = formula.Substring(1);
                        // A leading "=" has already been removed, so "=A1+1" is stored as A1+1 on
                        // a 1×1 range at this cell.
                        sheet.SetArrayFormula(new List<CellRange4> { new CellRange4(row, column, 1, 1) }, formula, false, true, null);
                    }

                    formula = null;
                    value = null;
                    break;
                }

                if (reader.TokenType != Newtonsoft.Json.JsonToken.PropertyName)
                {
                    continue;
                }

                // Property names other than "f" and "v" are skipped.
                switch (reader.Value as string)
                {
                    case "f":
                        reader.Read();
                        formula = reader.Value as string;
                        break;
                    case "v":
                        reader.Read();
                        // An object or array value is rebuilt into JSON text and deserialized.
                        // Afterwards the reader is on that value's end token, so the loop carries
                        // on with the next property.
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                        {
                            value = DeserializeJsonValue(reader, sheet, reader.TokenType == Newtonsoft.Json.JsonToken.StartArray);
                        }
                        else
                        {
                            value = reader.Value;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Writes every stored cell inside the top-left rowCount × columnCount block to a JSON
        /// string, in the format that ApplyJsonText reads.
        /// </summary>
        public static string SerializeCells(Worksheet3 sheet, int rowCount, int columnCount)
        {
            StringJsonWriter writer = new StringJsonWriter();
            WriteCellData(sheet, rowCount, columnCount, writer);
            return writer.ToString();
        }

        private static void WriteCellData(Worksheet3 sheet, int rowCount, int columnCount, JsonStreamWriter2 writer)
        {
            // The store's spans run by column (each holds its row segments); the walk below goes row
            // by row, so it takes them transposed: each run a row, its segments the columns.
            RunList<int> rows = new RunList<int>(-1, true);
            foreach (TypedTextSpan<int> run in sheet.CellLayout.Cells.Cells.Spans)
                foreach (TaggedSpan<int> segment in run.Values)
                    rows.SetRegion(new CellRange4(run.Start, segment.Start, run.Length, segment.Length), segment.Tag);
            writer.StartObject();
            CellValue3 cell = null;
            foreach (TypedTextSpan<int> item in rows)
            {
                // Runs that start at or past rowCount are skipped, and a run that crosses the
                // limit is cut short by the check on i below. Columns are clipped against
                // columnCount the same way.
                if (item.Start >= rowCount)
                {
                    continue;
                }

                for (int i = item.Start; i < item.End; i++)
                {
                    if (i >= rowCount)
                    {
                        break;
                    }

                    // The row key is written only when the row's first non-null cell is found, so
                    // rows with no stored cells in range produce no empty objects.
                    bool rowStarted = false;
                    foreach (TaggedSpan<int> item2 in item.Values)
                    {
                        if (item2.Start >= columnCount)
                        {
                            continue;
                        }

                        for (int j = item2.Start; j < item2.End; j++)
                        {
                            if (j >= columnCount)
                            {
                                break;
                            }

                            cell = sheet.CellLayout.Cells.Cells.GetValueAt(i, j);
                            if (cell == null)
                            {
                                continue;
                            }

                            if (!rowStarted)
                            {
                                writer.WritePropertyName(i.ToString(InvariantFormats.Culture));
                                writer.StartObject();
                                rowStarted = true;
                            }

                            writer.WritePropertyName(j.ToString(InvariantFormats.Culture));
                            writer.StartObject();
                            if (cell != null)
                            {
                                object value = cell.GetValue();
                                // should not use sheet tojson for shared formula cell, or circular reference error would occur.
                                if (cell.Kind == ValueKind.Formula)
                                {
                                    // When ResolveValue returns true, the value written is the one
                                    // cached in CellData, not a fresh evaluation.
                                    var isShared = sheet.DirtyFlags.ResolveValue(i, j, false);
                                    // "f" is written only when the formatted formula text is
                                    // non-empty.
                                    string text = ((IFormulaValues)sheet.CalculationOptions).GetFormattedCellText(cell.FormulaValue.Spec, i, j, null, FormulaFormat.General, true);
                                    if (!string.IsNullOrEmpty(text))
                                    {
                                        writer.WriteProperty("f", text);
                                    }

                                    if (isShared)
                                    {
                                        value = sheet.CellData.GetCellInfo(i, j).Value; // cached value
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // On any exception the failure is logged and value
                                            // keeps what cell.GetValue() returned, so
                                            // serialization continues with the next cell.
                                            value = ((IFormulaValues)sheet.CalculationOptions).EvaluateFormula(text, i, j, FormulaContext3.General).ToObject();
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.LogWarning(ex, $"Catch InvalidFormulaException in: sheet[{sheet.Name}], cell[{i}" +
                                                                   $",{j}], default formula[{text}].");
                                        }
                                    }
                                }

                                WriteCellValue2(sheet, value, i, j, writer);
                            }

                            writer.EndObject();
                            writer.EndProperty();
                        }
                    }

                    if (rowStarted)
                    {
                        writer.EndObject();
                        writer.EndProperty();
                    }
                }
            }

            writer.EndObject();
        }

        /// <summary>
        /// Writes the "v" property. Dates and times become OADate strings, NaN becomes a #NUM!
        /// error text, and values that are not primitives go to WriteObjectValue.
        /// </summary>
        private static void WriteCellValue2(Worksheet3 sheet, object value, int row, int column, JsonStreamWriter2 writer)
        {
            bool isDate = false;
            writer.WritePropertyName("v");
            // A NaN double is replaced by CalcError.Num, so the CalcError branch below writes its
            // display text.
            if (value is double && double.IsNaN((double)value))
            {
                value = CalcError.Num;
            }
            else if (value is DateTime)
            {
                // DateTime becomes its OLE Automation day number and TimeSpan becomes its total
                // days. Both are marked as dates so they are written as strings, not plain
                // numbers.
                value = ((DateTime)value).ToOADate();
                isDate = true;
            }
            else if (value is TimeSpan)
            {
                value = ((TimeSpan)value).TotalDays;
                isDate = true;
            }

            if (value is double || value is string || value is bool)
            {
                if (value is double)
                {
                    if (isDate)
                    {
                        // For example a TimeSpan of 12 hours gives 0.5 and is written as the
                        // string "/OADate(0.5)/".
                        writer.WriteValue(string.Format(CultureInfo.InvariantCulture, "/OADate({0})/", ((double)value).ToString(InvariantFormats.Culture)));
                    }
                    else
                    {
                        writer.WriteValue((double)value);
                    }
                }
                else if (value is string)
                {
                    writer.WriteValue(Convert.ToString(value, InvariantFormats.Culture));
                }
                else if (value is bool)
                {
                    writer.WriteValue((bool)value);
                }
            }
            else if (value is CalcError)
            {
                CalcError calcError = (CalcError)value;
                writer.WriteValue(CalcErrorHelpers.ToDisplayText(calcError));
            }
            else if (value != null)
            {
                // Any other non-null value, such as an object or array, is written by
                // WriteObjectValue.
                WriteObjectValue(sheet, writer, value);
            }

            writer.EndProperty();
        }

        /// <summary>
        /// Walks a JSON array of row entries, where an element's position gives its row index. Each
        /// object entry may hold "tag", "style" or "altText", and the results go into the sheet and
        /// into the styles and namedStyleCells dictionaries supplied by the caller.
        /// </summary>
        private void ReadRowStyles(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader, Dictionary<string, NamedStyle> styles, Dictionary<string, CellSet> namedStyleCells)
        {
            int row = -1;
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray || reader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                {
                    if (depth == reader.Depth)
                    {
                        return;
                    }
                }

                // Incremented for every element, null or not, before the type check. For
                // [null,{…}] the object is therefore row 1.
                row++;
                if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
                {
                    continue;
                }

                // The inner loop consumes the whole entry object up to its closing brace, so the
                // outer loop's next Read lands on the next array element.
                int itemDepth = reader.Depth;
                CellRange4? range;
                while (reader.Read())
                {
                    if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && itemDepth == reader.Depth)
                    {
                        break;
                    }

                    if (reader.TokenType != Newtonsoft.Json.JsonToken.PropertyName)
                    {
                        continue;
                    }

                    string text = reader.Value as string;
                    object tag;
                    object altText;
                    CellSet cells;
                    switch (text)
                    {
                        case "tag":
                            tag = ReadTagValue(reader);
                            // The value from ReadTagValue is stored at column 0 of this row in
                            // sheet.Pivots.Rows.
                            sheet.Pivots.Rows.Add(row, 0, tag);
                            break;
                        case "style":
                            reader.Read();
                            // The style covers the whole row: one row starting at column 0, with
                            // int.MaxValue columns.
                            range = new CellRange4(row, 0, 1, int.MaxValue);
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                            {
                                break;
                            }

                            if (reader.TokenType != Newtonsoft.Json.JsonToken.String)
                            {
                                // The style object is always read, even when HasFilterState() is
                                // true and the result is thrown away, because reading it moves the
                                // reader past the object.
                                NamedStyle style = ReadCellStyle(reader, null);
                                if (!HasFilterState())
                                {
                                    style.styleType = StyleScope.RowStyle;
                                    // When two rows carry a style with the same styleName, the
                                    // first one read stays in the dictionary. Both rows are still
                                    // recorded in chartNameRefs.
                                    if (!styles.ContainsKey(style.styleName))
                                    {
                                        styles.Add(style.styleName, style);
                                    }

                                    // Every row with an inline style gets its own entry recording
                                    // this row's range under the style's name, flagged RowStyle.
                                    StyleUtilities.Add(chartNameRefs, sheet.Name, style.styleName, range, StyleScope.RowStyle);
                                    if (style.numberFormat != null)
                                    {
                                        sheet.CellStyles.Rows.Add(row, 0, style.numberFormat);
                                    }
                                }
                            }
                            else if (reader.TokenType == Newtonsoft.Json.JsonToken.String && !string.IsNullOrEmpty(reader.Value as string) && !HasFilterState())
                            {
                                string styleName = reader.Value as string;
                                // A non-empty string value refers to a named style. It is recorded
                                // with both the NameStyle and RowStyle flags, and the row is added
                                // to that name's CellSet, which is created on first use.
                                StyleUtilities.Add(chartNameRefs, sheet.Name, styleName, range, StyleScope.NameStyle | StyleScope.RowStyle);
                                if (!namedStyleCells.TryGetValue(styleName, out cells))
                                {
                                    cells = new CellSet();
                                    namedStyleCells.Add(styleName, cells);
                                }

                                cells.Rows.Add(row, 0);
                            }

                            break;
                        case "altText":
                            // Only a non-null result is stored, at column 0 of this row in
                            // sheet.Sparklines.Rows.
                            altText = ReadAltText(reader);
                            if (altText != null)
                            {
                                sheet.Sparklines.Rows.Add(row, 0, altText);
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors ReadRowStyles for columns. The element position gives the column index, each
        /// range spans every row of one column, and inline and named styles are recorded in
        /// columnStyleNames instead of chartNameRefs.
        /// </summary>
        private void ReadColumnStyles(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader, Dictionary<string, NamedStyle> styles, Dictionary<string, CellSet> namedStyleCells)
        {
            int column = -1;
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray || reader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                {
                    if (depth == reader.Depth)
                    {
                        return;
                    }
                }

                // As with rows, every element moves the index, including null entries, so
                // [null,null,{…}] applies to column 2.
                column++;
                if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
                {
                    continue;
                }

                int itemDepth = reader.Depth;
                CellRange4? range;
                while (reader.Read())
                {
                    if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && itemDepth == reader.Depth)
                    {
                        break;
                    }

                    if (reader.TokenType != Newtonsoft.Json.JsonToken.PropertyName)
                    {
                        continue;
                    }

                    string text = reader.Value as string;
                    object tag;
                    object altText;
                    CellSet cells;
                    switch (text)
                    {
                        case "tag":
                            tag = ReadTagValue(reader);
                            sheet.Pivots.Columns.Add(0, column, tag);
                            break;
                        case "style":
                            reader.Read();
                            // The range starts at row 0, with int.MaxValue rows and one column.
                            range = new CellRange4(0, column, int.MaxValue, 1);
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                            {
                                break;
                            }

                            if (reader.TokenType != Newtonsoft.Json.JsonToken.String)
                            {
                                NamedStyle style = ReadCellStyle(reader, null);
                                if (!HasFilterState())
                                {
                                    style.styleType = StyleScope.ColumnStyle;
                                    if (!styles.ContainsKey(style.styleName))
                                    {
                                        styles.Add(style.styleName, style);
                                    }

                                    // Inline column styles are flagged ColumnStyle. Named ones are
                                    // flagged NameStyle | ColumnStyle below, and each column is
                                    // added to that name's CellSet.
                                    StyleUtilities.Add(columnStyleNames, sheet.Name, style.styleName, range, StyleScope.ColumnStyle);
                                    if (style.numberFormat != null)
                                    {
                                        sheet.CellStyles.Columns.Add(0, column, style.numberFormat);
                                    }
                                }
                            }
                            else if (reader.TokenType == Newtonsoft.Json.JsonToken.String && !string.IsNullOrEmpty(reader.Value as string) && !HasFilterState())
                            {
                                string styleName = reader.Value as string;
                                StyleUtilities.Add(columnStyleNames, sheet.Name, styleName, range, StyleScope.NameStyle | StyleScope.ColumnStyle);
                                if (!namedStyleCells.TryGetValue(styleName, out cells))
                                {
                                    cells = new CellSet();
                                    namedStyleCells.Add(styleName, cells);
                                }

                                cells.Columns.Add(0, column);
                            }

                            break;
                        case "altText":
                            altText = ReadAltText(reader);
                            if (altText != null)
                            {
                                sheet.Sparklines.Columns.Add(0, column, altText);
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the gridline settings object: "color", and the vertical and horizontal visibility
        /// flags. Other properties are skipped.
        /// </summary>
        private void ReadSheetView(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader)
        {
            int depth = reader.Depth;
            // Both flags start as true, so a property that is missing counts as shown.
            bool showVertical = true;
            bool showHorizontal = true;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth)
                {
                    break;
                }

                if (reader.TokenType != Newtonsoft.Json.JsonToken.PropertyName)
                {
                    continue;
                }

                string text = reader.Value as string;
                switch (text)
                {
                    case "color":
                    {
                        reader.Read();
                        // The color is mapped to the nearest palette index, passing 64. A
                        // result of 64 is then recorded as the default gridline color.
                        int colorIndex = sheet.Workbook2.RenderContext.Layout.FindNearestPaletteIndex(Color2.FromArgb(StyleWriter.ParseColorInfo((string)reader.Value).Value), 64);
                        // The palette index from FindNearestPaletteIndex is what gets stored in
                        // DefaultRowHeight.
                        sheet.SheetView.DefaultRowHeight = colorIndex;
                        sheet.SheetView.ShowObjects = colorIndex == 64;
                        break;
                    }
                    case "showVerticalGridline":
                        reader.Read();
                        showVertical = Convert.ToBoolean(reader.Value);
                        sheet.SheetView.ShowVerticalGridlines = showVertical;
                        break;
                    case "showHorizontalGridline":
                        reader.Read();
                        showHorizontal = Convert.ToBoolean(reader.Value);
                        sheet.SheetView.ShowHorizontalGridlines = showHorizontal;
                        break;
                }
            }

            // The combined flag is true only when both directions are shown. For example,
            // showVerticalGridline false with no horizontal entry gives ShowGridlines false.
            sheet.SheetView.ShowGridlines = showVertical & showHorizontal;
        }

        /// <summary>
        /// Reads an array of range objects into ranges in the order they appear. Elements that are
        /// not objects are skipped.
        /// </summary>
        public void ReadRanges(Newtonsoft.Json.JsonTextReader reader, List<CellRange4> ranges)
        {
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    CellRange4? range = StyleWriter.ReadRangeObject(reader);
                    if (range.HasValue)
                    {
                        CellRange4 value = range.GetValueOrDefault();
                        bool hasRows = value.RowCount > 0;
                        value = range.Value;
                        // Only ranges with at least one row and one column are kept. A range with
                        // RowCount 3 and ColumnCount 0 is dropped.
                        bool hasCells = hasRows & (value.ColumnCount > 0);
                        if (hasCells)
                        {
                            ranges.Add(range.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes each range to sheet.AddMerge in list order.
        /// </summary>
        private void ApplyRanges(Worksheet3 sheet, List<CellRange4> ranges, int? row, int? column)
        {
            for (int i = 0; i < ranges.Count; i++)
            {
                CellRange4 range = ranges[i];
                sheet.AddMerge(range);
            }
        }

        /// <summary>
        /// Turns each object in the array into a PictureModel using its property dictionary, and
        /// returns them in array order.
        /// </summary>
        private List<PictureModel> ReadExtendedItems(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader)
        {
            int depth = reader.Depth;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            List<PictureModel> list = new List<PictureModel>();
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    // The same dictionary is reused for each element, so it is cleared first to
                    // keep one item's properties out of the next.
                    dictionary.Clear();
                    StyleWriter.ReadObjectProperties(dictionary, reader);
                    PictureModel picture = PictureConverter.CreatePictureModel(sheet, dictionary);
                    // Unless TypeName is "1", the item's full property set is stored as JSON text
                    // in PendingValues.
                    if (picture.TypeName != "1")
                    {
                        picture.PendingValues = JsonConvert.SerializeObject(dictionary);
                    }

                    list.Add(picture);
                }
            }

            return list;
        }

        /// <summary>
        /// Fills format from a style property dictionary. Alignment, borders and font are replaced
        /// with new instances first. Fill, protection and the format code keep their earlier
        /// contents unless a key sets them.
        /// </summary>
        internal static void ApplyCellStyle(Worksheet3 sheet, CellFormat3 format, Dictionary<string, object> properties, CellRange4 range)
        {
            // json model provides all style info, need cleanup defaults and load all to raw CellFormat.
            format.Alignment = new CellAlignment2();
            format.Border = new CellBorders();
            format.Font = new FontStyle2();
            // The has-flags are true whenever the key is present, even when its value is not a
            // string and the matching string stays null. ApplyFontSettings gets both.
            bool hasFontStyle = properties.ContainsKey("fontStyle");
            string fontStyle = null;
            bool hasFontWeight = properties.ContainsKey("fontWeight");
            string fontWeight = null;
            bool hasFontSize = properties.ContainsKey("fontSize");
            string fontSize = null;
            bool hasFontFamily = properties.ContainsKey("fontFamily");
            string fontFamily = null;
            string fontObject = null;
            foreach (var key in properties)
            {
                switch (key.Key)
                {
                    case "backColor":
                        // A string or null backColor gives a solid fill, or an explicit empty one
                        // for null or "". Any other value is passed to CreateGradientFill as a
                        // dictionary. It gets null if the value is not a Dictionary, and then Fill
                        // becomes null.
                        if (key.Value is string || key.Value == null)
                        {
                            format.Fill = CreateSolidFill(key.Value as string);
                        }
                        else
                        {
                            format.Fill = CreateGradientFill(key.Value as Dictionary<string, object>);
                        }

                        break;
                    case "foreColor":
                        format.Font.Color = StyleWriter.ParseColorInfo(key.Value as string);
                        format.Font.Color.SetAllFeatures();
                        break;
                    case "hAlign":
                        format.Alignment.HorizontalAlign = StyleWriter.ToHorizontalAlignment(Convert.ToInt32(key.Value));
                        format.Alignment.AppliedFlags |= CellAlignmentParts.HAlignment;
                        break;
                    case "vAlign":
                        format.Alignment.VerticalAlign = StyleWriter.ToVerticalAlignment(Convert.ToInt32(key.Value));
                        format.Alignment.AppliedFlags |= CellAlignmentParts.VAlignment;
                        break;
                    case "font":
                        // The font parts are only collected in this loop and are merged by
                        // ApplyFontSettings after it, so their order among the keys does not
                        // matter.
                        fontObject = key.Value is string? key.Value as string: null;
                        break;
                    case "fontStyle":
                        fontStyle = key.Value is string ? (string) key.Value : null;
                        break;
                    case "fontWeight":
                        fontWeight = key.Value is string ? (string) key.Value : null;
                        break;
                    case "fontSize":
                        fontSize = key.Value is string ? (string)key.Value : null;
                        break;
                    case "fontFamily":
                        fontFamily = key.Value is string ? (string)key.Value : null;
                        break;
                    case "themeFont":
                        StyleWriter.ApplyThemeFont(ref format.Font, key.Value as string);
                        break;
                    case "formatter":
                    case "autoFormatter":
                        // prefer the cached format string when the formatter is an object.
                        Dictionary<string, object> dictionary = key.Value as Dictionary<string, object>;
                        object value = null;
                        if (dictionary != null && dictionary.TryGetValue("formatCached", out value))
                        {
                            format.FormatCode = value as string;
                            format.AppliedFlags |= StyleParts.FormatCode;
                        }
                        else if (key.Value is string)
                        {
                            format.FormatCode = key.Value as string;
                            format.AppliedFlags |= StyleParts.FormatCode;
                        }

                        break;
                    case "borderLeft":
                        ReadBorderDictionary(ref format.Border.LeftBorder, key.Value as Dictionary<string, object>);
                        format.Border.LeftBorder.SetAllFeatures();
                        break;
                    case "borderTop":
                        ReadBorderDictionary(ref format.Border.TopBorder, key.Value as Dictionary<string, object>);
                        format.Border.TopBorder.SetAllFeatures();
                        break;
                    case "borderRight":
                        ReadBorderDictionary(ref format.Border.RightBorder, key.Value as Dictionary<string, object>);
                        format.Border.RightBorder.SetAllFeatures();
                        break;
                    case "borderBottom":
                        ReadBorderDictionary(ref format.Border.BottomBorder, key.Value as Dictionary<string, object>);
                        format.Border.BottomBorder.SetAllFeatures();
                        break;
                    case "borderHorizontal":
                        ReadBorderDictionary(ref format.Border.HorizontalBorder, key.Value as Dictionary<string, object>);
                        format.Border.HorizontalBorder.SetAllFeatures();
                        break;
                    case "borderVertical":
                        ReadBorderDictionary(ref format.Border.VerticalBorder, key.Value as Dictionary<string, object>);
                        format.Border.VerticalBorder.SetAllFeatures();
                        break;
                    case "diagonalDown":
                        // Both diagonal keys write into the same DiagonalBorder. The direction
                        // flag is set only when ReadBorderDictionary returns true.
                        if (ReadBorderDictionary(ref format.Border.DiagonalBorder, key.Value as Dictionary<string, object>))
                        {
                            format.Border.DiagonalDown = true;
                        }

                        break;
                    case "diagonalUp":
                        if (ReadBorderDictionary(ref format.Border.DiagonalBorder, key.Value as Dictionary<string, object>))
                        {
                            format.Border.DiagonalUp = true;
                        }

                        break;
                    case "locked":
                        // These casts expect bool values. Any other type throws
                        // InvalidCastException.
                        format.Protection.IsLocked = (bool)key.Value;
                        format.Protection.Modified |= ProtectionState.Locked;
                        format.AppliedFlags |= StyleParts.Protection;
                        break;
                    case "hidden":
                        format.Protection.IsHidden = (bool)key.Value;
                        format.Protection.Modified |= ProtectionState.Hidden;
                        format.AppliedFlags |= StyleParts.Protection;
                        break;
                    case "textIndent":
                        format.Alignment.IndentLevel = Convert.ToInt32(key.Value);
                        format.Alignment.AppliedFlags |= CellAlignmentParts.Indent;
                        break;
                    case "wordWrap":
                        format.Alignment.WrapText = (bool)key.Value;
                        format.Alignment.AppliedFlags |= CellAlignmentParts.WrapText;
                        break;
                    case "shrinkToFit":
                        format.Alignment.ShrinkToFit = (bool)key.Value;
                        format.Alignment.AppliedFlags |= CellAlignmentParts.ShrinkToFit;
                        break;
                    case "validator":
                        if (sheet != null)
                        {
                            ApplyValidator(sheet, range, key.Value as Dictionary<string, object>);
                        }

                        break;
                    case "textDecoration":
                        StyleWriter.ApplyUnderlineFlags(format.Font, Convert.ToInt32(key.Value));
                        break;
                    case "isVerticalText":
                        if (key.Value != null && Convert.ToBoolean(key.Value))
                        {
                            // Excel vertical text uses the degree '255'(RotationVertical).
                            format.Alignment.TextRotation = 255.0;
                        }
                        // The rotation is marked as applied even when isVerticalText is false. In
                        // that case the rotation of the new CellAlignment2 created above is what
                        // gets applied.
                        format.Alignment.AppliedFlags |= CellAlignmentParts.TextRotation;
                        break;
                    case "quotePrefix":
                        format.QuotePrefix = Convert.ToBoolean(key.Value);
                        format.AppliedFlags |= StyleParts.QuotePrefix;
                        break;
                    // "name" and any key not listed here are ignored.
                    case "name":
                        break;
                }
            }

            // Called after the loop, when every font key has been seen, and before ResetDefaults.
            ApplyFontSettings(format, hasFontStyle, fontStyle, hasFontWeight, fontWeight, hasFontSize, fontSize, hasFontFamily, fontFamily, fontObject);
            format.ResetDefaults();
        }

        /// <summary>
        /// A null or empty color gives a PatternFillStyle with no pattern or colors set, still
        /// marked with all features. A color gives a solid fill whose foreground and background are
        /// both that color.
        /// </summary>
        internal static StyleBase CreateSolidFill(string color)
        {
            PatternFillStyle fill = new PatternFillStyle();
            if (!string.IsNullOrEmpty(color))
            {
                fill.PatternType = FillPattern.Solid;
                fill.Foreground = StyleWriter.ParseColorInfo(color);
                fill.Background = fill.Foreground;
            }

            fill.SetAllFeatures();
            return fill;
        }

        /// <summary>
        /// Turns a fill dictionary into a pattern, path-gradient or linear-gradient fill, checked
        /// in that order. A null dictionary gives null.
        /// </summary>
        internal static StyleBase CreateGradientFill(Dictionary<string, object> properties)
        {
            if (properties == null)
            {
                return null;
            }

            StyleBase fill = null;
            int patternType = -1;
            string gradientType = string.Empty;
            int degree = -1;
            double left = -1.0;
            double top = -1.0;
            double right = -1.0;
            double bottom = -1.0;
            List<GradientStop5> stops = null;
            ExcelColor backgroundColor = default(ExcelColor);
            ExcelColor patternColor = default(ExcelColor);
            foreach (var key in properties)
            {
                switch (key.Key)
                {
                    case "type":
                        // An integer "type" is a pattern number and a string "type" is a gradient
                        // kind. Values of any other type are ignored.
                        if (key.Value is long)
                        {
                            patternType = Convert.ToInt32(key.Value);
                        }
                        else if (key.Value is string)
                        {
                            gradientType = (string)key.Value;
                        }

                        break;
                    case "stops":
                        stops = new List<GradientStop5>();
                        ReadGradientStops(stops, key.Value as List<Dictionary<string, object>>);
                        break;
                    case "left":
                        left = Convert.ToDouble(key.Value);
                        break;
                    case "top":
                        top = Convert.ToDouble(key.Value);
                        break;
                    case "right":
                        right = Convert.ToDouble(key.Value);
                        break;
                    case "bottom":
                        bottom = Convert.ToDouble(key.Value);
                        break;
                    case "degree":
                        degree = Convert.ToInt32(key.Value);
                        break;
                    case "backgroundColor":
                        backgroundColor = StyleWriter.ParseColorInfo(key.Value as string);
                        break;
                    case "patternColor":
                        patternColor = StyleWriter.ParseColorInfo(key.Value as string);
                        break;
                }
            }

            // Any integer "type" makes a pattern fill, whatever else is present. The pattern
            // number is converted by FromPattern, backgroundColor becomes Background and
            // patternColor becomes Foreground.
            if (patternType != -1)
            {
                fill = new PatternFillStyle();
                ((PatternFillStyle)fill).PatternType = StyleWriter.FromPattern((Pattern)patternType);
                ((PatternFillStyle)fill).Background = backgroundColor;
                ((PatternFillStyle)fill).Foreground = patternColor;
            }
            else if ("path".Equals(gradientType))
            {
                fill = new GradientFillStyle();
                ((GradientFillStyle)fill).Stops = stops;
                ((GradientFillStyle)fill).FillType = GradientFillType.Path;
                ((GradientFillStyle)fill).Left = left;
                ((GradientFillStyle)fill).Right = right;
                ((GradientFillStyle)fill).Top = top;
                ((GradientFillStyle)fill).Bottom = bottom;
            }
            else
            {
                // With no stops and no pattern type, a plain PatternFillStyle is returned without
                // SetAllFeatures.
                if (stops == null)
                {
                    return new PatternFillStyle();
                }

                fill = new GradientFillStyle();
                ((GradientFillStyle)fill).Stops = stops;
                ((GradientFillStyle)fill).FillType = GradientFillType.Linear;
                ((GradientFillStyle)fill).Degree = ((degree > -1) ? degree : 0);
            }

            fill.SetAllFeatures();
            return fill;
        }

        /// <summary>
        /// Appends one stop per dictionary, in input order. A missing "position" or "color" leaves
        /// that field at the new GradientStop5's value.
        /// </summary>
        internal static void ReadGradientStops(List<GradientStop5> stops, List<Dictionary<string, object>> items)
        {
            foreach (Dictionary<string, object> item in items)
            {
                GradientStop5 stop = new GradientStop5();
                foreach (var key in item)
                {
                    switch (key.Key)
                    {
                        case "position":
                            stop.Position = Convert.ToDouble(key.Value);
                            break;
                        case "color":
                            stop.Color = StyleWriter.ParseColorInfo(key.Value as string);
                            break;
                    }
                }

                stops.Add(stop);
            }
        }

        /// <summary>
        /// Each call creates a new DataValidationSerializer to add the validation for this range.
        /// </summary>
        private static void ApplyValidator(Worksheet3 sheet, CellRange4 range, Dictionary<string, object> properties)
        {
            new DataValidationSerializer().AddValidation(sheet, range, properties);
        }

        /// <summary>
        /// Parses a standalone style JSON string. The reader starts before the first token when it
        /// is passed to ReadCellStyle.
        /// </summary>
        internal static NamedStyle ParseStyle(string json)
        {
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(new StreamReader(stream));
                return ReadCellStyle(reader, null);
            }
        }
    }
}
