/*
 * Turns a sheet's layered formatting into per-column, per-row and per-cell style deltas, and later
 * writes those deltas back to a sheet. Compute must run first. ComputeDefault seeds merged,
 * localTables and accumulated. The column, row and cell passes then convert each distinct mix of
 * store format, style spec and fill override, register it in the workbook's Converters table and
 * fold it into accumulated. Later passes therefore diff against what earlier layers already
 * supply. ApplyToSheet reads rowDeltas, columnDeltas and changes back through Base, and
 * ApplyDefaults writes Source's format into CellXfs slot 0.
 */
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.Core.Table;
using System.Collections.Generic;
using System.Linq;
using System;

namespace GrapeCity.Documents.Excel
{
  internal class StyleMerger
  {
    /// <summary>
    /// Filled from Owner.Workbook.Converters on the first read of Base. The indices stored in
    /// rowDeltas, columnDeltas and changes are indices into this table.
    /// </summary>
    private StyleTables baseTables;
    private SheetContext owner;
    public NamedStyle Source;
    /// <summary>
    /// The sheet's default format, converted by ComputeDefault. Column formats, and the font, fill
    /// and border of selected cells, are diffed against it.
    /// </summary>
    public CellFormat merged;
    /// <summary>
    /// Per-cell Converters indices set by ComputeCellStyles, with -1 where a cell needs no delta.
    /// </summary>
    public RunList<int> changes;
    /// <summary>
    /// Set by ComputeRowStyles to row spans: each span's Start and Length count rows and its Tag is
    /// a Converters index. It stays null when that pass yields no span.
    /// </summary>
    public RangeMap<int> columnDeltas;
    /// <summary>
    /// Set by ComputeColumnStyles to column spans whose Tag is a Converters index. It stays null
    /// when that pass yields no span.
    /// </summary>
    public RangeMap<int> rowDeltas;
    /// <summary>
    /// Gives every cell an index into localTables. That index names the format the default, column,
    /// row and number-format layers have produced for the cell so far.
    /// </summary>
    private RunList<int> accumulated;
    /// <summary>
    /// Indices in accumulated point here, not into Base, so the two index spaces must not be mixed.
    /// </summary>
    private StyleTables localTables;

    public SheetContext Owner
    {
      get => owner;
      private set => owner = value;
    }

    public StyleTables Base
    {
      get
      {
        if (baseTables == null)
          baseTables = Owner.Workbook.Converters;
        return baseTables;
      }
    }

    public StyleMerger(SheetContext owner) => Owner = owner;

    /// <summary>
    /// Strips from format every property that already has an equal value in the reference bag, so
    /// only the real difference is left. Example: format {Bold=true, Size=11} against base
    /// {Size=11} leaves {Bold=true}.
    /// </summary>
    private void RemoveInherited(bool inSelection, PropertyBag format, PropertyBag baseFormat, PropertyBag defaultFormat)
    {
      List<PropertyKey> removed = new List<PropertyKey>();
      foreach (KeyValuePair<PropertyKey, object> entry in format.Entries)
      {
        // The XfId entry is never compared or removed at this level.
        if (entry.Key != CellFormat.XfIdKey)
        {
          object baseValue = null;
          PropertyBag source = baseFormat;
          // For selected cells, font, fill and border are diffed against the sheet default instead
          // of the base format.
          if (inSelection && (entry.Key == CellFormat.FontKey || entry.Key == CellFormat.FillKey || entry.Key == CellFormat.BorderKey))
            source = defaultFormat;
          source.Entries.TryGetValue(entry.Key, out baseValue);
          // A key that is missing from the reference bag reads as null, so a null value in format
          // is dropped in that case too.
          if (object.Equals(entry.Value, baseValue))
          {
            removed.Add(entry.Key);
          }
          else
          {
            PropertyBag nested = entry.Value as PropertyBag;
            if (nested != null)
            {
              PropertyBag baseNested = baseValue as PropertyBag;
              // The method recurses only into unsealed nested bags of the same runtime type. An
              // emptied nested bag is then dropped entirely, while a sealed one is kept whole.
              if (baseNested != null && entry.Value.GetType() == baseValue.GetType() && !nested.IsSealed)
              {
                this.RemoveInheritedNested(inSelection, nested, baseNested);
                if (nested.Entries.Count == 0)
                  removed.Add(entry.Key);
              }
            }
          }
        }
      }
      // Keys are collected first and removed after the loop, so the entries are not changed while
      // they are being enumerated. The cached JSON is invalidated after each removal.
      foreach (PropertyKey key in removed)
      {
        format.Entries.Remove(key);
        format.InvalidateJson();
      }
    }

