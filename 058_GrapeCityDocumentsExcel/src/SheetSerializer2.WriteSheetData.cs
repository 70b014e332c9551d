/*
 * Turns a worksheet into a stream of JSON objects. WriteSheet is the entry point. It first gives
 * every cell an index into a list of formats with CollectStyledCells. It then uses
 * CollectRangeTags to turn those indexes, plus hyperlink, cell-type and option layers, into string
 * style keys for cells, rows and columns. WriteSheetData then writes the default node, the
 * dataTable built by WriteCellData, and the column and row style arrays. DefaultDataNode, Messages
 * and exportState are instance state: WriteSheet sets them around its WriteSheetData call and
 * resets them afterwards, and the cell writers read them. The other helpers write filter codes,
 * the selection, columns, rows, merges, gridlines, tags, alt text and shared formulas.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.Core.Table;

namespace GrapeCity.Documents.Excel
{
internal partial class SheetSerializer2
{
  /// <summary>
  /// Builds a filter criteria code from where the pattern has '*' wildcards and whether the
  /// comparison is NotEqual; NotEqual always adds 1 to the base code. The base codes are: no
  /// wildcard 0, trailing '*' only 2, leading '*' only 4, '*' at both ends 6. For example, "*abc"
  /// with NotEqual gives 5, and "abc*" with Equal gives 2. A lone "*" both starts and ends with
  /// '*', so it gets 6 or 7. A null or empty pattern gives 0 whatever the operator.
  /// </summary>
  internal static int GetCriteriaCode(string pattern, FilterComparison filterOperator)
  {
    int size = 0;
    if (!string.IsNullOrEmpty(pattern))
    {
      if (pattern.StartsWith("*", StringComparison.Ordinal) && !pattern.EndsWith("*", StringComparison.Ordinal))
      {
        // Every operator other than NotEqual, GreaterThan included, takes the even code.
        if(filterOperator == FilterComparison.NotEqual)
          size = 5;
        else
          size = 4;
      }
      else if (!pattern.StartsWith("*", StringComparison.Ordinal) && pattern.EndsWith("*", StringComparison.Ordinal))
      {
        if (filterOperator == FilterComparison.NotEqual)
          size = 3;
        else
          size = 2;
      }
      else if (pattern.StartsWith("*", StringComparison.Ordinal) && pattern.EndsWith("*", StringComparison.Ordinal))
      {
        if (filterOperator == FilterComparison.NotEqual)
          size = 7;
        else
          size = 6;
      }
      else
      {
        if (filterOperator == FilterComparison.NotEqual)
          size = 1;
      }
    }

    return size;
  }

  /// <summary>
  /// Maps a comparison to its numeric operator code: Equal 0, NotEqual 1, GreaterThan 2,
  /// GreaterThanOrEqual 3, LessThan 4, LessThanOrEqual 5.
  /// </summary>
  internal static int GetOperatorCode(FilterComparison filterOperator)
  {
    int size = 0;
    switch (filterOperator)
    {
      case FilterComparison.Equal:
        size = 0;
        break;
      case FilterComparison.GreaterThan:
        size = 2;
        break;
      case FilterComparison.GreaterThanOrEqual:
        size = 3;
        break;
      case FilterComparison.LessThan:
        size = 4;
        break;
      case FilterComparison.LessThanOrEqual:
        size = 5;
        break;
      case FilterComparison.NotEqual:
        size = 1;
        break;
      // A comparison not listed keeps 0, the same code as Equal.
      default:
        break;
    }

    return size;
  }

  /// <summary>
  /// Writes nothing at all when the sheet has no selection. Otherwise it writes the active cell,
  /// then a "selections" object whose keys are "0", "1", … and which carries an explicit "length",
  /// so readers can treat it like an array.
  /// </summary>
  private void WriteSelection(Worksheet3 ws, JsonStreamWriter2 w)
  {
    if (ws.Selection != null)
    {
      // The active cell comes from the region pair: First is the row and Second is the column.
      w.WriteProperty("activeRow", ws.Selection.Region.First);
      w.WriteProperty("activeCol", ws.Selection.Region.Second);
      w.WritePropertyName("selections");
      w.StartObject();
      w.WriteProperty("activeSelectedRangeIndex", ws.Selection.Index);
      w.WriteProperty("length", ws.Selection.Cells.Count);
      int size = 0;
      foreach (CellRange4 r in ws.Selection.Cells)
      {
        w.WritePropertyName(size.ToString(InvariantFormats.Culture));
        w.StartObject();
        w.WriteProperty("row", r.Row);
        w.WriteProperty("col", r.Column);
        w.WriteProperty("rowCount", r.RowCount);
        w.WriteProperty("colCount", r.ColumnCount);
        w.EndObject();
        w.EndProperty();
        size++;
      }

      // The mode and unit are written only when they differ from MultiRange and Cell, so readers
      // must treat a missing property as those defaults.
      if (ws.Selection.Mode != ReferenceKind.MultiRange)
      {
        w.WriteProperty("selectionPolicy", (int)ws.Selection.Mode);
      }
      if (ws.Selection.ActivePane != RangeUnit.Cell)
      {
        w.WriteProperty("selectionUnit", (int)ws.Selection.ActivePane);
      }
      w.EndObject();
      w.EndProperty();
    }
  }

  /// <summary>
  /// Writes the data node's parts in a fixed order: optional defaultDataNode, dataTable,
  /// columnDataArray, rowDataArray. Each cell, row and column entry refers to a style key produced
  /// by CollectRangeTags in WriteSheet.
  /// </summary>
  private void WriteSheetData(Worksheet3 ws, int rowCount, int colCount, JsonStreamWriter2 w, SheetRanges2 yd, RunList<int> pagebreaks, IReadOnlyDictionary<IntPair, string> fileGuid)
  {
    // dataNode
    w.StartObject();

    // The default node is written only when not refreshing on load. Raw DefaultDataNode content
    // takes precedence; the default style is computed from the sheet only when there is none and
    // the Cells value is 0.
    if (!IsRefreshOnLoad())
    {
      if (this.DefaultDataNode != null)
      {
        w.WritePropertyName("defaultDataNode");
        w.WriteRawContent(this.DefaultDataNode);
        w.EndProperty();
      }
      else if ((int)ws.Cells == 0)
      {
        w.WritePropertyName("defaultDataNode");
        this.WriteDefaultStyle(ws, w);
        w.EndProperty();
      }
    }

    w.WritePropertyName("dataTable");
    this.WriteCellData(ws, rowCount, colCount, w, yd.Cells, fileGuid);
    w.EndProperty();

    w.WritePropertyName("columnDataArray");
    this.WriteColumnStyles(ws, colCount, w, yd.Columns);
    w.EndProperty();

    w.WritePropertyName("rowDataArray");
    this.WriteRowStyles(ws, rowCount, w, yd.Rows);
    w.EndProperty();

    w.EndObject();
  }

  /// <summary>
  /// Writes one JSON object per column and fills t with each run's rendered width, using -1 for
  /// hidden runs. First it gathers every index where a column property may change: 0, the end of
  /// the column bindings, the edges of the size, hidden and text runs, and each page break i
  /// together with i+1. Sorted, each adjacent pair of keys is a run whose width, hidden state and
  /// default-size flag are read once at its first column. Columns at or after the last key are
  /// never written. Adding i+1 for a page break therefore ensures column i itself gets an object.
  /// For example, keys {0,3,5} give runs [0,3) and [3,5) and five column objects.
  /// </summary>
  private void WriteColumns(Worksheet3 ws, JsonStreamWriter2 w, out RangeMap<double> t)
  {
    // columns
    w.StartArray();

    double defaultColumnWidth = WorkbookJsonSerializer.MeasureDefaultHeight(ws.Workbook2);

    HashSet<int> keyHash = new HashSet<int>();
    keyHash.Add(0);
    keyHash.Add(ws.Bindings.Columns.GetExtent().Item2);
    foreach (TaggedSpan<double> item in ws.ColumnAxis2.SizeRuns)
    {
      keyHash.Add(item.Start);
      keyHash.Add(item.End);
    }
    foreach (IndexSpan item in ws.ColumnAxis2.HiddenRuns)
    {
      keyHash.Add(item.Start);
      keyHash.Add(item.End);
    }
    foreach (TaggedSpan<string> item in ws.ColumnAxis2.TextRuns)
    {
      keyHash.Add(item.Start);
      keyHash.Add(item.End);
    }

    List<int> pb = new List<int>();
    foreach (PageBreak page in ws.PageSetup.ColumnBreaks)
    {
      pb.Add(page.Index);
    }
    foreach (int i in pb)
    {
      keyHash.Add(i);
      keyHash.Add(i + 1);
    }

    // A HashSet drops duplicate breakpoints; sorting then makes consecutive pairs form contiguous
    // runs.
    List<int> keys = keyHash.ToList();
    keys.Sort();

    double columnSize = FormulaUtil.RoundToPixels(ws.ColumnAxis2.SizeValue, defaultColumnWidth, false);
    t = new RangeMap<double>(columnSize, true);
    RangeSet collapsed = ws.ColumnAxis2.GroupLevels.ToSpanList();
    CellRange3 usedRange = this.GetUsedRangeOrDefault(ws, UsedRangeType.All);

    for (int i = 0; i < keys.Count - 1; i++)
    {
      int index = keys[i];
      int next = keys[i + 1];

      bool isDefaultWidth = ws.ColumnAxis2.HasDefaultSize(index, 1).Value;
      double colSize = ws.ColumnAxis2.GetRenderedSize(ExportFormat.Screen, index, true);
      bool isHiddenColumn = ws.ColumnAxis2.HiddenRuns.Contains(index);

      // The width map always covers the whole run, even when the loop below stops early at the
      // used range.
      t.AssignAt(index, next - index, isHiddenColumn ? -1d : colSize);

      if (AllowsLayoutChange())
      {
        // With layout changes allowed, columns past the end of the used range are not written. For
        // example, a used range starting at column 2 with 4 columns caps output at column 5.
        next = Math.Min(next, usedRange.FirstColumnIndex + usedRange.ColumnCount);
      }

      for (int j = index; j < next; j++)
      {
        // Name, display name, formatter, resizable flag and cell type come from the column binding
        // at row 0; a column without a binding gets only the layout properties below.
        TextStyleSettings cell = ws.Bindings.Columns.GetValueAt(0, j);

        w.StartObject();
        if (cell != null)
        {
          string name = cell.Format;
          string displayName = cell.Pattern;
          string format = cell.Label;
          bool resizable = cell.Visible;
          ColumnSpec style = cell.Style;

          if (!string.IsNullOrEmpty(name))
          {
            w.WriteProperty("name", name);
          }
          if (!string.IsNullOrEmpty(displayName))
          {
            w.WriteProperty("displayName", displayName);
          }
          if (!string.IsNullOrEmpty(format))
          {
            w.WriteProperty("formatter", format);
          }
          if (!resizable)
          {
            w.WriteProperty("resizable", false);
          }
          if (style != null)
            CellTypeSerializer.WriteCellType(ws.Workbook2, style, w);
        }

        // A hidden column that falls inside a collapsed group span is not marked invisible; only
        // columns hidden outside those spans get visible:false.
        if (isHiddenColumn && !collapsed.Contains(j))
        {
          w.WriteProperty("visible", false);
        }

        if (pb.Contains(j))
        {
          w.WriteProperty("pageBreak", true);
        }

        // The width is taken at the run's first column, so every column in a non-default run is
        // written with that same size.
        if (!isDefaultWidth)
        {
          w.WriteProperty("size", colSize);
        }

        if (!string.IsNullOrEmpty(ws.ColumnAxis2.TextRuns.ValueAt(j)))
        {
          w.WriteProperty("starSize", ws.ColumnAxis2.TextRuns.ValueAt(j));
        }

        w.EndObject();
      }
    }
    w.EndArray();
  }

  /// <summary>
  /// Writes one object per row from 0 up to rowCount and fills t with row heights in points. Rows
  /// are read from the ColumnAxis members as they stand. A row with non-default height gets a
  /// "size" and its height in t, or -1 if it is in HiddenRuns. A row with default height that is
  /// hidden gets -1. Other rows leave t at the default height. With layout changes allowed,
  /// rowCount is capped at the end of the used range.
  /// </summary>
  private void WriteRows(Worksheet3 ws, int rowCount, JsonStreamWriter2 w, out RangeMap<double> t)
  {
    // rows
    w.StartArray();

    double defaultRowHeight = FormulaUtil.PixelsToPoints(ws.ColumnAxis.SizeValue);

    t = new RangeMap<double>(defaultRowHeight, true);
    RangeSet collapsed = ws.ColumnAxis.GroupLevels.ToSpanList();

    List<int> pb = new List<int>();
    foreach (PageBreak page in ws.PageSetup.RowBreaks)
    {
      pb.Add(page.Index);
    }

    CellRange3 maxCell = this.GetUsedRangeOrDefault(ws, UsedRangeType.All);
    if (AllowsLayoutChange())
    {
      rowCount = Math.Min(rowCount, maxCell.FirstRow + maxCell.RowCount);
    }
    for (int i = 0; i < rowCount; i++)
    {
      w.StartObject();
      bool isDefaultHeight = false;

      // ValueAt reports through isDefaultHeight whether row i uses the default height, and only
      // then is "size" omitted.
      double rowSize = ws.ColumnAxis.SizeRuns.ValueAt(i, out isDefaultHeight);

      bool isDefaultRow = ws.ColumnAxis.HiddenRuns.Contains(i);
      bool isHidden = ws.ColumnAxis.HiddenMarkRuns.Contains(i);

      if (!isDefaultHeight || isDefaultRow || isHidden)
      {
        if (!isDefaultHeight)
        {
          double size = FormulaUtil.PixelsToPoints(rowSize);
          w.WriteProperty("size", size);

          t.AssignAt(i, 1, isDefaultRow ? -1d : size);
        }
        else
        {
          t.AssignAt(i, 1, -1d);
        }

        // A row in HiddenMarkRuns is always written invisible. A row in HiddenRuns is written
        // invisible only outside collapsed group spans.
        if (isHidden || (isDefaultRow && !collapsed.Contains(i)))
        {
          w.WriteProperty("visible", false);
          bool isFilter = false;
          // For a row hidden by HiddenRuns alone, isFilter marks it as hidden by filtering. This
          // applies when the row lies inside the sheet's auto-filter range while FilterMode is on,
          // or inside any table's auto-filter range. The isFilter flag keeps the property from
          // being written twice. For example, a filter range at row 2 with 5 rows covers rows 2 to
          // 6.
          if (!isHidden && ws.NamedRanges.AutoFilter != null && ws.NamedRanges.FilterMode)
          {
            if (ws.NamedRanges.AutoFilter.Range.RowCount > 0)
            {
              AutoFilterColumn filter = ws.NamedRanges.AutoFilter;
              int row = filter.Range.Row;
              int lastRow = filter.Range.Row + filter.Range.RowCount - 1;

              if( i >= row &&  i <= lastRow && isFilter == false)
              {
                w.WriteProperty("isFilter", true);
                isFilter = true;
              }
            }
          }

          if (!isHidden && ws.Tables != null
            && ws.Tables.Tables != null && ws.Tables.Tables.Count > 0)
          {
            foreach (TableModel table in ws.Tables.Tables)
            {
              if (table.AutoFilter != null)
              {
                AutoFilterColumn filter = table.AutoFilter.AutoFilter;
                int row = filter.Range.Row;
                int lastRow = filter.Range.Row + filter.Range.RowCount - 1;

                if (i >= row && i <= lastRow && isFilter == false)
                {
                  w.WriteProperty("isFilter", true);
                  isFilter = true;
                  break;
                }
              }
            }
          }
        }
      }

      // Star size and page break are written whether or not the row passed the size and hidden
      // checks above.
      if (!string.IsNullOrEmpty(ws.ColumnAxis.TextRuns.ValueAt(i)))
      {
        w.WriteProperty("starSize", ws.ColumnAxis.TextRuns.ValueAt(i));
      }

      if (pb.Contains(i))
      {
        w.WriteProperty("pageBreak", true);
      }

      w.EndObject();
    }
    w.EndArray();
  }

  /// <summary>
  /// Writes every merged range of the sheet as one element of a JSON array, in the order
  /// GetAllMerges returns them.
  /// </summary>
  private void WriteSpans(Worksheet3 ws, JsonStreamWriter2 w, int rowCount, int colCount)
  {
    IEnumerator<CellRange4> matrix = ws.GetAllMerges().GetEnumerator();

    w.StartArray();
    while (matrix.MoveNext())
    {
      StyleWriter.WriteRangeJson(matrix.Current, w);
    }
    w.EndArray();
  }

  /// <summary>
  /// Writes a "gridline" object only when something differs from the plain settings. That is the
  /// case when either per-direction flag is set, ShowGridlines is false, or ShowObjects is false.
  /// </summary>
  private void WriteGridlines(Worksheet3 ws, JsonStreamWriter2 w)
  {
    if (ws.SheetView.ShowHorizontalGridlines.HasValue ||
      ws.SheetView.ShowVerticalGridlines.HasValue ||
      !ws.SheetView.ShowGridlines ||
      !ws.SheetView.ShowObjects)
    {
      w.WritePropertyName("gridline");
      w.StartObject();
      // Explicit per-direction flags take precedence. ShowGridlines being false turns both
      // directions off only when neither flag is set.
      if (ws.SheetView.ShowHorizontalGridlines.HasValue ||
        ws.SheetView.ShowVerticalGridlines.HasValue)
      {
        if (ws.SheetView.ShowHorizontalGridlines.HasValue)
        {
          w.WriteProperty("showHorizontalGridline", ws.SheetView.ShowHorizontalGridlines.Value);
        }
        if (ws.SheetView.ShowVerticalGridlines.HasValue)
        {
          w.WriteProperty("showVerticalGridline", ws.SheetView.ShowVerticalGridlines.Value);
        }

      }
      else if (!ws.SheetView.ShowGridlines)
      {
        w.WriteProperty("showHorizontalGridline", false);
        w.WriteProperty("showVerticalGridline", false);
      }

      // The gridline colour is written, as CSS rgb text, only when ShowObjects is false.
      if (!ws.SheetView.ShowObjects)
      {
        Color2 c = ws.GridlineColor;
        w.WriteProperty("color", StyleWriter.ToCssRgb(c, 0d));
      }

      w.EndObject();

      w.EndProperty();
    }
  }

  /// <summary>
  /// Writes the sheet's default data node. It takes the style at cell-style index 0, marked as
  /// applying every part except protection, and writes it with the sheet's cell type and default
  /// fills. The sheet's tag and default alt text follow when present.
  /// </summary>
  private void WriteDefaultStyle(Worksheet3 ws, JsonStreamWriter2 w)
  {
    w.StartObject();

    CellFormat3 font = ws.CellValues.GetCellStyleAt(0);
    font.SetAllExceptProtection();
    w.WritePropertyName("style");

    FormatRecord style = new FormatRecord { Format = font };
    StyleWriter.WriteStyleRecord(ws.Workbook2, style, w, ws.CellType, ws.CellFills.DefaultValue);

    w.EndProperty();

    if (ws.Tag != null)
    {
      WriteTag(w, ws.Tag);
    }

    if (ws.Sparklines.DefaultValue != null)
    {
      WriteAltText(w, ws.Sparklines.DefaultValue);
    }

    w.EndObject();
  }

  /// <summary>
  /// Builds the map of string style keys for one scope: Cell, Row or Column. It overlays up to four
  /// integer layers: the format indexes passed in as pagebreaks, the hyperlink indexes (Cell scope
  /// only), cell types and cell options. The last three are offset by 10000000, 20000000 and
  /// 30000000 so each layer stays distinct from the format indexes. SegmentSet then groups the
  /// regions that carry the same set of tags, and each distinct set becomes one key built by
  /// BuildGroupKey.
  /// </summary>
  private RunList<string> CollectRangeTags(Worksheet3 ws, RunList<int> pagebreaks, RangeScope area, int maxRow, int maxColumn)
  {
    // For Row scope, only the last outer span is kept, and only if it reaches int.MaxValue. Each
    // of its inner segments is copied into a one-column map at column 0 with its tag.
    if (area == RangeScope.Row)
    {
      RunList<int> pg = new RunList<int>();
      if (pagebreaks.Count > 0)
      {
        TypedTextSpan<int> x = pagebreaks[pagebreaks.Count - 1];
        if (x.End == int.MaxValue)
        {
          foreach (TaggedSpan<int> item in x.Values)
          {
            pg.SetRegion(new CellRange4(item.Start, 0, item.Length, 1), item.Tag);
          }

        }
      }
      pagebreaks = pg;
    }
    else if (area == RangeScope.Column)
    {
      // For Column scope, each outer span whose last inner segment reaches int.MaxValue puts that
      // segment's tag at row 0, across the outer span's width.
      RunList<int> pg = new RunList<int>();
      foreach (TypedTextSpan<int> x in pagebreaks)
      {
        if (x.Values[x.Values.Count - 1].End == int.MaxValue)
        {
          pg.SetRegion(new CellRange4(0, x.Start, 1, x.Length), x.Values[x.Values.Count - 1].Tag);
        }
      }
      pagebreaks = pg;
    }

    RunList<int> yesLinks = new RunList<int>();
    if (area == RangeScope.Cell)
    {
      yesLinks = ShiftRowKeys(ws);
    }
    RunList<int> yesCellTypes = ShiftHiddenKeys(ws, area);
    RunList<int> yesOptions = ShiftFilterKeys(ws, area);

    SegmentSet<int> all = new SegmentSet<int>();
    all.AddBlocks(pagebreaks);
    all.AddBlocks(yesLinks);
    all.AddBlocks(yesCellTypes);
    all.AddBlocks(yesOptions);

    RunList<string> ret = new RunList<string>();
    foreach (KeyValuePair<SortedValueSet<int>, IntervalList> kv in all.GroupByTag())
    {
      string keyName = BuildGroupKey(ws.Index, kv.Key.Items);
      if (keyName != null)
      {
        ret.SetFromRanges(kv.Value, keyName);
      }
    }

    // For row and column keys with layout changes allowed, the limits grow to at least the used
    // range's end. Keys in columns from maxColumn onward and in rows from maxRow onward are then
    // removed, so rows and columns beyond the used area get no style key.
    if (AllowsLayoutChange() && area != RangeScope.Cell)
    {
      CellRange3 range = this.GetUsedRangeOrDefault(ws, UsedRangeType.All);
      maxRow = Math.Max(range.FirstRow + range.RowCount, maxRow);
      maxColumn = Math.Max(range.FirstColumnIndex + range.ColumnCount, maxColumn);
      ret.ClearRegion(new CellRange4(0, maxColumn, int.MaxValue,  int.MaxValue - maxColumn));
      ret.ClearRegion(new CellRange4(maxRow, 0,  int.MaxValue - maxRow,  int.MaxValue));

    }

    return ret;
  }

  /// <summary>
  /// Returns the used range for JSON export. If building the view throws any exception, it falls
  /// back to the single cell at row 0, column 0.
  /// </summary>
  private CellRange3 GetUsedRangeOrDefault(Worksheet3 ws, UsedRangeType type)
  {
    try
    {
      return (CellRange3)ws.CreateJsonUsedRangeView(type, default(CellRange4?));
    }
    catch (Exception)
    {
      return new CellRange3(ws, new CellRange4(0, 0, 1, 1), ResizeUnit.Cell);
    }
  }

  /// <summary>
  /// Gives every cell an integer index into formats and returns that index map. Index 0 is always
  /// the default format: cell style 0 marked as applying every feature. Areas whose format equals
  /// the default get 0 unless they fall inside the CellValues cell set; cells there go through the
  /// override check instead. Where override styles overlap, a clone of the base format is added as
  /// a new index for each override part it intersects. Whatever remains of each format's area gets
  /// the base format as a new index. Indexes are appended as found, so equal formats may appear at
  /// several indexes.
  /// </summary>
  private static RunList<int> CollectStyledCells(Worksheet3 ws, out List<CellFormat3> formats)
  {
    RunList<int> result = new RunList<int>();
    formats = new List<CellFormat3>();
    CellFormat3 defaultFormat = ws.CellValues.GetCellStyleAt(0);
    defaultFormat.SetAllFeatures();
    formats.Add(defaultFormat);

    IntervalList wholeSheet = new IntervalList();
    wholeSheet.AddRegion(new CellRange4(0, 0, int.MaxValue, int.MaxValue));
    RangeMap3<CellFormat3> overrides = new RangeMap3<CellFormat3>();
    // Merging over the whole sheet returns the effective formats and also fills overrides, through
    // the ref argument, with the override styles used below.
    RangeMap3<CellFormat3> merged = ws.MergeCellStyles(wholeSheet, ref overrides, false, true, true, false, false, false);

    IntervalList defaultArea = ws.CellValues.GetCellSet();
    if (defaultArea != null && !defaultArea.IsEmpty)
    {
      // When CellValues has a cell set, the default format is laid under it first and the merged
      // formats are assigned on top. Cells in that set with no other format therefore still get an
      // entry.
      RangeMap3<CellFormat3> combined = new RangeMap3<CellFormat3>();
      combined.SetSpan(defaultArea.Clone(), defaultFormat);
      combined.Assign(merged);
      merged = combined;
    }

    IntervalList overrideBounds = overrides.GetBounds();
    foreach (KeyValuePair<CellFormat3, IntervalList> entry in merged.ToDictionary())
    {
      if (defaultFormat.Equals(entry.Key))
      {
        if (defaultArea == null || defaultArea.IsEmpty)
        {
          result.SetFromRanges(entry.Value, 0);
          continue;
        }

        IntervalList outside = entry.Value.Clone();
        outside.ExceptWith(defaultArea.Clone());
        if (!outside.IsEmpty)
        {
          result.SetFromRanges(outside, 0);
        }
        entry.Value.IntersectWith(defaultArea);
        if (entry.Value.IsEmpty)
        {
          continue;
        }
      }

      if (!overrides.IsEmpty)
      {
        IntervalList shared = entry.Value.Clone();
        shared.IntersectWith(overrideBounds.Clone());
        if (!shared.IsEmpty)
        {
          RangeMap3<CellFormat3> overridePart = overrides.Clone();
          overridePart.AddSpan(shared.Clone());
          foreach (KeyValuePair<CellFormat3, IntervalList> part in overridePart.ToDictionary())
          {
            CellFormat3 format = entry.Key.Clone();
            if (part.Key != null && part.Key.Font != null)
            {
              // Before the intersection test, the override's font features and the lowest bit of
              // its AppliedFlags are cleared; the mask -2 keeps every other bit.
              part.Key.Font.ClearFeatures();
              part.Key.AppliedFlags &= (StyleParts)(-2);
            }
            if (format.Intersects(part.Key))
            {
              IntervalList partArea = part.Value.Clone();
              if (defaultFormat.Equals(format))
              {
                result.SetFromRanges(partArea, 0);
              }
              else
              {
                formats.Add(format);
                result.SetFromRanges(partArea, formats.Count - 1);
              }
              // Cells handled by an override part are removed from the entry's area, so the final
              // step below does not give them a second index.
              entry.Value.ExceptWith(part.Value);
            }
          }
        }
      }

      if (!entry.Value.IsEmpty)
      {
        formats.Add(entry.Key);
        result.SetFromRanges(entry.Value, formats.Count - 1);
      }
    }

    return result;
  }

  /// <summary>
  /// Returns the hyperlink index map with every tag raised by 10000000. BuildGroupKey treats any
  /// key at or above 10000000 as not being a format index.
  /// </summary>
  private static RunList<int> ShiftRowKeys(Worksheet3 ws)
  {
    IHyperlinkCollection links = ws.CellData2;
    links.Clear();
    RunList<int> result = links.LinkIndexes;
    foreach (TypedTextSpan<int> span in result)
    {
      for (int i = 0; i < span.Values.Count; i++)
      {
        // The link indexes are shifted on a copy, so the collection's own run list is left as it
        // is.
        span.Values.Segments[i].Tag += 10000000;
      }
    }
    return result;
  }

  /// <summary>
  /// Takes the cell-type spans for the scope (Rows, Columns, or Cells otherwise), clones them, and
  /// raises each tag by 20000000 to keep this layer's keys apart from formats and links.
  /// </summary>
  private static RunList<int> ShiftHiddenKeys(Worksheet3 ws, RangeScope area)
  {
    RunList<int> result;
    if (area == RangeScope.Row)
    {
      result = ws.CellStyles.Rows.Spans.Clone();
    }
    else if (area == RangeScope.Column)
    {
      result = ws.CellStyles.Columns.Spans.Clone();
    }
    else
    {
      result = ws.CellStyles.Cells.Spans.Clone();
    }
    foreach (TypedTextSpan<int> span in result)
    {
      for (int i = 0; i < span.Values.Count; i++)
      {
        span.Values.Segments[i].Tag += 20000000;
      }
    }
    return result;
  }

  /// <summary>
  /// Works the same way as ShiftHiddenKeys but on the cell-option spans (CellFills), with an offset
  /// of 30000000.
  /// </summary>
  private static RunList<int> ShiftFilterKeys(Worksheet3 ws, RangeScope area)
  {
    RunList<int> result;
    if (area == RangeScope.Row)
    {
      result = ws.CellFills.Rows.Spans.Clone();
    }
    else if (area == RangeScope.Column)
    {
      result = ws.CellFills.Columns.Spans.Clone();
    }
    else
    {
      result = ws.CellFills.Cells.Spans.Clone();
    }
    foreach (TypedTextSpan<int> span in result)
    {
      for (int i = 0; i < span.Values.Count; i++)
      {
        span.Values.Segments[i].Tag += 30000000;
      }
    }
    return result;
  }

  /// <summary>
  /// Builds a style key from a group's tag set: "__b", then "-" and each key in the given order,
  /// then "-" and the sheet index. For example, keys {2, 20000001} on sheet 1 give
  /// "__b-2-20000001-1". A set with no format index (no key below 10000000) gets "-0" after the
  /// prefix, so keys {10000003} on sheet 0 give "__b-0-10000003-0". A null or empty set gives null,
  /// and CollectRangeTags skips it.
  /// </summary>
  private static string BuildGroupKey(int sheetIndex, int[] keys)
  {
    if (keys == null || keys.Length == 0)
    {
      return null;
    }

    bool hasStyleKey = false;
    string body = string.Empty;
    foreach (int key in keys)
    {
      if (key < 10000000)
      {
        hasStyleKey = true;
      }
      body = body + "-" + key.ToString();
    }

    string prefix = "__b";
    string suffix = "-" + sheetIndex.ToString();
    if (!hasStyleKey)
    {
      int defaultKey = 0;
      prefix = prefix + "-" + defaultKey.ToString();
    }
    return prefix + body + suffix;
  }

  /// <summary>
  /// Writes the "dataTable" object: one property per row index, holding one property per column
  /// index for each cell that has something to write. The area to visit starts as the used area.
  /// When not refreshing on load, it is widened by either the Messages bounds or the cell-type,
  /// option and style-key areas, and always by the tag, alt-text and binding-path areas. Cells are
  /// then visited row by row, bounded by rowCount and colCount. A row object is opened only when
  /// its first cell is written and closed after the last.
  /// </summary>
  private void WriteCellData(Worksheet3 ws, int rowCount, int colCount, JsonStreamWriter2 w, RunList<string> styles, IReadOnlyDictionary<IntPair, string> fileGuid)
  {
    w.StartObject();

    IntervalList area = ws.GetUsedArea();
    if (!IsRefreshOnLoad())
    {
      if (this.Messages != null)
      {
        area.AddRegion(this.Messages.Bounds);
      }
      else
      {
        // Without a fixed maximum column count, colCount grows to the end of the last outer span.
        // Without a fixed maximum row count, rowCount grows to the largest end of any span's last
        // inner segment.
        RunList<int> extents = ws.CellValues.GetNormalizedSpans();
        if (!ws.MaxColumnCount.HasValue && extents != null && extents.Count > 0)
        {
          TypedTextSpan<int> last = extents[extents.Count - 1];
          if (colCount < last.End)
          {
            colCount = last.End;
          }
        }
        if (!ws.MaxRowCount.HasValue && extents != null)
        {
          foreach (TypedTextSpan<int> span in extents)
          {
            TaggedSpan<int> lastSegment = span.Values[span.Values.Count - 1];
            if (rowCount < lastSegment.End)
            {
              rowCount = lastSegment.End;
            }
          }
        }

        IntervalList cellTypeArea = ws.CellStyles.Cells.Spans.ToRanges();
        if (cellTypeArea != null && cellTypeArea.Count > 0)
        {
          area.UnionWith(cellTypeArea);
        }
        IntervalList optionArea = ws.CellFills.Cells.Spans.ToRanges();
        if (optionArea != null && optionArea.Count > 0)
        {
          area.UnionWith(optionArea);
        }
        IntervalList styleArea = styles.ToRanges();
        // Style keys at cell scope are not trimmed by CollectRangeTags, so their area is cut to
        // rows [0,rowCount) and columns [0,colCount) before it widens the visit area.
        styleArea.KeepOnly(new CellRange4(0, 0, rowCount, colCount));
        area.UnionWith(styleArea);
      }
    }

    IntervalList tagArea = ws.Pivots.Cells.Spans.ToRanges();
    if (tagArea != null && tagArea.Count > 0)
    {
      area.UnionWith(tagArea);
    }
    IntervalList altTextArea = ws.Sparklines.Cells.Spans.ToRanges();
    if (altTextArea != null && altTextArea.Count > 0)
    {
      area.UnionWith(altTextArea);
    }
    IntervalList bindingArea = ws.Tags2.Cells.Spans.ToRanges();
    if (bindingArea != null && bindingArea.Count > 0)
    {
      area.UnionWith(bindingArea);
    }
    area.Rebuild();

    ObjectSlot cellValue = null;
    RunList<int> linkIndexes = ws.CellData2.LinkIndexes;
    bool hasLinks = !linkIndexes.IsEmpty;
    ItemSet formulas = ws.CellData.GetSpillInfo();
    EntryList sharedFormulas = null;
    // Shared-formula information is built only when recalculation is requested; otherwise
    // WriteFormula receives null for it.
    if (ShouldRecalculate())
    {
      sharedFormulas = ws.CalculationOptions.BuildDependencyGraph(false);
    }

    foreach (TextSpan rowSpan in area)
    {
      if (rowSpan.Start < rowCount)
      {
        for (int i = rowSpan.Start; i < rowSpan.End; i++)
        {
          if (i >= rowCount)
          {
            break;
          }

          bool rsdata = false;
          string rowStyle = FindStringAt(styles, i);

          foreach (IndexSpan columnSpan in rowSpan.Formats)
          {
            if (columnSpan.Start < colCount)
            {
              for (int j = columnSpan.Start; j < columnSpan.End; j++)
              {
                if (j >= colCount)
                {
                  break;
                }

                string columnStyle = FindStringInRange(styles, j);
                CellRange4 cellRange = new CellRange4(i, j, 1, 1);
                cellValue = ws.GetCellStyle(i, j);

                string style = styles.GetValue(i, j);
                // When Messages is set, whether a style is written depends only on Messages having
                // a value for the cell, not on the style keys.
                bool data = !string.IsNullOrEmpty(style) && !IsRefreshOnLoad();
                if (this.Messages != null)
                {
                  data = this.Messages.GetValue(i, j) != null;
                }

                if (data)
                {
                  // A cell's key is omitted when it equals the row's key; if the row has none,
                  // when it equals the column's key. With neither, a key that
                  // IsSeparatedHiddenName accepts is omitted. Row and column keys accepted by
                  // IsSeparatedHiddenName do not count as inherited.
                  bool hasRowStyle = !string.IsNullOrEmpty(rowStyle) && !WorkbookJsonSerializer.IsSeparatedHiddenName(rowStyle);
                  bool hasColumnStyle = !string.IsNullOrEmpty(columnStyle) && !WorkbookJsonSerializer.IsSeparatedHiddenName(columnStyle);
                  if (hasRowStyle)
                  {
                    if (rowStyle.Equals(style))
                    {
                      data = false;
                    }
                  }
                  else if (hasColumnStyle)
                  {
                    if (columnStyle.Equals(style))
                    {
                      data = false;
                    }
                  }
                  else if (style != null && WorkbookJsonSerializer.IsSeparatedHiddenName(style))
                  {
                    data = false;
                  }
                }

                bool hasCellType = ws.CellStyles.Cells.GetValueAt(i, j) != null && !IsRefreshOnLoad();
                object tag = ws.Pivots.Cells.GetValueAt(i, j);
                bool hasTag = tag != null;
                object altText = ws.Sparklines.Cells.GetValueAt(i, j);
                string bindingPath = ws.Tags2.Cells.GetValueAt(i, j);
                bool hasBindingPath = !string.IsNullOrEmpty(bindingPath);
                bool uses = hasCellType || hasTag || hasBindingPath || altText != null;
                bool isDirty = ws.DirtyFlags.ResolveValue(i, j, false);

                if (cellValue != null || uses || data)
                {
                  if (!rsdata)
                  {
                    w.WritePropertyName(i.ToString(InvariantFormats.Culture));
                    w.StartObject();
                    rsdata = true;
                  }
                  w.WritePropertyName(j.ToString(InvariantFormats.Culture));
                  w.StartObject();

                  if (hasBindingPath)
                  {
                    // On sheets of type 3 the binding path is written as raw JSON rather than as a
                    // quoted string.
                    if (ws.SheetType == 3)
                    {
                      w.WritePropertyName("bindingPath");
                      w.WriteRawValue(bindingPath);
                      w.EndProperty();
                    }
                    else
                    {
                      w.WriteProperty("bindingPath", bindingPath);
                    }
                  }

                  // The value and formula are skipped for cells whose dirty flag is set. The
                  // formula goes before the value and is also skipped while exportState asks for
                  // headers.
                  if (cellValue != null && !isDirty)
                  {
                    if (cellValue.Index >= 0)
                    {
                      if (this.exportState == null || !this.exportState.ShowHeaders)
                      {
                        WriteFormula(ws, formulas, sharedFormulas, cellValue.Index, i, j, w);
                      }
                    }
                    if (cellValue.Value is List<RichTextRun>)
                    {
                      WriteRichTextValue(ws, cellValue.Value as List<RichTextRun>, i, j, w);
                    }
                    else
                    {
                      WriteValueElement(ws, cellValue.Value, i, j, w);
                    }
                  }

                  string guid;
                  if (fileGuid.TryGetValue(new IntPair(i, j), out guid))
                  {
                    w.WriteProperty("fileGUID", guid);
                  }

                  // The cell's link index, read from the map, selects the hyperlink from the Links
                  // list.
                  if (hasLinks && linkIndexes.Intersects(cellRange))
                  {
                    w.WritePropertyName("hyperlink");
                    IList<Hyperlink2> links = ws.CellData2.Links;
                    int idx = linkIndexes.GetValue(i, j);
                    Hyperlink2 target = links[idx];
                    HyperlinkSerializer.WriteHyperlink(ws, target, w);
                  }

                  if (data)
                  {
                    if (this.Messages != null)
                    {
                      string message = this.Messages.GetValue(i, j);
                      if (!string.IsNullOrEmpty(message))
                      {
                        w.WritePropertyName("style");
                        w.WriteRawContent(message);
                        w.EndProperty();
                      }
                    }
                    else
                    {
                      w.WriteProperty("style", style);
                    }
                  }

                  if (hasTag)
                  {
                    WriteTag(w, tag);
                  }

                  if (altText != null)
                  {
                    WriteAltText(w, altText);
                  }

                  w.EndObject();
                  w.EndProperty();
                }
              }
            }
          }

          if (rsdata)
          {
            w.EndObject();
            w.EndProperty();
          }
        }
      }
    }

    w.EndObject();
  }

  /// <summary>
  /// Writes one sheet. CollectStyledCells first assigns the format indexes held in pagebreaks. The
  /// used range over data, styles and merges gives rowCount and colCount from its end row and
  /// column. Style keys are then built for cells, rows and columns. DefaultDataNode and Messages
  /// are set only for the WriteSheetData call and then reset to null. exportState is written with
  /// ClipToBounds false: when it is null, a temporary state is created and removed afterwards; when
  /// ClipToBounds is true, it is cleared and set back after writing.
  /// </summary>
  public void WriteSheet(Worksheet3 ws, JsonStreamWriter2 w, IReadOnlyDictionary<IntPair, string> fileGuid)
  {
    SheetRanges2 yd = new SheetRanges2();
    List<CellFormat3> formats;
    RunList<int> pagebreaks = CollectStyledCells(ws, out formats);
    CellRange4 used = ws.GetUsedRange(UsedRangeType.Data | UsedRangeType.Style | UsedRangeType.Merge, new CellRange4?(CellRange4.EntireSheet), UsedRangeOptions.Json);
    int rowCount = used.EndRow;
    int colCount = used.EndColumn;
    yd.Cells = this.CollectRangeTags(ws, pagebreaks, RangeScope.Cell, rowCount, colCount);
    yd.Rows = this.CollectRangeTags(ws, pagebreaks, RangeScope.Row, rowCount, colCount);
    yd.Columns = this.CollectRangeTags(ws, pagebreaks, RangeScope.Column, rowCount, colCount);

    this.DefaultDataNode = ws.identifier;
    this.Messages = ws.CellValues.Name;
    if (this.exportState == null || this.exportState.ClipToBounds)
    {
      if (this.exportState == null)
      {
        this.exportState = new RenderOptions();
        this.exportState.ClipToBounds = false;
        this.WriteSheetData(ws, rowCount, colCount, w, yd, pagebreaks, fileGuid);
        this.exportState = null;
      }
      else
      {
        this.exportState.ClipToBounds = false;
        this.WriteSheetData(ws, rowCount, colCount, w, yd, pagebreaks, fileGuid);
        this.exportState.ClipToBounds = true;
      }
    }
    else
    {
      this.WriteSheetData(ws, rowCount, colCount, w, yd, pagebreaks, fileGuid);
    }
    this.DefaultDataNode = null;
    this.Messages = null;
  }

  /// <summary>
  /// Writes a cell value as an object with a "richText" array holding one entry per run, in list
  /// order.
  /// </summary>
  internal static void WriteRichText(Worksheet3 ws, List<RichTextRun> items, int rowIndex, int column, JsonStreamWriter2 w)
  {
    w.StartObject();

    w.WritePropertyName("richText");
    w.StartArray();

    foreach (RichTextRun item in items)
    {
      WriteRichTextRun(ws, item, w);
    }

    w.EndArray();
    w.EndProperty();
    w.EndObject();
  }

  /// <summary>
  /// Writes full per-cell detail for the given ranges. Formats for those ranges are resolved with
  /// CalculateRanges, and a cell is written when it has a value, a resolved format, or any cell
  /// type, option, tag, alt text or binding path. Format, cell type and options are combined into
  /// one inline "style" object. Unlike WriteCellData, this does not limit rows and columns and does
  /// not check dirty flags. It also writes formulas without shared-formula information.
  /// </summary>
  internal static void WriteCellDetails(Worksheet3 ws, IList<CellRange4> ranges, JsonStreamWriter2 jrw)
  {
    jrw.StartObject();
    IntervalList k = new IntervalList();
    foreach (CellRange4 range in ranges)
    {
      k.AddRegion(range);
    }

    RangeMap3<CellFormat3> m = ws.CalculateRanges(k, true, true, true, true, false, true);

    k.Rebuild();

    ObjectSlot n = null;
    RunList<int> linkIndexes = ws.CellData2.LinkIndexes;
    bool hasLinks = !linkIndexes.IsEmpty;
    ItemSet formulas = ws.CellData.GetSpillInfo();

    foreach (TextSpan cell in k)
    {
      for (int i = cell.Start; i < cell.End; i++)
      {
        bool hasProperties = false;
        foreach (IndexSpan hspan in cell.Formats)
        {
          for (int j = hspan.Start; j < hspan.End; j++)
          {
            CellRange4 range = new CellRange4(i, j, 1, 1);
            n = ws.GetCellStyle(i, j);
            CellFormat3 record = m.GetValue(i, j);
            bool hasRecord = record != null;
            ColumnSpec styleCore = ws.CellStyles.Cells.GetValueAt(i, j);
            bool hasStyle = styleCore != null;
            StyleOverride styleSet = ws.CellFills.Cells.GetValueAt(i, j);
            bool hasStyleSet = styleSet != null;
            object data = ws.Pivots.Cells.GetValueAt(i, j);
            bool hasData = data != null;
            object tag = ws.Sparklines.Cells.GetValueAt(i, j);
            // This value is read from Tags2 like WriteCellData's binding path and is written as
            // "bindingPath" despite the local name.
            string fileGuid = ws.Tags2.Cells.GetValueAt(i, j);
            bool hasFileGuid = !string.IsNullOrEmpty(fileGuid);
            bool hasProperty = hasStyle || hasData || hasFileGuid || hasStyleSet || (tag != null);

            if (n != null || hasProperty || hasRecord)
            {
              if (!hasProperties)
              {
                jrw.WritePropertyName(i.ToString(InvariantFormats.Culture));
                jrw.StartObject();
                hasProperties = true;
              }

              jrw.WritePropertyName(j.ToString(InvariantFormats.Culture));
              jrw.StartObject();

              if (hasFileGuid)
              {
                jrw.WriteProperty("bindingPath", fileGuid);
              }

              if (n != null)
              {
                if (n.Index >= 0)
                {
                  WriteFormula(ws, formulas, null, n.Index, i, j, jrw);
                }
                if (n.Value is List<RichTextRun>)
                {
                  WriteRichTextValue(ws, n.Value as List<RichTextRun>, i, j, jrw);
                }
                else
                {
                  WriteValueElement(ws, n.Value, i, j, jrw);
                }
              }

              if (hasLinks && linkIndexes.Intersects(range))
              {
                jrw.WritePropertyName("hyperlink");
                IList<Hyperlink2> links = ws.CellData2.Links;
                int idx = linkIndexes.GetValue(i, j);
                Hyperlink2 target = links[idx];
                HyperlinkSerializer.WriteHyperlink(ws, target, jrw);
              }

              if (hasRecord || hasStyle || hasStyleSet)
              {
                jrw.WritePropertyName("style");
                jrw.StartObject();

                if (hasRecord)
                {
                  StyleWriter.WriteFormatProperties(ws.Workbook2, record, jrw, false, false, null);
                }

                if (hasStyle)
                {
                  CellTypeSerializer.WriteCellType(ws.Workbook2, styleCore, jrw);
                }

                if (hasStyleSet)
                {
                  CellOptionsSerializer.WriteOptions(jrw, styleSet);
                }

                jrw.EndObject();
              }

              if (hasData)
              {
                WriteTag(jrw, data);
              }

              if (tag != null)
              {
                WriteAltText(jrw, tag);
              }

              jrw.EndObject();
              jrw.EndProperty();
            }
          }
        }

        if (hasProperties)
        {
          jrw.EndObject();
          jrw.EndProperty();
        }
      }
    }

    jrw.EndObject();
  }

  /// <summary>
  /// Writes a "tag" property. Strings and chars are written as strings, numeric primitives as
  /// numbers and bools as bools. A DateTime becomes the text "/OADate(serial)/" using its rounded
  /// date serial. A TimeSpan uses its total days, so 36 hours gives "/OADate(1.5)/". A
  /// StringBuilder is handed to WriteValue as it is. Any other object goes through the shared JSON
  /// serializer when one is set, otherwise through ToString.
  /// </summary>
  private static void WriteTag(JsonStreamWriter2 w, object tag)
  {
    w.WritePropertyName("tag");
    if (tag is string || tag is char)
    {
      w.WriteValue(Convert.ToString(tag, InvariantFormats.Culture));
    }
    else if (tag is int || tag is double || tag is short || tag is sbyte || tag is long || tag is uint || tag is ushort || tag is byte || tag is ulong || tag is float || tag is decimal || tag is long)
    {
      w.WriteValue(tag);
    }
    else if (tag is DateTime)
    {
      w.WriteValue(string.Format(CultureInfo.InvariantCulture, "/OADate({0})/", DateSerial.DateTimeToSerialRounded((DateTime)tag).ToString(InvariantFormats.Culture)));
    }
    else if (tag is TimeSpan)
    {
      w.WriteValue(string.Format(CultureInfo.InvariantCulture, "/OADate({0})/", ((TimeSpan)tag).TotalDays.ToString(InvariantFormats.Culture)));
    }
    else if (tag is bool)
    {
      w.WriteValue((bool)tag);
    }
    else if (tag is StringBuilder)
    {
      w.WriteValue(tag);
    }
    else if (WorkbookDocument.SharedJsonSerializer != null)
    {
      w.WriteValue((object)WorkbookDocument.SharedJsonSerializer.Serialize(tag));
    }
    else
    {
      w.WriteValue(tag.ToString());
    }

    w.EndProperty();
  }

  /// <summary>
  /// Writes the "altText" property name; a value follows only when the alt text is a string, which
  /// is written as raw content.
  /// </summary>
  private static void WriteAltText(JsonStreamWriter2 w, object altText)
  {
    w.WritePropertyName("altText");
    if (altText is string)
    {
      w.WriteRawValue(altText);
    }
    w.EndProperty();
  }

  /// <summary>
  /// Writes "sharedFormulas" only when the dependency graph has at least one entry. Each entry is
  /// keyed by its position ("0", "1", …) and holds the formula text, base cell and inclusive last
  /// cell. The last cell is EndRow and EndColumn minus one, so an entry at row 2 with EndRow 5
  /// gives lastRow 4.
  /// </summary>
  private static void WriteSharedFormulas(Worksheet3 ws, JsonStreamWriter2 w)
  {
    EntryList sf = ws.CalculationOptions.BuildDependencyGraph(false);
    if (sf == null)
    {
      return;
    }

    if (!(sf.Entries.Count > 0))
    {
      return;
    }

    w.WritePropertyName("sharedFormulas");
    w.StartObject();

    for (int index = 0; index < sf.Entries.Count; index++)
    {
      EntryList.Entry info = sf.Entries[index];
      w.WritePropertyName(index.ToString());
      w.StartObject();
      w.WriteProperty("formula", info.Name);
      w.WriteProperty("baseRow", info.Value.Row);
      w.WriteProperty("baseColumn", info.Value.Column);
      w.WriteProperty("lastRow", info.Value.EndRow - 1);
      w.WriteProperty("lastColumn", info.Value.EndColumn - 1);
      w.EndObject();
      w.EndProperty();
    }

    w.EndObject();
    w.EndProperty();
  }
}
}
