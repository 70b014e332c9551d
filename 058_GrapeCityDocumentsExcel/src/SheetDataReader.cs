/*
 * Applies a sheet's row-and-cell JSON object to a Worksheet3. Numeric property names are row
 * indexes, numeric keys inside a row are column indexes, and "rowCount"/"colCount" set the sheet's
 * maxima. WriteTo walks the row keys and gives each to ReadRow. ReadRow collects the row's own
 * settings and, for each cell, its formula, value and style, then sends the cell to a Calculator
 * setter chosen from what it found; ReadLossless reads a cell's nested "lossless" object. Rows
 * seen without a hidden flag are gathered so that, while ColumnAxis.IsUpdating, all other rows can
 * be hidden at the end. The cellTexts list, the layoutState object and the workbook's Pending list
 * are written here and shared with their owners.
 */
using System;
using Microsoft.Extensions.Logging;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Reads the "sheetData" part, whose key is set in the constructor. Every field is readonly, so
    /// all settings are fixed once the reader is built.
    /// </summary>
    internal class SheetDataReader : JsonPartReader
    {
        /// <summary>
        /// Stores the target sheet and the two shared collections. It also fixes forceRecalc for
        /// the whole read from the "frc" entry in the workbook's Comments2.Extras.
        /// </summary>
        public SheetDataReader(Worksheet3 sheet, RunList<string> cellTexts, ISheetLayoutState layoutState)
        {
            this.sheet = sheet;
            this.cellTexts = cellTexts;
            this.layoutState = layoutState;
            base.PartName = "sheetData";
            // object.Equals checks the type as well as the value, so only a boxed int 1 turns
            // recalculation on. A stored 1L or 1.0, another value, or a missing key all leave
            // forceRecalc false.
            bool flag = sheet.Workbook2.Comments2.Extras.TryGetValue("frc", out object value) && object.Equals(value, 1);
            if (flag)
            {
                this.forceRecalc = true;
            }
        }

        public override bool MatchesPartName(JsonReaderBase reader)
        {
            // The name is read from the stream once and cached on reader.Pending, so a later call
            // for the same property reuses it instead of reading again.
            bool flag = reader.Pending.Name == null;
            if (flag)
            {
                reader.Pending.Name = (reader.ReadRaw() as string);
            }

            // A name like "12" matches as a row key. "-1" or "abc" fall back to the base check
            // against PartName, so this reader claims both its own part name and bare non-negative
            // row indexes.
            bool flag2 = int.TryParse(reader.Pending.Name, out int num) && num >= 0;
            return flag2 || base.MatchesPartName(reader);
        }

        /// <summary>
        /// Consumes tokens until the object around the current property closes, dispatching row
        /// keys and the two size properties; other property names are passed over. The visibility
        /// pass and the spill refresh run only after the whole object has been read.
        /// </summary>
        public override void WriteTo(JsonReaderBase reader)
        {
            // String resolution stays off for the whole walk. ReadRow switches it on only around a
            // formula read.
            reader.ResolveStrings = false;
            RangeSet visibleRows = new RangeSet();
            // Pending changes already queued on the workbook are dropped before this sheet's cells
            // add their "d" entries.
            base.Workbook.Pending.Clear();
            // The enclosing object closes one level above the current token. The loop therefore
            // stops at the EndObject at that depth, not at the close of a row or cell object,
            // which sit deeper.
            int propDepth = reader.GetDepth() - 1;
            do
            {
                Newtonsoft.Json.JsonToken tokenType = reader.GetTokenType();
                if (tokenType == Newtonsoft.Json.JsonToken.EndObject && propDepth == reader.GetDepth())
                {
                    break;
                }
                if (tokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propName = reader.ReadRaw() as string;
                    // Any integer name, negative ones included, is passed to ReadRow as a row
                    // index.
                    if (int.TryParse(propName, out int rowIndex))
                    {
                        this.ReadRow(reader, visibleRows, rowIndex, this.cellTexts);
                    }
                    else if (propName == "rowCount")
                    {
                        this.sheet.MaxRowCount = reader.ReadInt();
                    }
                    else if (propName == "colCount")
                    {
                        this.sheet.MaxColumnCount = reader.ReadInt();
                    }
                }
            } while (reader.Read());
            // Only while the axis is updating, the range from 0 with length 1048576 is filled and
            // the visible rows are taken out by SymmetricExceptWith. What remains is every row in
            // that range that never appeared in the data or was flagged hidden. For example,
            // visible rows {0, 2} leave row 1 and rows 3 onward marked hidden.
            if (this.sheet.ColumnAxis.IsUpdating)
            {
                RangeSet hiddenRows = new RangeSet();
                hiddenRows.InsertMerge(0, 1048576);
                hiddenRows.SymmetricExceptWith(visibleRows);
                this.sheet.ColumnAxis.SetHidden(hiddenRows.SegmentArray, true);
            }
            // Runs once, after all cells have been stored, so array values are refreshed against
            // the complete sheet.
            this.sheet.CellData.SpillManager.RefreshArrayValues();
        }

        /// <summary>
        /// Reads one row object. Row-level properties are collected into locals and applied only
        /// after the row's EndObject, while each cell is applied as soon as its own object closes.
        /// The defaults (-1 for height and both style indexes, 0 for the outline level, false for
        /// the flags) mean "not given" and are tested before anything is set.
        /// </summary>
        private void ReadRow(JsonReaderBase reader, RangeSet visibleRows, int rowIndex, RunList<string> cellTexts)
        {
            // This is the depth of the row's property name, so the EndObject at this depth closes
            // the row and not one of its cells.
            int propDepth = reader.GetDepth();
            double height = -1.0;
            bool customFormat = false;
            int outlineLevel = 0;
            bool hidden = false;
            bool filtered = false;
            int namedStyleIndex = -1;
            int styleIndex = -1;
            object tag = null;
            while (reader.Read())
            {
                Newtonsoft.Json.JsonToken tokenType = reader.GetTokenType();
                if (tokenType == Newtonsoft.Json.JsonToken.EndObject && propDepth == reader.GetDepth())
                {
                    break;
                }
                if (tokenType != Newtonsoft.Json.JsonToken.PropertyName)
                {
                    continue;
                }
                string propName = reader.ReadRaw() as string;
                // Numeric keys are column indexes. Every other key is a row property, handled in
                // the else branch below.
                if (int.TryParse(propName, out int colIndex))
                {
                    // Declared outside the try block so both catch handlers can include whatever
                    // formula text was read in the log.
                    string formula = null;
                    // A failure while reading or storing one cell is logged, and the loop
                    // continues with the row's next token, so one bad cell does not abort the row
                    // or the sheet.
                    try
                    {
                        int cellDepth = reader.GetDepth();
                        bool isArrayFormula = false;
                        int sharedFormulaIndex = -1;
                        CellRange4 formulaRange = default(CellRange4);
                        // hasValue is tracked apart from cellValue because 0.0 is a real value.
                        // valueKind stays Empty unless a value key sets it.
                        bool hasValue = false;
                        double cellValue = 0.0;
                        ValueKind2 valueKind = ValueKind2.Empty;
                        bool hasRange = false;
                        bool isOptionValue = false;
                        while (reader.Read())
                        {
                            Newtonsoft.Json.JsonToken cellToken = reader.GetTokenType();
                            if (cellToken == Newtonsoft.Json.JsonToken.EndObject && cellDepth == reader.GetDepth())
                            {
                                break;
                            }
                            if (cellToken != Newtonsoft.Json.JsonToken.PropertyName)
                            {
                                continue;
                            }
                            string propName2 = reader.ReadRaw() as string;
                            switch (propName2)
                            {
                                // "r" carries the range of an array or spilled formula. Setting
                                // hasRange sends the cell down the array path once its keys are
                                // read.
                                case "r":
                                    formulaRange = CellRange4.Parse(reader.ReadString());
                                    hasRange = true;
                                    break;
                                case "a":
                                    isArrayFormula = reader.ReadBool();
                                    break;
                                // The "d" text is not stored on the cell. It is queued on the
                                // workbook's Pending list under the (row, column) pair.
                                case "d":
                                    {
                                        string text = reader.ReadString();
                                        base.Workbook.Pending.Add(new PendingChange(new IntPair(rowIndex, colIndex), text));
                                        break;
                                    }
                                case "f":
                                    // Resolution is switched on for this read only and off again
                                    // afterwards. It is toggled even when formulas are excluded.
                                    reader.ResolveStrings = true;
                                    if (base.Workbook.OpenOptions.IncludeFormulas)
                                    {
                                        // Line breaks are normalised and one leading "=" is
                                        // removed, using an ordinal comparison so culture has no
                                        // effect. For example, "=A1\r\n+B1" becomes "A1\n+B1".
                                        formula = reader.ReadString().Replace("\r\n", "\n");
                                        if (formula.StartsWith("=", StringComparison.Ordinal))
                                        {
                                            formula = formula.Substring(1);
                                        }
                                    }
                                    reader.ResolveStrings = false;
                                    break;
                                case "g":
                                    // Without IncludeFormulas the shared index stays -1, and "f"
                                    // is skipped as well. Such a cell then falls through to the
                                    // plain value path and keeps only its cached value.
                                    if (base.Workbook.OpenOptions.IncludeFormulas)
                                    {
                                        sharedFormulaIndex = reader.ReadInt();
                                    }
                                    break;
                                case "b":
                                    hasValue = true;
                                    // A boolean is stored as 1 or 0 with kind Logical. Conversion
                                    // back to bool happens in SetBoolCell's call below.
                                    cellValue = reader.ReadBool() ? 1 : 0;
                                    valueKind = ValueKind2.Logical;
                                    break;
                                case "n":
                                case "o":
                                    {
                                        // "n" and "o" are ignored once an earlier "b", "n", "o" or
                                        // "v" has set hasValue. A later "b" or "v" still
                                        // overwrites them.
                                        if (hasValue)
                                        {
                                            break;
                                        }
                                        hasValue = true;
                                        if (reader.ReadRaw() as string == "o")
                                        {
                                            isOptionValue = true;
                                        }
                                        // Moves from the property name to its value token.
                                        reader.Read();
                                        object value;
                                        if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        {
                                            value = JsonModelHelper.DeserializeObject(reader, this.sheet, reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray);
                                        }
                                        else
                                        {
                                            value = reader.ReadRaw();
                                        }
                                        // Only the four numeric CLR types become a Number; for
                                        // example, long 42 is stored as 42.0. Anything else leaves
                                        // valueKind as it was.
                                        if (value is long || value is double || value is int || value is float)
                                        {
                                            cellValue = Convert.ToDouble(value);
                                            valueKind = ValueKind2.Number;
                                            break;
                                        }
                                        cellValue = this.sheet.CellData.UserObjects.Add("v", 1);
                                        break;
                                    }
                                case "v":
                                    {
                                        // Unlike "n", this key always takes over the value, even
                                        // when one was already set.
                                        hasValue = true;
                                        reader.Read();
                                        if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        {
                                            object value = JsonModelHelper.DeserializeObject(reader, this.sheet, reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray);
                                            // A null deserialized object, like a null scalar
                                            // below, clears hasValue, so the cell is treated as
                                            // having no cached value.
                                            if (value == null)
                                            {
                                                hasValue = false;
                                                break;
                                            }
                                            if (value is CalcError error)
                                            {
                                                // Errors are stored as their integer code with kind
                                                // Error, and cast back to CalcError when the cell is
                                                // set.
                                                cellValue = Convert.ToInt32(error);
                                                valueKind = ValueKind2.Error;
                                                break;
                                            }
                                            if (value is ImageSparkline image)
                                            {
                                                // An image is replaced by whatever StoreImageData
                                                // returns before it is added as a user object.
                                                value = this.sheet.StoreImageData(image);
                                            }
                                            // The number returned by UserObjects.Add is kept as
                                            // the cell's value, with kind UserDefined.
                                            cellValue = this.sheet.CellData.UserObjects.Add(value, 1);
                                            valueKind = ValueKind2.UserDefined;
                                            break;
                                        }
                                        object rawValue = reader.ReadRaw();
                                        if (rawValue == null)
                                        {
                                            hasValue = false;
                                            break;
                                        }
                                        // A scalar "v" is converted to an int and tagged Text, so
                                        // the value kept is an integer later passed to
                                        // SetTextCell, not the text itself. A string that is not
                                        // an integer makes Convert.ToInt32 throw; the general
                                        // catch then logs it and skips the cell.
                                        cellValue = Convert.ToInt32(rawValue);
                                        valueKind = ValueKind2.Text;
                                        break;
                                    }
                                case "e":
                                    {
                                        // The id is always consumed. It is passed on with the
                                        // cell's coordinates only when styles are included.
                                        int styleId = reader.ReadInt();
                                        if (base.Workbook.OpenOptions.IncludeStyles)
                                        {
                                            this.layoutState.SetRowHeight(rowIndex, colIndex, styleId);
                                        }
                                        break;
                                    }
                                case "t":
                                    {
                                        int styleId = reader.ReadInt();
                                        // The bitwise complement turns "t" ids negative: 0 becomes
                                        // -1 and 5 becomes -6. This keeps them apart from "e" ids,
                                        // which are passed on as read.
                                        styleId = ~styleId;
                                        if (base.Workbook.OpenOptions.IncludeStyles)
                                        {
                                            this.layoutState.SetRowHeight(rowIndex, colIndex, styleId);
                                        }
                                        break;
                                    }
                                case "lossless":
                                    this.ReadLossless(reader, rowIndex, colIndex);
                                    break;
                            }
                        }
                        // A shared-formula index or formula text takes the formula path. Otherwise
                        // a parsed value is stored with a setter chosen by valueKind, and a cell
                        // with neither is left unset. Every formula setter receives !hasValue,
                        // which is true when no cached value came with the cell.
                        if (sharedFormulaIndex >= 0 || formula != null)
                        {
                            // With its own text, the cell defines the shared formula through
                            // SetNumberCellRange. Without text, GetRowIndex maps the shared index
                            // to a formula id, and the cell is stored as referring to it.
                            if (sharedFormulaIndex >= 0)
                            {
                                if (formula != null)
                                {
                                    this.sheet.Calculator.SetNumberCellRange(rowIndex, colIndex, sharedFormulaIndex, cellValue, valueKind, formula, formulaRange, new bool?(!hasValue), this.forceRecalc);
                                }
                                else
                                {
                                    int formulaId = this.sheet.Calculator.Calculator.GetRowIndex(sharedFormulaIndex, true);
                                    this.sheet.Calculator.SetCellValue(rowIndex, colIndex, formulaId, cellValue, valueKind, this.sheet.Calculator.RowCount, new bool?(!hasValue));
                                }
                            }
                            else if (hasRange)
                            {
                                // A cached #SPILL! error whose range spans more than one cell is
                                // cut to the single cell at its own position. A 3-row by 2-column
                                // range, for example, becomes one cell.
                                if (valueKind == ValueKind2.Error && cellValue == Convert.ToInt32(CalcError.Spill))
                                {
                                    if (formulaRange.RowCount > 1 || formulaRange.ColumnCount > 1)
                                    {
                                        formulaRange = new CellRange4(rowIndex, colIndex, 1, 1);
                                    }
                                }
                                // forceRecalc and its negation are passed side by side, so exactly
                                // one of the two flags is true for every formula cell.
                                this.sheet.Calculator.SetArrayCell(rowIndex, colIndex, formula, formulaRange, cellValue, valueKind, isArrayFormula, this.forceRecalc, !this.forceRecalc, new bool?(!hasValue));
                            }
                            else
                            {
                                this.sheet.Calculator.SetNumberCell(rowIndex, colIndex, formula, cellValue, valueKind, this.forceRecalc, !this.forceRecalc, new bool?(!hasValue));
                            }
                        }
                        else if (hasValue)
                        {
                            // Kind Empty matches no case, so an "n" holding a non-numeric value
                            // stores nothing here.
                            switch (valueKind)
                            {
                                case ValueKind2.Number:
                                    this.sheet.Calculator.SetDoubleCell(rowIndex, colIndex, cellValue, this.sheet.Calculator.RowCount);
                                    break;
                                case ValueKind2.Text:
                                    this.sheet.Calculator.SetTextCell(rowIndex, colIndex, Convert.ToInt32(cellValue), this.sheet.Calculator.RowCount);
                                    break;
                                case ValueKind2.Logical:
                                    this.sheet.Calculator.SetBoolCell(rowIndex, colIndex, Convert.ToBoolean(cellValue), this.sheet.Calculator.RowCount);
                                    break;
                                case ValueKind2.Error:
                                    this.sheet.Calculator.SetErrorCell(rowIndex, colIndex, (CalcError)Convert.ToInt32(cellValue), this.sheet.Calculator.RowCount);
                                    break;
                                case ValueKind2.UserDefined:
                                    // User-defined values go to CellData.SetColumnStyle with the
                                    // object index, not to a Calculator setter.
                                    this.sheet.CellData.SetColumnStyle(rowIndex, colIndex, Convert.ToInt32(cellValue));
                                    break;
                            }
                        }
                        // For an "o" value, one of two strings from the culture's ci table is
                        // written into cellTexts for this one cell. The choice depends on whether
                        // cellValue is at least about 1.0: 1.0 takes entry 13 and 0.0 takes entry
                        // 20.
                        if (isOptionValue && base.Workbook.OpenOptions.IncludeStyles)
                        {
                            string trueText = this.sheet.Workbook2.Culture.ci[13];
                            string falseText = this.sheet.Workbook2.Culture.ci[20];
                            cellTexts.SetRegion(new CellRange4(rowIndex, colIndex, 1, 1), DoubleExtensions.IsGreaterOrApproxEqual(cellValue, 1.0) ? trueText : falseText);
                        }
                    }
                    catch (InvalidFormulaException ex)
                    {
                        // Logs the sheet name, the cell coordinates and the formula, which is null
                        // if no "f" was read before the failure.
                        logger.LogWarning(ex, "Catch InvalidFormulaException in: sheet[" + this.sheet.Name + "], cell[" + rowIndex + "," + colIndex + "], formula[" + formula + "].", Array.Empty<object>());
                    }
                    catch (Exception e2)
                    {
                        logger.LogWarning(e2, "Catch InvalidFormulaException in: sheet[" + this.sheet.Name + "], cell[" + rowIndex + "," + colIndex + "], formula[" + formula + "].", Array.Empty<object>());
                    }
                }
                else
                {
                    switch (propName)
                    {
                        case "e":
                            // The row's style index is applied only after the row closes, and it
                            // takes precedence over "t".
                            styleIndex = reader.ReadInt();
                            break;
                        case "t":
                            namedStyleIndex = reader.ReadInt();
                            break;
                        case "h":
                            // Height is kept as given. Only a value above 0 sizes the row, and
                            // exactly 0 hides it.
                            height = reader.ReadDouble();
                            break;
                        case "v":
                            hidden = reader.ReadBool();
                            break;
                        case "f":
                            filtered = reader.ReadBool();
                            break;
                        case "l":
                            {
                                // The outline level is read only when styles are included;
                                // otherwise it stays 0 and no group level is set.
                                bool includeStyles = base.Workbook.OpenOptions.IncludeStyles;
                                if (includeStyles)
                                {
                                    outlineLevel = reader.ReadInt();
                                }
                                break;
                            }
                        case "customFormat":
                            customFormat = reader.ReadBool();
                            break;
                        case "tag":
                            // The tag value is held until the row closes.
                            tag = JsonModelHelper.ReadJsonValue(reader);
                            break;
                    }
                }
            }
            // The default of -1 means no height was given, so nothing is sized.
            if (height > 0)
            {
                this.sheet.ColumnAxis.ApplySizeRuns(rowIndex, 1, height);
            }
            if (customFormat)
            {
                this.sheet.ColumnAxis.StyleRuns.Add(rowIndex, 1, true);
            }
            // "e" wins over "t". A named index is used only when no plain one was given, and it is
            // complemented the same way as a cell-level "t".
            bool includeStyles2 = base.Workbook.OpenOptions.IncludeStyles;
            if (includeStyles2)
            {
                if (styleIndex >= 0)
                {
                    this.layoutState.SetColumnWidth(rowIndex, styleIndex);
                }
                else
                {
                    if (namedStyleIndex >= 0)
                    {
                        namedStyleIndex = ~namedStyleIndex;
                        this.layoutState.SetColumnWidth(rowIndex, namedStyleIndex);
                    }
                }
            }
            // An explicit height of 0 also hides the row, while a missing height (-1) does not.
            // Only the hidden flag decides visibleRows below, so a zero-height row without "v"
            // still counts as visible for the IsUpdating pass.
            if (hidden || height == 0.0)
            {
                this.sheet.ColumnAxis.HiddenRuns.Add(rowIndex, 1, true);
            }
            if (outlineLevel > 0)
            {
                // Only positive levels are set; 0 leaves the row ungrouped.
                this.sheet.ColumnAxis.GroupLevels.SetPoint(rowIndex, outlineLevel, true);
            }
            if (filtered)
            {
                // A filtered row's index is added to SummaryIndexSet.
                this.sheet.ColumnAxis.SummaryIndexSet.Add(rowIndex);
            }
            if (!hidden)
            {
                // Rows that are not flagged hidden are recorded so the IsUpdating pass in WriteTo
                // does not hide them.
                visibleRows.InsertMerge(rowIndex, 1);
            }
            if (tag != null)
            {
                // The row tag is stored at column 0 in Pivots.Rows.
                this.sheet.Pivots.Rows.Add(rowIndex, 0, tag);
            }
        }

        /// <summary>
        /// Reads a cell's nested "lossless" object. Three keys go into per-cell collections keyed
        /// by row and column; other names are passed over.
        /// </summary>
        private void ReadLossless(JsonReaderBase reader, int rowIndex, int colIndex)
        {
            int propDepth = reader.GetDepth();
            while (reader.Read())
            {
                Newtonsoft.Json.JsonToken tokenType = reader.GetTokenType();
                if (tokenType == Newtonsoft.Json.JsonToken.EndObject && propDepth == reader.GetDepth())
                {
                    break;
                }
                if (tokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string text = reader.ReadRaw() as string;
                    switch (text)
                    {
                        case "tag":
                            {
                                object value3 = JsonModelHelper.ReadJsonValue(reader);
                                this.sheet.Pivots.Cells.Add(rowIndex, colIndex, value3);
                                break;
                            }
                        case "altText":
                            {
                                object value = JsonModelHelper.ReadRawValue(reader);
                                // A null altText is dropped, so no entry is made for it.
                                if (value != null)
                                {
                                    this.sheet.Sparklines.Cells.Add(rowIndex, colIndex, value);
                                }
                                break;
                            }
                        case "bindingPath":
                            {
                                string value2 = JsonModelHelper.ReadStringValue(reader);
                                // A null or empty bindingPath is dropped.
                                if (!string.IsNullOrEmpty(value2))
                                {
                                    this.sheet.Tags2.Cells.Add(rowIndex, colIndex, value2);
                                }
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// One logger is shared by all instances and is used only by ReadRow's catch handlers.
        /// </summary>
        private static readonly ILogger logger = LogHelper.GetLogger<SheetDataReader>();

        /// <summary>
        /// Keys are short and reused across levels. "v" is the hidden flag on a row but the value
        /// on a cell, "f" is filtered on a row but the formula on a cell, and "e"/"t" are read at
        /// both levels. A key's meaning therefore depends on whether it sits in a row or a cell
        /// object.
        /// </summary>
        private const string RangeProperty = "r";

        private const string TagProperty = "tag";

        private const string DataProperty = "d";

        private const string HiddenProperty = "v";

        private const string LevelProperty = "l";

        private const string FilteredProperty = "f";

        private const string StyleProperty = "e";

        private const string CustomFormatProperty = "customFormat";

        private const string HeightProperty = "h";

        private const string StyleIndexProperty = "e";

        private const string NumberProperty = "n";

        private const string OptionProperty = "o";

        private const string ValueProperty = "v";

        private const string BoolProperty = "b";

        private const string ErrorProperty = "error";

        private const string SharedFormulaProperty = "g";

        private const string FormulaProperty = "f";

        private const string ColumnProperty = "c";

        private const string FormulaRangeProperty = "r";

        private const string ArrayProperty = "a";

        /// <summary>
        /// The sheet every row, cell, axis and calculator update is written to.
        /// </summary>
        private readonly Worksheet3 sheet;

        /// <summary>
        /// Owned by the caller. Option-value cells write their display text here, one single-cell
        /// region at a time.
        /// </summary>
        private readonly RunList<string> cellTexts;

        /// <summary>
        /// Owned by the caller. It receives the "e"/"t" style ids of cells and rows.
        /// </summary>
        private readonly ISheetLayoutState layoutState;

        /// <summary>
        /// Fixed in the constructor and passed to every formula setter, along with its negation.
        /// </summary>
        private readonly bool forceRecalc;
    }
}