    /// <summary>
    /// Recursive form for nested bags. Here inSelection only decides whether the font family is
    /// diffed.
    /// </summary>
    private void RemoveInheritedNested(bool inSelection, PropertyBag format, PropertyBag baseFormat)
    {
      List<PropertyKey> removed = new List<PropertyKey>();
      foreach (KeyValuePair<PropertyKey, object> entry in format.Entries)
      {
        string family;
        if (entry.Key == HtmlFontInfo.FamilyKey)
        {
          family = entry.Value as string;
          // The family is kept as it is when it contains a colon, or whenever the cell is outside
          // the selection. The && binds before ||.
          if (family != null && family.Contains(':') || !inSelection)
            continue;
        }
        object baseValue = null;
        baseFormat.Entries.TryGetValue(entry.Key, out baseValue);
        if (object.Equals(entry.Value, baseValue))
        {
          removed.Add(entry.Key);
        }
        else
        {
          PropertyBag nested = entry.Value as PropertyBag;
          if (nested != null)
          {
            PropertyBag baseNested = baseValue as PropertyBag;
            if (baseNested != null && entry.Value.GetType() == baseValue.GetType() && !nested.IsSealed && !nested.IsSealed)
            {
              this.RemoveInheritedNested(inSelection, nested, baseNested);
              if (nested.Entries.Count == 0)
                removed.Add(entry.Key);
            }
          }
        }
      }
      foreach (PropertyKey key in removed)
      {
        format.Entries.Remove(key);
        format.InvalidateJson();
      }
    }

    /// <summary>
    /// The passes run in this order because each later pass reads the merged, localTables and
    /// accumulated state left by the earlier ones.
    /// </summary>
    public void Compute(WriteContext context, RangeFormatStore store)
    {
      this.ComputeDefault(context, store);
      this.ComputeColumnStyles(context, store);
      this.ComputeRowStyles(context, store);
      this.ComputeCellStyles(context, store);
    }

    private void ComputeDefault(WriteContext context, RangeFormatStore store)
    {
      // Style 0 of the store is the sheet default. Every one of its features is marked set so that
      // the converted result is complete.
      CellFormat3 format = store.Formats.GetCellStyle(0);
      format.SetAllFeatures();
      this.merged = this.Owner.Workbook.ConvertFormat(context, format, this.Owner.SheetData.CellStyles.DefaultValue, this.Owner.SheetData.CellFills.DefaultValue, false);
      this.localTables = new StyleTables();
      int index = this.localTables.IndexOf(this.merged);
      this.accumulated = new RunList<int>();
      // Covers the full sheet of 1048576 rows by 16384 columns with the default's local index.
      this.accumulated.SetRegion(new CellRange4(0, 0, 1048576, 16384), index);
    }

    /// <summary>
    /// Gives the format an empty alignment when it has none and marks all its features set before
    /// it is converted.
    /// </summary>
    private void PrepareFormat(CellFormat3 format)
    {
      if (format.Alignment == null)
        format.Alignment = new CellAlignment2();
      format.SetAllFeatures();
    }

