/*
 * Wraps a worksheet form control, held as a ShapeBinding (model shape, VML shape, client anchor
 * and control state), as a ShapeBase. FormControlShape reads its position from a one-cell or
 * two-cell anchor model and its placement from the client anchor's move/size flags. Create writes
 * placement, anchors and pixel bounds back into those models and returns the model shape; for
 * placeholders it also stores the anchor cells and ControlState as text fields. Cloning and
 * deletion go through the IControlShape found in Extension. The rest are data holders: bounds,
 * placeholders, a validator that matches model shapes to control ids, shape relations with
 * sequential rId renumbering, and anchor, marker and item classes with Clone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel.Forms;
using ShapeBinding = GrapeCity.Documents.Excel.Forms.ShapeBinding; // two imported namespaces hold this name: the one this file means
namespace GrapeCity.Documents.Excel.Drawing
{
  internal class FormControlShape : ShapeBase
  {
    /// <summary>
    /// The shape's only link to its models; every override reads or writes through it, so it must
    /// be non-null from the constructor on.
    /// </summary>
    readonly ShapeBinding binding;

    /// <summary>
    /// IsFullSheet, IsGrouped, AnchorRight and AnchorBottom return FromRowIndex, FromColumnIndex,
    /// ToRowIndex and ToColumnIndex, in that order.
    /// </summary>
    public int IsFullSheet
    {
      get { return FromRowIndex; }
    }
    public int IsGrouped
    {
      get { return FromColumnIndex; }
    }
    public int AnchorRight
    {
      get { return ToRowIndex; }
    }
    public int AnchorBottom
    {
      get { return ToColumnIndex; }
    }

    /// <summary>
    /// The getter always reports FormControl; the setter only forwards to the base.
    /// </summary>
    public override ShapeType Type { get => ShapeType.FormControl; set => base.Type = value; }

    /// <summary>
    /// Both corners move by the same amount, so the size in cells is kept: rows=2 turns From 3 / To
    /// 7 into 5 / 9. PositionDirty is set only when something moved, so a (0, 0) call changes
    /// nothing.
    /// </summary>
    internal void OffsetBy(int rows, int columns)
    {
      bool changed = false;
      if (rows != 0)
      {
        FromRowIndex += (rows); ToRowIndex += (rows); changed = true;
      }
      if (columns != 0)
      {
        FromColumnIndex += (columns); ToColumnIndex += (columns); changed = true;
      }
      if (changed)
        PositionDirty = true;
    }

    /// <summary>
    /// With defaultControlProperties, the bounds are copied in and pushed out to the models at
    /// once. Without it, as ControlFinder.BuildModel calls it, the position comes from the existing
    /// model anchor and the bounds are marked dirty. Either way the model shape must have
    /// Definition.TextBoxInfo.TextBox, because Name is read from its Caption.
    /// </summary>
    public FormControlShape(DrawingContext _sheet, ShapeBinding _control, ShapeBounds defaultControlProperties)
      : base(_sheet)
    {
      binding = _control;
      ShapeGeometry = AutoShapeType.Mixed;
      if (defaultControlProperties != null)
      {
        Width = defaultControlProperties.Width;
        Height = defaultControlProperties.Height;
        Left = defaultControlProperties.Left;
        Top = defaultControlProperties.Top;
        ObjectPlacement = GetPlacement();
        SyncPixelBounds();
      }
      else
      {
        // Init runs before GetPlacement, but the placement still comes from the client anchor
        // flags and not from the anchor type, unlike in Apply.
        Init(_control.ModelShape);
        ObjectPlacement = GetPlacement();
        MarkBoundsDirty();
      }
      ShapeId = _control.ClientAnchor.ItemValue;
      Name = _control.ModelShape.Definition.TextBoxInfo.TextBox.Caption;
    }

    /// <summary>
    /// The setter keeps two stores in step: StartColumn becomes 1 or 0 and HasFrame the same bool.
    /// Only HasFrame is read back.
    /// </summary>
    public override bool IsLocked2
    {
      get { return binding.VmlShape.ClientInfo.HasFrame; }
      set
      {
        binding.ClientAnchor.Data.StartColumn = value ? 1 : 0;
        binding.VmlShape.ClientInfo.HasFrame = value;
      }
    }

    /// <summary>
    /// SizeWithCells wins over MoveWithCells. Size 1 gives MoveAndSize; Size null with Move 1 gives
    /// Move; anything else gives FreeFloating. This is the inverse of ApplyPlacement.
    /// </summary>
    Placement GetPlacement()
    {
      var anchor = binding.ClientAnchor.Data.Style;
      if (anchor.SizeWithCells == 1)
        return Placement.MoveAndSize;
      else if (anchor.MoveWithCells == 1)
        return Placement.Move;
      return Placement.FreeFloating;
    }

    /// <summary>
    /// The four values are discarded; the reads happen only for whatever the ShapeBase getters do.
    /// </summary>
    public void SyncBounds()
    {
      _ = Width; _ = Height; _ = Left; _ = Top;
    }

    /// <summary>
    /// The new model is stored in the binding before Init, because Init may write
    /// binding.AnchorModel for it. A one-cell anchor keeps the current placement, since
    /// ApplyAnchorType only handles two-cell anchors.
    /// </summary>
    public override void Apply(AnchoredShape newShape, WorkbookContext3 context)
    {
      binding.ModelShape = newShape;
      Init(newShape);
      ApplyAnchorType(newShape);
    }

    void ApplyAnchorType(AnchoredShape oldShape)
    {
      // Null, non-two-cell shapes and unknown anchor types all leave ObjectPlacement unchanged.
      if (!(oldShape is OOModels.TwoCellAnchor anchor))
        return;
      switch (anchor.AnchorType)
      {
        case AnchorBehavior.twoCell:
          ObjectPlacement = Placement.MoveAndSize;
          break;
        case AnchorBehavior.oneCell:
          ObjectPlacement = Placement.Move;
          break;
        case AnchorBehavior.absolute:
          ObjectPlacement = Placement.FreeFloating;
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// A one-cell anchor has no end cell, so after applying it the To marker is built and stored as
    /// binding.AnchorModel, with both dirty flags raised. A two-cell anchor is applied as is. Any
    /// other shape, or null, changes nothing.
    /// </summary>
    void Init(AnchoredShape oldShape)
    {
      if (oldShape is OneCellAnchor xfrm)
      {
        PositionDirty = true;
        ApplyOneCellAnchor(xfrm);
        ToCellsDirty = true;
        binding.AnchorModel = CreateToCellMarker();
        return;
      }
      else if (oldShape is OOModels.TwoCellAnchor anchor)
      {
        ApplyTwoCellAnchor(anchor);
        return;
      }
    }

    /// <summary>
    /// Placement flags are written first, then pixel bounds, then the binding syncs its anchors, so
    /// the returned model matches the current state. For a placeholder, VML Visible true hides the
    /// text box, while false or missing shows it.
    /// </summary>
    public override AnchoredShape Create(WorkbookContext3 context, bool complete = true)
    {
      ApplyPlacement();
      SyncPixelBounds();
      binding.SyncAnchors();
      var sp = binding.ModelShape?.Definition?.TextBoxInfo?.TextBox;
      if (IsPlaceholder)
      {
        if (sp != null)
          sp.IsVisible = !(binding.VmlShape?.Style?.Visible ?? false);

        WriteControlData();
      }
      else if (sp != null)
      {
        sp.IsVisible = (bool?)null;
      }

      return binding.ModelShape;
    }

    /// <summary>
    /// The anchor position goes into the axis scales. Primary holds the From corner (row in
    /// MajorUnit, column in Minimum, row offset in MinorUnit, column offset in Maximum) and
    /// Secondary holds the To corner the same way. Each ControlState field then fills one numbered
    /// text slot, and absent values leave it null.
    /// </summary>
    void WriteControlData()
    {
      var definition = binding.ModelShape.Definition;
      if (definition.Alignment == null)
        definition.Alignment = new GrapeCity.Documents.Excel.ChartOptions2();
      var options = definition.Alignment;
      options.Scales = new AxisScalePair // anchor pos
      {
        Primary = new AxisScale
        {
          MajorUnit = FromRowIndex,
          Minimum = FromColumnIndex,
          MinorUnit = FromRowOffsetPoints,
          Maximum = FromColumnOffsetPoints,
        },
        Secondary = new AxisScale
        {
          MajorUnit = ToRowIndex,
          Minimum = ToColumnIndex,
          MinorUnit = ToRowOffsetPoints,
          Maximum = ToColumnOffsetPoints,
        },
      };
      ControlState src = binding.ControlState;
      var texts = new StringHolder();
      // The default CheckState is stored as null, not as its name.
      texts.Text16 = src.Anchor != default(CheckState) ? src.Anchor.ToString() : null;
      texts.Text12 = src.ScrollValue?.ToString();
      texts.Text13 = src.Macro;
      texts.Text03 = src.ColumnOffset?.ToString();
      texts.Text15 = src.RowOffset?.ToString();
      texts.Text04 = src.Caption;
      texts.Text05 = src.AltText;
      texts.Text08 = src.Right?.ToString();
      texts.Text17 = src.Row?.ToString();
      texts.Text07 = src.Left?.ToString();
      texts.Text06 = src.Top?.ToString();
      // SelectedIndices must be non-null: [1, 3] becomes "1,3", and an empty list gives null.
      texts.Text10 = src.SelectedIndices.Count == 0 ? null : string.Join(",", src.SelectedIndices);
      texts.Text18 = src.Column?.ToString();
      texts.Text01 = src.ControlType.ToString();
      texts.Text11 = src.Bottom?.ToString();
      texts.Text09 = src.Flags?.ToString();
      // None gives null, so SelectionModeToString never sees it.
      texts.Text02 = src.ShapeFrame == ListSelectionMode.None ? null : SelectionModeToString(src.ShapeFrame);
      texts.Text14 = src.ZIndex?.ToString();
      texts.Text19 = src.TabIndex?.ToString();
      options.Layout = texts;
      // IsVisible is only touched when StartColumnOffset exists: nonzero gives true, zero gives
      // false.
      int? locked = binding.ClientAnchor?.Data?.StartColumnOffset;
      if (locked.HasValue)
        options.IsVisible = locked.Value != 0;
    }

    /// <summary>
    /// Only the three listed modes are mapped; any other value throws ArgumentException.
    /// </summary>
    string SelectionModeToString(ListSelectionMode mode)
    {
      switch (mode)
      {
        case ListSelectionMode.Single:
          return "single";
        case ListSelectionMode.Multi:
          return "multi";
        case ListSelectionMode.Extended:
          return "extended";
      }
      throw new ArgumentException();
    }

    /// <summary>
    /// The model anchor is written first; a one-cell anchor also gets a fresh To marker. The pixel
    /// bounds are then mirrored into the VML style as CSS lengths in px, so binding.VmlShape.Style
    /// must be non-null.
    /// </summary>
    public void SyncPixelBounds()
    {
      if (binding.ModelShape is OneCellAnchor xfrm)
      {
        WriteOneCellAnchor(xfrm);
        binding.AnchorModel = CreateToCellMarker();
      }
      else if (binding.ModelShape is OOModels.TwoCellAnchor anchor)
      {
        WriteTwoCellAnchor(anchor);
      }
      ShapeStyle style = binding.VmlShape.Style;
      var left = new CssLength { Value = LeftInPixel, Unit = "px" };
      style.MarginLeft = left;
      var top = new CssLength { Value = TopInPixel, Unit = "px" };
      style.MarginTop = top;
      var width = new CssLength { Value = WidthInPixel, Unit = "px" };
      style.Width = width;
      var height = new CssLength { Value = HeightInPixel, Unit = "px" };
      style.Height = height;
    }

    /// <summary>
    /// Each placement sets three stores to match. The anchor type is set only when the model is
    /// two-cell, along with the VML Movable/Resizable and MoveWithCells/SizeWithCells: 1/1, 1/null
    /// or null/null, which GetPlacement reads back to the same placement. Any other placement value
    /// changes nothing.
    /// </summary>
    void ApplyPlacement()
    {
      var anchor = binding.ClientAnchor.Data.Style;
      var nvsp = binding.VmlShape.ClientInfo;
      var a = binding.ModelShape as OOModels.TwoCellAnchor;
      switch (ObjectPlacement)
      {
        case Placement.MoveAndSize:
          if (a != null)
            a.AnchorType = AnchorBehavior.twoCell;
          nvsp.Movable = true;
          nvsp.Resizable = true;
          anchor.MoveWithCells = 1;
          anchor.SizeWithCells = 1;
          break;
        case Placement.Move:
          if (a != null)
            a.AnchorType = AnchorBehavior.oneCell;
          nvsp.Movable = false;
          nvsp.Resizable = true;
          anchor.MoveWithCells = 1;
          anchor.SizeWithCells = null;
          break;
        case Placement.FreeFloating:
          if (a != null)
            a.AnchorType = AnchorBehavior.absolute;
          nvsp.Movable = false;
          nvsp.Resizable = false;
          anchor.MoveWithCells = null;
          anchor.SizeWithCells = null;
          break;
      }
    }
    /// <summary>
    /// 控件对应的窗体控件
    /// </summary>
    public IControlShape Formula => ((ChartObjectHolder)this).Extension as IControlShape;

    /// <summary>
    /// The clone is built by the control itself, so the control and its shape are copied together;
    /// with no control the result is null.
    /// </summary>
    internal override ShapeBase CreateClone(DrawingContext sheet, int rowOffset = 0, int columnOffset = 0)
    {
      return CloneWithControl(sheet, rowOffset, columnOffset);
    }

    ShapeBase CloneWithControl(DrawingContext sheet, int rowOffset, int columnOffset)
    {
      IControlShape control = Formula;
      if (control == null)
        return null;
      return control.CreateConnector(sheet, this, rowOffset, columnOffset);
    }
    /// <summary>
    /// Same as CreateClone with no row or column shift.
    /// </summary>
    public override ShapeBase CreateOnSheet(DrawingContext sheet)
    {
      return CloneWithControl(sheet, 0, 0);
    }
    /// <summary>
    /// Always throws InvalidOperationException.
    /// </summary>
    public override ShapeBase Duplicate()
    {
      throw new InvalidOperationException("Internal error. Call 'Control.Duplicate' instead.");
    }
    /// <summary>
    /// With a control, only DeleteControl runs and the base delete is not called here; with none,
    /// the base delete gets the given flag.
    /// </summary>
    public override void Delete(bool a = true)
    {
      IControlShape control = Formula;
      if (control == null)
      {
        base.Delete(a);
      }
      else
      {
        control.DeleteControl();
      }
    }

    /// <summary>
    /// Skips the control lookup in Delete and always passes false to the base.
    /// </summary>
    public void DeleteBaseOnly()
    {
      base.Delete(false);
    }
    /// <summary>
    /// Forwards every argument to the base unchanged.
    /// </summary>
    internal override ShapeBase CloneToSheet(CellRange4 range, int rowOffset, int columnOffset, DrawingContext sheet, int index, bool flag = false)
    {
      return base.CloneToSheet(range, rowOffset, columnOffset, sheet, index, flag);
    }
  }

  /// <summary>
  /// Plain bounds holder; FormControlShape's constructor reads only Left, Top, Width and Height
  /// from it.
  /// </summary>
  internal class ShapeBounds
  {
    string name;
    double left;
    double top;
    double width;
    double height;
    int zIndex;
    public string Name
    {
      get { return this.name; }
      set { this.name = value; }
    }
    public double Left
    {
      get { return left; }
      set { left = value; }
    }
    public double Top
    {
      get { return top; }
      set { top = value; }
    }
    public double Width
    {
      get { return width; }
      set { width = value; }
    }
    public double Height
    {
      get { return height; }
      set { height = value; }
    }
    public int ZIndex
    {
      get { return zIndex; }
      set { zIndex = value; }
    }
  }

  internal class PlaceholderShape : ShapeBase
  {
    public PlaceholderShape(DrawingContext sheet)
      : base(sheet)
    {
    }
    /// <summary>
    /// Extension is an object reference, so CreateOnSheet shares the same instance with the copy,
    /// while Index and Formula are copied by value.
    /// </summary>
    object extension;

    public object Extension
    {
      get
      {
        return extension;
      }

      set
      {
        extension = value;
      }
    }

    int index;

    public int Index
    {
      get
      {
        return index;
      }

      set
      {
        index = value;
      }
    }

    int formula;

    public int Formula
    {
      get
      {
        return formula;
      }

      set
      {
        formula = value;
      }
    }

    /// <summary>
    /// The copy keeps the same control and shifts, so the control is still built on the target
    /// sheet later (Worksheet2.RestoreFormControls).
    /// </summary>
    public override ShapeBase CreateOnSheet(DrawingContext sheet)
    {
      return new PlaceholderShape(sheet) { Extension = extension, Index = index, Formula = formula };
    }
  }

  /// <summary>
  /// Matches a model shape to controls by its text box Dpi; if any link in that chain is null, -1
  /// is used.
  /// </summary>
  internal class ControlFinder : IShapeValidator
  {
    /// <summary>
    /// Returns true when any relation from xv, enumerated as a RelationCollection (Shapes, then
    /// each pair's First), has that ShapeId. A null ShapeId never matches, and a null xv gives
    /// false.
    /// </summary>
    public bool CanMove(DrawingContext sheet, AnchoredShape ctrl)
    {
      var s = sheet.xv;
      if (s == null)
        return false;
      foreach (var sm in (RelationCollection)s)
      {
        if (sm.ShapeId == (ctrl.Definition?.TextBoxInfo?.TextBox?.Dpi ?? -1))
          return true;
      }
      return false;
    }
    /// <summary>
    /// Only selected items in ControlsPart count, and their ItemValue must equal the Dpi; a null
    /// ControlsPart gives false.
    /// </summary>
    public bool CanResize(DrawingContext sheet, AnchoredShape ctrl)
    {
      ItemGroup formCtrlPropertiesPart = ((ControlsSynchronizer)sheet.xu).ControlsPart;
      if (formCtrlPropertiesPart == null)
        return false;
      foreach (var fc in formCtrlPropertiesPart)
      {
        if (fc.IsSelected)
        {
          if (fc.ItemValue == (ctrl.Definition?.TextBoxInfo?.TextBox?.Dpi ?? -1))
            return true;
        }
      }
      return false;
    }
    /// <summary>
    /// Returns a shape for the first control link whose ModelShape equals ctrl, built with null
    /// bounds so its position comes from the model anchor; null if none matches.
    /// </summary>
    public ShapeBase BuildModel(DrawingContext sheet, AnchoredShape ctrl)
    {
      foreach (var ctrl2 in ((ControlsSynchronizer)sheet.xu).ControlLinks)
      {
        if (ctrl2.ModelShape == ctrl)
          return new FormControlShape(sheet, ctrl2, null);
      }
      return null;
    }
  }

  /// <summary>
  /// Plain holder; AssignRelationIds overwrites Name with an rId.
  /// </summary>
  internal class ShapeIdentity
  {
    int? id;
    string name;
    int? order;
    int? level;
    TwoCellAnchor anchor;
    byte[] data;

    public int? Id { get => id; set => id = value; }
    public string Name { get => name; set => name = value; }
    public int? Order { get => order; set => order = value; }
    public int? Level { get => level; set => level = value; }

    public TwoCellAnchor Anchor { get => anchor; set => anchor = value; }

    public byte[] Data { get => data; set => data = value; }
  }
  /// <summary>
  /// Plain holder for one shape relation; only RelationId and Identity take part in renumbering.
  /// </summary>
  internal class ShapeRelation
  {
    string title;
    string description;
    string relationId;
    string target;
    int? shapeId;
    string macro;
    string caption;
    ShapeIdentity identity;

    public string Title { get => title; set => title = value; }
    public string Description { get => description; set => description = value; }
    public string RelationId { get => relationId; set => relationId = value; }
    public string Target { get => target; set => target = value; }
    public int? ShapeId { get => shapeId; set => shapeId = value; }
    public string Macro { get => macro; set => macro = value; }
    public string Caption { get => caption; set => caption = value; }
    public ShapeIdentity Identity { get => identity; set => identity = value; }

    /// <summary>
    /// 指定起始的ID， 返回下一个可用的ID, 已经顺序递增
    /// </summary>
    public int AssignRelationIds(int id)
    {
      // Each non-null slot takes the next id in order. Starting at 3 with both set, RelationId
      // becomes "rId3", Identity.Name "rId4", and 5 is returned; with neither set, 3 comes back
      // unchanged.
      if (RelationId != null)
      {
        RelationId = $"rId{id}";
        ++id;
      }
      if (Identity != null)
      {
        Identity.Name = $"rId{id}";
        ++id;
      }
      return id;
    }
  }
  /// <summary>
  /// Holds single relations and paired alternates; both take part in renumbering.
  /// </summary>
  internal class RelationCollection : IEnumerable<ShapeRelation>, ekf
  {
    List<ShapeRelation> shapes = new List<ShapeRelation>();
    List<RelationPair<ShapeRelation>> pairs = new List<RelationPair<ShapeRelation>>();

    public List<ShapeRelation> Shapes { get => shapes; set => shapes = value; }
    public List<RelationPair<ShapeRelation>> Pairs { get => pairs; set => pairs = value; }

    /// <summary>
    /// 指定起始的ID， 返回下一个可用的ID, 已经顺序递增
    /// </summary>
    public int RenumberRelations(int id)
    {

      // Both members of a pair start from the same id, so the alternates share numbers and the
      // pair moves on by the larger count. From 5, a First with both slots returns 7 and a Second
      // with one returns 6, so the next id is 7.
      if (this.Pairs != null)
      {
        foreach (var alt in this.Pairs)
        {
          int id1 = id;
          int id2 = id;
          var fb1 = alt.First;
          if (fb1 != null)
            id1 = fb1.AssignRelationIds(id1);
          var fb2 = alt.Second;
          if (fb2 != null)
            id2 = fb2.AssignRelationIds(id2);
          id = Math.Max(id1, id2);
        }
      }
      // Single shapes are numbered after all pairs, continuing from the id the pairs left.
      var fbs = this.Shapes;
      if (fbs != null)
      {
        foreach (var fb in fbs)
          id = fb.AssignRelationIds(id);
      }
      return id;
    }

    /// <summary>
    /// Yields Shapes first, then only First of each pair; Second is never yielded, and null entries
    /// are passed through.
    /// </summary>
    public IEnumerator<ShapeRelation> GetEnumerator()
    {
      foreach (var fb in this.Shapes)
        yield return fb;
      foreach (var alt in this.Pairs)
      {
        yield return alt.First;
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }
  }

  /// <summary>
  /// Generic holder for an id and two alternates.
  /// </summary>
  internal class RelationPair<T>
  {
    public const string MarkupCompatibilityNamespace = @"http://schemas.openxmlformats.org/markup-compatibility/2006";
    string id;
    T first;
    T second;
    public RelationPair()
    {
    }
    public RelationPair(string id, T first, T second)
    {
      this.Id = id;
      this.First = first;
      this.Second = second;
    }
    public string Id
    {
      get { return this.id; }
      set { this.id = value; }
    }
    public T First
    {
      get { return this.first; }
      set { this.first = value; }
    }
    public T Second
    {
      get { return this.second; }
      set { this.second = value; }
    }
  }

  /// <summary>
  /// Clone copies the marker objects as well, so the copy's corners can be changed on their own;
  /// From and To must be non-null.
  /// </summary>
  internal class TwoCellAnchor
  {
    int? moveWithCells;
    int? sizeWithCells;
    CellMarker from;
    CellMarker to;
    public int? MoveWithCells { get => moveWithCells; set => moveWithCells = value; }
    public int? SizeWithCells { get => sizeWithCells; set => sizeWithCells = value; }
    public CellMarker From { get => from; set => from = value; }
    public CellMarker To { get => to; set => to = value; }
    public TwoCellAnchor Clone()
    {
      TwoCellAnchor anchor = (TwoCellAnchor)this.MemberwiseClone();
      anchor.From = From.Clone();
      anchor.To = To.Clone();
      return anchor;
    }
  }

  /// <summary>
  /// All fields are nullable value types, so MemberwiseClone gives a full independent copy.
  /// </summary>
  internal class CellMarker
  {
    int? column;
    long? columnOffset;
    int? row;
    long? rowOffset;

    public int? Column { get => column; set => column = value; }
    public long? ColumnOffset { get => columnOffset; set => columnOffset = value; }
    public int? Row { get => row; set => row = value; }
    public long? RowOffset { get => rowOffset; set => rowOffset = value; }

    public CellMarker Clone()
    {
      return (CellMarker)MemberwiseClone();
    }
  }

  /// <summary>
  /// Holds one control item; ControlFinder.CanResize matches on ItemValue and IsSelected.
  /// </summary>
  internal class ControlItem
  {
    int itemValue;
    string label;
    string tooltip;
    ShapeData data;
    bool isSelected;

    public ControlItem()
    {

    }
    public ControlItem(int itemValue, string label, string tooltip, ShapeData data)
    {
      this.ItemValue = itemValue;
      this.Label = label;
      this.Tooltip = tooltip;
      this.Data = data;
    }

    public int ItemValue { get => itemValue; set => itemValue = value; }
    public string Label { get => label; set => label = value; }
    public string Tooltip { get => tooltip; set => tooltip = value; }
    public ShapeData Data { get => data; set => data = value; }

    public bool IsSelected { get => isSelected; set => isSelected = value; }

    /// <summary>
    /// Data is cloned through ShapeData.Clone, so it must be non-null; the other fields are copied
    /// as they are.
    /// </summary>
    public ControlItem Clone()
    {
      ControlItem item = (ControlItem)this.MemberwiseClone();
      item.Data = this.Data.Clone();
      return item;
    }
  }
}
