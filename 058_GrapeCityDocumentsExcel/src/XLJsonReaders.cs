/*
 * Loads JSON-encoded workbook parts into model objects. It covers two kinds of part: external
 * workbook links (file name, path, sheet names and cached cell values) and pivot tables (location,
 * fields, items, data and page fields, formats, style info and filters). Each reader derives from
 * JsonPartReader, names its part through SetPartInfo or PartName/Index, and sits in a Children
 * tree under a parent reader. Hand-written loops walk the token stream, using the depth captured
 * on entry to find where an array or object closes. External-link readers share one
 * ExternalLinkContext. Pivot readers share one PivotTable2, which PivotTableReader creates,
 * PivotTableBaseReader.OnBeforeLoad hands down to children, and PivotTableReader finally adds to
 * the worksheet.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Root reader of an external link. The "option" property sets the linked file's name and path
    /// on the shared context, and the single ExternalBookReader child handles the externalBook part
    /// that carries sheet names and cached values.
    /// </summary>
    internal class ExternalBookOptionReader : JsonPartReader
    {
        /// <summary>
        /// The three names are matched with C# string equality and switch, which are ordinal and
        /// case-sensitive, so "Name" or "PATH" are not recognised.
        /// </summary>
        private const string OptionProperty = "option";
        private const string NameProperty = "name";
        private const string PathProperty = "path";
        /// <summary>
        /// The same context instance is passed to the child readers, so the file name and path set
        /// here, the sheets added by SheetNamesReader and the values applied by ExternalBookReader
        /// all land on one object.
        /// </summary>
        private readonly ExternalLinkContext context;

        public ExternalBookOptionReader(ExternalLinkContext linkContext)
        {
            context = linkContext;
            Children.Add(new ExternalBookReader(linkContext));
        }

        /// <summary>
        /// Called for properties that no child part claims. Only "option" is acted on; any other
        /// property name leads to no change here.
        /// </summary>
        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            if (reader.ReadRawString() == OptionProperty)
                ReadOption(reader);
        }

        /// <summary>
        /// Consumes the option object one token at a time until its closing brace. The loop stops
        /// at the first EndObject whose depth equals the depth recorded on entry, so EndObject
        /// tokens of any deeper nested object do not end it early.
        /// </summary>
        private void ReadOption(JsonReaderBase reader)
        {
            int depth = reader.GetDepth();

            while (reader.Read())
            {
                if (Newtonsoft.Json.JsonToken.EndObject == reader.GetTokenType() && depth == reader.GetDepth())
                    break;

                // Only property-name tokens are inspected. Value tokens of other properties are
                // passed over by the next Read of the loop.
                if (Newtonsoft.Json.JsonToken.PropertyName == reader.GetTokenType())
                {
                    switch (reader.ReadRaw() as string)
                    {
                    case NameProperty:
                        context.FileName = reader.ReadString();
                        break;
                    case PathProperty:
                        string path = reader.ReadString();
                        if (!path.StartsWith("http", StringComparison.Ordinal))
                        {
                            // When PathSeparator is neither '/' nor '\\', the path is stored
                            // unchanged.
                            if (FileSystemPaths.PathSeparator == '/')
                                path = path.Replace("\\", "/");
                            else if (FileSystemPaths.PathSeparator == '\\')
                                path = path.Replace("/", "\\");
                        }
                        context.Path = path;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reader for the externalBook part. SheetNamesReader registers each sheet in the shared
    /// context. SheetDataSetReader parses cell values and collects them per sheet name into
    /// valuesBySheet. OnAfterLoad then hands each sheet its collected values.
    /// </summary>
    internal class ExternalBookReader : JsonPartReader
    {
        private readonly ExternalLinkContext context;
        /// <summary>
        /// Keyed by sheet name with the default, case-sensitive comparer. The same dictionary
        /// instance is given to SheetDataSetReader, which fills it; this reader only reads it after
        /// loading.
        /// </summary>
        private readonly Dictionary<string, RunList<string>> valuesBySheet;

        public ExternalBookReader(ExternalLinkContext linkContext)
        {
            valuesBySheet = new Dictionary<string, RunList<string>>();
            context = linkContext;
            Children.Add(new SheetNamesReader(linkContext));
            // SheetDataSetReader resolves each numeric sheetId against context.Sheets. It
            // therefore depends on sheetNames having already added the sheets by the time
            // sheetDataSet is read.
            Children.Add(new SheetDataSetReader(linkContext, valuesBySheet));
            SetPartInfo("externalBook", 2);
        }

        /// <summary>
        /// Runs after both child parts have been read. It visits sheets in context order and
        /// matches them to collected values by name.
        /// </summary>
        public override void OnAfterLoad()
        {
            foreach (SheetInfo sheet in context.Sheets)
            {
                // A sheet that was named in sheetNames but had no entry in sheetDataSet is
                // skipped.
                RunList<string> values;
                if (!valuesBySheet.TryGetValue(sheet.Name, out values))
                    continue;
                // The RunList gathered for this sheet while its cells were parsed is passed on to
                // the sheet's CellValues.
                sheet.Sheet.CellValues.SetNames(values, true);
            }
        }
    }

    /// <summary>
    /// Reads the sheetNames array. Each element object carries a "val" property with one sheet
    /// name, which is added to the shared context.
    /// </summary>
    internal class SheetNamesReader : JsonPartReader
    {
        private readonly ExternalLinkContext context;

        public SheetNamesReader(ExternalLinkContext linkContext)
        {
            context = linkContext;
            SetPartInfo("sheetNames", 4);
        }

        /// <summary>
        /// The depth is captured when the reader is on the array, so the outer loop ends at the
        /// EndArray at that depth. Element objects sit one level deeper, so each inner loop ends at
        /// an EndObject at depth + 1.
        /// </summary>
        public override void ReadChildren(JsonReaderBase reader)
        {
            int depth = reader.GetDepth();

            while (reader.Read())
            {
                if (Newtonsoft.Json.JsonToken.EndArray == reader.GetTokenType() && depth == reader.GetDepth())
                    break;

                if (Newtonsoft.Json.JsonToken.StartObject == reader.GetTokenType())
                {
                    while (reader.Read())
                    {
                        if (Newtonsoft.Json.JsonToken.EndObject == reader.GetTokenType() && reader.GetDepth() == depth + 1)
                            break;

                        if (reader.ReadRaw() as string == "val")
                        {
                            string name = reader.ReadString();
                            // A name that is already registered is not added again. Repeated
                            // entries therefore collapse into one sheet, and the sheets keep the
                            // order of each name's first appearance.
                            if (context.FindSheet(name) == null)
                                context.AddSheet(name);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads the sheetDataSet array. Each element names a sheet by sheetId and nests rows, then
    /// cells, then content, then values. Every value is written through
    /// SheetSerializer2.SetCellValue into the resolved sheet and into a RunList, and that list is
    /// recorded in valuesBySheet under the sheet's name.
    /// </summary>
    internal class SheetDataSetReader : JsonPartReader
    {
        private readonly ExternalLinkContext context;
        /// <summary>
        /// This is the dictionary owned by ExternalBookReader. Entries added here are applied to
        /// the sheets in that reader's OnAfterLoad.
        /// </summary>
        private readonly Dictionary<string, RunList<string>> valuesBySheet;

        public SheetDataSetReader(ExternalLinkContext linkContext, Dictionary<string, RunList<string>> sheetValues)
        {
            context = linkContext;
            valuesBySheet = sheetValues;
            SetPartInfo("sheetDataSet", 4);
        }

        public override void ReadChildren(JsonReaderBase reader)
        {
            int depth = reader.GetDepth();

            while (reader.Read())
            {
                if (Newtonsoft.Json.JsonToken.EndArray == reader.GetTokenType() && depth == reader.GetDepth())
                    break;

                if (Newtonsoft.Json.JsonToken.StartObject == reader.GetTokenType())
                {
                    // Each element starts with no sheet, a fresh value list, and registration
                    // turned on. All three are reset for every element of the array.
                    Worksheet3 sheet = null;
                    RunList<string> values = new RunList<string>();
                    bool register = true;

                    while (reader.Read())
                    {
                        if (Newtonsoft.Json.JsonToken.EndObject == reader.GetTokenType() && reader.GetDepth() == depth + 1)
                            break;

                        switch (reader.ReadRawString())
                        {
                        case "sheetId":
                            int sheetId = reader.ReadInt();
                            // An id at or past the number of registered sheets still has its rows
                            // parsed, into a throwaway Worksheet3, so its tokens are consumed.
                            // Clearing register keeps those values out of valuesBySheet. For
                            // example, with two named sheets, sheetId 1 resolves through
                            // context.GetSheet, while sheetId 2 goes to the throwaway sheet.
                            if (sheetId >= context.Sheets.Count)
                            {
                                sheet = new Worksheet3();
                                register = false;
                            }
                            else
                            {
                                sheet = context.GetSheet(sheetId);
                            }
                            break;
                        // ReadRows uses the sheet chosen by sheetId. For that reason sheetId is
                        // expected before this c_ property within the element.
                        case "c_":
                            ReadRows(sheet, reader, values);
                            break;
                        }
                    }

                    // Dictionary.Add throws ArgumentException if two elements resolve to sheets
                    // with the same name, for example the same sheetId appearing twice.
                    if (register && sheet != null)
                        valuesBySheet.Add(sheet.Name, values);
                }
            }
        }

        /// <summary>
        /// Walks the rows array. Each row object gives "r", a 1-based row number, and "c_", its
        /// cells. The sheet's Calculator.RowCount is grown so the row fits before its cells are
        /// read. Example: r = 5 gives row 4; if RowCount is 3 it becomes 5, and if it is already 10
        /// it stays 10.
        /// </summary>
        private void ReadRows(Worksheet3 sheet, JsonReaderBase reader, RunList<string> values)
        {
            int depth = reader.GetDepth();

            while (reader.Read())
            {
                if (Newtonsoft.Json.JsonToken.EndArray == reader.GetTokenType() && depth == reader.GetDepth())
                    break;

                if (Newtonsoft.Json.JsonToken.StartObject == reader.GetTokenType())
                {
                    // The row stays -1 until "r" is read, so "r" has to precede "c_" in the row
                    // object for the cells to get a real row index.
                    int row = -1;

                    while (reader.Read())
                    {
                        if (Newtonsoft.Json.JsonToken.EndObject == reader.GetTokenType() && reader.GetDepth() == depth + 1)
                            break;

                        if (Newtonsoft.Json.JsonToken.PropertyName == reader.GetTokenType())
                        {
                            switch (reader.ReadRawString())
                            {
                            case "r":
                                row = reader.ReadInt() - 1;
                                break;
                            case "c_":
                                // RowCount only ever grows here and is never reduced.
                                if (row >= sheet.Calculator.RowCount)
                                    sheet.Calculator.RowCount = row + 1;
                                ReadCells(sheet, reader, row, values);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the cells array of one row. Each cell object gives "r", a reference parsed by
        /// CellRange4.Parse, "t", a type code, and "c_", the cell content. Only the parsed Column
        /// is used; the row index comes from the enclosing row object.
        /// </summary>
        private void ReadCells(Worksheet3 sheet, JsonReaderBase reader, int row, RunList<string> values)
        {
            int depth = reader.GetDepth();

            while (reader.Read())
            {
                if (Newtonsoft.Json.JsonToken.EndArray == reader.GetTokenType() && depth == reader.GetDepth())
                    break;

                if (Newtonsoft.Json.JsonToken.StartObject == reader.GetTokenType())
                {
                    // Column and type are reset for every cell. "r" and "t" must both come before
                    // "c_" to affect how that cell's content is stored and parsed.
                    int column = -1;
                    string type = null;

                    while (reader.Read())
                    {
                        if (Newtonsoft.Json.JsonToken.EndObject == reader.GetTokenType() && reader.GetDepth() == depth + 1)
                            break;

                        if (Newtonsoft.Json.JsonToken.PropertyName == reader.GetTokenType())
                        {
                            switch (reader.ReadRawString())
                            {
                            case "r":
                                column = CellRange4.Parse(reader.ReadString()).Column;
                                // The column count is widened to column + 1 when the parsed column
                                // falls outside the current columns; it is never narrowed.
                                if (column >= sheet.Calculator.Columns.Count)
                                    sheet.Calculator.ColumnCount = column + 1;
                                break;
                            case "t":
                                type = reader.ReadString();
                                break;
                            case "c_":
                                ReadCellContent(sheet, reader, row, column, values, type);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the content array of one cell. Within each object it passes the value array found
        /// under "c_" to ReadCellValue. Row, column and type code are handed through unchanged.
        /// </summary>
        private void ReadCellContent(Worksheet3 sheet, JsonReaderBase reader, int row, int column, RunList<string> values, string type)
        {
            int depth = reader.GetDepth();

            while (reader.Read())
            {
                if (Newtonsoft.Json.JsonToken.EndArray == reader.GetTokenType() && depth == reader.GetDepth())
                    break;

                if (Newtonsoft.Json.JsonToken.StartObject == reader.GetTokenType())
                {
                    while (reader.Read())
                    {
                        if (Newtonsoft.Json.JsonToken.EndObject == reader.GetTokenType() && reader.GetDepth() == depth + 1)
                            break;

                        if (Newtonsoft.Json.JsonToken.PropertyName == reader.GetTokenType() && reader.ReadRawString() == "c_")
                            ReadCellValue(sheet, reader, row, column, values, type);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the value array of one cell. Each token visited before the array closes may
        /// overwrite value, so the last one read wins. SetCellValue is then called exactly once,
        /// with null if nothing was read.
        /// </summary>
        private void ReadCellValue(Worksheet3 sheet, JsonReaderBase reader, int row, int column, RunList<string> values, string type)
        {
            int depth = reader.GetDepth();
            object value = null;

            while (reader.Read())
            {
                if (Newtonsoft.Json.JsonToken.EndArray == reader.GetTokenType() && depth == reader.GetDepth())
                    break;

                // The cell's type code picks the parse. "str" reads a string, "e" reads an error
                // object, and "b" converts text to bool through JsonModelHelper.ToBool. Any other
                // code, including a null type when "t" was absent, advances one token and keeps
                // its raw value.
                switch (type)
                {
                case "str":
                    value = reader.ReadString();
                    break;
                case "e":
                    // errorDepth is taken before stepping onto the expected StartObject. If the
                    // next token is not an object, the switch ends with value unchanged and the
                    // outer loop carries on.
                    int errorDepth = reader.GetDepth();
                    reader.Read();
                    if (Newtonsoft.Json.JsonToken.StartObject != reader.GetTokenType())
                        break;

                    while (reader.Read())
                    {
                        if (Newtonsoft.Json.JsonToken.EndObject == reader.GetTokenType() && errorDepth == reader.GetDepth())
                            break;

                        // Any property whose name ends with "error", compared without regard to
                        // case, is treated as the error text.
                        if (Newtonsoft.Json.JsonToken.PropertyName == reader.GetTokenType() && (reader.ReadRaw() as string).EndsWith("error", StringComparison.OrdinalIgnoreCase))
                        {
                            CalcError error;
                            // The Boolean result is not inspected. value receives whatever
                            // TryParseErrorText leaves in its out parameter.
                            CalcErrorHelpers.TryParseErrorText(reader.ReadString(), out error);
                            value = error;
                        }
                    }
                    break;
                case "b":
                    value = JsonModelHelper.ToBool(reader.ReadString());
                    break;
                default:
                    // Steps onto the value token and keeps its raw form, so the stored object is
                    // whatever ReadRaw yields for that token.
                    reader.Read();
                    value = reader.ReadRaw();
                    break;
                }
            }

            SheetSerializer2.SetCellValue(sheet, value, values, row, column, false, null);
        }
    }

    /// <summary>
    /// Base of every pivot-table reader. The new Workbook property hides JsonPartReader.Workbook
    /// with a PivotTable2-typed slot, so code in this hierarchy sees the table being loaded. Code
    /// that casts to JsonPartReader reaches the base member instead.
    /// </summary>
    internal class PivotTableBaseReader : JsonPartReader
    {
        private PivotTable2 pivotTable;
        public new PivotTable2 Workbook
        {
            get
            {
                return pivotTable;
            }
            set
            {
                pivotTable = value;
            }
        }

        /// <summary>
        /// Hands the current table to each direct child that is a PivotTableBaseReader. Deeper
        /// readers receive it only when their own parent's OnBeforeLoad runs this base method.
        /// Overrides therefore set up their own state first and then call base, as
        /// PivotTableReader, PivotFieldReader and DataFieldReader do.
        /// </summary>
        public override void OnBeforeLoad()
        {
            foreach (JsonPartReader child in Children)
            {
                var reader = child as PivotTableBaseReader;
                if (reader != null)
                    reader.Workbook = Workbook;
            }
        }
    }

    /// <summary>
    /// Root reader of one pivot table. It creates a PivotTable2 for the worksheet, maps the table's
    /// own properties onto it, lets the child readers fill location, fields, items, data and page
    /// fields, formats, style info and filters, and registers the finished table with the
    /// worksheet.
    /// </summary>
    internal class PivotTableReader : PivotTableBaseReader
    {
        private readonly Worksheet3 worksheet;
        private readonly WorkbookDocument document;
        /// <summary>
        /// Maps a cacheId value from the document to an index into
        /// document.ObjectHelper.TrackedRanges.
        /// </summary>
        private readonly Dictionary<int, int> cacheIndexes;
        /// <summary>
        /// Records whether "indent" appeared, so OnAfterLoad can tell an explicit value apart from
        /// an absent one.
        /// </summary>
        private bool indentRead;

        public PivotTableReader(WorkbookDocument workbookDocument, Worksheet3 sheet, Dictionary<int, int> cacheIndexMap, WorkbookContext context)
        {
            worksheet = sheet;
            document = workbookDocument;
            cacheIndexes = cacheIndexMap;
            // Every child handles one named sub-part. Only these direct children receive the table
            // from the base OnBeforeLoad; their own children get it through them.
            Children.Add(new LocationReader());
            Children.Add(new PivotFieldsReader(context));
            Children.Add(new RowColFieldsReader(true));
            Children.Add(new RowColFieldsReader(false));
            Children.Add(new RowColItemsReader(true));
            Children.Add(new RowColItemsReader(false));
            Children.Add(new DataFieldsReader(context));
            Children.Add(new PageFieldsReader());
            Children.Add(new FormatsReader(context));

            Children.Add(new PivotTableStyleInfoReader());
            Children.Add(new FiltersReader());
        }

        /// <summary>
        /// A new PivotTable2 is created on each load, so one reader instance can load several
        /// tables in turn. Refresh stays suspended while properties arrive. AutoFit starts true and
        /// can be overwritten by "multipleFieldFilters". base.OnBeforeLoad runs last because it
        /// pushes this new table to the children.
        /// </summary>
        public override void OnBeforeLoad()
        {
            Workbook = new PivotTable2(worksheet);
            Workbook.SuspendRefresh = true;
            Workbook.AutoFit = true;
            indentRead = false;
            base.OnBeforeLoad();
        }

        /// <summary>
        /// Maps each top-level table property to one PivotTable2 member; this switch alone fixes
        /// which name feeds which member. Names are matched case-sensitively, and unlisted names
        /// are ignored.
        /// </summary>
        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            switch (reader.ReadRawString())
            {
            case "applyAlignmentFormats":
                Workbook.ShowGrandTotalsRow = reader.ReadBool();
                break;
            case "applyBorderFormats":
                Workbook.ShowGrandTotalsCol = reader.ReadBool();
                break;
            case "applyFontFormats":
                Workbook.ShowRowHeaders = reader.ReadBool();
                break;
            case "applyNumberFormats":
                Workbook.ShowColHeaders = reader.ReadBool();
                break;
            case "applyPatternFormats":
                Workbook.ShowFieldButtons = reader.ReadBool();
                break;
            case "applyWidthHeightFormats":
                Workbook.RepeatItemLabels = reader.ReadBool();
                break;
            case "asteriskTotals":
                Workbook.AutoFormat = reader.ReadBool();
                break;
            case "autoFormatId":
                Workbook.DefaultIndex = reader.ReadInt();
                break;
            // CachedIndex is assigned before the lookup, so it holds the raw id even if the lookup
            // on the next line throws.
            case "cacheId":
                Workbook.CachedIndex = reader.ReadInt();
                // cacheId is an index in the document, not a position in TrackedRanges. It is
                // translated through cacheIndexes, and an id with no entry in that map throws
                // KeyNotFoundException.
                Workbook.CacheDefinition = document.ObjectHelper.TrackedRanges[cacheIndexes[Workbook.CachedIndex]];
                break;
            case "chartFormat":
                Workbook.PageOrder = reader.ReadInt();
                break;

            case "colGrandTotals":
                Workbook.ShowAxisData = reader.ReadBool();
                break;
            case "colHeaderCaption":
                Workbook.DataCaption = reader.ReadString();
                break;
            case "compact":
                Workbook.SingleValueAxis = reader.ReadBool();
                break;
            case "compactData":
                Workbook.DefaultExpand = reader.ReadBool();
                break;

            case "createdVersion":
                Workbook.PageSize = reader.ReadInt();
                break;
            case "customListSort":
                Workbook.AutoSort = reader.ReadBool();
                break;

            case "dataCaption":
                Workbook.ValuesCaption = reader.ReadString();
                break;
            case "disableFieldList":
                Workbook.UseCustomSort = reader.ReadBool();
                break;
            case "editData":
                Workbook.RepeatRowLabels = reader.ReadBool();
                break;
            case "enableDrill":
                Workbook.ShowEmptyRows = reader.ReadBool();
                break;
            case "enableFieldProperties":
                Workbook.ShowEmptyCols = reader.ReadBool();
                break;
            case "enableWizard":
                Workbook.FillBlankCells = reader.ReadBool();
                break;
            case "errorCaption":
                Workbook.Comment = reader.ReadString();
                break;
            case "fieldListSortAscending":
                Workbook.EnableRefresh = reader.ReadBool();
                break;
            case "fieldPrintTitles":
                Workbook.EnableHighlight = reader.ReadBool();
                break;
            case "grandTotalCaption":
                Workbook.NumberFormat = reader.ReadString();
                break;

            case "gridDropZones":
                Workbook.HasColumnHeaders = reader.ReadBool();
                break;
            case "immersive":
                Workbook.HasRowHeaders = reader.ReadBool();
                break;
            // A value of 127 is stored as -1, and any other value, including 0, is stored
            // unchanged. Setting indentRead stops OnAfterLoad from replacing it with its default.
            case "indent":
                indentRead = true;
                int indent = reader.ReadInt();
                Workbook.filterPageIndex = (indent == 127) ? -1 : indent;
                break;
            case "itemPrintTitles":
                Workbook.IsOutline = reader.ReadBool();
                break;
            case "mdxSubqueries":
                Workbook.ShowButtonRow = reader.ReadBool();
                break;
            case "mergeItem":
                Workbook.ShowFieldNames = reader.ReadBool();
                break;
            case "minRefreshableVersion":
                Workbook.IndentSpacing = reader.ReadInt();
                break;
            case "missingCaption":
                Workbook.Separator = reader.ReadString();
                break;
            case "multipleFieldFilters":
                Workbook.AutoFit = reader.ReadBool();
                break;
            case "name":
                Workbook.DataHeader = reader.ReadString();
                break;

            case "outline":
                Workbook.ShowDrillIndicators = reader.ReadBool();
                break;
            case "outlineData":
                Workbook.MergeLabels = reader.ReadBool();
                break;
            case "pageOverThenDown":
                Workbook.CompactRows = reader.ReadBool();
                break;
            case "pageStyle":
                Workbook.PageFieldCaption = reader.ReadString();
                break;
            case "pageWrap":
                Workbook.Indent = reader.ReadInt();
                break;
            case "preserveFormatting":
                Workbook.ShowEmptyItems = reader.ReadBool();
                break;
            case "printDrill":
                Workbook.IsTabular = reader.ReadBool();
                break;
            case "published":
                Workbook.ShowRepeatedLabels = reader.ReadBool();
                break;
            case "rowGrandTotals":
                Workbook.ShowSubtotalsAtTop = reader.ReadBool();
                break;
            case "rowHeaderCaption":
                Workbook.SubtotalCaption = reader.ReadString();
                break;
            case "showCalcMbrs":
                Workbook.AllowMultipleFilters = reader.ReadBool();
                break;
            case "showDataDropDown":
                Workbook.ShowTotalRow = reader.ReadBool();
                break;
            case "showDataTips":
                Workbook.ShowTotalColumn = reader.ReadBool();
                break;
            case "showDrill":
                Workbook.ShowRowGrandTotals = reader.ReadBool();
                break;
            case "showDropZones":
                Workbook.ShowColGrandTotals = reader.ReadBool();
                break;
            case "showEmptyCol":
                Workbook.ShowPageFieldList = reader.ReadBool();
                break;
            case "showEmptyRow":
                Workbook.ShowCaption = reader.ReadBool();
                break;
            case "showError":
                Workbook.AutoResize = reader.ReadBool();
                break;
            case "showHeaders":
                Workbook.ShowDataCaption = reader.ReadBool();
                break;
            case "showItems":
                Workbook.ShowTitle = reader.ReadBool();
                break;
            case "showMemberPropertyTips":
                Workbook.ShowAltText = reader.ReadBool();
                break;
            case "showMissing":
                Workbook.ShowErrors = reader.ReadBool();
                break;
            case "showMultipleLabel":
                Workbook.ShowBlankRows = reader.ReadBool();
                break;
            case "subtotalHiddenItems":
                Workbook.ShowBlankCols = reader.ReadBool();
                break;
            case "tag":
                Workbook.DisplayName = reader.ReadString();
                break;
            case "updatedVersion":
                Workbook.MaxItemCount = reader.ReadInt();
                break;
            case "useAutoFormatting":
                Workbook.IsMultiSelect = reader.ReadBool();
                break;
            case "vacatedStyle":
                Workbook.EmptyCellText = reader.ReadString();
                break;
            case "visualTotals":
                Workbook.ShowEmptyHeaders = reader.ReadBool();
                break;
            }
        }

        /// <summary>
        /// Handles three properties that reach this hook rather than ReadUnknownProperty. The two
        /// flags are wrapped as nullable bools, so a flag that is present gets an explicit true or
        /// false. "views" is kept as raw JSON text through JsonModelHelper.ReadJsonText.
        /// </summary>
        public override void ReadUnmatchedProperty(JsonReaderBase reader)
        {
            switch (reader.ReadRawString())
            {
            case "fillDownLabels":
                Workbook.Flags.SecondFlag = new Nullable<bool>(reader.ReadBool());
                break;
            case "enableDataValueEditing":
                Workbook.Flags.FirstFlag = new Nullable<bool>(reader.ReadBool());
                break;
            case "views":
                Workbook.Description = JsonModelHelper.ReadJsonText(reader);
                break;
            }
        }

        /// <summary>
        /// When "indent" never appeared, filterPageIndex defaults to 1. Refresh is re-enabled
        /// before the table is added to the worksheet's table manager. The cast throws
        /// InvalidCastException if DataTables is not a PivotTableManager.
        /// </summary>
        public override void OnAfterLoad()
        {
            if (!indentRead)
            {
                Workbook.filterPageIndex = 1;
            }

            Workbook.SuspendRefresh = false;
            ((PivotTableManager)worksheet.DataTables).Tables.Add(Workbook);
        }
    }

    /// <summary>
    /// Container for the filters part. Its single PivotFilterReader child handles each filter
    /// element inside it.
    /// </summary>
    internal class FiltersReader : PivotTableBaseReader
    {
        public FiltersReader()
        {
            SetPartInfo("filters", 2);
            Children.Add(new PivotFilterReader());
        }
    }

    /// <summary>
    /// Reads the extLst part of one pivot filter and keeps only the useWholeDay flag. The new
    /// Workbook property hides the inherited one with a bool that PivotFilterReader reads after
    /// each filter.
    /// </summary>
    internal class ExtLstReader : PivotTableBaseReader
    {
        private bool useWholeDay;
        public new bool Workbook
        {
            get
            {
                return useWholeDay;
            }
            set
            {
                useWholeDay = value;
            }
        }

        public ExtLstReader()
        {
            SetPartInfo("extLst", 6);
        }

        /// <summary>
        /// Replaces the normal read and runs OnBeforeLoad and OnAfterLoad itself around a flat
        /// token scan. ResolveStrings follows PreserveRaw during the scan and is set to true
        /// afterwards, whatever it was before the call.
        /// </summary>
        public override void WriteTo(JsonReaderBase reader)
        {
            OnBeforeLoad();

            reader.ResolveStrings = PreserveRaw;
            while (reader.Read())
            {
                // The end is detected by the configured Index rather than a depth captured on
                // entry. With Index 6, the scan stops at the first EndObject at depth 6.
                if (Newtonsoft.Json.JsonToken.EndObject == reader.GetTokenType() && Index == reader.GetDepth())
                    break;

                if (Newtonsoft.Json.JsonToken.PropertyName == reader.GetTokenType() && reader.ReadRaw() as string == "useWholeDay")
                {
                    Workbook = reader.ReadBool();
                }
            }

            reader.ResolveStrings = true;
            OnAfterLoad();
        }
    }

    /// <summary>
    /// Reads one filter element into a PivotFilterData. Its children are a FilterColumnReader bound
    /// to the filter's AutoFilter and the ExtLstReader. After a filter is accepted, Reset builds a
    /// fresh data object and a fresh column reader for the next element.
    /// </summary>
    internal class PivotFilterReader : PivotTableBaseReader
    {
        private PivotFilterData filter;
        /// <summary>
        /// A single instance, created once and re-added by every Reset, so every filter reads
        /// useWholeDay through the same object.
        /// </summary>
        private ExtLstReader extLstReader;
        public new PivotFilterData Workbook
        {
            get
            {
                return filter;
            }
            set
            {
                filter = value;
            }
        }

        public PivotFilterReader()
        {
            extLstReader = new ExtLstReader();
            SetPartInfo("filter", 4);
            Reset();
        }

        /// <summary>
        /// Renumbers every descendant to its parent's Index plus 2, recursively. Example: a column
        /// reader at Index 6 gives its children 8 and their children 10. Recursion stops at a
        /// reader whose Children is null or empty.
        /// </summary>
        private void SetChildIndexes(JsonPartReader reader)
        {
            if ((reader.Children == null) || (reader.Children.Count == 0))
                return;

            foreach (JsonPartReader child in reader.Children)
            {
                child.Index = reader.Index + 2;
                SetChildIndexes(child);
            }
        }

        /// <summary>
        /// Maps filter attributes onto the current PivotFilterData. Names are matched
        /// case-sensitively, and unlisted names are ignored.
        /// </summary>
        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            switch (reader.ReadRawString())
            {
            case "fld":
                filter.FieldIndex = reader.ReadInt();
                break;
            case "mpFld":
                filter.MemberPropertyFieldIndex = reader.ReadInt();
                break;
            case "type":
                // Enum.Parse ignores case here, accepts numeric strings too, and throws
                // ArgumentException for a name that is not a member of PivotFilterKind.
                filter.Kind = (PivotFilterKind)System.Enum.Parse(typeof(PivotFilterKind), reader.ReadString(), true);
                break;
            case "evalOrder":
                filter.EvaluationOrder = reader.ReadInt();
                break;
            case "id":
                filter.Id = reader.ReadInt();
                break;
            case "iMeasureHier":
                filter.MeasureHierarchyIndex = reader.ReadInt();
                break;
            case "iMeasureFld":
                filter.MeasureFieldIndex = reader.ReadInt();
                break;
            case "name":
                filter.Name = reader.ReadString();
                break;
            case "description":
                filter.Description = reader.ReadString();
                break;
            case "stringValue1":
                filter.StringValue1 = reader.ReadString();
                break;
            case "stringValue2":
                filter.StringValue2 = reader.ReadString();
                break;
            }
        }

        /// <summary>
        /// A filter whose Kind is still Unknown is not added. Returning early also skips Reset and
        /// base.OnAfterLoad, so the current filter object and its column reader stay in place for
        /// the next element.
        /// </summary>
        public override void OnAfterLoad()
        {
            if (filter.Kind == PivotFilterKind.Unknown)
                return;

            filter.UseWholeDay = extLstReader.Workbook;
            // base.Workbook is the PivotTable2 from PivotTableBaseReader, because this class's own
            // Workbook property is hidden behind the PivotFilterData one.
            base.Workbook.Tracker.Add(filter, false);
            // Reset runs after the filter is handed to the tracker, so the tracked object is never
            // reused by the next element.
            Reset();

            base.OnAfterLoad();
        }

        /// <summary>
        /// Builds fresh state for the next filter: a new PivotFilterData with an AutoFilterColumn
        /// and range, and a new FilterColumnReader bound to it with Index 6 and descendants
        /// renumbered by SetChildIndexes. Children is then cleared and rebuilt with that reader
        /// plus the shared extLstReader. It is called from the constructor and after each accepted
        /// filter.
        /// </summary>
        private void Reset()
        {
            filter = new PivotFilterData();
            filter.AutoFilter = new AutoFilterColumn();
            filter.AutoFilter.Range = new CellRange4(0, 0, 1, 1);
            var columnReader = new FilterColumnReader(filter.AutoFilter);
            columnReader.Index = 6;
            SetChildIndexes(columnReader);
            Children.Clear();
            Children.Add(columnReader);
            Children.Add(extLstReader);
        }
    }

    /// <summary>
    /// Reads the location part of the table: the area reference and five integer offsets and
    /// counts.
    /// </summary>
    internal class LocationReader : PivotTableBaseReader
    {
        public LocationReader()
        {
            SetPartInfo("location", 2);
        }

        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            switch (reader.ReadRawString())
            {
            case "ref":
                // The reference is parsed once into FilterArea, and both start values are taken
                // from that parsed range.
                Workbook.FilterArea = CellRange4.Parse(reader.ReadString());
                Workbook.StartCol = Workbook.FilterArea.Row;
                Workbook.StartRow = Workbook.FilterArea.Column;
                break;
            case "firstHeaderRow":
                Workbook.TopLeftWidth = reader.ReadInt();
                break;
            case "firstDataRow":
                Workbook.RowLabelWidth = reader.ReadInt();
                break;
            case "firstDataCol":
                Workbook.ColLabelHeight = reader.ReadInt();
                break;
            case "rowPageCount":
                Workbook.RowLevelCount = reader.ReadInt();
                break;
            case "colPageCount":
                Workbook.ColLevelCount = reader.ReadInt();
                break;
            }
        }
    }

    /// <summary>
    /// Container for the pivotFields part. Its single PivotFieldReader child builds one field for
    /// each element.
    /// </summary>
    internal class PivotFieldsReader : PivotTableBaseReader
    {
        public PivotFieldsReader(WorkbookContext context)
        {
            SetPartInfo("pivotFields", 2);
            Children.Add(new PivotFieldReader(context));
        }
    }

    /// <summary>
    /// Builds one PivotField2 per pivotField element and appends it to the table. The base Workbook
    /// holds the WorkbookContext used for number-format lookups, while the hidden Workbook property
    /// holds the PivotTable2 being filled.
    /// </summary>
    internal class PivotFieldReader : PivotTableBaseReader
    {
        private PivotField2 field;
        private PivotItemsReader itemsReader;
        private PivotFieldExtLstReader extLstReader;

        /// <summary>
        /// The cast reaches JsonPartReader.Workbook, which stores the context. The PivotTable2 slot
        /// declared in PivotTableBaseReader stays separate and is filled later by the parent.
        /// </summary>
        public PivotFieldReader(WorkbookContext context)
        {
            ((JsonPartReader)this).Workbook = context;
            itemsReader = new PivotItemsReader(context);
            extLstReader = new PivotFieldExtLstReader();
            Children.Add(itemsReader);
            Children.Add(extLstReader);
            SetPartInfo("pivotField", 4);
        }

        /// <summary>
        /// The field is given the current PivotFields.Count as its index, which is the position it
        /// takes when OnAfterLoad appends it; the third field read gets 2. IsLoading stays on while
        /// properties arrive. ShowRowGrandTotals starts true until "showAll" overrides it. Both
        /// child readers get the field before base passes the table on.
        /// </summary>
        public override void OnBeforeLoad()
        {
            field = new PivotField2(Workbook, Workbook.PivotFields.Count);
            field.IsLoading = true;
            field.ShowRowGrandTotals = true;
            itemsReader.pivotField = field;
            extLstReader.pivotField = field;
            base.OnBeforeLoad();
        }

        /// <summary>
        /// Maps field attributes onto the current PivotField2. Names are matched case-sensitively,
        /// and unlisted names are ignored.
        /// </summary>
        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            switch (reader.ReadRawString())
            {
                case "allDrilled":
                    field.IsCollapsed = reader.ReadBool();
                    break;
                case "autoShow":
                    field.IsFiltered = reader.ReadBool();
                    break;
                case "avgSubtotal":
                    field.AverageSubtotal = reader.ReadBool();
                    break;
                case "axis":
                    // Enum.Parse ignores case here, accepts numeric strings too, and throws
                    // ArgumentException for a name that is not a member of the enum.
                    field.Axis = (PivotFieldAxis)System.Enum.Parse(typeof(PivotFieldAxis), reader.ReadString(), true);
                    break;
                case "compact":
                    field.ShowTotalsRow = reader.ReadBool();
                    break;
                case "countASubtotal":
                    field.CountSubtotal = reader.ReadBool();
                    break;
                case "countSubtotal":
                    field.CountNumsSubtotal = reader.ReadBool();
                    break;
                case "dataField":
                    field.IsDataField = reader.ReadBool();
                    break;
                case "dataSourceSort":
                    field.IsSorted = reader.ReadBool();
                    break;
                case "defaultAttributeDrillState":
                    field.HasCustomSort = reader.ReadBool();
                    break;
                case "defaultSubtotal":
                    field.IsAutomaticSubtotal = reader.ReadBool();
                    break;
                case "dragOff":
                    field.CanHide = reader.ReadBool();
                    break;
                case "dragToCol":
                    field.CanMoveToCols = reader.ReadBool();
                    break;
                case "dragToData":
                    field.CanMoveToValues = reader.ReadBool();
                    break;
                case "dragToPage":
                    field.CanMoveToPage = reader.ReadBool();
                    break;
                case "dragToRow":
                    field.CanMoveToRows = reader.ReadBool();
                    break;
                case "hiddenLevel":
                    field.ShowAllItems = reader.ReadBool();
                    break;
                case "hideNewItems":
                    field.ShowDetail = reader.ReadBool();
                    break;
                case "includeNewItemsInFilter":
                    field.RepeatLabels = reader.ReadBool();
                    break;
                case "insertBlankRow":
                    field.ShowEmptyRows = reader.ReadBool();
                    break;
                case "insertPageBreak":
                    field.IsOutline = reader.ReadBool();
                    break;
                case "itemPageCount":
                    field.ItemLimit = reader.ReadInt();
                    break;
                case "maxSubtotal":
                    field.MaxSubtotal = reader.ReadBool();
                    break;
                case "measureFilter":
                    field.IsAutoSort = reader.ReadBool();
                    break;
                case "minSubtotal":
                    field.MinSubtotal = reader.ReadBool();
                    break;
                case "multipleItemSelectionAllowed":
                    field.IsStale = reader.ReadBool();
                    break;
                case "name":
                    field.CustomName = reader.ReadString();
                    break;
                case "nonAutoSortDefault":
                    field.HasNumberFormat = reader.ReadBool();
                    break;
                // The id is translated through the context's ColumnIndexMap only when the map
                // exists and holds the key. Example: with {164: 3}, id 164 gives 3, while id 165
                // leaves NumberFormatId unchanged.
                case "numFmtId":
                    var formatId = reader.ReadInt();
                    if (((JsonPartReader)this).Workbook.ColumnIndexMap != null && ((JsonPartReader)this).Workbook.ColumnIndexMap.ContainsKey(formatId))
                        field.NumberFormatId = ((JsonPartReader)this).Workbook.ColumnIndexMap[formatId];
                    break;
                case "outline":
                    field.ColumnTotalsEnabled = reader.ReadBool();
                    break;
                case "productSubtotal":
                    field.ProductSubtotal = reader.ReadBool();
                    break;
                case "rankBy":
                    field.GroupIndex = reader.ReadInt();
                    break;
                case "serverField":
                    field.IsInsertedBlank = reader.ReadBool();
                    break;
                case "showAll":
                    field.ShowRowGrandTotals = reader.ReadBool();
                    break;
                case "showDropDowns":
                    field.IsAutoSortEnabled = reader.ReadBool();
                    break;
                case "showPropAsCaption":
                    field.RepeatItemLabels = reader.ReadBool();
                    break;
                case "showPropCell":
                    field.IsAutoFormat = reader.ReadBool();
                    break;
                case "showPropTip":
                    field.IsRetained = reader.ReadBool();
                    break;
                case "sortType":
                    field.SortMode = (PivotItemSortOrder)System.Enum.Parse(typeof(PivotItemSortOrder), reader.ReadString(), true);
                    break;
                case "stdDevPSubtotal":
                    field.StdDevPSubtotal = reader.ReadBool();
                    break;
                case "stdDevSubtotal":
                    field.StdDevSubtotal = reader.ReadBool();
                    break;
                case "subtotalCaption":
                    field.Caption = reader.ReadString();
                    break;
                case "subtotalTop":
                    field.AutoRefresh = reader.ReadBool();
                    break;
                case "sumSubtotal":
                    field.SumSubtotal = reader.ReadBool();
                    break;
                case "topAutoShow":
                    field.IsVisibleFlag = reader.ReadBool();
                    break;
                case "uniqueMemberProperty":
                    field.Comment = reader.ReadString();
                    break;
                case "varPSubtotal":
                    field.VarPSubtotal = reader.ReadBool();
                    break;
                case "varSubtotal":
                    field.VarSubtotal = reader.ReadBool();
                    break;
            }
        }

        /// <summary>
        /// A field that received any items is marked expanded. Loading is switched off before the
        /// field is appended, so the index given in OnBeforeLoad matches its position unless
        /// something else adds fields in between.
        /// </summary>
        public override void OnAfterLoad()
        {
            if (field.ItemCollection.Count > 0)
            {
                field.IsExpanded = true;
            }

            field.IsLoading = false;
            Workbook.PivotFields.Add(field);
        }
    }

    /// <summary>
    /// Reads the items array of one pivot field into that field's ItemCollection. The pivotField
    /// target is assigned by PivotFieldReader.OnBeforeLoad before this reader runs.
    /// </summary>
    internal class PivotItemsReader : PivotTableBaseReader
    {
        public PivotField2 pivotField;

        public PivotItemsReader(WorkbookContext context)
        {
            ((JsonPartReader)this).Workbook = context;
            SetPartInfo("items", 6);
        }

        /// <summary>
        /// Reads the whole items array directly, with ResolveStrings set from PreserveRaw.
        /// </summary>
        public override void WriteTo(JsonReaderBase reader)
        {
            reader.ResolveStrings = PreserveRaw;
            ReadItems(reader);
        }

        private void ReadItems(JsonReaderBase reader)
        {
            int depth = reader.GetDepth();

            while (reader.Read())
            {
                if (Newtonsoft.Json.JsonToken.EndArray == reader.GetTokenType() && depth == reader.GetDepth())
                    return;

                if (Newtonsoft.Json.JsonToken.StartObject == reader.GetTokenType())
                {
                    // Refresh is suppressed while the item's properties are set and restored just
                    // before the item is added to the field.
                    var item = new PivotItem3(pivotField);
                    bool visibleRead = false;

                    item.SuppressRefresh = true;

                    while (reader.Read())
                    {
                        if (Newtonsoft.Json.JsonToken.EndObject == reader.GetTokenType() && reader.GetDepth() == depth + 1)
                            break;

                        if (Newtonsoft.Json.JsonToken.PropertyName == reader.GetTokenType())
                        {
                            switch (reader.ReadRawString())
                            {
                                case "c":
                                    item.IsHidden = reader.ReadBool();
                                    break;
                                case "d":
                                    item.IsFiltered = reader.ReadBool();
                                    break;
                                case "e":
                                    item.IsIncluded = reader.ReadBool();
                                    break;
                                case "h":
                                    item.Selected = reader.ReadBool();
                                    break;
                                case "m":
                                    item.IsManual = reader.ReadBool();
                                    break;
                                case "n":
                                    item.Label = reader.ReadString();
                                    break;
                                case "s":
                                    item.IsDefault = reader.ReadBool();
                                    break;
                                case "sd":
                                    item.Visible = reader.ReadBool();
                                    visibleRead = true;
                                    break;
                                case "t":
                                    item.Source = (PivotSubtotalType)System.Enum.Parse(typeof(PivotSubtotalType), reader.ReadString(), true);
                                    break;
                                case "x":
                                    item.Index = reader.ReadInt();
                                    break;
                            }
                        }
                    }

                    // An item without "sd" is visible. Example: {"x":3} gives Index 3 and Visible
                    // true, while {"x":4,"sd":false} gives Visible false.
                    if (!visibleRead)
                    {
                        item.Visible = true;
                    }
                    item.SuppressRefresh = false;

                    this.pivotField.ItemCollection.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Reads the extLst part of a pivot field, setting PartName and Index directly instead of
    /// through SetPartInfo. It digs through nested arrays and objects for "fillDownLabels" and
    /// stores that flag on the field.
    /// </summary>
    internal class PivotFieldExtLstReader : PivotTableBaseReader
    {
        public PivotField2 pivotField;

        public PivotFieldExtLstReader()
        {
            this.PartName = "extLst";
            this.Index = 6;
        }

        /// <summary>
        /// Closing tokens are matched by fixed offsets from the entry depth: the outer array at
        /// depth, its objects at depth + 1, the inner "c_" array at depth + 2, and that array's
        /// objects at depth + 3.
        /// </summary>
        public override void ReadChildren(JsonReaderBase reader)
        {
            int depth = reader.GetDepth();

            while (reader.Read())
            {
                if (Newtonsoft.Json.JsonToken.EndArray == reader.GetTokenType() && depth == reader.GetDepth())
                    return;

                if (Newtonsoft.Json.JsonToken.StartObject == reader.GetTokenType())
                {
                    while (reader.Read())
                    {
                        if (Newtonsoft.Json.JsonToken.EndObject == reader.GetTokenType() && reader.GetDepth() == depth + 1)
                            break;

                        if (Newtonsoft.Json.JsonToken.PropertyName == reader.GetTokenType() && reader.ReadRaw() as string == "c_")
                        {
                            while (reader.Read())
                            {
                                if (Newtonsoft.Json.JsonToken.EndArray == reader.GetTokenType() && (depth + 2) == reader.GetDepth())
                                    break;

                                if (Newtonsoft.Json.JsonToken.StartObject == reader.GetTokenType())
                                {
                                    while (reader.Read())
                                    {
                                        if (Newtonsoft.Json.JsonToken.EndObject == reader.GetTokenType() && (depth + 3) == reader.GetDepth())
                                            break;

                                        if (Newtonsoft.Json.JsonToken.PropertyName == reader.GetTokenType() && reader.ReadRaw() as string == "fillDownLabels")
                                        {
                                            pivotField.ShowSubtotalsInline = reader.ReadBool();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads rowFields or colFields. Each element's "x" field index is appended, in document order,
    /// to one of the table's axis field lists, chosen by isRow.
    /// </summary>
    internal class RowColFieldsReader : PivotTableBaseReader
    {
        private readonly bool isRow;

        /// <summary>
        /// The flag picks both the part name this reader answers to and the list it fills.
        /// </summary>
        public RowColFieldsReader(bool forRow)
        {
            isRow = forRow;
            string name = "rowFields";

            if (!forRow)
                name = "colFields";

            SetPartInfo(name, 2);
        }

        public override void ReadChildren(JsonReaderBase reader)
        {
            int depth = reader.GetDepth();

            while (reader.Read())
            {
                if (Newtonsoft.Json.JsonToken.EndArray == reader.GetTokenType() && depth == reader.GetDepth())
                    return;

                if (Newtonsoft.Json.JsonToken.StartObject == reader.GetTokenType())
                {
                    while (reader.Read())
                    {
                        if (Newtonsoft.Json.JsonToken.EndObject == reader.GetTokenType() && reader.GetDepth() == depth + 1)
                            break;

                        if (Newtonsoft.Json.JsonToken.PropertyName == reader.GetTokenType() && reader.ReadRawString() == "x")
                        {
                            if (isRow)
                                Workbook.ColAxisFields.Add(reader.ReadInt());
                            else
                                Workbook.RowAxisFields.Add(reader.ReadInt());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads rowItems or colItems into a list of PivotFieldSettings. Each element gives a subtotal
    /// placement, a position, a level index and a list of item indexes.
    /// </summary>
    internal class RowColItemsReader : PivotTableBaseReader
    {
        private readonly bool isRow;

        public RowColItemsReader(bool forRow)
        {
            isRow = forRow;
            string name = "rowItems";

            if (!forRow)
                name = "colItems";

            SetPartInfo(name, 2);
        }

        /// <summary>
        /// The target list is replaced with a new one each time this runs, so a second rowItems or
        /// colItems part replaces the first rather than adding to it.
        /// </summary>
        public override void ReadChildren(JsonReaderBase reader)
        {
            if (isRow)
                this.Workbook.RowItemList = new System.Collections.Generic.List<PivotFieldSettings>();
            else
                this.Workbook.ColItemList = new System.Collections.Generic.List<PivotFieldSettings>();

            int depth = reader.GetDepth();

            while (reader.Read())
            {
                if (Newtonsoft.Json.JsonToken.EndArray == reader.GetTokenType() && depth == reader.GetDepth())
                    return;

                if (Newtonsoft.Json.JsonToken.StartObject == reader.GetTokenType())
                {
                    PivotFieldSettings item = new PivotFieldSettings(null);

                    while (reader.Read())
                    {
                        if (Newtonsoft.Json.JsonToken.EndObject == reader.GetTokenType() && reader.GetDepth() == depth + 1)
                            break;

                        if (Newtonsoft.Json.JsonToken.PropertyName == reader.GetTokenType())
                        {
                            switch (reader.ReadRawString())
                            {
                                case "t":
                                    // Enum.Parse ignores case here and throws ArgumentException
                                    // for a name that is not a member of PivotSubtotalType.
                                    item.Placement = (PivotSubtotalType)System.Enum.Parse(typeof(PivotSubtotalType), reader.ReadString(), true);
                                    break;
                                case "r":
                                    item.Position = reader.ReadInt();
                                    break;
                                case "i":
                                    item.LevelIndex = reader.ReadInt();
                                    break;
                                case "c_":
                                    ReadIndexes(reader, item);
                                    break;
                            }
                        }
                    }

                    if (isRow)
                        this.Workbook.RowItemList.Add(item);
                    else
                        this.Workbook.ColItemList.Add(item);
                }
            }
        }

        /// <summary>
        /// Every object in the index array adds exactly one entry. A missing "v" adds 0. Example:
        /// [{"v":2},{}] appends 2 and then 0.
        /// </summary>
        private void ReadIndexes(JsonReaderBase reader, PivotFieldSettings item)
        {
            int depth = reader.GetDepth();

            while (reader.Read())
            {
                if (Newtonsoft.Json.JsonToken.EndArray == reader.GetTokenType() && depth == reader.GetDepth())
                    return;

                if (Newtonsoft.Json.JsonToken.StartObject == reader.GetTokenType())
                {
                    int index = 0;

                    while (reader.Read())
                    {
                        if (Newtonsoft.Json.JsonToken.EndObject == reader.GetTokenType() && reader.GetDepth() == depth + 1)
                            break;

                        if (Newtonsoft.Json.JsonToken.PropertyName == reader.GetTokenType() && reader.ReadRawString() == "v")
                        {
                            index = reader.ReadInt();
                        }
                    }

                    item.ItemIndexes.Add(index);
                }
            }
        }
    }

    /// <summary>
    /// Container for the dataFields part. Its single DataFieldReader child builds one model per
    /// element.
    /// </summary>
    internal class DataFieldsReader : PivotTableBaseReader
    {
        public DataFieldsReader(WorkbookContext context)
        {
            SetPartInfo("dataFields", 2);
            Children.Add(new DataFieldReader(context));
        }
    }

    /// <summary>
    /// Builds one DataFieldModel per dataField element and appends it to the table's DataFields in
    /// OnAfterLoad.
    /// </summary>
    internal class DataFieldReader : PivotTableBaseReader
    {
        private DataFieldModel dataField;

        public DataFieldReader(WorkbookContext context)
        {
            ((JsonPartReader)this).Workbook = context;
            SetPartInfo("dataField", 4);
        }

        /// <summary>
        /// The model is built against the PivotTable2 from the hidden Workbook property. base is
        /// called afterwards, although this reader has no children to receive the table.
        /// </summary>
        public override void OnBeforeLoad()
        {
            dataField = new DataFieldModel(this.Workbook);
            dataField.IsLoading = true;
            base.OnBeforeLoad();
        }

        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            switch (reader.ReadRawString())
            {
            case "baseField":
                dataField.BaseField = reader.ReadInt();
                break;
            case "baseItem":
                dataField.BaseItem = reader.ReadInt();
                break;
            case "fld":
                dataField.FieldIndex = reader.ReadInt();
                break;
            case "name":
                dataField.Name = reader.ReadString();
                break;
            // Same translation as for pivot fields: only an id present in ColumnIndexMap changes
            // NumberFormatId.
            case "numFmtId":
                var formatId = reader.ReadInt();
                if (((JsonPartReader)this).Workbook.ColumnIndexMap != null && ((JsonPartReader)this).Workbook.ColumnIndexMap.ContainsKey(formatId))
                    dataField.NumberFormatId = ((JsonPartReader)this).Workbook.ColumnIndexMap[formatId];
                break;
            case "showDataAs":
                dataField.ShowDataAs = DataFieldModel.ParseShowDataAs(reader.ReadString());
                break;
            case "subtotal":
                // Enum.Parse ignores case here and throws ArgumentException for a name that is not
                // a member of ConsolidationFunction.
                dataField.Function = (ConsolidationFunction)System.Enum.Parse(typeof(ConsolidationFunction), reader.ReadString(), true);
                break;
            }
        }

        /// <summary>
        /// Scans the child array for a property named pivotShowAs lying exactly six levels below
        /// the entry depth, and ignores everything else. Because it writes the same member as the
        /// "showDataAs" attribute, whichever of the two is read later wins.
        /// </summary>
        public override void ReadChildren(JsonReaderBase reader)
        {
            int depth = reader.GetDepth();

            while (reader.Read())
            {
                if (Newtonsoft.Json.JsonToken.EndArray == reader.GetTokenType() && depth == reader.GetDepth())
                    return;

                if (Newtonsoft.Json.JsonToken.PropertyName == reader.GetTokenType() && (depth + 6) == reader.GetDepth() && reader.ReadRawString() == "pivotShowAs")
                {
                    dataField.ShowDataAs = DataFieldModel.ParseShowDataAs(reader.ReadString());
                }
            }
        }

        /// <summary>
        /// Loading is switched off before the model is appended to the table's DataFields.
        /// </summary>
        public override void OnAfterLoad()
        {
            dataField.IsLoading = false;
            this.Workbook.DataFields.Add(dataField);
        }
    }

    /// <summary>
    /// Container for the pageFields part. Its single PageFieldReader child builds one entry per
    /// element.
    /// </summary>
    internal class PageFieldsReader : PivotTableBaseReader
    {
        public PageFieldsReader()
        {
            SetPartInfo("pageFields", 2);
            Children.Add(new PageFieldReader());
        }
    }

    /// <summary>
    /// Builds one CellLabel per pageField element and appends it to the table's PageFilters.
    /// </summary>
    internal class PageFieldReader : PivotTableBaseReader
    {
        private CellLabel pageField;

        public PageFieldReader()
        {
            SetPartInfo("pageField", 4);
        }

        /// <summary>
        /// Does not call base, since this reader has no children to pass the table to.
        /// </summary>
        public override void OnBeforeLoad()
        {
            pageField = new CellLabel();
        }

        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            switch (reader.ReadRawString())
            {
            case "cap":
                pageField.Name = reader.ReadString();
                break;
            case "fld":
                pageField.Primary = reader.ReadInt();
                break;
            case "hier":
                pageField.Secondary = reader.ReadInt();
                break;
            case "item":
                pageField.Tertiary = reader.ReadInt();
                break;
            case "name":
                pageField.Title = reader.ReadString();
                break;
            }
        }

        public override void OnAfterLoad()
        {
            this.Workbook.PageFilters.Add(pageField);
        }
    }

    internal class FormatsReader : PivotTableBaseReader
    {
        public FormatsReader(WorkbookContext context)
        {
            SetPartInfo("formats", 2);
            Children.Add(new FormatReader(context));
        }
    }

    /// <summary>
    /// Builds one PivotFormatModel per format element. The action and style id come from
    /// attributes, the pivot area comes from the child array, and the finished model is appended to
    /// the table's ChangedCells.
    /// </summary>
    internal class FormatReader : PivotTableBaseReader
    {
        private PivotFormatModel format;
        private readonly WorkbookContext context;

        public FormatReader(WorkbookContext workbookContext)
        {
            SetPartInfo("format", 4);
            context = workbookContext;
        }

        public override void OnBeforeLoad()
        {
            format = new PivotFormatModel();
        }

        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            switch (reader.ReadRawString())
            {
            case "action":
                format.Action = (PivotFormatType)System.Enum.Parse(typeof(PivotFormatType), reader.ReadString(), true);
                break;
            case "dxfId":
                int index;
                // The style id is translated through context.ColumnIndexes. Example: with {5: 2},
                // dxfId 5 stores 2, while dxfId 7 leaves DxfId unchanged.
                if (context.ColumnIndexes.TryGetValue(reader.ReadInt(), out index))
                {
                    format.DxfId = index;
                }
                break;
            }
        }

        /// <summary>
        /// Each object in the child array is read whole by JsonModelHelper.ReadPivotField. If
        /// several objects appear, the last one becomes the PivotArea.
        /// </summary>
        public override void ReadChildren(JsonReaderBase reader)
        {
            int depth = reader.GetDepth();

            while (reader.Read())
            {
                if (Newtonsoft.Json.JsonToken.EndArray == reader.GetTokenType() && depth == reader.GetDepth())
                    return;

                if (Newtonsoft.Json.JsonToken.StartObject == reader.GetTokenType())
                {
                    format.PivotArea = JsonModelHelper.ReadPivotField(reader);
                }
            }
        }

        public override void OnAfterLoad()
        {
            this.Workbook.ChangedCells.Add(format);
        }
    }

    /// <summary>
    /// Reads the pivotTableStyleInfo part. Six attributes map onto table members; names are matched
    /// case-sensitively, and any other name is ignored.
    /// </summary>
    internal class PivotTableStyleInfoReader : PivotTableBaseReader
    {
        public PivotTableStyleInfoReader()
        {
            SetPartInfo("pivotTableStyleInfo", 2);
        }

        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            switch (reader.ReadRawString())
            {
            case "name":
                Workbook.FilterLabel = reader.ReadString();
                break;
            case "showColHeaders":
                Workbook.IsHiddenLayout = reader.ReadBool();
                break;
            case "showColStripes":
                Workbook.IsCompactLayout = reader.ReadBool();
                break;
            case "showLastColumn":
                Workbook.ShowPageBreaks = reader.ReadBool();
                break;
            case "showRowHeaders":
                Workbook.HasCustomSort = reader.ReadBool();
                break;
            case "showRowStripes":
                Workbook.KeepAlive = reader.ReadBool();
                break;
            }
        }
    }
}
