/*
 * Wraps a pivot table model together with its worksheet and cache behind the public pivot table
 * interface. Most properties read and write one model member directly. A few setters refresh only
 * when the value changes, and several methods set groups of model flags before recomputing. Range
 * properties build cell ranges from the model's start cell, label extents and item counts. Field,
 * calculated-field, axis and formula objects are created lazily and kept in fields. Refresh drops
 * the cached field collection so that PivotFields rebuilds it on the next read.
 */
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  internal class PivotTable3 : IPivotTable
  {
    /// <summary>
    /// The model behind nearly every member; it is set once in the constructor.
    /// </summary>
    private readonly PivotTable2 table;
    private readonly Worksheet2 worksheet;
    private readonly IPivotCache pivotCache;
    /// <summary>
    /// Cached field collection; Refresh sets it to null, and PivotFields rebuilds it when it is
    /// null or stale.
    /// </summary>
    private PivotFieldCollection pivotFields;
    /// <summary>
    /// Cached calculated-field collection, rebuilt by CalculatedFields when its Count no longer
    /// matches the cache's VisibleFields count.
    /// </summary>
    private CalculatedFields calculatedFields;
    /// <summary>
    /// Axis wrappers are created on first use by PivotRowAxis and PivotColumnAxis and are then
    /// reused.
    /// </summary>
    private IPivotAxis rowAxis;
    private IPivotAxis columnAxis;
    private PivotFormulas pivotFormulas;

    /// <summary>
    /// Returns the worksheet passed to the constructor.
    /// </summary>
    public Worksheet2 Workbook => this.worksheet;

    /// <summary>
    /// Stores only the three collaborators; fields, axes and formulas are built later on demand.
    /// </summary>
    public PivotTable3(Worksheet2 worksheet, IPivotCache pivotCache, PivotTable2 table)
    {
      this.worksheet = worksheet;
      this.pivotCache = pivotCache;
      this.table = table;
    }

    public PivotTable2 Data => this.table;

    public bool ColumnGrand
    {
      get => this.table.ShowSubtotalsAtTop;
      set
      {
        // The change is detected before the write, so Refresh runs only when the flag really
        // changes; writing the same value only stores it.
        bool flag = this.table.ShowSubtotalsAtTop != value;
        this.table.ShowSubtotalsAtTop = value;
        if (!flag)
          return;
        this.Refresh();
      }
    }

    public IRange ColumnRange
    {
      get
      {
        // Returns null when the model has no row axis fields. Otherwise the range starts at
        // StartCol and StartRow plus ColLabelHeight, with RowLabelWidth and the ColItems count as
        // its extents.
        if (this.table.RowAxisFields.Count == 0)
          return (IRange) null;
        return (IRange) new CellRange(this.worksheet, this.table.StartCol, this.table.StartRow + this.table.ColLabelHeight, this.table.RowLabelWidth, this.table.ColItems.Count, false);
      }
    }

    public int CompactRowIndent
    {
      get => this.table.FilterPage;
      set => this.table.FilterPage = value;
    }

    public IRange DataBodyRange
    {
      get
      {
        // The body extents are the data extents minus the label extents. For example, DataWidth 5
        // with RowLabelWidth 1 gives 4. If either difference is 0 the property returns null.
        int k = this.table.DataWidth - this.table.RowLabelWidth;
        int l = this.table.DataHeight - this.table.ColLabelHeight;
        if (k == 0 || l == 0)
          return (IRange) null;
        // The body starts to the right of the row labels and below the column labels, using the
        // same argument order as the other ranges: column start, row start, then the two extents.
        return (IRange) new CellRange(this.worksheet, this.table.StartCol + this.table.RowLabelWidth, this.table.StartRow + this.table.ColLabelHeight, k, l, false);
      }
    }

    public bool DisplayContextTooltips
    {
      get => this.table.ShowTotalColumn;
      set => this.table.ShowTotalColumn = value;
    }

    public bool DisplayErrorString
    {
      get => this.table.AutoResize;
      set => this.table.AutoResize = value;
    }

    public bool DisplayMemberPropertyTooltips
    {
      get => this.table.ShowAltText;
      set => this.table.ShowAltText = value;
    }

    public bool DisplayNullString
    {
      get => this.table.ShowErrors;
      set => this.table.ShowErrors = value;
    }

    public string ErrorString
    {
      get => this.table.Comment;
      set => this.table.Comment = value;
    }

    public string GrandTotalName
    {
      get => this.table.NumberFormat;
      set => this.table.NumberFormat = value;
    }

    public bool MergeLabels
    {
      get => this.table.ShowFieldNames;
      set => this.table.ShowFieldNames = value;
    }

    public string Name
    {
      get => this.table.DataHeader;
      set => this.table.DataHeader = value;
    }

    public string NullString
    {
      get => this.table.Separator;
      set => this.table.Separator = value;
    }

    public Order PageFieldOrder
    {
      // Only the CompactRows flag is stored. True reads back as OverThenDown and false as
      // DownThenOver, so any value other than OverThenDown is written as false.
      get => !this.table.CompactRows ? Order.DownThenOver : Order.OverThenDown;
      set => this.table.CompactRows = value == Order.OverThenDown;
    }

    public int PageFieldWrapCount
    {
      get => this.table.Indent;
      set => this.table.Indent = value;
    }

    /// <summary>
    /// Returns null when the model's FilterRange is empty; otherwise returns a new range over it.
    /// </summary>
    public IRange PageRange => !this.table.FilterRange.IsEmpty ? (IRange) new CellRange(this.worksheet, this.table.FilterRange, ResizeUnit.Cell) : (IRange) null;

    public IPivotAxis PivotColumnAxis
    {
      get
      {
        // Created once with isRowAxis false and cached, so repeated reads return the same
        // instance.
        if (this.columnAxis == null)
          this.columnAxis = (IPivotAxis) new PivotAxis(this, false);
        return this.columnAxis;
      }
    }

    public IPivotAxis PivotRowAxis
    {
      get
      {
        if (this.rowAxis == null)
          this.rowAxis = (IPivotAxis) new PivotAxis(this, true);
        return this.rowAxis;
      }
    }

    public bool RowGrand
    {
      get => this.table.ShowAxisData;
      set
      {
        // Uses the same change check as ColumnGrand, here applied to ShowAxisData.
        bool flag = this.table.ShowAxisData != value;
        this.table.ShowAxisData = value;
        if (!flag)
          return;
        this.Refresh();
      }
    }

    public IRange RowRange
    {
      get
      {
        // Returns null when the model has no column axis fields.
        if (this.table.ColAxisFields.Count == 0)
          return (IRange) null;
        // The first column is the last row-label column. For example, StartCol 0 with
        // RowLabelWidth 2 gives 1. The extents are the RowItems count plus one and ColLabelHeight.
        int frHeaderRows = this.table.StartCol + this.table.RowLabelWidth - 1;
        return (IRange) new CellRange(this.worksheet, frHeaderRows, this.table.StartRow, this.table.RowItems.Count + 1, this.table.ColLabelHeight, false);
      }
    }

    public bool ShowTableStyleColumnHeaders
    {
      get => this.Data.IsHiddenLayout;
      set => this.Data.IsHiddenLayout = value;
    }

    public bool ShowTableStyleColumnStripes
    {
      get => this.Data.IsCompactLayout;
      set => this.Data.IsCompactLayout = value;
    }

    public bool ShowTableStyleLastColumn
    {
      get => this.Data.ShowPageBreaks;
      set => this.Data.ShowPageBreaks = value;
    }

    public bool ShowTableStyleRowHeaders
    {
      get => this.Data.HasCustomSort;
      set => this.Data.HasCustomSort = value;
    }

    public bool ShowTableStyleRowStripes
    {
      get => this.Data.KeepAlive;
      set => this.Data.KeepAlive = value;
    }

    /// <summary>
    /// TableRange1 covers the model's Bounds and TableRange2 its Areas; each read builds a new
    /// range object.
    /// </summary>
    public IRange TableRange1 => (IRange) new CellRange(this.worksheet, this.table.Bounds, ResizeUnit.Cell);

    public IRange TableRange2 => (IRange) new CellRange(this.worksheet, this.table.Areas, ResizeUnit.Cell);

    public string TableStyle
    {
      get => this.table.FilterLabel;
      set
      {
        // A null or empty value clears the stored name. Any other name must be a workbook table
        // style marked ShowAsAvailablePivotStyle; otherwise the setter throws and leaves the
        // stored name unchanged.
        if (string.IsNullOrEmpty(value))
          this.table.FilterLabel = (string) null;
        else if (!this.worksheet.Book.TableStyles[value].ShowAsAvailablePivotStyle)
          throw new InvalidOperationException(ResourceStrings.ExceptionPivotStyleNotAvailable2);
        else
          this.table.FilterLabel = value;
      }
    }

    public string Tag
    {
      get => this.table.DisplayName;
      set => this.table.DisplayName = value;
    }

    /// <summary>
    /// Turns a field into a data field with the given function and name. The field is first looked
    /// up again by name in this table's PivotFields, and the result is returned. Updating stays
    /// true while the field is converted and renamed. The finally block clears Updating and calls
    /// GetDescendants even when a step throws.
    /// </summary>
    public IPivotField AddDataField(IPivotField field, string name, ConsolidationFunction function)
    {
      PivotTable3.DataFieldContext transportCtx = new PivotTable3.DataFieldContext();
      // A field whose orientation is already DataField is rejected before any state changes.
      if (field.Orientation == PivotFieldOrientation.DataField)
        throw new ArgumentException("The field is already a data field!");
      // The context carries the looked-up field into the MatchesCacheField predicate used by the
      // Find below.
      transportCtx.Field = this.PivotFields[field.Name];
      // Adding a field that already has a data-field entry is refused while the cache has any
      // calculated items.
      if (this.Data.DataFields.Find(new Predicate<DataFieldModel>(transportCtx.MatchesCacheField)) != null && this.Data.CacheDefinition.CalculatedItems != null && this.Data.CacheDefinition.CalculatedItems.Count != 0)
        throw new NotSupportedException(ResourceStrings.ExceptionNotSupportCalculatedItem2);
      this.Data.Updating = true;
      try
      {
        ((PivotFieldAdapter) transportCtx.Field).ConvertToDataField();
        transportCtx.Field.Function = function;
        transportCtx.Field.Name = name;
      }
      finally
      {
        this.Data.Updating = false;
        this.table.GetDescendants();
      }
      return transportCtx.Field;
    }

    public void ClearAllFilters() => this.table.SetFieldsExpanded(true);

    public void ClearTable() => this.table.Reset();

    public IPivotCache PivotCache => this.pivotCache;

    public IPivotFields PivotFields
    {
      get
      {
        // The cached collection is reused only when it exists, its count equals the model's field
        // count, and neither axis list contains -2. While any -2 entry is present, every read
        // rebuilds it.
        if (this.pivotFields == null || this.table.PivotFields.Count != this.pivotFields.Count || this.table.RowAxisFields.Contains(-2) || this.table.ColAxisFields.Contains(-2))
        {
          List<PivotFieldInfo> pfc = new List<PivotFieldInfo>();
          foreach (PivotField2 @field in this.table.PivotFields)
            pfc.Add(new PivotFieldInfo(@field, (DataFieldModel) null));
          // When either axis list holds -2, one extra entry built from the table is appended. It
          // gets ColumnField orientation if the -2 is in the row list and RowField otherwise.
          if (this.table.RowAxisFields.Contains(-2) || this.table.ColAxisFields.Contains(-2))
            pfc.Add(new PivotFieldInfo(this.table, this.table.RowAxisFields.Contains(-2) ? PivotFieldOrientation.ColumnField : PivotFieldOrientation.RowField));
          this.pivotFields = new PivotFieldCollection(pfc, false);
        }
        return (IPivotFields) this.pivotFields;
      }
    }

    public ITableStyle Style
    {
      // Returns null when no style name is stored; otherwise looks the stored name up in the
      // workbook's table styles.
      get => string.IsNullOrEmpty(this.table.FilterLabel) ? (ITableStyle) null : this.worksheet.Book.TableStyles[this.table.FilterLabel];
      set
      {
        // A null style, or one with an empty name that is marked available for pivots, clears the
        // name. A style not marked available throws. Any other style stores its name.
        if (value == null || string.IsNullOrEmpty(value.Name) && value.ShowAsAvailablePivotStyle)
          this.table.FilterLabel = (string) null;
        else if (!value.ShowAsAvailablePivotStyle)
          throw new InvalidOperationException(ResourceStrings.ExceptionPivotStyleNotAvailable2);
        else
          this.table.FilterLabel = value.Name;
      }
    }

    public IPivotFields DataFields
    {
      get
      {
        // A new collection is built on every read. Each model data field is paired with the pivot
        // field whose FieldIndex matches, or with null when none matches.
        List<PivotFieldInfo> data = new List<PivotFieldInfo>();
        foreach (DataFieldModel df in this.table.DataFields)
          data.Add(new PivotFieldInfo(this.FindPivotField(df), df));
        return (IPivotFields) new PivotFieldCollection(data, true);
      }
    }

    public bool DeferLayoutUpdate
    {
      get => this.table.IsSnapshotActive;
      set => this.table.IsSnapshotActive = value;
    }

    public IPivotFields ColumnFields => this.GetAxisFields(PivotFieldAxis.AxisCol);

    public IPivotFields PageFields => this.GetAxisFields(PivotFieldAxis.AxisPage);

    public IPivotFields RowFields => this.GetAxisFields(PivotFieldAxis.AxisRow);

    public LayoutRowType LayoutRowDefault
    {
      get
      {
        // SingleValueAxis alone decides Compact; otherwise ShowDrillIndicators picks Outline over
        // Tabular. DefaultExpand and MergeLabels are not read here.
        if (this.table.SingleValueAxis)
          return LayoutRowType.CompactRow;
        return this.table.ShowDrillIndicators ? LayoutRowType.OutlineRow : LayoutRowType.TabularRow;
      }
      set
      {
        // Every accepted layout writes the same four model flags. Only Compact sets
        // SingleValueAxis and DefaultExpand, and only Tabular clears ShowDrillIndicators and
        // MergeLabels. Any other value throws before ResetFieldFlags runs.
        switch (value)
        {
          case LayoutRowType.TabularRow:
            this.table.SingleValueAxis = false;
            this.table.DefaultExpand = false;
            this.table.ShowDrillIndicators = false;
            this.table.MergeLabels = false;
            break;
          case LayoutRowType.OutlineRow:
            this.table.SingleValueAxis = false;
            this.table.DefaultExpand = false;
            this.table.ShowDrillIndicators = true;
            this.table.MergeLabels = true;
            break;
          case LayoutRowType.CompactRow:
            this.table.SingleValueAxis = true;
            this.table.DefaultExpand = true;
            this.table.ShowDrillIndicators = true;
            this.table.MergeLabels = true;
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }
        this.table.ResetFieldFlags();
      }
    }

    /// <summary>
    /// Collects the model fields whose Axis equals the requested one, adds the table-level entry
    /// when the opposite axis list holds -2, and sorts with PivotFieldInfo.OrderComparer. Page
    /// fields never get that extra entry.
    /// </summary>
    private IPivotFields GetAxisFields(PivotFieldAxis axis)
    {
      List<PivotFieldInfo> pfc = new List<PivotFieldInfo>();
      foreach (PivotField2 field in this.table.PivotFields)
      {
        if (field.Axis == axis)
          pfc.Add(new PivotFieldInfo(field, (DataFieldModel) null));
      }
      if (axis == PivotFieldAxis.AxisCol && this.table.RowAxisFields.Contains(-2))
        pfc.Add(new PivotFieldInfo(this.table, PivotFieldOrientation.ColumnField));
      else if (axis == PivotFieldAxis.AxisRow && this.table.ColAxisFields.Contains(-2))
        pfc.Add(new PivotFieldInfo(this.table, PivotFieldOrientation.RowField));
      pfc.Sort(PivotFieldInfo.OrderComparer);
      return (IPivotFields) new PivotFieldCollection(pfc, false);
    }

    /// <summary>
    /// Linear search by FieldIndex that returns the first match or null; DataFields passes a null
    /// result on unchanged.
    /// </summary>
    private PivotField2 FindPivotField(DataFieldModel dataField)
    {
      foreach (PivotField2 field in this.Data.PivotFields)
      {
        if (field.FieldIndex == dataField.FieldIndex)
          return field;
      }
      return (PivotField2) null;
    }

    public IPivotValueCell PivotValueCell(int row, int column) => (IPivotValueCell) new PivotValueCell(this, row, column);

    /// <summary>
    /// The cached field collection is dropped before the model refresh so the next PivotFields read
    /// rebuilds it. The result is whatever RefreshData returns.
    /// </summary>
    public bool Refresh()
    {
      this.pivotFields = (PivotFieldCollection) null;
      return this.table.RefreshData();
    }

    /// <summary>
    /// One comparison drives both the table's PrintHeaders and every field's ShowSubtotalsInline:
    /// true only for RepeatLabels.
    /// </summary>
    public void RepeatAllLabels(PivotFieldRepeatLabels repeatLabels)
    {
      this.Data.PrintHeaders = repeatLabels == PivotFieldRepeatLabels.RepeatLabels;
      foreach (PivotField2 field in this.Data.PivotFields)
        field.ShowSubtotalsInline = repeatLabels == PivotFieldRepeatLabels.RepeatLabels;
    }

    public void SubtotalLocation(SubtotalLocationType location)
    {
      // With the tabular layout only Bottom is accepted; any other location throws before model
      // state changes.
      if (this.LayoutRowDefault == LayoutRowType.TabularRow && location != SubtotalLocationType.Bottom)
        throw new ArgumentException(ResourceStrings.ExceptionPivotSubtotalLocationInvalidArg2, nameof (location));
      // GetDescendants runs only when at least one field's flag actually changed.
      if (!this.ApplySubtotalLocation(location))
        return;
      this.table.GetDescendants();
    }

    /// <summary>
    /// Top maps to true and every other location to false. EnableSort is always written, but each
    /// field's AutoRefresh is written only when it differs. The result is true if any field
    /// changed; for example, with all fields already true, Top returns false.
    /// </summary>
    private bool ApplySubtotalLocation(SubtotalLocationType location)
    {
      bool flag = false;
      bool atTop = location == SubtotalLocationType.Top;
      this.Data.EnableSort = atTop;
      foreach (PivotField2 field in this.table.PivotFields)
      {
        if (field.AutoRefresh != atTop)
        {
          field.AutoRefresh = atTop;
          flag = true;
        }
      }
      return flag;
    }

    /// <summary>
    /// Calls the model's Refresh, while Refresh above calls RefreshData and also clears the cached
    /// fields.
    /// </summary>
    public void Update() => this.table.Refresh();

    public void SetRowAxisLayout(LayoutRowType layout)
    {
      // The layout is set first and throws on an unknown value. The subtotal location is then
      // applied directly, Bottom for Tabular and Top otherwise, so the tabular check in
      // SubtotalLocation is bypassed. Refresh follows regardless of whether any field changed.
      this.LayoutRowDefault = layout;
      this.ApplySubtotalLocation(layout == LayoutRowType.TabularRow ? SubtotalLocationType.Bottom : SubtotalLocationType.Top);
      this.Refresh();
    }

    public ICalculatedFields CalculatedFields
    {
      get
      {
        // Rebuilt when none exists yet or when the cache's VisibleFields count differs from the
        // cached count; only fields with a non-empty Formula are included.
        if (this.calculatedFields == null || this.Data.CacheDefinition.VisibleFields.Count != this.calculatedFields.Count)
        {
          List<PivotFieldInfo> pfc = new List<PivotFieldInfo>();
          foreach (PivotField2 @field in this.table.PivotFields)
          {
            if (!string.IsNullOrEmpty(@field.Formula))
              pfc.Add(new PivotFieldInfo(@field, (DataFieldModel) null));
          }
          this.calculatedFields = new CalculatedFields(pfc, this.table);
        }
        return (ICalculatedFields) this.calculatedFields;
      }
    }

    public IPivotFormulas PivotFormulas
    {
      get
      {
        // Created once from the model and reused afterwards.
        if (this.pivotFormulas == null)
          this.pivotFormulas = new PivotFormulas(this.Data);
        return this.pivotFormulas;
      }
    }

    public bool AllowMultipleFilters
    {
      get => this.Data.AutoFit;
      set
      {
        // Turning the option off first removes empty field filters from the tracker and recomputes
        // with GetDescendants, then stores the flag; turning it on only stores the flag.
        if (!value)
        {
          this.Data.Tracker.RemoveEmptyFieldFilters();
          this.Data.GetDescendants();
        }
        this.Data.AutoFit = value;
      }
    }

    /// <summary>
    /// Holds AddDataField's looked-up field so the predicate given to Find can compare the field's
    /// model FieldIndex with each data field's.
    /// </summary>
    private sealed class DataFieldContext
    {
      public IPivotField Field;

      internal bool MatchesCacheField(DataFieldModel dataField) => ((PivotFieldAdapter) this.Field).Model.FieldIndex == dataField.FieldIndex;
    }
  }
}