    private void ComputeColumnStyles(WriteContext context, RangeFormatStore store)
    {
      // Three one-row layers are merged in turn: store blocks, column style specs and column fill
      // overrides. GetValueMap then groups columns by the tuple of their three indices, in that
      // order.
      RangeMap2<int> sources = new RangeMap2<int>();
      RunList<int> layer = new RunList<int>(-1, false);
      // A value of -1 marks a column that has no entry from this source.
      layer.SetRegion(new CellRange4(0, 0, 1, 16384), -1);
      RangeMap<int> blocks = store.GetRowBlocks();
      if (blocks != null)
      {
        foreach (TaggedSpan<int> span in (IEnumerable<TaggedSpan<int>>) blocks)
          layer.SetRegion(new CellRange4(0, span.Start, 1, span.Length), span.Tag);
      }
      sources.MergeSource(layer);
      layer = new RunList<int>(-1, false);
      layer.SetRegion(new CellRange4(0, 0, 1, 16384), -1);
      if (this.Owner.SheetData.CellStyles.Columns.Spans != null)
      {
        RunList<int> styles = this.Owner.SheetData.CellStyles.Columns.Spans.Clone();
        styles.RemoveRegion(new CellRange4(0, 0, 1, 16384));
        layer.Overlay(styles);
      }
      sources.MergeSource(layer);
      layer = new RunList<int>(-1, false);
      layer.SetRegion(new CellRange4(0, 0, 1, 16384), -1);
      if (this.Owner.SheetData.CellFills.Columns.Spans != null)
      {
        RunList<int> styles = this.Owner.SheetData.CellFills.Columns.Spans.Clone();
        styles.RemoveRegion(new CellRange4(0, 0, 1, 16384));
        layer.Overlay(styles);
      }
      sources.MergeSource(layer);
      RangeMap<int> result = new RangeMap<int>(-1, false);
      // Example: if columns 2 to 4 carry store format 5, no spec and override 3, one group has key
      // (5, -1, 3) over those columns.
      foreach (KeyValuePair<ItemSequence<int>, IntervalList> group in sources.GetValueMap())
      {
        CellFormat3 format = null;
        if (group.Key.Items[0] >= 0)
        {
          format = store.Formats.GetCellStyle(group.Key.Items[0]);
          this.PrepareFormat(format);
        }
        ColumnSpec spec = null;
        if (group.Key.Items[1] >= 0)
          spec = Owner.SheetData.CellStyles.Columns.ValueAt(group.Key.Items[1]);
        StyleOverride styleOverride = (StyleOverride) null;
        if (group.Key.Items[2] >= 0)
          styleOverride = Owner.SheetData.CellFills.Columns.ValueAt(group.Key.Items[2]);
        CellFormat converted = this.Owner.Workbook.ConvertFormat(context, format, spec, styleOverride, false);
        if (converted != null)
        {
          // Properties equal to the sheet default are dropped. A column whose format adds nothing
          // is then skipped.
          this.RemoveInherited(false, converted, this.merged, this.merged);
          if (((PropertyBag)converted).Entries.Count != 0)
          {
            IntervalList columns = new IntervalList();
            int index = this.Owner.Workbook.Converters.IndexOf(converted);
            foreach (CellRange4 range in group.Value.EnumerateRegions())
            {
              result.AssignAt(range.Column, range.ColumnCount, index);
              // Each column range is widened to full sheet height before being folded into
              // accumulated.
              columns.AddRegion(new CellRange4(0, range.Column, 1048576, range.ColumnCount));
            }
            this.Accumulate(columns, converted);
          }
        }
      }
      // The spans are kept only when at least one column got a format.
      if (result.Count <= 0)
        return;
      this.rowDeltas = result;
    }

