/*
 * Builds a TableModel on a worksheet from a JSON-shaped table description. TableJsonNode,
 * PropertyBag, JsonArray and JsonProperty form a small in-memory tree: each node has an optional
 * name and an ordered property list, and its child nodes sit in the "c_" property. TableJsonNode
 * can also write that tree back out as JSON text. TableReader.WriteTo reads one object, adds a new
 * table to the parent sheet, and copies the top-level properties onto it. It then gives the table
 * a name that is unique in the calculation engine, hands each known child node to a Convert_
 * method, and finally calls RegisterName. Every dxf index in the input goes through the shared
 * dxfIds map, and an index the map does not hold is skipped.
 */
namespace GrapeCity.Documents.Excel.Reader
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using GrapeCity.Documents.Excel.Core.Table;
  /// <summary>
  /// A named JSON object node. Enumerating it yields a synthetic "n_" entry holding the name first,
  /// when the name is non-empty, and then each stored property in insertion order; AppendJson
  /// serializes exactly that sequence.
  /// </summary>
  internal class TableJsonNode : IEnumerable<KeyValuePair<string, object>>
  {
    private string _name;
    private PropertyBag _list;

    /// <summary>
    /// The property list is wrapped, not copied, so later Add or SetValue calls on Properties
    /// append to the caller's list.
    /// </summary>
    public TableJsonNode(string name, List<JsonProperty> dict)
    {
      _name = name;
      _list = new PropertyBag(dict);
    }

    public string Name => _name;
    /// <summary>
    /// Returns null when "c_" is missing or its value is not a JsonArray.
    /// </summary>
    public JsonArray Children => Properties["c_"] as JsonArray;
    public PropertyBag Properties => _list;

    /// <summary>
    /// AppendJson leaves a comma after every value, including the outermost object, and that last
    /// comma is trimmed here. For a node named "t" with property a=1, the builder holds
    /// {"n_":"t","a":1}, before the trim and {"n_":"t","a":1} after it.
    /// </summary>
    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      AppendJson(this, sb);
      if (sb.ToString().EndsWith(",", StringComparison.Ordinal))
      {
        sb.Remove(sb.Length - 1, 1);
      }
      return sb.ToString();
    }

    /// <summary>
    /// Writes obj followed by a comma and recurses into nodes and arrays; each container drops the
    /// comma after its last member before closing. Strings are quoted and escaped through
    /// StyleWriter.EscapeJsonString, and bools are written in lowercase. Doubles use G17 so the
    /// value round-trips exactly. The type tests cover only string, bool, int and double, so other
    /// numeric types such as long or float fall through to null.
    /// </summary>
    public void AppendJson(object obj, StringBuilder sb)
    {
      if (obj is string)
      {
        sb.Append("\"").Append(StyleWriter.EscapeJsonString((string)obj)).Append("\"").Append(",");
        return;
      }
      if (obj is bool)
      {
        var value = (bool)obj;
        sb.Append(value.ToString().ToLowerInvariant()).Append(",");
        return;
      }
      if (obj is int)
      {
        var value = (int)obj;
        sb.Append(value.ToString()).Append(",");
        return;
      }
      if (obj is double)
      {
        var value = (double)obj;
        sb.Append(value.ToString("G17")).Append(",");
        return;
      }

      {
        // Property keys are written as they are, without escaping; only string values go through
        // EscapeJsonString.
        var o = obj as TableJsonNode;
        if (o != null)
        {
          sb.Append("{");
          foreach (var entry in o)
          {
            sb.Append("\"").Append(entry.Key).Append("\"").Append(":");
            AppendJson(entry.Value, sb);
          }
          // Removes the comma left by the last member. For an empty object the last character is
          // the opening brace, so nothing is removed and {} is written.
          if (sb.Length > 0 && sb[sb.Length - 1] == ',')
          {
            sb.Length--;
          }
          sb.Append("},");
          return;
        }
      }
      {
        var o = obj as JsonArray;
        if (o != null)
        {
          sb.Append("[");
          foreach (object item in o)
          {
            AppendJson(item, sb);
          }
          // Same trimming as for objects: an empty array keeps its '[' and becomes [].
          if (sb.Length > 0 && sb[sb.Length - 1] == ',')
          {
            sb.Length--;
          }
          sb.Append("],");
          return;
        }
      }
      // Reached for null and for any type not matched above.
      sb.Append("null").Append(",");
    }

    /// <summary>
    /// The name is exposed as the pseudo-property "n_" ahead of the real ones, so it is serialized
    /// first. It is not stored in the bag, so Properties["n_"] does not find it.
    /// </summary>
    IEnumerator<KeyValuePair<string, object>> Enumerate()
    {
      if (!String.IsNullOrEmpty(_name))
      {
        yield return new KeyValuePair<string, object>("n_", _name);
      }

      foreach (JsonProperty kv in _list)
      {
        yield return new KeyValuePair<string, object>(kv.Name, kv.Value);
      }
    }

    public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => Enumerate(); 
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator(); 
  }

  /// <summary>
  /// An ordered property list paired with a name index. The list keeps insertion order and any
  /// duplicates for enumeration, while the dictionary maps each name to its first occurrence for
  /// lookup and update.
  /// </summary>
  internal class PropertyBag : IEnumerable<JsonProperty>
  {
    private List<JsonProperty> _list;
    private Dictionary<string, JsonProperty> _dictionary;

    public int Count { get { return _list.Count; } }

    public PropertyBag(List<JsonProperty> dict)
    {
      _list = dict;

      // For a duplicate name only the first property is indexed. Later duplicates stay in the
      // list, so the TableReader loops that enumerate Properties still see every one; for most
      // keys the later value overwrites the earlier.
      if (dict != null)
      {
        _dictionary = new Dictionary<string, JsonProperty>();
        foreach (JsonProperty item in dict)
        {
          if (!_dictionary.ContainsKey(item.Name))
          {
            _dictionary.Add(item.Name, item);
          }
        }
      }
    }

    public bool ContainsName(string name) => _dictionary.ContainsKey(name);

    /// <summary>
    /// Returns null both for a missing name and for a property whose value is null, so callers
    /// cannot tell the two apart; TableReader relies on this to treat null-valued settings as
    /// absent.
    /// </summary>
    public object this[string name]
    {
      get
      {
        if (_dictionary.TryGetValue(name, out JsonProperty kv) && kv != null)
        {
          return kv.Value;
        }
        return null;
      }
    }

    /// <summary>
    /// Appends a property only when the name is not yet indexed, and reports whether it did. An
    /// existing property keeps its value.
    /// </summary>
    public bool Add(string name, object value)
    {
      if (!ContainsName(name))
      {
        JsonProperty kv = new JsonProperty()
        {
          Name = name,
          Value = value
        };
        _list.Add(kv);
        _dictionary.Add(name, kv);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Updates the indexed (first) property with that name in place, keeping its position;
    /// otherwise it appends a new property at the end.
    /// </summary>
    public void SetValue(string key, object value)
    {
      JsonProperty kv;

      if (_dictionary.TryGetValue(key, out kv))
      {
        kv.Value = value;
        return;
      }

      kv = new JsonProperty()
      {
        Name = key,
        Value = value
      };
      _list.Add(kv);
      _dictionary.Add(key, kv);
    }

    public IEnumerator<JsonProperty> GetEnumerator() => _list.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => _list.GetEnumerator();
  }

  /// <summary>
  /// A read-only view over a list of child values, which may be strings, numbers, nodes or nested
  /// arrays. The list is held by reference.
  /// </summary>
  internal class JsonArray : IReadOnlyList<object>
  {
    private List<object> list;

    public object this[int index] => list[index];

    public int Count => list.Count;

    public JsonArray(List<object> list) => this.list = list;

    public IEnumerator<object> GetEnumerator() => list.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
  }

  /// <summary>
  /// One name/value pair. The typed accessors convert on every read through System.Convert. A null
  /// Value gives 0 for IntValue and DoubleValue and an empty string for StringValue, and a double
  /// such as 2.5 is rounded to even by IntValue, giving 2.
  /// </summary>
  internal class JsonProperty
  {
    string _key;
    public string Name { get => _key; set => _key = value; }

    object _value;
    public object Value { get => _value; set => _value = value; }

    public int IntValue => Convert.ToInt32(Value);
    public double DoubleValue => Convert.ToDouble(Value);
    public string StringValue => Convert.ToString(Value);
    public bool BoolValue => JsonModelHelper.ToBool(Value);
  }

  internal class TableReader : JsonPartReader
  {

    private Worksheet3 parentSheet;
    /// <summary>
    /// Translates dxf indexes found in the input into the values stored on tables, columns and
    /// filters. It is the workbook context's ColumnIndexes held by reference, so every reader on
    /// that context shares it.
    /// </summary>
    private Dictionary<int, int> dxfIds;


    public TableReader(Worksheet3 sheet, WorkbookContext content)
    {
      parentSheet = sheet;
      this.Workbook = content;
      this.dxfIds = content.ColumnIndexes;
    }

    public override void WriteTo(JsonReaderBase reader)
    {
      // ResolveStrings is set from PreserveRaw before Read, so the choice applies to the whole
      // part being read.
      reader.ResolveStrings = this.PreserveRaw;
      reader.Read();
      TableJsonNode map = reader.ReadObject() as TableJsonNode;
      // If the first value read is not an object node, the method returns without adding a table.
      if (map == null)
      {
        return;
      }

      // The table joins the sheet's list before any property is applied. totalsChanged starts true
      // and changes only through totalsRowShown. The autofilter stays off until an autoFilter
      // child turns it on, and allowSort stays false unless the lossless showResizeHandle flag
      // sets it.
      TableModel table = new TableModel() { totalsChanged = true };
      parentSheet.Tables.Tables.Add(table);
      table.AutoFilter.AutoFilterMode = false;

      table.allowSort = false;
      string tableName = null;
      int xdf;

      // Properties are applied in input order. Each flag compares its integer with zero, so any
      // nonzero value such as 2 counts as true. The dxf id properties are looked up in dxfIds and
      // leave the target unset when the index is not mapped.
      foreach (JsonProperty kv in map.Properties)
      {
        switch (kv.Name)
        {
          case "id":
            {
              table.uniqueId = kv.IntValue;
              break;
            }
          // name is used only while no name has been chosen, and displayName always replaces it,
          // so displayName wins whichever comes first.
          case "name":
            {
              if (tableName == null)
              {
                var nameVal = kv.Value.ToString();
                tableName = nameVal;
              }
              break;
            }
          case "displayName":
            {
              tableName = kv.Value.ToString();
              break;
            }
          case "comment":
            {
              table.Description = kv.Value.ToString();
              break;
            }
          case "ref":
            {
              table.range = CellRange4.Parse(kv.Value.ToString());
              break;
            }
          case "tableType":
            {
              // Enum.Parse here is case-sensitive and throws for text that TableSourceType does
              // not define.
              table.TableKind = (TableSourceType)Enum.Parse(typeof(TableSourceType), kv.Value.ToString());
              break;
            }
          case "insertRow":
            {
              table.IsHidden = kv.IntValue != 0;
              break;
            }
          case "published":
            {
              table.ShowRowStripes = kv.IntValue != 0;
              break;
            }
          case "dataDxfId":
            {
              if (this.dxfIds.TryGetValue(kv.IntValue, out xdf))
              {
                table.RowSize = xdf;
              }
              break;
            }
          case "connectionId":
            {
              table.LastIndex = kv.IntValue;
              break;
            }
          case "headerRowCount":
            {
              table.headerRowCount = kv.IntValue;
              break;
            }
          case "insertRowShift":
            {
              table.IsProtected = kv.IntValue != 0;
              break;
            }
          case "totalsRowCount":
            {
              table.totalsRowCount = kv.IntValue;
              break;
            }
          case "totalsRowShown":
            {
              table.totalsChanged = kv.IntValue != 0;
              break;
            }
          case "headerRowDxfId":
            {
              if (this.dxfIds.TryGetValue(kv.IntValue, out xdf))
              {
                table.HeaderOffset = xdf;
              }
              break;
            }
          case "headerRowCellStyle":
            {
              // A null style value stays null instead of being turned into text.
              table.HeaderFormat = (kv.Value == null) ? null : kv.Value.ToString();
              break;
            }
          case "dataCellStyle":
            {
              table.TotalFormat = kv.Value?.ToString();
              break;
            }
          case "totalsRowDxfId":
            {
              if (this.dxfIds.TryGetValue(kv.IntValue, out xdf))
              {
                table.TotalRowOffset = xdf;
              }
              break;
            }
          case "totalsRowCellStyle":
            {
              table.RowFormat = (kv.Value == null) ? null : kv.Value.ToString();
              break;
            }
          case "lossless":
            {
              // Extra settings nested in a lossless object. Each is applied only when its key is
              // present with a non-null value, so absent keys keep the defaults set before the
              // loop.
              if (kv.Value != null && kv.Value is TableJsonNode)
              {
                TableJsonNode m = (TableJsonNode)kv.Value;
                if (m.Properties["expandBoundRows"] != null)
                {
                  table.Locked = JsonModelHelper.ToBool(m.Properties["expandBoundRows"]);
                }
                if (m.Properties["allowAutoExpand"] != null)
                {
                  table.needsRefresh = JsonModelHelper.ToBool(m.Properties["allowAutoExpand"]);
                }
                if (m.Properties["bindingPath"] != null)
                {
                  table.Caption = m.Properties["bindingPath"].ToString();
                }
                if (m.Properties["autoGenerateColumns"] != null)
                {
                  table.IsVisible = JsonModelHelper.ToBool(m.Properties["autoGenerateColumns"]);
                }
                if (m.Properties["useFooterDropDownList"] != null)
                {
                  table.allowResize = JsonModelHelper.ToBool(m.Properties["useFooterDropDownList"]);
                }
                if (m.Properties["showResizeHandle"] != null)
                {
                  table.allowSort = JsonModelHelper.ToBool(m.Properties["showResizeHandle"]);
                }
              }
              break;
            }
          default: break;
        }
      }

      // The name is made unique against the calculation engine's Workbook collection by appending
      // _1, _2 and so on, always to the original name. If "Sales" and "Sales_1" are both taken,
      // the loop tries Sales_1 and settles on Sales_2. The check is skipped when the name already
      // equals the table's current Name ignoring case, or when there is no calculation engine.
      if (tableName != null)
      {
        int i = 0;
        var tableNameChecked = tableName;
        if (!tableNameChecked.Equals(table.Name, StringComparison.OrdinalIgnoreCase) && parentSheet != null && parentSheet.Workbook2.CalculationEngine != null)
        {
          var names = parentSheet.Workbook2.CalculationEngine.Workbook;
          while (names.Contains(tableNameChecked))
          {
            tableNameChecked = tableName + "_" + (++i).ToString();
          }
        }
        table.Name = tableNameChecked;
      }

      // Child nodes are handled in input order and unknown names are ignored. Repeated names are
      // applied in turn, so two tableColumns nodes both append columns.
      var c_ = map.Properties["c_"] as JsonArray;
      if (c_ != null)
      {
        foreach (var o in c_)
        {
          var om = o as TableJsonNode;
          if (om != null)
          {
            if (om.Name == "tableColumns")
            {
              Convert_TableColumns(table, om);
            }
            else if (om.Name == "autoFilter")
            {
              Convert_TableAutoFilter(table, om);
            }
            else if (om.Name == "sortState")
            {
              Convert_TableSortState(table, om);
            }
            else if (om.Name == "tableStyleInfo")
            {
              Convert_TableStyleInfo(table, om);
            }
          }
        }
      }
      // Runs last, after the final name and the columns have been assigned.
      table.RegisterName();
    }

    /// <summary>
    /// Appends one TableColumn to the table for each tableColumn child, in input order, and skips
    /// other children. tmp only receives dxfIds lookups and is reassigned by each one.
    /// </summary>
    void Convert_TableColumns(TableModel reuslt, TableJsonNode map)
    {
      var c_ = map.Properties["c_"] as JsonArray;
      int tmp = -1;

      if (c_ != null)
      {
        foreach (var o in c_)
        {
          var om = o as TableJsonNode;
          if (om != null && om.Name == "tableColumn")
          {
            var column = new Core.Table.TableColumn();

            string dataFieldName = String.Empty;

            foreach (var kv in om.Properties)
            {
              switch (kv.Name)
              {
                case "id":
                  // The id must be a boxed int: the unboxing cast throws InvalidCastException for
                  // a double or a string.
                  column.Position = (int)kv.Value;
                  break;
                case "uniqueName":
                  // Underscore escapes are decoded before XML entities are unescaped; name and
                  // uniqueName go through the same two steps.
                  column.StyleName = FormulaUtil.UnescapeXml(XmlHelper.DecodeUnderscoreEscapes(kv.Value.ToString()));
                  break;
                case "name":
                  column.Name = FormulaUtil.UnescapeXml(XmlHelper.DecodeUnderscoreEscapes(kv.Value.ToString()));
                  break;
                case "totalsRowFunction":
                  // Skipped entirely when formulas are excluded from the open options. Otherwise
                  // the value is parsed ignoring case, and a null or unknown value throws.
                  if (!Workbook.OpenOptions.IncludeFormulas)
                  {
                    break;
                  }
                  column.TotalsFunction = (TotalsRowFunction)Enum.Parse(typeof(TotalsRowFunction), kv.Value as string, true);
                  break;
                case "totalsRowLabel":
                  column.TotalsLabel = kv.Value.ToString();
                  break;
                case "headerRowDxfId":
                  if (dxfIds.TryGetValue(Convert.ToInt32(kv.Value), out tmp))
                  {
                    column.RowOffset = tmp;
                  }
                  break;
                case "dataDxfId":
                  if (dxfIds.TryGetValue(Convert.ToInt32(kv.Value), out tmp))
                  {
                    column.SortIndex = tmp;
                  }
                  break;
                case "totalsRowDxfId":
                  if (dxfIds.TryGetValue(Convert.ToInt32(kv.Value), out tmp))
                  {
                    column.ColumnOffset = tmp;
                  }
                  break;
                case "headerRowCellStyle":
                  column.Caption = (kv.Value == null) ? null : kv.Value.ToString();
                  break;
                case "dataCellStyle":
                  column.Comment = (kv.Value == null) ? null : kv.Value.ToString();
                  break;
                case "totalsRowCellStyle":
                  column.Description = (kv.Value == null) ? null : kv.Value.ToString();
                  break;
                case "lossless":
                  // Only dataField is taken from the lossless object. It becomes CalculatedFormula
                  // after the column is added to the table, and it stays the empty string when
                  // absent.
                  if (kv.Value != null)
                  {
                    var xmlMap = kv.Value as TableJsonNode;
                    if (xmlMap != null)
                    {
                      foreach (var xmlVal in xmlMap.Properties)
                      {
                        if (xmlVal.Name == "dataField")
                        {
                          dataFieldName = xmlVal.Value.ToString();
                        }
                      }
                    }
                  }
                  break;
              }
            }


            var barray = om.Properties["c_"] as JsonArray;
            // Formula children are read only when formulas are included. Inside each formula node
            // every non-empty string child overwrites the one before, so the last wins. The array
            // flag is set only when it is present.
            if (Workbook.OpenOptions.IncludeFormulas && barray != null)
            {
              foreach (var o2 in barray)
              {
                var bm = o2 as TableJsonNode;
                if (bm != null)
                {
                  if (bm.Name == "calculatedColumnFormula")
                  {
                    object arrayValue = null;
                    if ((arrayValue = bm.Properties["array"]) != null)
                    {
                      column.IsArray = JsonModelHelper.ToBool(arrayValue);
                    }
                    var barray2 = bm.Properties["c_"] as JsonArray;
                    if (barray2 != null)
                    {
                      foreach (var o3 in barray2)
                      {
                        string stringValue = o3 as string;
                        if (stringValue != null && !String.IsNullOrEmpty(stringValue))
                        {
                          column.DataFormulaText = stringValue;
                        }
                      }
                    }
                  }
                  else if (bm.Name == "totalsRowFormula")
                  {
                    var barray2 = bm.Properties["c_"] as JsonArray;
                    if (barray2 != null)
                    {
                      foreach (var o3 in barray2)
                      {
                        string formula = o3 as string;
                        if (formula != null && !String.IsNullOrEmpty(formula))
                        {
                          column.TotalsFormulaText = formula;
                        }
                      }
                    }
                  }
                }
              }
            }

            reuslt.Columns.Add(column);

            column.CalculatedFormula = dataFieldName;
          }
        }
      }
    }

    void Convert_TableStyleInfo(TableModel table, TableJsonNode styleMap)
    {
      // Builds a fresh TableStyleOptions from the style node and stores it in table.SortState,
      // replacing any earlier value. Flags that are absent keep the defaults of a new
      // TableStyleOptions.
      var tableStyleInfo = new TableStyleOptions();

      foreach (var kv in styleMap.Properties)
      {
        switch (kv.Name)
        {

          case "name":
            {
              var val = kv.Value as string;
              // A missing or empty name, or "none" in any letter case, leaves Name unset.
              if (String.IsNullOrEmpty(val)) break;
              if ("none" == val.ToLower()) break;
              tableStyleInfo.Name = val;
              break;
            }
          case "showFirstColumn":
            {
              tableStyleInfo.ShowHeaderRow = JsonModelHelper.ToBool(kv.Value);
              break;
            }
          case "showLastColumn":
            {
              tableStyleInfo.ShowRowStripes = JsonModelHelper.ToBool(kv.Value);
              break;
            }
          case "showRowStripes":
            {
              tableStyleInfo.ShowFirstColumn = JsonModelHelper.ToBool(kv.Value);
              break;
            }
          case "showColumnStripes":
            {
              tableStyleInfo.ShowAutoFilter = JsonModelHelper.ToBool(kv.Value);
              break;
            }
        }
      }

      table.SortState = tableStyleInfo;
    }

    /// <summary>
    /// Builds an AutoFilter from the sortState node and stores it in table.CellFormats. The
    /// top-level attributes set its two flags, the text sort method and the range; each
    /// sortCondition child becomes an AutoFilterColumn2 appended in input order.
    /// </summary>
    void Convert_TableSortState(TableModel table, TableJsonNode sortStateMap)
    {
      var autoFilterSortState = new AutoFilter();
      foreach (var kv in sortStateMap.Properties)
      {
        switch (kv.Name)
        {
          case "columnSort":
            autoFilterSortState.IsRowBased = JsonModelHelper.ToBool(kv.Value);
            break;
          case "caseSensitive":
            autoFilterSortState.IsColumnBased = JsonModelHelper.ToBool(kv.Value);
            break;
          case "sortMethod":
            // Case-sensitive parse: text that TextSortMethod does not define throws, and so does a
            // non-string value, which becomes null through the as cast.
            autoFilterSortState.Parent = (TextSortMethod)Enum.Parse(typeof(TextSortMethod),
                kv.Value as string);
            break;
          case "ref":
            autoFilterSortState.Range = CellRange4.Parse(kv.Value.ToString());
            break;
          default: break;
        }
      }

      var arrayValue = sortStateMap.Properties["c_"] as JsonArray;
      if (arrayValue != null)
      {
        foreach (var o in arrayValue)
        {
          var m = o as TableJsonNode;
          if (m != null)
          {
            if (m.Name == "sortCondition")
            {
              var sortcondition = new AutoFilterColumn2();
              foreach (var kv in m.Properties)
              {
                switch (kv.Name)
                {
                  case "descending":
                    sortcondition.IsValueFilter = JsonModelHelper.ToBool(kv.Value);
                    break;
                  case "sortBy":
                    // Only the three listed sortBy values change FilterOn; any other value leaves
                    // it at the default of a new AutoFilterColumn2.
                    switch (kv.Value.ToString())
                    {
                      case "cellColor":     sortcondition.FilterOn = SortOnType.CellColor; break;
                      case "fontColor":     sortcondition.FilterOn = SortOnType.FontColor; break;
                      case "icon":          sortcondition.FilterOn = SortOnType.CellIcon; break;
                    }
                    break;
                  case "ref":
                    {
                      // The range is widened one row upward: Row drops by one and RowCount grows
                      // by one, so the last row stays put. A range starting at row 5 with 10 rows
                      // becomes row 4 with 11 rows, and both still end at row 14.
                      var range = CellRange4.Parse(kv.Value.ToString());
                      range.Row--; range.RowCount++;
                      sortcondition.Range = range;
                      break;
                    }
                  case "customList":
                    {
                      var str = kv.Value as string;
                      // The split is on commas only, with no trimming, so "a, b" yields "a" and "
                      // b".
                      var array = str.Split(new[] { ',' });
                      sortcondition.Values = array;
                      break;
                    }
                  case "dxfId":
                    {
                      int newValue = -1;
                      if (!dxfIds.TryGetValue(Convert.ToInt32(kv.Value), out newValue)) break;
                      sortcondition.Owner3 = newValue;
                      break;
                    }
                  case "iconSet":
                    {
                      sortcondition.Children = IconSetTable.ParseIconSet(kv.Value.ToString());
                      break;
                    }
                  case "iconId":
                    {
                      // iconId is stored as given, while iconSet goes through
                      // IconSetTable.ParseIconSet.
                      sortcondition.ChildLists = Convert.ToInt32(kv.Value);
                      break;
                    }
                }
              }

              autoFilterSortState.Columns.Add(sortcondition);
            }
          }
        }
      }
      table.CellFormats = autoFilterSortState;
    }

    /// <summary>
    /// Turns the table's autofilter on and fills its existing AutoFilter object in place.
    /// filterColumn children only update entries already in that object's Cells. A colId that
    /// matches no entry is ignored, together with its criteria.
    /// </summary>
    void Convert_TableAutoFilter(TableModel table, TableJsonNode autoFilter)
    {
      table.AutoFilter.AutoFilterMode = true;
      AutoFilterColumn autoFilterObject = table.AutoFilter.AutoFilter;
      foreach (var kv in autoFilter.Properties)
      {
        switch (kv.Name)
        {
          case "ref":
            {
              var range = CellRange4.Parse(kv.Value.ToString());
              // The same one-row upward widening as for sort conditions: Row minus one and
              // RowCount plus one.
              range.Row--; range.RowCount++;
              autoFilterObject.Range = range;
              break;
            }
          case "lossless":
            {
              if (kv.Value is TableJsonNode)
              {
                // Runs while the top-level properties are read, before the filterColumn children,
                // so a button flag given on a filterColumn overrides what this sets.
                Convert_TableFilterButtons(autoFilterObject, kv.Value as TableJsonNode);
                break;
              }
              break;
            }
        }
      }

      var barray = autoFilter.Properties["c_"] as JsonArray;
      if (barray != null)
      {
        foreach (var o in barray)
        {
          var bm = o as TableJsonNode;
          if (bm != null)
          {
            if (bm.Name == "filterColumn")
            {
              // colId defaults to 0 when the node has none. showButton ends true when hiddenButton
              // is true or showButton is false. hiddenButton assigns rather than ORs, so key order
              // matters: showButton=false followed by hiddenButton=false gives false, while the
              // reverse order gives true.
              int colId = 0;
              bool setButtonVisible = false;
              bool showButton = false;
              foreach (var kv in bm.Properties)
              {
                switch (kv.Name)
                {
                  case "colId":
                    {
                      colId = Convert.ToInt32(kv.Value);
                      break;
                    }
                  case "hiddenButton":
                    {
                      showButton = JsonModelHelper.ToBool(kv.Value);
                      setButtonVisible = true;
                      break;
                    }
                  case "showButton":
                    {
                      showButton |= !JsonModelHelper.ToBool(kv.Value);
                      setButtonVisible = true;
                      break;
                    }
                }
              }

              FilterColumn column = null;
              // Only the first entry with a matching ColumnId is used. IsInverted changes only
              // when at least one button key was present.
              foreach (FilterColumn col in autoFilterObject.Cells)
              {
                if (col.ColumnId == colId)
                {
                  if (setButtonVisible)
                  {
                    col.IsInverted = showButton;
                  }
                  column = col;
                  break;
                }
              }

              if (column != null)
              {
                var barray2 = bm.Properties["c_"] as JsonArray;
                if (barray2 != null)
                {
                  foreach (var o2 in barray2)
                  {
                    var bm2 = o2 as TableJsonNode;
                    if (bm2 != null)
                    {
                      // Each handler assigns column.Criteria, so when one filterColumn holds
                      // several criteria nodes the last one wins.
                      if (bm2.Name == "filters")
                      {
                        Convert_TableFilters(column, bm2);
                      }
                      else if (bm2.Name == "colorFilter")
                      {
                        Convert_TableColorFilters(column, bm2);
                      }
                      else if (bm2.Name == "customFilters")
                      {
                        Convert_TableCustomFilters(column, bm2);
                      }
                      else if (bm2.Name == "dynamicFilter")
                      {
                        Convert_TableDynamicFilter(column, bm2);
                      }
                      else if (bm2.Name == "iconFilter")
                      {
                        Convert_TableIconFilter(column, bm2);
                      }
                      else if (bm2.Name == "top10")
                      {
                        Convert_TopItemFilter(column, bm2);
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

    void Convert_TableFilters(FilterColumn column, TableJsonNode filter)
    {
      // The column's criteria are replaced by a new value filter before any attribute is read.
      // filter children without a val add nothing.
      var appliedFilter = new ValueFilterCriteria();
      column.Criteria = appliedFilter;

      foreach (var kv in filter.Properties)
      {
        switch (kv.Name)
        {
          case "blank":
            {
              appliedFilter.MatchBlanks = JsonModelHelper.ToBool(kv.Value);
              break;
            }
          case "cellColor":
            {
              // Parsed ignoring case; text that CalendarType does not define throws.
              appliedFilter.Scope = (CalendarType)Enum.Parse(typeof(CalendarType), kv.Value.ToString(), true);
              break;
            }
        }
      }

      var barray = filter.Properties["c_"] as JsonArray;
      if (barray != null)
      {
        foreach (var o in barray)
        {
          var bm = o as TableJsonNode;
          if (bm != null)
          {
            if (bm.Name == "filter")
            {
              object value = null;
              if ((value = bm.Properties["val"]) != null)
              {
                appliedFilter.Values.Add(value.ToString());
              }
            }
            else if (bm.Name == "dateGroupItem")
            {
              var dategroup = new DateGroupItem();
              // The DateGroupItem is added before its fields are filled, and the fields are then
              // set on that same object. Each numeric part is parsed from its text form with
              // int.Parse, and absent parts keep their defaults.
              appliedFilter.DateItems.Add(dategroup);

              foreach (var kv in bm.Properties)
              {
                switch (kv.Name)
                {
                  case "year": dategroup.Year = int.Parse(kv.Value.ToString()); break;
                  case "month": dategroup.Month = int.Parse(kv.Value.ToString()); break;
                  case "day": dategroup.Day = int.Parse(kv.Value.ToString()); break;
                  case "hour": dategroup.Hour = int.Parse(kv.Value.ToString()); break;
                  case "minute": dategroup.Minute = int.Parse(kv.Value.ToString()); break;
                  case "second": dategroup.Second = int.Parse(kv.Value.ToString()); break;
                  case "dateTimeGrouping":
                    {
                      dategroup.Unit = (DateTimePart)Enum.Parse(
                          typeof(DateTimePart), kv.Value.ToString(), true);
                      break;
                    }
                }
              }
            }
          }
        }
      }
    }

    void Convert_TableColorFilters(FilterColumn column, TableJsonNode colorFilter)
    {
      // Replaces the criteria with a color filter. An unmapped dxfId leaves FormatIndex as
      // constructed, and the cellColor flag sets useValueMatching.
      var tableColorFilter = new ColorFilter(null, AutoFilterOperator.None);
      column.Criteria = tableColorFilter;

      foreach (var kv in colorFilter.Properties)
      {
        if (kv.Name == "dxfId")
        {
          int newdxfID = -1;
          if (dxfIds.TryGetValue(Convert.ToInt32(kv.Value), out newdxfID))
          {
            tableColorFilter.FormatIndex = newdxfID;
          }
        }
        else if (kv.Name == "cellColor")
        {
          tableColorFilter.useValueMatching = JsonModelHelper.ToBool(kv.Value);
        }
      }
    }

    void Convert_TableCustomFilters(FilterColumn column, TableJsonNode customColorFilter)
    {
      // The filter starts with Or and is switched by the and flag when that flag is present.
      var tableCustomColorFilter = new CriteriaFilter(AutoFilterOperator.Or);
      column.Criteria = tableCustomColorFilter;

      foreach (var kv in customColorFilter.Properties)
      {
        if (kv.Name == "and")
        {
          tableCustomColorFilter.IsAnd = JsonModelHelper.ToBool(kv.Value);
        }
      }

      var barray = customColorFilter.Properties["c_"] as JsonArray;
      if (barray != null)
      {
        foreach (var o in barray)
        {
          var bm = o as TableJsonNode;
          if (bm != null)
          {
            if (bm.Name == "customFilter")
            {
              var filter = new FilterCriterion();
              // Each FilterCriterion is appended before its properties are read, so a customFilter
              // with no attributes still adds an empty criterion.
              tableCustomColorFilter.Criteria.Add(filter);

              foreach (var kv in bm.Properties)
              {
                if (kv.Name == "val")
                {
                  filter.Text = kv.Value.ToString();
                }
                else if (kv.Name == "operator")
                {
                  filter.Operator = (FilterComparison)Enum.Parse(typeof(FilterComparison), kv.Value.ToString(), true);
                }

                // Checked after every property, so an operator that comes after val still updates
                // IsLiteral. For val "ab*" followed by operator notEqual, the first pass sets
                // Pattern and HasWildcard, and the second pass sets IsLiteral to true. Text
                // without * or ? leaves Pattern and HasWildcard unset.
                if (filter.Text != null && System.Text.RegularExpressions.Regex.IsMatch(filter.Text, @"[*?]",
                      System.Text.RegularExpressions.RegexOptions.CultureInvariant))
                {
                  filter.Pattern = filter.Text;
                  filter.HasWildcard = true;
                  filter.IsLiteral = filter.Operator == FilterComparison.NotEqual;
                }
              }
            }
          }
        }
      }
    }

    void Convert_TableDynamicFilter(FilterColumn column, TableJsonNode dynamicFilter)
    {
      // Replaces the criteria with a dynamic filter. type is parsed ignoring case, val goes to
      // Value2 and maxVal goes to Value1.
      var tableDynamicFilter = new DynamicFilterCriteria(DynamicFilterType.None);
      column.Criteria = tableDynamicFilter;
      foreach (var kv in dynamicFilter.Properties)
      {
        if (kv.Name == "type")
        {
          tableDynamicFilter.DynamicType = (DynamicFilterType)Enum.Parse(typeof(DynamicFilterType),
              kv.Value.ToString(), true);
        }
        else if (kv.Name == "val")
        {
          tableDynamicFilter.Value2 = kv.Value.ToString();
        }
        else if (kv.Name == "maxVal")
        {
          tableDynamicFilter.Value1 = kv.Value.ToString();
        }
      }
    }

    void Convert_TableIconFilter(FilterColumn column, TableJsonNode iconFilter)
    {
      // The filter starts with no icon set and index -1. iconId is stored as given, and iconSet is
      // parsed through IconSetTable.ParseIconSet.
      var tableIconFilter = new IconFilterCriteria(IconSetType2.IconNoIcons, -1, AutoFilterOperator.Icon);
      column.Criteria = tableIconFilter;
      foreach (var kv in iconFilter.Properties)
      {
        if (kv.Name == "iconId")
        {
          tableIconFilter.iconIndex = Convert.ToInt32(kv.Value);
        }
        else if (kv.Name == "iconSet")
        {
          tableIconFilter.IconSet = IconSetTable.ParseIconSet(kv.Value.ToString());
        }
      }
    }

    void Convert_TopItemFilter(FilterColumn column, TableJsonNode topItemFilter)
    {
      // Starts from the constructor values and overwrites each attribute that is present.
      // filterVal sets Threshold as a double, while val sets itemCount as an int.
      var tableTopItemFilter = new Top10FilterCriteria(-1, false, true);
      column.Criteria = tableTopItemFilter;
      foreach (var kv in topItemFilter.Properties)
      {
        if (kv.Name == "filterVal")
        {
          tableTopItemFilter.Threshold = Convert.ToDouble(kv.Value);
        }
        else if (kv.Name == "percent")
        {
          tableTopItemFilter.isPercent = JsonModelHelper.ToBool(kv.Value);
        }
        else if (kv.Name == "top")
        {
          tableTopItemFilter.isTop = JsonModelHelper.ToBool(kv.Value);
        }
        else if (kv.Name == "val")
        {
          tableTopItemFilter.itemCount = Convert.ToInt32(kv.Value);
        }
      }
    }

    // originally, it was in "lossless"
    void Convert_TableFilterButtons(AutoFilterColumn info, TableJsonNode record)
    {
      // Collects the filterButtonVisibleInfo entries, keyed by column id text, and sets each
      // matching column's IsInverted to the opposite of its flag. For example, {"2": false} marks
      // the column with ColumnId 2 as inverted. Columns with no entry are left unchanged.
      var hashTable = new Dictionary<string, bool>();

      foreach (var kv in record.Properties)
      {
        if (kv.Name == "filterButtonVisibleInfo")
        {
          if (kv.Value is TableJsonNode)
          {
            foreach (var kv2 in (kv.Value as TableJsonNode).Properties)
            {
              hashTable.Add(kv2.Name, JsonModelHelper.ToBool(kv2.Value));
            }
          }
        }
      }

      foreach (FilterColumn column in info.Cells)
      {
        var col = column.ColumnId;
        bool isShown;
        // The id is formatted with the invariant culture so that it compares as plain digits
        // against the stored keys.
        if (hashTable.TryGetValue(col.ToString(CultureInfo.InvariantCulture), out isShown))
        {
          column.IsInverted = !isShown;
        }
      }
    }
  }
}
