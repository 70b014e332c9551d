/*
 * Converts worksheet tables to and from JSON. The writer side emits each table's position, header
 * and footer flags, style options, columns, row filter and header, data and footer styles. The
 * reader side parses the same keys back with Newtonsoft.Json into a TableModel. Reading remembers
 * the depth of the opening token and stops at the closing token of that same depth, handing nested
 * objects and arrays to helpers that consume them. Styles given as objects are registered in the
 * workbook layout and referenced by id, styles given as names are kept as strings, and the writer
 * prefers a non-negative id. Tables whose name already exists as a defined name are renamed while
 * reading, and the old-to-new pairs are applied to formula references only after the whole batch
 * is inserted.
 */
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.Core.Table;
using GrapeCity.Documents.Excel.Resources;

using Microsoft.Extensions.Logging;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// All members are static, and the only static state is the logger, so calls made for different
  /// worksheets share nothing else.
  /// </summary>
  internal class TableSerializer
  {
    /// <summary>
    /// These constants are JSON key names, and several also serve as case labels in the reader
    /// switches, so changing one alters both the written key and the key the reader recognizes.
    /// </summary>
    private const string name = "name";
    private const string tables = "tables";
    private const string style = "style";
    private const string showHeader = "showHeader";
    private const string showFooter = "showFooter";
    private const string buildInName = "buildInName";
    private const string highlightFirstColumn = "highlightFirstColumn";
    private const string highlightLastColumn = "highlightLastColumn";
    private const string bandRows = "bandRows";
    private const string bandColumns = "bandColumns";
    private const string rowFilter = "rowFilter";
    private const string columns = "columns";
    private const string id = "id";
    private const string allowAutoExpand = "allowAutoExpand";
    private const string expandBoundRows = "expandBoundRows";

    /// <summary>
    /// Used only to log the invalid-range error that DeserializeTable raises just before it throws.
    /// </summary>
    private static readonly ILogger Logger = LogHelper.GetLogger<TableSerializer>();

    /// <summary>
    /// Writes the sheet's tables as one JSON array in collection order, and an empty collection
    /// yields an empty array. The caller must have the writer at a position where a value is
    /// allowed, such as right after a property name.
    /// </summary>
    internal static void WriteTables(Worksheet3 serializer, ISheetTables collection, JsonStreamWriter2 jw)
    {
      jw.StartArray();
      for (int i = 0; i < collection.Tables.Count; i++)
      {
        Serialize(serializer, collection.Tables[i], jw);
      }
      jw.EndArray();
    }

    /// <summary>
    /// Builds a standalone JSON array string for the whole collection with a fresh in-memory
    /// writer; DeserializeTables accepts this string back.
    /// </summary>
    internal static string SerializeTables(Worksheet3 serializer, ISheetTables collection)
    {
      var jw = new StringJsonWriter();
      TableSerializer.WriteTables(serializer, collection, jw);
      return jw.ToString();
    }

    /// <summary>
    /// Produces the JSON object for a single table; the public DeserializeTable overload that takes
    /// a string reads it back.
    /// </summary>
    internal static string SerializeTable(Worksheet3 serializer, TableModel table)
    {
      var jw = new StringJsonWriter();
      Serialize(serializer, table, jw);
      return jw.ToString();
    }

    /// <summary>
    /// Keys are written in a fixed order, but the reader dispatches on key names, so the order does
    /// not affect reading. Some keys appear in only one state: autoGenerateColumns only when false,
    /// bindingPath only when non-empty, allowAutoExpand only when false, expandBoundRows only when
    /// true. When a key is absent, the reader leaves the matching property as a new TableModel has
    /// it.
    /// </summary>
    private static void Serialize(Worksheet3 serializer, TableModel table, JsonStreamWriter2 jw)
    {
      jw.StartObject();
      jw.WriteProperty(name, table.Name);
      // The range is written as its top-left cell plus counts; the reader rebuilds a CellRange4
      // from these four numbers and rejects the table unless both counts are positive.
      jw.WriteProperty("row", table.Range.Row);
      jw.WriteProperty("col", table.Range.Column);
      jw.WriteProperty("rowCount", table.Range.RowCount);
      jw.WriteProperty("colCount", table.Range.ColumnCount);

      jw.WriteProperty(showHeader, table.HasHeaderRow);
      jw.WriteProperty(showFooter, table.HasTotalsRow);

      // These four flags are paired with properties of table.SortState. The readers assign
      // highlightFirstColumn, highlightLastColumn and bandColumns back to the same properties, and
      // bandRows to ShowFirstColumn, so any change here must be mirrored in both readers.
      jw.WriteProperty(highlightFirstColumn, table.SortState.ShowHeaderRow);
      jw.WriteProperty(highlightLastColumn, table.SortState.ShowRowStripes);
      jw.WriteProperty(bandRows, table.SortState.ShowFirstColumn);
      jw.WriteProperty(bandColumns, table.SortState.ShowAutoFilter);
      if (table.SortState != null && !string.IsNullOrEmpty(table.SortState.Name))
      {
        string style = table.SortState.Name;
        // For a built-in style the "TableStyle" text is removed, and DeserializeTableStyle adds it
        // back in front of the capitalized value and checks the built-in list again. Example:
        // "TableStyleMedium2" is written as "Medium2". Custom style names are written unchanged.
        if (table.StyleSheet.IsBuiltInStyle(style))
        {
          style = style.Replace("TableStyle", "");
        }
        jw.WriteProperty(TableSerializer.style, style);
      }

      if (!table.IsVisible)
      {
        jw.WriteProperty("autoGenerateColumns", false);
      }

      if (!string.IsNullOrEmpty(table.Comment))
      {
        jw.WriteProperty("bindingPath", table.Comment);
      }

      // The column array is written inline as the value of the columns key; EndProperty closes the
      // property after SerializeColumns has ended the array.
      jw.WritePropertyName("columns");
      SerializeColumns(serializer, table, jw);
      jw.EndProperty();

      // rowFilter is always written, even for a table without a filter, because SerializeRowFilter
      // opens its object unconditionally.
      SerializeRowFilter(serializer, table, jw);

      if (!table.needsRefresh)
      {
        jw.WriteProperty("allowAutoExpand", false);
      }

      if (table.Locked)
      {
        jw.WriteProperty("expandBoundRows", true);
      }

      // Each of the three table styles has two sources: a non-negative layout id, written as a
      // full style object, or else a name, written only if the render context resolves it. If the
      // id is non-negative but the layout has no style for it, nothing is written for that key and
      // the name is not tried. headerStyle pairs with HeaderOffset and HeaderFormat, dataStyle
      // with RowSize and TotalFormat, and footerStyle with TotalRowOffset and RowFormat; the
      // readers fill the same pairs.
      if (table.HeaderOffset >= 0)
      {
        SerializeStyleValue(serializer, jw, "headerStyle", table.HeaderOffset);
      }
      else if (table.HeaderFormat != null && serializer.Workbook2.RenderContext.GetStyleByName(table.HeaderFormat) != null)
      {
        jw.WriteProperty("headerStyle", table.HeaderFormat);
      }

      if (table.RowSize >= 0)
      {
        SerializeStyleValue(serializer, jw, "dataStyle", table.RowSize);
      }
      else if (table.TotalFormat != null && serializer.Workbook2.RenderContext.GetStyleByName(table.TotalFormat) != null)
      {
        jw.WriteProperty("dataStyle", table.TotalFormat);
      }

      if (table.TotalRowOffset >= 0)
      {
        SerializeStyleValue(serializer, jw, "footerStyle", table.TotalRowOffset);
      }
      else if (table.RowFormat != null && serializer.Workbook2.RenderContext.GetStyleByName(table.RowFormat) != null)
      {
        jw.WriteProperty("footerStyle", table.RowFormat);
      }

      jw.EndObject();
    }

    /// <summary>
    /// Looks up a style by id among the layout's column styles and writes it as an object under the
    /// given key. A missing style omits the key entirely rather than writing null. On reading, the
    /// object is registered again through AddColumnStyle and whatever id that returns is stored.
    /// </summary>
    private static void SerializeStyleValue(
      Worksheet3 serializer, JsonStreamWriter2 jw, string name, int id)
    {
      var style = serializer.Workbook2.RenderContext.Layout.GetColumnStyle(id);
      if (style != null)
      {
        jw.WritePropertyName(name);
        jw.StartObject();
        StyleWriter.WriteCellFormat(serializer.Workbook2, style, jw, false, null);
        jw.EndObject();
        jw.EndProperty();
      }
    }

    /// <summary>
    /// The reader undoes each adjustment made here, so the two methods must change together: the
    /// range row shift, sortInfo against IsValueFilter, button visibility against IsInverted, and
    /// the dialog key pairing.
    /// </summary>
    private static void SerializeRowFilter(
      Worksheet3 serializer, TableModel table, JsonStreamWriter2 jw)
    {
      jw.WritePropertyName("rowFilter");
      jw.StartObject();

      AutoFilterColumn autoFilter = table.AutoFilter.AutoFilter;

      jw.WritePropertyName("range");
      jw.StartObject();
      // A filter without a range falls back to the table range minus its totals row. The written
      // range drops the first row (row + 1, rowCount - 1), and DeserializeRowFilter adds it back.
      // Example: a range at row 4 with 11 rows is written as row 5, rowCount 10 and read back as
      // row 4, rowCount 11.
      var range = autoFilter.Range;
      if (range.IsEmpty)
      {
        range = table.RangeWithoutTotals;
      }
      jw.WriteProperty("row", range.Row + 1);
      jw.WriteProperty("rowCount", range.RowCount - 1);
      jw.WriteProperty("col", range.Column);
      jw.WriteProperty("colCount", range.ColumnCount);

      jw.EndObject();
      jw.EndProperty();

      // Sorting comes from the filter's own sort state, or from the table-level one when that is
      // null.
      var sortState = autoFilter.SortState ?? table.CellFormats;

      // sortInfo is written only when the sort range lies within the table's columns and at least
      // one sort column exists, and only the first sort column is emitted. ascending is the
      // negation of IsValueFilter; the reader stores its descending flag back into IsValueFilter
      // on a new sort column.
      var valid = sortState != null &&
        table.Range.FirstColumn <= sortState.Range.FirstColumn && table.Range.EndColumn >= sortState.Range.EndColumn;

      if (sortState != null && valid && sortState.Columns != null && sortState.Columns.Count > 0)
      {
        jw.WritePropertyName("sortInfo");
        jw.StartObject();
        jw.WriteProperty("index", sortState.Columns[0].Range.Column);
        jw.WriteProperty("ascending", !sortState.Columns[0].IsValueFilter);

        jw.EndObject();
        jw.EndProperty();
      }

      // The list starts empty, and the same instance is passed to both calls.
      var visibleIndexList = new List<int>();

      SheetSerializer2.WriteFilterItemMap(serializer, jw, autoFilter, visibleIndexList);
      SheetSerializer2.WriteFilteredColumns(autoFilter, jw, visibleIndexList);

      jw.WritePropertyName("filterButtonVisibleInfo");
      jw.StartObject();
      // Maps each condition cell's column id to !IsInverted. When two cells share a column id, the
      // first one wins and later ones are skipped, which also keeps Add from throwing on a
      // duplicate key.
      var filterConditionDict = new Dictionary<int, bool>();
      foreach (var nullableCondition in autoFilter.Cells)
      {
        if (nullableCondition != null && !filterConditionDict.ContainsKey(nullableCondition.ColumnId))
        {
          filterConditionDict.Add(nullableCondition.ColumnId, !nullableCondition.IsInverted);
        }
      }
      // A filter without a range shows no buttons by default, whatever the table flag says.
      var showFilterButton = table.ShowAutoFilter;
      if (autoFilter.Range.IsEmpty)
      {
        showFilterButton = false;
      }

      bool hasShowFilterButton = false;
      // One entry per column of the range chosen above, keyed "0", "1" and so on with invariant
      // formatting. A column with a condition cell uses that cell's value, and the others use the
      // default. Example: 3 columns, default true, and one cell for column 1 with IsInverted true
      // gives {"0":true,"1":false,"2":true}.
      for (int index = 0; index < range.ColumnCount; index++)
      {
        bool dropdown;
        if (!filterConditionDict.TryGetValue(index, out dropdown))
        {
          dropdown = showFilterButton;
        }

        if (dropdown)
        {
          hasShowFilterButton = true;
        }
        jw.WriteProperty(index.ToString(InvariantFormats.Culture), dropdown);
      }
      jw.EndObject();
      jw.EndProperty();

      jw.WritePropertyName("dialogVisibleInfo");
      jw.StartObject();
      // Key names and option properties are paired here exactly as DeserializeRowFilter pairs
      // them, so a rename must be made in both places.
      jw.WriteProperty("sortByValue", autoFilter.Options.ShowFilterOptions);
      jw.WriteProperty("sortByColor", autoFilter.Options.ShowSearchBox);
      jw.WriteProperty("filterByColor", autoFilter.Options.ShowDropdown);
      jw.WriteProperty("filterByValue", autoFilter.Options.ShowSortOptions);
      jw.WriteProperty("listFilterArea", autoFilter.Options.ShowSelectAll);
      jw.EndObject();
      jw.EndProperty();

      // The overall flag is true only when the default is on and at least one column button ended
      // up visible; in the example above it is true.
      jw.WriteProperty("showFilterButton", showFilterButton && hasShowFilterButton);

      jw.EndObject();
      jw.EndProperty();
    }

    /// <summary>
    /// Writes one object per column in list order. id is the 1-based position rather than a stored
    /// value, and the reader skips it, so columns are matched up again by their order alone.
    /// Optional keys are omitted when null or empty.
    /// </summary>
    private static void SerializeColumns(Worksheet3 serializer, TableModel table, JsonStreamWriter2 jw)
    {
      jw.StartArray();
      for (int i = 0; i < table.Columns.Count; i++)
      {
        TableColumn column = table.Columns[i];
        jw.StartObject();

        jw.WriteProperty(id, i + 1);
        jw.WriteProperty("name", column.Name);

        if (!string.IsNullOrEmpty(column.CalculatedFormula))
        {
          jw.WriteProperty("dataField", column.CalculatedFormula);
        }

        if (column.TotalsRowLabel != null)
        {
          jw.WriteProperty("footerValue", column.TotalsRowLabel);
        }

        if (column.Style != null)
        {
          CellTypeSerializer.WriteCellType(serializer.Workbook2, column.Style, jw);
        }

        // An empty formula text omits the key. On reading, the formula is either applied to the
        // column directly or deferred through nameToFormula.
        string formula = column.GetFormulaText();
        if (!string.IsNullOrEmpty(formula))
        {
          jw.WriteProperty("dataAreaFormula", formula);
        }

        // Uses the same id-or-name precedence as the table-level styles: headerStyle uses
        // RowOffset or Caption, dataStyle uses SortIndex or Comment, and footerStyle uses
        // ColumnOffset or Description. DeserializeTableColumns fills the same pairs.
        if (column.RowOffset >= 0)
        {
          SerializeStyleValue(serializer, jw, "headerStyle", column.RowOffset);
        }
        else if (column.Caption != null && serializer.Workbook2.RenderContext.GetStyleByName(column.Caption) != null)
        {
          jw.WriteProperty("headerStyle", column.Caption);
        }

        if (column.SortIndex >= 0)
        {
          SerializeStyleValue(serializer, jw, "dataStyle", column.SortIndex);
        }
        else if (column.Comment != null && serializer.Workbook2.RenderContext.GetStyleByName(column.Comment) != null)
        {
          jw.WriteProperty("dataStyle", column.Comment);
        }

        if (column.ColumnOffset >= 0)
        {
          SerializeStyleValue(serializer, jw, "footerStyle", column.ColumnOffset);
        }
        else if (column.Description != null && serializer.Workbook2.RenderContext.GetStyleByName(column.Description) != null)
        {
          jw.WriteProperty("footerStyle", column.Description);
        }

        jw.EndObject();
      }
      jw.EndArray();
    }


    /// <summary>
    /// Reads an array of table objects and stops at the EndArray at the starting depth, so arrays
    /// nested inside a table do not end the loop. Each table is inserted at the current count,
    /// which appends it. Renames caused by name collisions accumulate in newNames for the caller to
    /// apply. With inSheet true, each object is parsed but DeserializeTable returns before
    /// inserting it.
    /// </summary>
    public static void ReadTableArray(
      Worksheet3 serializer, Dictionary<string, string> newNames, Newtonsoft.Json.JsonTextReader jsonReader,
      bool inSheet, Dictionary<string, string> nameToFormula)
    {
      // A fresh reader reports depth 0 before its first Read, and its StartArray and closing
      // EndArray are both at depth 0, so the same check serves fresh readers and readers already
      // positioned on the array.
      int depth = jsonReader.Depth;
      while (jsonReader.Read())
      {
        if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == jsonReader.Depth)
        {
          break;
        }
        if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
          DeserializeTable(
            serializer, newNames, jsonReader, inSheet, serializer.Tables.Tables.Count, nameToFormula);
      }
    }

    /// <summary>
    /// Parses a JSON array string such as SerializeTables produces, appends every table to the
    /// sheet, and then applies all collected renames in one pass after the last table is inserted.
    /// </summary>
    public static void DeserializeTables(
      Worksheet3 serializer, string jsonString,
      Dictionary<string, string> nameToFormula)
    {
      var jr = new Newtonsoft.Json.JsonTextReader(new StringReader(jsonString));
      var newNames = new Dictionary<string, string>();
      ReadTableArray(serializer, newNames, jr, false, nameToFormula);

      ApplyDefinedNames(serializer, newNames);
    }

    /// <summary>
    /// Parses one table object string, inserts it at the given index, and then applies any rename
    /// the insertion caused.
    /// </summary>
    public static void DeserializeTable(
      Worksheet3 serializer, string jsonString,
      int index, Dictionary<string, string> nameToFormula)
    {
      var jr = new Newtonsoft.Json.JsonTextReader(new StringReader(jsonString));
      var newNames = new Dictionary<string, string>();
      DeserializeTable(serializer, newNames, jr, false, index, nameToFormula);

      ApplyDefinedNames(serializer, newNames);
    }

    /// <summary>
    /// For each renamed table, rewrites references from the old name to the new one, first in the
    /// sheet's cell data and then through CalculationOptions.Workbook. A formula error from the
    /// second step is rethrown as a new InvalidFormulaException whose message wraps the original
    /// one, and entries processed earlier stay renamed. Example pair: "Sales" to "Sales_Q1".
    /// </summary>
    public static void ApplyDefinedNames(Worksheet3 serializer, Dictionary<string, string> newNames)
    {
      foreach (var kvp in newNames)
      {
        serializer.CellData.RenameReferences(kvp.Key, kvp.Value);
        try
        {
          serializer.CalculationOptions.Workbook.RenameReferences(kvp.Key, kvp.Value);
        }
        catch (InvalidFormulaException ex)
        {
          throw new InvalidFormulaException(
            $"The formula in defined names is invalid! [{ex.Message}]");
        }
      }
    }

    /// <summary>
    /// The reader must be on the table's StartObject, or before it for a fresh reader. Parsing ends
    /// at the EndObject of the same depth, and the table is inserted at index only when inSheet is
    /// false and the range is valid.
    /// </summary>
    private static void DeserializeTable(
      Worksheet3 serializer, Dictionary<string, string> newNames, Newtonsoft.Json.JsonTextReader jsonReader, bool inSheet,
      int index, Dictionary<string, string> nameToFormula)
    {
      int depth = jsonReader.Depth;
      TableStyleDefinition style = null;
      TableModel table = new TableModel();
      table.SortState = new Core.Table.TableStyleOptions();
      // Range values start at -1, so a missing rowCount or colCount fails the positive check below
      // and raises the invalid-range error. When their keys are absent, showHeader defaults to
      // true, showFooter to false and bandRows to true.
      int row = -1, col = -1, rowCount = -1, colCount = -1;
      bool showHeader = true;
      bool showFooter = false;
      bool bandRows = true;
      // Collects row indexes from the rowFilter's filteredOutRows array; those rows are hidden
      // only after the table has been inserted.
      var filteredOutRows = new List<int>();
      NamedStyle dataStyle = null;
      NamedStyle footerStyle = null;
      NamedStyle headerStyle = null;

      while (jsonReader.Read())
      {
        // Only the EndObject at the table's own depth ends the loop, so the end of a nested style
        // or rowFilter object does not stop it.
        if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == jsonReader.Depth)
        {
          break;
        }
        if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
        {
          // Each case reads its own value token: most call Read and convert Value, while
          // ReadAsBoolean, ReadAsString and the helper readers advance by themselves. Integers use
          // invariant culture, and Convert.ToBoolean accepts a JSON boolean, a number (non-zero is
          // true) or a true/false string.
          switch (jsonReader.Value as string)
          {
            case name:
              jsonReader.Read();
              table.Name = jsonReader.Value as string;
              break;
            case "row":
              jsonReader.Read();
              row = Convert.ToInt32(jsonReader.Value, InvariantFormats.Culture);
              break;
            case "col":
              jsonReader.Read();
              col = Convert.ToInt32(jsonReader.Value, InvariantFormats.Culture);
              break;
            case "rowCount":
              jsonReader.Read();
              rowCount = Convert.ToInt32(jsonReader.Value, InvariantFormats.Culture);
              break;
            case "colCount":
              jsonReader.Read();
              colCount = Convert.ToInt32(jsonReader.Value, InvariantFormats.Culture);
              break;
            case "showHeader":
              jsonReader.Read();
              showHeader = Convert.ToBoolean(jsonReader.Value);
              break;
            case "showFooter":
              jsonReader.Read();
              showFooter = Convert.ToBoolean(jsonReader.Value);
              break;
            case highlightFirstColumn:
              jsonReader.Read();
              table.SortState.ShowHeaderRow = Convert.ToBoolean(jsonReader.Value);
              break;
            case highlightLastColumn:
              jsonReader.Read();
              table.SortState.ShowRowStripes = Convert.ToBoolean(jsonReader.Value);
              break;
            case "bandRows":
              jsonReader.Read();
              bandRows = Convert.ToBoolean(jsonReader.Value);
              break;
            case bandColumns:
              jsonReader.Read();
              table.SortState.ShowAutoFilter = Convert.ToBoolean(jsonReader.Value);
              break;
            case "style":
              // The style is parsed immediately but applied only after insertion, and only when it
              // has a name.
              style = DeserializeTableStyle(serializer.Drawings2, jsonReader);
              break;
            case "autoGenerateColumns":
              // A null or missing boolean leaves IsVisible unchanged.
              var autoGenerateColumns = jsonReader.ReadAsBoolean();
              if (autoGenerateColumns.HasValue)
              {
                table.IsVisible = autoGenerateColumns.Value;
              }
              break;
            case "bindingPath":
              table.Caption = jsonReader.ReadAsString();
              break;
            // Columns are read in order and appended to table.Columns. When nameToFormula is
            // non-null, their data-area formulas are collected there instead of being applied.
            case "columns":
              jsonReader.Read();
              DeserializeTableColumns(table, jsonReader, nameToFormula, serializer);
              break;
            case rowFilter:
              jsonReader.Read();
              DeserializeRowFilter(serializer, table, jsonReader, filteredOutRows);
              break;
            case allowAutoExpand:
              jsonReader.Read();
              table.needsRefresh = Convert.ToBoolean(jsonReader.Value);
              break;
            case expandBoundRows:
              jsonReader.Read();
              table.Locked = Convert.ToBoolean(jsonReader.Value);
              break;
            // The value is either a plain string, kept as TotalFormat for the writer's name
            // fallback, or a nested object returned as a StringBuilder. The object is re-parsed
            // with its own reader into a NamedStyle and registered after the loop, and other value
            // kinds are ignored. footerStyle and headerStyle below follow the same pattern with
            // RowFormat and HeaderFormat.
            case "dataStyle":
              var dataStyleAttr = SheetSerializer2.ReadJsonValue(jsonReader);
              switch (dataStyleAttr)
              {
                case string styleName:
                  table.TotalFormat = styleName;
                  break;
                case StringBuilder styleStringBuilder:
                  using (var styleReader = new Newtonsoft.Json.JsonTextReader(new StringReader(styleStringBuilder.ToString())))
                  {
                    dataStyle = SheetSerializer2.ReadCellStyle(styleReader, null);
                  }
                  break;
              }
              break;
            case "footerStyle":
              var footerStyleAttr = SheetSerializer2.ReadJsonValue(jsonReader);
              switch (footerStyleAttr)
              {
                case string styleName:
                  table.RowFormat = styleName;
                  break;
                case StringBuilder styleStringBuilder:
                  using (var styleReader = new Newtonsoft.Json.JsonTextReader(new StringReader(styleStringBuilder.ToString())))
                  {
                    footerStyle = SheetSerializer2.ReadCellStyle(styleReader, null);
                  }
                  break;
              }
              break;
            case "headerStyle":
              var headerStyleAttr = SheetSerializer2.ReadJsonValue(jsonReader);
              switch (headerStyleAttr)
              {
                case string styleName:
                  table.HeaderFormat = styleName;
                  break;
                case StringBuilder styleStringBuilder:
                  using (var styleReader = new Newtonsoft.Json.JsonTextReader(new StringReader(styleStringBuilder.ToString())))
                  {
                    headerStyle = SheetSerializer2.ReadCellStyle(styleReader, null);
                  }
                  break;
              }
              break;
          }
        }
      }
      // With inSheet true the method stops here. Object-valued table styles are not registered,
      // the range is not checked and the table is not inserted, although column styles and table
      // style definitions may already have been registered during parsing.
      if (inSheet) return;
      // Each object-valued style is added to the layout, and the returned id goes into the field
      // the writer reads for that key, so on the next write the id takes precedence over any name
      // set above.
      if (dataStyle != null)
      {
        var styleId = serializer.Workbook2.RenderContext.Layout.AddColumnStyle(dataStyle.styleResult);
        table.RowSize = styleId;
      }

      if (footerStyle != null)
      {
        var styleId = serializer.Workbook2.RenderContext.Layout.AddColumnStyle(footerStyle.styleResult);
        table.TotalRowOffset = styleId;
      }

      if (headerStyle != null)
      {
        var styleId = serializer.Workbook2.RenderContext.Layout.AddColumnStyle(headerStyle.styleResult);
        table.HeaderOffset = styleId;
      }

      // Both counts must be positive; row and col are not checked here.
      if (rowCount > 0 && colCount > 0)
      {
        var range = new CellRange4(row, col, rowCount, colCount);
        range.Normalize();
        table.range = range;
        // A shown header or totals row counts as exactly one row, and a hidden one as zero.
        table.headerRowCount = showHeader ? 1 : 0;
        table.totalsRowCount = showFooter ? 1 : 0;
        table.totalsChanged = showFooter;
        var definedNames = serializer.Workbook2.CalculationEngine;
        // When the calculation engine already holds a defined name equal to the table's name, the
        // table is renamed by appending an underscore and the sheet name, and the pair is recorded
        // for ApplyDefinedNames. Example: "Sales" on sheet "Q1" becomes "Sales_Q1". Adding the
        // same old name to newNames twice in one batch throws.
        if (definedNames != null && definedNames.Workbook.Contains(table.Name))
        {
          var name = table.Name;
          var newName = table.Name + "_" + serializer.Name;
          table.Name = newName;
          newNames.Add(name, newName);
        }
        // The table is inserted before RegisterName runs, and before the style options, header
        // text and hidden rows are applied.
        serializer.Tables.Tables.Insert(index, table);
        table.RegisterName();

        // A style without a name, such as an unnamed definition with no elements, leaves the style
        // options' name as a new TableStyleOptions has it.
        if (style != null && !string.IsNullOrEmpty(style.Name))
        {
          table.SortState.Name = style.Name;
        }

        table.SortState.ShowFirstColumn = bandRows;

        // The first row of the range is filled with the column names. Columns whose Index is at or
        // past colCount are skipped, so no text lands outside the table.
        if (showHeader)
        {
          foreach (var column in table.Columns)
          {
            if (column.Index >= colCount)
            {
              continue;
            }
            serializer.SetText(range.FirstRow, range.FirstColumn + column.Index, column.Name, false, false);
          }
        }

        // Each filtered-out row is marked in the row axis's hidden runs (ColumnAxis serves rows), as
        // ExcelTable does with the same list.
        foreach (var i in filteredOutRows)
        {
          serializer.ColumnAxis.HiddenRuns.InsertMerge(i, 1);
        }
      }
      else
      {
        // An invalid range is logged and then thrown as ArgumentException; styles registered
        // earlier in this call stay in the layout.
        string message = ResourceStrings.ExceptionRangeInvalid2;
        Logger.LogError(message);
        throw new ArgumentException(message);
      }
    }

    // Reads a table from the JSON reader without adding it to the sheet
    public static TableModel ReadTableModel(
      Worksheet3 serializer, Newtonsoft.Json.JsonTextReader jsonReader, Dictionary<string, string> nameToFormula,
      out TableStyleDefinition style, out List<int> RowFilterVisibleColumns, bool inSheet)
    {
      // Parses exactly as DeserializeTable does, but the filtered-out row indexes go into the
      // RowFilterVisibleColumns out list and the style definition is returned to the caller. The
      // range and the header and totals counts are set only when both counts are positive;
      // otherwise the table comes back without a range and no error is raised. No renaming, header
      // text or row hiding happens here.
      int depth = jsonReader.Depth;
      style = null;
      TableModel table = new TableModel();
      table.SortState = new Core.Table.TableStyleOptions();
      RowFilterVisibleColumns = new List<int>();
      int row = -1, col = -1, rowCount = -1, colCount = -1;
      bool showHeader = true;
      bool showFooter = false;
      bool bandRows = true;
      NamedStyle dataStyle = null;
      NamedStyle footerStyle = null;
      NamedStyle headerStyle = null;
      while (jsonReader.Read())
      {
        if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == jsonReader.Depth)
        {
          break;
        }
        if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
        {
          switch (jsonReader.Value as string)
          {
            case name:
              jsonReader.Read();
              table.Name = jsonReader.Value as string;
              break;
            case "row":
              jsonReader.Read();
              row = Convert.ToInt32(jsonReader.Value, InvariantFormats.Culture);
              break;
            case "col":
              jsonReader.Read();
              col = Convert.ToInt32(jsonReader.Value, InvariantFormats.Culture);
              break;
            case "rowCount":
              jsonReader.Read();
              rowCount = Convert.ToInt32(jsonReader.Value, InvariantFormats.Culture);
              break;
            case "colCount":
              jsonReader.Read();
              colCount = Convert.ToInt32(jsonReader.Value, InvariantFormats.Culture);
              break;
            case "showHeader":
              jsonReader.Read();
              showHeader = Convert.ToBoolean(jsonReader.Value);
              break;
            case "showFooter":
              jsonReader.Read();
              showFooter = Convert.ToBoolean(jsonReader.Value);
              break;
            case highlightFirstColumn:
              jsonReader.Read();
              table.SortState.ShowHeaderRow = Convert.ToBoolean(jsonReader.Value);
              break;
            case highlightLastColumn:
              jsonReader.Read();
              table.SortState.ShowRowStripes = Convert.ToBoolean(jsonReader.Value);
              break;
            case "bandRows":
              jsonReader.Read();
              bandRows = Convert.ToBoolean(jsonReader.Value);
              break;
            case bandColumns:
              jsonReader.Read();
              table.SortState.ShowAutoFilter = Convert.ToBoolean(jsonReader.Value);
              break;
            case "style":
              style = DeserializeTableStyle(serializer.Drawings2, jsonReader);
              break;
            case "autoGenerateColumns":
              var autoGenerateColumns = jsonReader.ReadAsBoolean();
              if (autoGenerateColumns.HasValue)
              {
                table.IsVisible = autoGenerateColumns.Value;
              }
              break;
            case "bindingPath":
              table.Caption = jsonReader.ReadAsString();
              break;
            case "columns":
              jsonReader.Read();
              DeserializeTableColumns(table, jsonReader, nameToFormula, serializer);
              break;
            case rowFilter:
              jsonReader.Read();
              DeserializeRowFilter(serializer, table, jsonReader, RowFilterVisibleColumns);
              break;
            case allowAutoExpand:
              jsonReader.Read();
              table.needsRefresh = Convert.ToBoolean(jsonReader.Value);
              break;
            case expandBoundRows:
              jsonReader.Read();
              table.Locked = Convert.ToBoolean(jsonReader.Value);
              break;
            case "dataStyle":
              var dataStyleAttr = SheetSerializer2.ReadJsonValue(jsonReader);
              switch (dataStyleAttr)
              {
                case string styleName:
                  table.TotalFormat = styleName;
                  break;
                case StringBuilder styleStringBuilder:
                  using (var styleReader = new Newtonsoft.Json.JsonTextReader(new StringReader(styleStringBuilder.ToString())))
                  {
                    dataStyle = SheetSerializer2.ReadCellStyle(styleReader, null);
                  }
                  break;
              }
              break;
            case "footerStyle":
              var footerStyleAttr = SheetSerializer2.ReadJsonValue(jsonReader);
              switch (footerStyleAttr)
              {
                case string styleName:
                  table.RowFormat = styleName;
                  break;
                case StringBuilder styleStringBuilder:
                  using (var styleReader = new Newtonsoft.Json.JsonTextReader(new StringReader(styleStringBuilder.ToString())))
                  {
                    footerStyle = SheetSerializer2.ReadCellStyle(styleReader, null);
                  }
                  break;
              }
              break;
            case "headerStyle":
              var headerStyleAttr = SheetSerializer2.ReadJsonValue(jsonReader);
              switch (headerStyleAttr)
              {
                case string styleName:
                  table.HeaderFormat = styleName;
                  break;
                case StringBuilder styleStringBuilder:
                  using (var styleReader = new Newtonsoft.Json.JsonTextReader(new StringReader(styleStringBuilder.ToString())))
                  {
                    headerStyle = SheetSerializer2.ReadCellStyle(styleReader, null);
                  }
                  break;
              }
              break;
          }
        }
      }
      // With inSheet true the parsed table is returned before its styles are registered and before
      // its range is set.
      if (inSheet)
      {
        return table;
      }
      if (dataStyle != null)
      {
        var styleId = serializer.Workbook2.RenderContext.Layout.AddColumnStyle(dataStyle.styleResult);
        table.RowSize = styleId;
      }

      if (footerStyle != null)
      {
        var styleId = serializer.Workbook2.RenderContext.Layout.AddColumnStyle(footerStyle.styleResult);
        table.TotalRowOffset = styleId;
      }

      if (headerStyle != null)
      {
        var styleId = serializer.Workbook2.RenderContext.Layout.AddColumnStyle(headerStyle.styleResult);
        table.HeaderOffset = styleId;
      }

      if (rowCount > 0 && colCount > 0)
      {
        var range = new CellRange4(row, col, rowCount, colCount);
        range.Normalize();
        table.range = range;
        table.headerRowCount = showHeader ? 1 : 0;
        table.totalsRowCount = showFooter ? 1 : 0;
        table.totalsChanged = showFooter;
        // bandRows is applied here directly, because this method never inserts the table.
        table.SortState.ShowFirstColumn = bandRows;
      }
      return table;
    }

    /// <summary>
    /// Reads the columns array and leaves the reader on its EndArray. Each object becomes a new
    /// TableColumn appended in array order, and its id value is read and dropped. Object-valued
    /// styles are registered after the column's object ends, with their ids stored in SortIndex,
    /// ColumnOffset and RowOffset. Name-valued styles go into Comment, Description and Caption, the
    /// same pairs SerializeColumns reads.
    /// </summary>
    private static void DeserializeTableColumns(
      TableModel table, Newtonsoft.Json.JsonTextReader jsonReader, Dictionary<string, string> nameToFormula, Worksheet3 serializer)
    {
      int depth = jsonReader.Depth;
      TableColumn column = null;
      while (jsonReader.Read())
      {
        if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == jsonReader.Depth)
        {
          break;
        }
        if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
        {
          var columnDepth = jsonReader.Depth;
          column = new TableColumn();
          NamedStyle dataStyle = null;
          NamedStyle footerStyle = null;
          NamedStyle headerStyle = null;
          // Starts empty, so a column without dataAreaFormula changes neither the column nor the
          // map.
          string dataAreaFormula = string.Empty;

          while (jsonReader.Read())
          {
            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && columnDepth == jsonReader.Depth)
            {
              break;
            }
            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
              switch (jsonReader.Value as string)
              {
                case "id":
                  jsonReader.Read();
                  break;
                case "name":
                  jsonReader.Read();
                  column.Name = Convert.ToString(jsonReader.Value, InvariantFormats.Culture);
                  break;
                case "dataField":
                  column.CalculatedFormulaValue = jsonReader.ReadAsString();
                  break;
                case "footerFormula":
                  jsonReader.Read();
                  column.TotalsFormulaText = jsonReader.Value as string;
                  break;
                case "dataAreaFormula":
                  jsonReader.Read();
                  dataAreaFormula = jsonReader.Value as string;
                  break;
                case "footerValue":
                  jsonReader.Read();
                  column.TotalsLabel = jsonReader.Value as string;
                  break;
                case "cellType":
                  // The cellType value is taken as raw JSON text and parsed by a new
                  // CellTypeSerializer into the column's Style.
                  var cellStr = SheetSerializer2.ReadJsonText(jsonReader);
                  var cellTypeSerializer = new CellTypeSerializer();
                  ColumnSpec cellType = cellTypeSerializer.ParseCellType(cellStr);
                  column.Style = cellType;
                  break;
                case "dataStyle":
                  var dataStyleAttr = SheetSerializer2.ReadJsonValue(jsonReader);
                  switch (dataStyleAttr)
                  {
                    case string styleName:
                      column.Comment = styleName;
                      break;
                    case StringBuilder styleStringBuilder:
                      using (var styleReader = new Newtonsoft.Json.JsonTextReader(new StringReader(styleStringBuilder.ToString())))
                      {
                        dataStyle = SheetSerializer2.ReadCellStyle(styleReader, null);
                      }
                      break;
                  }
                  break;
                case "footerStyle":
                  var footerStyleAttr = SheetSerializer2.ReadJsonValue(jsonReader);
                  switch (footerStyleAttr)
                  {
                    case string styleName:
                      column.Description = styleName;
                      break;
                    case StringBuilder styleStringBuilder:
                      using (var styleReader = new Newtonsoft.Json.JsonTextReader(new StringReader(styleStringBuilder.ToString())))
                      {
                        footerStyle = SheetSerializer2.ReadCellStyle(styleReader, null);
                      }
                      break;
                  }
                  break;
                case "headerStyle":
                  var headerStyleAttr = SheetSerializer2.ReadJsonValue(jsonReader);
                  switch (headerStyleAttr)
                  {
                    case string styleName:
                      column.Caption = styleName;
                      break;
                    case StringBuilder styleStringBuilder:
                      using (var styleReader = new Newtonsoft.Json.JsonTextReader(new StringReader(styleStringBuilder.ToString())))
                      {
                        headerStyle = SheetSerializer2.ReadCellStyle(styleReader, null);
                      }
                      break;
                  }
                  break;
              }
            }
          }
          table.Columns.Add(column);
          if (dataStyle != null)
          {
            var styleId = serializer.Workbook2.RenderContext.Layout.AddColumnStyle(dataStyle.styleResult);
            column.SortIndex = styleId;
          }
          if (footerStyle != null)
          {
            var styleId = serializer.Workbook2.RenderContext.Layout.AddColumnStyle(footerStyle.styleResult);
            column.ColumnOffset = styleId;
          }
          if (headerStyle != null)
          {
            var styleId = serializer.Workbook2.RenderContext.Layout.AddColumnStyle(headerStyle.styleResult);
            column.RowOffset = styleId;
          }
          // The data-area formula is applied immediately only when no nameToFormula map is given.
          // Otherwise it is stored under the column name for the caller to resolve later, and two
          // columns with the same name in one batch make Add throw.
          if (!string.IsNullOrEmpty(dataAreaFormula) && nameToFormula == null)
          {
            column.DataFormulaText = dataAreaFormula;
          }
          if (!string.IsNullOrEmpty(dataAreaFormula) && nameToFormula != null)
          {
            nameToFormula.Add(column.Name, dataAreaFormula);
          }
        }
      }
    }

    /// <summary>
    /// Reads the rowFilter object and configures the table's auto filter. The dialog options are
    /// always applied. The range, filter conditions, sort and per-column button visibility are
    /// applied only when the resulting ShowAutoFilter is true. Filtered-out row indexes are
    /// appended to the caller's list rather than applied here.
    /// </summary>
    private static void DeserializeRowFilter(
      Worksheet4 myTable, TableModel table, Newtonsoft.Json.JsonTextReader jsonReader, List<int> filteredOutRows)
    {
      bool showFilterButton = false;
      CellRange4 range = new CellRange4();
      int depth = jsonReader.Depth;
      bool sortDecending = false;
      int sortIndex = -1;
      List<int> filteredColumns = new List<int>();
      List<ConditionGroup> listItems = new List<ConditionGroup>();
      Dictionary<int, bool> filterButtonDictionary = new Dictionary<int, bool>();
      var dialogVisible = new AutoFilterColumn.FilterOptions();

      while (jsonReader.Read())
      {
        if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == jsonReader.Depth)
        {
          break;
        }
        if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
        {
          switch (jsonReader.Value as string)
          {
            case "range":
              jsonReader.Read();
              var tmpRange = StyleWriter.ReadRangeObject(jsonReader);
              if (tmpRange.HasValue)
              {
                // Reverses the writer's adjustment: the written range leaves out the first row, so
                // one row is added back above it. Example: row 5 with rowCount 10 becomes row 4
                // with rowCount 11.
                range = new CellRange4(tmpRange.Value.Row - 1, tmpRange.Value.Column, tmpRange.Value.RowCount + 1,
                        tmpRange.Value.ColumnCount);
              }
              break;
            case "filterItemMap":
              jsonReader.Read();
              SheetSerializer2.ReadConditionGroups(jsonReader, listItems);
              break;
            case "filteredColumns":
              jsonReader.Read();
              SheetSerializer2.ReadIntegerArray(jsonReader, filteredColumns);
              break;
            case "sortInfo":
              jsonReader.Read();
              SheetSerializer2.ReadSortOrder(jsonReader, ref sortDecending, ref sortIndex);
              break;
            case "showFilterButton":
              jsonReader.Read();
              showFilterButton = Convert.ToBoolean(jsonReader.Value);
              break;
            case "filterButtonVisibleInfo":
              jsonReader.Read();
              // Each key is a column index as text and each value a boolean; a repeated index
              // makes Add throw.
              var dic1Depth = jsonReader.Depth;
              while (jsonReader.Read())
              {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && dic1Depth == jsonReader.Depth)
                {
                  break;
                }
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                  var key = Convert.ToInt32(jsonReader.Value);
                  jsonReader.Read();
                  var value = Convert.ToBoolean(jsonReader.Value);
                  filterButtonDictionary.Add(key, value);
                }
              }
              break;
            case "dialogVisibleInfo":
              jsonReader.Read();
              // A non-object value is skipped. Otherwise the loop stops at the first EndObject,
              // which is enough because the object holds only boolean values; a null value makes
              // ReadAsBoolean().Value throw.
              if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartObject) break;
              while (jsonReader.Read())
              {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                {
                  break;
                }
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                  switch (jsonReader.Value as string)
                  {
                    case "sortByValue":
                      dialogVisible.ShowFilterOptions = jsonReader.ReadAsBoolean().Value;
                      break;
                    case "sortByColor":
                      dialogVisible.ShowSearchBox = jsonReader.ReadAsBoolean().Value;
                      break;
                    case "filterByColor":
                      dialogVisible.ShowDropdown = jsonReader.ReadAsBoolean().Value;
                      break;
                    case "filterByValue":
                      dialogVisible.ShowSortOptions = jsonReader.ReadAsBoolean().Value;
                      break;
                    case "listFilterArea":
                      dialogVisible.ShowSelectAll = jsonReader.ReadAsBoolean().Value;
                      break;
                  }
                }
              }
              break;
            case "filteredOutRows":
              jsonReader.Read();
              // Only integer tokens are collected, and other tokens inside the array are ignored.
              var rowArrayDepth = jsonReader.Depth;
              while (jsonReader.Read())
              {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndArray && rowArrayDepth == jsonReader.Depth)
                {
                  break;
                }
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Integer)
                {
                  filteredOutRows.Add(Convert.ToInt32(jsonReader.Value, InvariantFormats.Culture));
                }
              }
              break;
            default:
              break;
          }
        }
      }

      // Any entry in filterButtonVisibleInfo, even one whose value is false, turns ShowAutoFilter
      // on, as does a true showFilterButton.
      table.ShowAutoFilter = filterButtonDictionary.Any() | showFilterButton;
      table.AutoFilter.AutoFilter.Options = dialogVisible;
      if (table.ShowAutoFilter)
      {
        table.AutoFilter.AutoFilter.Range = range;
        if (table.CellFormats == null)
        {
          table.CellFormats = new AutoFilter();
        }
        table.AutoFilter.AutoFilterMode = true;
        var autoFilterSheetRange = table.AutoFilter.AutoFilter.Range;
        // The sort range is the filter range minus its first row. Example: a filter at row 4 with
        // 11 rows gives a sort range at row 5 with 10 rows.
        table.CellFormats.Range = new CellRange4(autoFilterSheetRange.Row + 1, autoFilterSheetRange.Column, autoFilterSheetRange.RowCount - 1, autoFilterSheetRange.ColumnCount);
        // A sort column is added only when sortInfo supplied an index. Its range spans the full
        // filter height at that column, and IsValueFilter carries the descending flag, matching
        // the writer's ascending = !IsValueFilter.
        if (sortIndex >= 0)
        {
          table.CellFormats.Columns.Add(new AutoFilterColumn2()
          {
            IsValueFilter = sortDecending,
            Range = new CellRange4(autoFilterSheetRange.Row, sortIndex, autoFilterSheetRange.RowCount, 1)
          });
        }
        // After the filter conditions are applied, each visibility entry is matched to the first
        // condition cell with the same column id and stored inverted; an entry without a matching
        // cell changes nothing. Example: {1: false} sets IsInverted to true on column 1's cell.
        SheetSerializer2.ApplyFilterColumns(myTable, table.AutoFilter.AutoFilter, listItems);
        foreach (var pair in filterButtonDictionary)
        {
          foreach (var ct in table.AutoFilter.AutoFilter.Cells)
          {
            if (pair.Key == ct.ColumnId)
            {
              ct.IsInverted = !pair.Value;
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Reads the value after a style key. An object is parsed as a full definition; when IsVisible
    /// is false, a nameless one with elements gets a generated name and is added to the default
    /// style table's context, while one with neither name nor elements is returned unregistered. A
    /// string becomes a new definition: if "TableStyle" plus the capitalized string is built in,
    /// that full name is used and IsVisible is set, otherwise the string is kept as given with
    /// IsVisible false.
    /// </summary>
    private static TableStyleDefinition DeserializeTableStyle(IStyleCollection2 stylePool, Newtonsoft.Json.JsonTextReader jsonReader)
    {
      jsonReader.Read();
      if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
      {
        var style = WorkbookJsonSerializer.ReadTableStyleDefinition(stylePool, jsonReader);
        if (!style.IsVisible)
        {
          if (string.IsNullOrEmpty(style.Name))
          {
            if (style.Elements.Count != 0)
            {
              style.Name = stylePool.NextTableStyleName();
            }
            else
            {
              return style;
            }
          }
          stylePool.DefaultStyleTable.Context.Add(style);
        }
        return style;
      }
      else
      {
        var style = new TableStyleDefinition() { IsVisible = false, IsPivot = false };
        var styleName = jsonReader.Value as string;
        // Example: "Medium2" is checked as "TableStyleMedium2", which reverses the prefix removal
        // done in Serialize.
        if (stylePool.IsBuiltInStyle("TableStyle" + StringHelper.Capitalize(styleName)))
        {
          styleName = "TableStyle" + StringHelper.Capitalize(styleName);
          style.IsVisible = true;
        }
        style.Name = styleName;
        return style;
      }
    }

    /// <summary>
    /// Maps a style element key name to a new element of the matching type. Some names share a
    /// type, such as "firstRowStripStyle" and "firstRowStripeStyle", or "highlightFirstColumnStyle"
    /// and "firstColumnStyle". An unrecognized name returns the element with its type as the
    /// constructor left it.
    /// </summary>
    internal static TableStyleElement2 GetStripeElement(IStyleCollection2 stylePool, string stringName)
    {
      var e = new TableStyleElement2(stylePool, false);
      switch (stringName)
      {
        case "wholeTableStyle":
          e.ElementType = TableStyleElementType.WholeTable;
          break;
        case "headerRowStyle":
          e.ElementType = TableStyleElementType.HeaderRow;
          break;
        case "footerRowStyle":
          e.ElementType = TableStyleElementType.TotalRow;
          break;
        case "firstRowStripStyle":
          e.ElementType = TableStyleElementType.FirstRowStripe;
          break;
        case "secondRowStripStyle":
          e.ElementType = TableStyleElementType.SecondRowStripe;
          break;
        case "firstColumnStripStyle":
          e.ElementType = TableStyleElementType.FirstColumnStripe;
          break;
        case "secondColumnStripStyle":
          e.ElementType = TableStyleElementType.SecondColumnStripe;
          break;
        case "highlightFirstColumnStyle":
          e.ElementType = TableStyleElementType.FirstColumn;
          break;
        case "highlightLastColumnStyle":
          e.ElementType = TableStyleElementType.LastColumn;
          break;
        case "firstHeaderCellStyle":
          e.ElementType = TableStyleElementType.FirstHeaderCell;
          break;
        case "lastHeaderCellStyle":
          e.ElementType = TableStyleElementType.LastHeaderCell;
          break;
        case "firstFooterCellStyle":
          e.ElementType = TableStyleElementType.FirstTotalCell;
          break;
        case "lastFooterCellStyle":
          e.ElementType = TableStyleElementType.LastTotalCell;
          break;
        case "grandTotalRowStyle":
          e.ElementType = TableStyleElementType.GrandTotalRow;
          break;
        case "firstColumnStyle":
          e.ElementType = TableStyleElementType.FirstColumn;
          break;
        case "lastColumnStyle":
          e.ElementType = TableStyleElementType.LastColumn;
          break;
        case "grandTotalColumnStyle":
          e.ElementType = TableStyleElementType.GrandTotalColumn;
          break;
        case "firstRowStripeStyle":
          e.ElementType = TableStyleElementType.FirstRowStripe;
          break;
        case "secondRowStripeStyle":
          e.ElementType = TableStyleElementType.SecondRowStripe;
          break;
        case "firstColumnStripeStyle":
          e.ElementType = TableStyleElementType.FirstColumnStripe;
          break;
        case "secondColumnStripeStyle":
          e.ElementType = TableStyleElementType.SecondColumnStripe;
          break;
        case "subtotalColumn1Style":
          e.ElementType = TableStyleElementType.FirstSubtotalColumn;
          break;
        case "subtotalColumn2Style":
          e.ElementType = TableStyleElementType.SecondSubtotalColumn;
          break;
        case "subtotalColumn3Style":
          e.ElementType = TableStyleElementType.ThirdSubtotalColumn;
          break;
        case "subtotalRow1Style":
          e.ElementType = TableStyleElementType.FirstSubtotalRow;
          break;
        case "subtotalRow2Style":
          e.ElementType = TableStyleElementType.SecondSubtotalRow;
          break;
        case "subtotalRow3Style":
          e.ElementType = TableStyleElementType.ThirdSubtotalRow;
          break;
        case "blankRowStyle":
          e.ElementType = TableStyleElementType.BlankRow;
          break;
        case "columnSubheading1Style":
          e.ElementType = TableStyleElementType.FirstColumnSubheading;
          break;
        case "columnSubheading2Style":
          e.ElementType = TableStyleElementType.SecondColumnSubheading;
          break;
        case "columnSubheading3Style":
          e.ElementType = TableStyleElementType.ThirdColumnSubheading;
          break;
        case "rowSubheading1Style":
          e.ElementType = TableStyleElementType.FirstRowSubheading;
          break;
        case "rowSubheading2Style":
          e.ElementType = TableStyleElementType.SecondRowSubheading;
          break;
        case "rowSubheading3Style":
          e.ElementType = TableStyleElementType.ThirdRowSubheading;
          break;
        case "reportFilterLabelsStyle":
          e.ElementType = TableStyleElementType.PageFieldLabels;
          break;
        case "reportFilterValuesStyle":
          e.ElementType = TableStyleElementType.PageFieldValues;
          break;
      }
      return e;
    }

    /// <summary>
    /// Sets the size of each stripe element whose argument has a value. Only the first element of
    /// that type in the definition changes, and a missing element is ignored. Example:
    /// firstRowStripe 2 sets an existing FirstRowStripe element's Size to 2, while a null
    /// secondRowStripe leaves that element untouched.
    /// </summary>
    internal static void ApplyStripeSizes(
      TableStyleDefinition st, uint? firstRowStripe, uint? secondRowStripe, uint? firstColumnStripe, uint? secondColumnStripe)
    {
      if (firstRowStripe.HasValue)
      {
        var s = st.Elements.FirstOrDefault(i => i.ElementType == TableStyleElementType.FirstRowStripe);
        if (s != null)
        {
          s.Size = firstRowStripe.Value;
        }
      }
      if (secondRowStripe.HasValue)
      {
        var s = st.Elements.FirstOrDefault(i => i.ElementType == TableStyleElementType.SecondRowStripe);
        if (s != null)
        {
          s.Size = secondRowStripe.Value;
        }
      }
      if (firstColumnStripe.HasValue)
      {
        var s = st.Elements.FirstOrDefault(i => i.ElementType == TableStyleElementType.FirstColumnStripe);
        if (s != null)
        {
          s.Size = firstColumnStripe.Value;
        }
      }
      if (secondColumnStripe.HasValue)
      {
        var s = st.Elements.FirstOrDefault(i => i.ElementType == TableStyleElementType.SecondColumnStripe);
        if (s != null)
        {
          s.Size = secondColumnStripe.Value;
        }
      }
    }

  }
}