    /// <summary>
    /// Mirrors the column pass with one-column layers that span every row. However, the converted
    /// row format is not reduced against the default before it is indexed.
    /// </summary>
    private void ComputeRowStyles(WriteContext context, RangeFormatStore store)
    {
      RangeMap2<int> sources = new RangeMap2<int>();
      RunList<int> layer = new RunList<int>(-1, false);
      layer.SetRegion(new CellRange4(0, 0, 1048576, 1), -1);
      RangeMap<int> blocks = store.GetColumnBlocks();
      if (blocks != null)
      {
        foreach (TaggedSpan<int> span in (IEnumerable<TaggedSpan<int>>) blocks)
          layer.SetRegion(new CellRange4(span.Start, 0, span.Length, 1), span.Tag);
      }
      sources.MergeSource(layer);
      layer = new RunList<int>(-1, false);
      layer.SetRegion(new CellRange4(0, 0, 1048576, 1), -1);
      if (this.Owner.SheetData.CellStyles.Rows.Spans != null)
      {
        RunList<int> styles = this.Owner.SheetData.CellStyles.Rows.Spans.Clone();
        styles.RemoveRegion(new CellRange4(0, 0, 1048576, 1));
        layer.Overlay(styles);
      }
      sources.MergeSource(layer);
      layer = new RunList<int>(-1, false);
      layer.SetRegion(new CellRange4(0, 0, 1048576, 1), -1);
      if (this.Owner.SheetData.CellFills.Rows.Spans != null)
      {
        RunList<int> styles = this.Owner.SheetData.CellFills.Rows.Spans.Clone();
        styles.RemoveRegion(new CellRange4(0, 0, 1048576, 1));
        layer.Overlay(styles);
      }
      sources.MergeSource(layer);
      RangeMap<int> result = new RangeMap<int>(-1, false);
      foreach (KeyValuePair<ItemSequence<int>, IntervalList> group in sources.GetValueMap())
      {
        CellFormat3 format = null;
        if (group.Key.Items[0] >= 0)
        {
          format = store.Formats.GetCellStyle(group.Key.Items[0]);
          this.PrepareFormat(format);
        }
        ColumnSpec spec = null;
        if (group.Key.Items[1] >= 0)
          spec = Owner.SheetData.CellStyles.Rows.ValueAt(group.Key.Items[1]);
        StyleOverride styleOverride = (StyleOverride) null;
        if (group.Key.Items[2] >= 0)
          styleOverride = Owner.SheetData.CellFills.Rows.ValueAt(group.Key.Items[2]);
        CellFormat converted = this.Owner.Workbook.ConvertFormat(context, format, spec, styleOverride, false);
        if (converted != null)
        {
          IntervalList rows = new IntervalList();
          int index = this.Owner.Workbook.Converters.IndexOf(converted);
          foreach (CellRange4 range in group.Value.EnumerateRegions())
          {
            result.AssignAt(range.Row, range.RowCount, index);
            // Each row range is widened to all 16384 columns before being accumulated.
            rows.AddRegion(new CellRange4(range.Row, 0, range.RowCount, 16384));
          }
          this.Accumulate(rows, converted);
        }
      }
      if (result.Count <= 0)
        return;
      this.columnDeltas = result;
    }

    /// <summary>
    /// Computes the per-cell deltas into changes. First, cells that carry a number format are
    /// folded into accumulated. Then every group of store format, cell style spec and cell fill
    /// override is diffed against what accumulated already gives those cells.
    /// </summary>
    private void ComputeCellStyles(WriteContext context, RangeFormatStore store)
    {
      RangeMap2<int> sources = new RangeMap2<int>();
      RunList<int> cells = store.CloneSpans();
      if (cells != null)
      {
        cells.RemoveRegion(new CellRange4(0, 0, 1048576, 16384));
        IntervalList cellSet = store.GetCellSet();
        if (cellSet != null)
        {
          RunList<int> target = cells;
          int firstRow = 0;
          int firstColumn = 0;
          CellRange4 bounds = cellSet.Bounds;
          int endRow = bounds.EndRow;
          bounds = cellSet.Bounds;
          target.RemoveRegion(new CellRange4(firstRow, firstColumn, endRow, bounds.EndColumn));
        }
      }
      // Cells in this selection are handled apart: their font, fill and border are diffed against
      // the sheet default.
      IntervalList selection = (store.Workbook.Tables as TableManager).GetSelection();
      if (cells != null)
      {
        foreach (KeyValuePair<int, IntervalList> group in cells.GroupByValue())
        {
          // The store's style index is looked up in the layout's CellXfs. Only a number format id
          // above zero leads to accumulation.
          int numberFormatId = this.Owner.Workbook.Book.RenderContext.Layout.CellXfs[group.Key].NumFormatId;
          if (numberFormatId > 0)
          {
            IntervalList regions = group.Value;
            if (selection != null)
              regions.ExceptWith(selection.Clone());
            if (regions != null && !regions.IsEmpty)
            {
              FormatRecord record = this.Owner.Workbook.Book.RenderContext.Layout.GetStyleRecord(numberFormatId);
              if (record.Format.Alignment == null)
                record.Format.Alignment = new CellAlignment2();
              // The number format's record is converted without spec or override, and then merged
              // into accumulated over the group's regions.
              this.Accumulate(group.Value, this.Owner.Workbook.ConvertFormat(context, record.Format, (ColumnSpec) null, (StyleOverride) null, false));
            }
          }
        }
      }
      // The fill value 0 differs from the -1 used in the other layers, but the whole sheet is then
      // set to -1, so only overlaid store spans carry an index.
      RunList<int> baseLayer = new RunList<int>(0, false);
      baseLayer.SetRegion(new CellRange4(0, 0, 1048576, 16384), -1);
      if (cells != null)
        baseLayer.Overlay(cells);
      sources.MergeSource(baseLayer);
      RunList<int> styleLayer = new RunList<int>(-1, false);
      styleLayer.SetRegion(new CellRange4(0, 0, 1048576, 16384), -1);
      styleLayer.Overlay(this.Owner.SheetData.CellStyles.Cells.Spans.Clone());
      sources.MergeSource(styleLayer);
      RunList<int> fillLayer = new RunList<int>(-1, false);
      fillLayer.SetRegion(new CellRange4(0, 0, 1048576, 16384), -1);
      fillLayer.Overlay(this.Owner.SheetData.CellFills.Cells.Spans.Clone());
      sources.MergeSource(fillLayer);
      RunList<int> result = new RunList<int>(-1, true);
      foreach (KeyValuePair<ItemSequence<int>, IntervalList> group in sources.GetValueMap())
      {
        CellFormat3 format = (CellFormat3) null;
        if (group.Key.Items[0] >= 0)
        {
          format = store.Formats.GetCellStyle(group.Key.Items[0]);
          this.PrepareFormat(format);
        }
        ColumnSpec spec = null;
        if (group.Key.Items[1] >= 0)
          spec = Owner.SheetData.CellStyles.Cells.ValueAt(group.Key.Items[1]);
        StyleOverride styleOverride = (StyleOverride) null;
        if (group.Key.Items[2] >= 0)
          styleOverride = Owner.SheetData.CellFills.Cells.ValueAt(group.Key.Items[2]);
        // The last argument is true here, whereas the column and row passes pass false.
        CellFormat converted = this.Owner.Workbook.ConvertFormat(context, format, spec, styleOverride, true);
        if (converted != null)
        {
          // The group's cells are split by the local format they already have, so each piece is
          // diffed against its own base.
          RunList<int> covered = accumulated.Clone();
          covered.IntersectWithRanges(group.Value);
          List<ValueTuple<int, IntervalList, bool>> parts = new List<ValueTuple<int, IntervalList, bool>>();
          foreach (KeyValuePair<int, IntervalList> entry in covered.GroupByValue())
          {
            // Pieces that overlap the selection are cut into a selected part and, if anything is
            // left, an unselected part.
            if (selection != null && entry.Value.OverlapsWith(selection))
            {
              IntervalList split = entry.Value.Clone();
              IntervalList selected = selection.Clone();
              split.IntersectWith(selected);
              parts.Add(ValueTuple.Create(entry.Key, split, true));
              split = entry.Value.Clone();
              selected = selection.Clone();
              split.ExceptWith(selected);
              if (!split.IsEmpty)
                parts.Add(ValueTuple.Create(entry.Key, split, false));
            }
            else
              parts.Add(ValueTuple.Create(entry.Key, entry.Value, false));
          }
          foreach (ValueTuple<int, IntervalList, bool> part in parts)
          {
            // A clone is diffed for each part, so converted keeps its full value for the next
            // part.
            CellFormat delta = converted.Clone() as CellFormat;
            CellFormat baseFormat = this.localTables.GetStyle(part.Item1);
            this.RemoveInherited(part.Item3, delta, baseFormat, this.merged);
            if (((PropertyBag)delta).Entries.Count != 0)
            {
              // Selected parts lose their XfId before they are registered.
              if (part.Item3)
                delta.RemoveValue(CellFormat.XfIdKey);
              int index = this.Owner.Workbook.Converters.IndexOf(delta);
              result.SetFromRanges(part.Item2, index);
            }
          }
        }
      }
      this.changes = result;
    }

    /// <summary>
    /// Merges format over regions into accumulated. For each local format already present there,
    /// the new values replace matching ones, and the result is re-registered. Example: cells with
    /// local format 0 in columns 2 to 4 get a new index for format 0 plus the column format.
    /// </summary>
    private void Accumulate(IntervalList regions, CellFormat format)
    {
      RunList<int> covered = this.accumulated.Clone();
      covered.IntersectWithRanges(regions);
      foreach (KeyValuePair<int, IntervalList> entry in covered.GroupByValue())
      {
        CellFormat combined = this.localTables.GetStyle(entry.Key);
        combined.MergeReplacing(format);
        int index = this.localTables.IndexOf(combined);
        this.accumulated.SetFromRanges(entry.Value, index);
      }
    }

    /// <summary>
    /// Writes the computed deltas back. Each delta is stored as style JSON, as a fill override and
    /// as a cell format on the range. The selected cells also receive the default font, fill and
    /// border.
    /// </summary>
    public void ApplyToSheet(IWorksheetRange range, WorkbookContext workbook)
    {
      // Source's number format and overrides become the sheet defaults when they are set.
      if (this.Source != null && this.Source.numberFormat != null)
        (range.Workbook as Worksheet3).CellStyles.DefaultValue = this.Source.numberFormat;
      if (this.Source != null && this.Source.overrides != null)
        (range.Workbook as Worksheet3).CellFills.DefaultValue = this.Source.overrides;
      if (this.rowDeltas != null)
      {
        // These spans count columns, so each is written as column styles. Its cell format covers
        // rows 0 to int.MaxValue of those columns.
        foreach (TaggedSpan<int> span in (IEnumerable<TaggedSpan<int>>) this.rowDeltas)
        {
          CellFormat format = this.Base.GetStyle(span.Tag);
          if (format != null)
          {
            if (format.Json != null)
            {
              IntervalList regions = new IntervalList();
              regions.AddRegion(new CellRange4(0, span.Start, 1, span.Length));
              (range.Workbook as Worksheet3).CellStyles.Columns.Add(regions, format.Json);
            }
            StyleOverride styleOverride = ProjectWorkbookStyles.ToStyleOptions(format);
            if (styleOverride != null)
            {
              IntervalList regions = new IntervalList();
              regions.AddRegion(new CellRange4(0, span.Start, 1, span.Length));
              (range.Workbook as Worksheet3).CellFills.Columns.Add(regions, styleOverride);
            }
            CellFormat3 cellFormat = ProjectWorkbookStyles.ToCellFormat(format, workbook);
            if (cellFormat != null)
            {
              CellRange4 target = new CellRange4(0, span.Start, int.MaxValue, span.Length);
              range.SetRangeStyle((IEnumerable<CellRange4>) new CellRange4[1]{ target }, cellFormat, true);
            }
          }
        }
      }
      if (this.columnDeltas != null)
      {
        // These spans count rows and are written as row styles that cover every column.
        foreach (TaggedSpan<int> span in (IEnumerable<TaggedSpan<int>>) this.columnDeltas)
        {
          CellFormat format = this.Base.GetStyle(span.Tag);
          if (format != null)
          {
            if (format.Json != null)
            {
              IntervalList regions = new IntervalList();
              regions.AddRegion(new CellRange4(span.Start, 0, span.Length, 1));
              (range.Workbook as Worksheet3).CellStyles.Rows.Add(regions, format.Json);
            }
            StyleOverride styleOverride = ProjectWorkbookStyles.ToStyleOptions(format);
            if (styleOverride != null)
            {
              IntervalList regions = new IntervalList();
              regions.AddRegion(new CellRange4(span.Start, 0, span.Length, 1));
              (range.Workbook as Worksheet3).CellFills.Rows.Add(regions, styleOverride);
            }
            CellFormat3 cellFormat = ProjectWorkbookStyles.ToCellFormat(format, workbook);
            if (cellFormat != null)
            {
              CellRange4 target = new CellRange4(span.Start, 0, span.Length, int.MaxValue);
              range.SetRangeStyle((IEnumerable<CellRange4>) new CellRange4[1]{ target }, cellFormat, true);
            }
          }
        }
      }
      if (this.changes == null)
        return;
      // The layout's style 0 supplies the default font, fill and border. Every feature of each is
      // marked set.
      CellFormat3 defaultFormat = this.Owner.Workbook.Book.RenderContext.Layout.GetCellStyle(0);
      if (defaultFormat.Font != null)
        defaultFormat.Font.SetAllFeatures();
      if (defaultFormat.Fill != null)
        defaultFormat.Fill.SetAllFeatures();
      if (defaultFormat.Border != null)
        defaultFormat.Border.SetAllFeatures();
      IntervalList remainder = (IntervalList) null;
      IntervalList selection = this.Owner.SheetData.Tables.GetSelection();
      if (selection != null && !selection.IsEmpty)
      {
        // The remainder holds the selected cells that got no cell delta. It becomes null when the
        // changes cover the whole selection.
        IntervalList changed = this.changes.ToRanges();
        remainder = selection.Clone();
        remainder.ExceptWith(changed);
        if (remainder.IsEmpty)
          remainder = (IntervalList) null;
      }
      List<ValueTuple<int, bool, IntervalList>> parts = new List<ValueTuple<int, bool, IntervalList>>();
      // Each delta is split into a selected part and an unselected part, as in ComputeCellStyles.
      foreach (KeyValuePair<int, IntervalList> entry in this.changes.GroupByValue())
      {
        if (selection != null && selection.OverlapsWith(entry.Value))
        {
          IntervalList split = entry.Value.Clone();
          split.IntersectWith(selection.Clone());
          parts.Add(ValueTuple.Create(entry.Key, true, split));
          split = entry.Value.Clone();
          split.ExceptWith(selection.Clone());
          if (!split.IsEmpty)
            parts.Add(ValueTuple.Create(entry.Key, false, split));
        }
        else
          parts.Add(ValueTuple.Create(entry.Key, false, entry.Value));
      }
      foreach (ValueTuple<int, bool, IntervalList> item in parts)
      {
        CellFormat format = this.Base.GetStyle(item.Item1);
        if (format != null)
        {
          if (format.Json != null)
            (range.Workbook as Worksheet3).CellStyles.Cells.Add(item.Item3, format.Json);
          StyleOverride styleOverride = ProjectWorkbookStyles.ToStyleOptions(format);
          if (styleOverride != null)
            (range.Workbook as Worksheet3).CellFills.Cells.Add(item.Item3, styleOverride);
          CellFormat3 cellFormat = ProjectWorkbookStyles.ToCellFormat(format, workbook);
          // A part without a cell format is skipped, except when it is selected. In that case an
          // empty format is used so that the defaults below still apply.
          if (cellFormat == null)
          {
            if (!item.Item2)
              continue;
            cellFormat = new CellFormat3();
          }
          // The default font, fill and border are merged into the selected format, or cloned in
          // where the format has none, and flagged as applied.
          if (item.Item2)
          {
            if (defaultFormat.Font != null)
            {
              if (cellFormat.Font == null)
                cellFormat.Font = defaultFormat.Font.Clone();
              else
                cellFormat.Font.Merge(defaultFormat.Font, false);
            }
            if (defaultFormat.Fill != null)
            {
              if (cellFormat.Fill == null)
                cellFormat.Fill = defaultFormat.Fill.Clone();
              else
                cellFormat.Fill.Merge(defaultFormat.Fill, false);
            }
            if (defaultFormat.Border != null)
            {
              if (cellFormat.Border == null)
                cellFormat.Border = defaultFormat.Border.Clone();
              else
                cellFormat.Border.Merge(defaultFormat.Border, false);
            }
            cellFormat.AppliedFlags |= StyleParts.Font | StyleParts.Fill | StyleParts.Border;
          }
          range.SetCellStyle(item.Item3, cellFormat, true, false);
        }
      }
      // Selected cells without a delta receive the plain default font, fill and border.
      if (remainder == null)
        return;
      CellFormat3 selectionFormat = new CellFormat3();
      if (defaultFormat.Font != null)
        selectionFormat.Font = defaultFormat.Font.Clone();
      if (defaultFormat.Fill != null)
        selectionFormat.Fill = defaultFormat.Fill.Clone();
      if (defaultFormat.Border != null)
        selectionFormat.Border = defaultFormat.Border.Clone();
      selectionFormat.AppliedFlags |= StyleParts.Font | StyleParts.Fill | StyleParts.Border;
      range.SetCellStyle(remainder, selectionFormat, true, false);
    }

    /// <summary>
    /// Rebuilds cell format slot 0 of the style sheet from Source's format. It does nothing when
    /// Source is null.
    /// </summary>
    public void ApplyDefaults(StyleSheet styles)
    {
      if (this.Source == null)
        return;
      CellFormat3 format = this.Source.styleResult;
      CellStyleKey key = new CellStyleKey();
      key.Protection.IsLocked = true;
      key.CellXfIndex = styles.GetNumberFormatId(format.FormatCode);
      // Font 0 is taken from the format. When the format has none, a Calibri 11 font with a theme
      // color is used instead.
      styles.CellStyles[0] = format.Font;
      if (styles.CellStyles[0] == null)
      {
        FontStyle2 font = new FontStyle2();
        font.Name = "Calibri";
        font.Size = 11.0;
        font.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.ColorType | ColorParts.Value };
        font.Family = 2;
        font.Scheme = ThemeFont.Minor;
        styles.CellStyles[0] = font;
      }
      // Missing name, size or color kind are filled with the same fallback values.
      if (string.IsNullOrEmpty(styles.CellStyles[0].Name))
        styles.CellStyles[0].Name = "Calibri";
      if (styles.CellStyles[0].Size == 0.0)
        styles.CellStyles[0].Size = 11.0;
      if (styles.CellStyles[0].Color.Kind == default(ColorKind))
      {
        styles.CellStyles[0].Color.Kind = ColorKind.Theme;
        styles.CellStyles[0].Color.Value = 1;
        styles.CellStyles[0].Color.Tint = 0.0;
      }
      key.FontId = 0;
      if (format.Fill is PatternFillStyle patternFill)
      {
        // A fill with no pattern gets fresh colors with all features set. A solid fill gets an
        // indexed foreground color.
        if (patternFill.PatternType == default(FillPattern))
        {
          patternFill.Foreground = new ExcelColor();
          patternFill.Background = new ExcelColor();
          patternFill.SetAllFeatures();
        }
        else if (patternFill.PatternType == FillPattern.Solid)
        {
          patternFill.Foreground.Kind = ColorKind.Index;
          patternFill.Foreground.Value = 64;
          patternFill.Foreground.Tint = 0.0;
          patternFill.Foreground.Flags = ColorParts.All;
          patternFill.Flags |= FillParts.Foreground;
        }
      }
      // The fill and border ids are found in the sheet's lists, or added to them when absent.
      key.FillId = styles.FindOrAddFill(format.Fill);
      key.BorderId = styles.FindOrAddBorder(format.Border);
      key.Extensions = format.Alignment.Clone();
      key.HasAlignment = true;
      // The format's own protection replaces the key's protection, which was set to locked above.
      key.Protection = format.Protection;
      // When LastColumn is zero the key is appended; otherwise it overwrites CellXfs entry 0.
      if (styles.LastColumn == 0)
      {
        styles.AddCellXf(key);
      }
      else
      {
        styles.CellXfs[0] = key;
      }
    }
  }
}
