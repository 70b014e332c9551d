/*
 * Exposes a chart as a drawing shape and converts it to and from the anchored-shape model used for
 * reading and writing workbooks. Create writes the chart graphic data in one of two places:
 * extended chart kinds go under a grouping reference tagged "cx1" or "cx2", and other kinds go
 * under the geometry node. Apply reads it back from whichever place holds series data, and
 * InitializeBy rebuilds the ChartObject and its position from it. CreateOnSheet copies a chart by
 * running Create and Apply in sequence, then points series references at the target sheet.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using GrapeCity.Documents.Excel.AutoIo.Chart;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class ChartShape : ShapeBase
  {
    /// <summary>
    /// Chart model behind the shape. The sheet-only constructor leaves it null until Apply or
    /// ApplyModelExtras runs, so HasChart reports false and Fill, Line and PictureFormat cannot be
    /// used before then.
    /// </summary>
    private ChartObject m_chartContainer;

    /// <summary>
    /// Binding source read from loaded graphic data; GetGraphicData writes it back unchanged, so it
    /// survives a save.
    /// </summary>
    private ChartNode m_oleObject;

    /// <summary>
    /// Geometry passed to ApplyModelExtras, kept as the template that CreateModelExtras writes
    /// from.
    /// </summary>
    private ShapeGeometry m_preserveFos;

    public ChartShape(DrawingContext sheet)
      : base(sheet)
    {

    }

    public ChartShape(DrawingContext sheet, string strName, ChartType chartType, double left, double top, double width, double height)
      : base(sheet, strName, left, top, width, height)
    {
      // Negative sizes are rejected; zero width or height is allowed.
      if (width < 0 || height < 0)
      {
        throw new System.InvalidOperationException(ResourceStrings.ExceptionShapeSize2);
      }
      this.m_chartContainer = new ChartObject((ShapeBase)this, chartType);
    }

    public ChartShape(DrawingContext sheet, ChartObject container, string strName,
        ChartType chartType, double left, double top, double width, double height, bool isOle) :
      base(sheet, container, strName, left, top, width, height, isOle)
    {
      this.m_chartContainer = new ChartObject((ShapeBase)this, chartType);
    }

    public ChartObject Extension
    {
      get { return this.m_chartContainer; }
    }

    public ChartNode IsFullSheet
    {
      get { return m_oleObject; }
    }

    public override bool HasChart
    {
      get { return this.m_chartContainer != null; }
    }

    public override IFillFormat Fill
    {
      get { return m_chartContainer.ChartFormat.ChartFormat.Fill; }
    }

    public override ILineFormat Line
    {
      get { return m_chartContainer.ChartFormat.ChartFormat.Line; }
    }

    public override IExtendedPictureFormat PictureFormat
    {
      get { return ((FillFormat)m_chartContainer.ChartFormat.ChartFormat.Fill).PictureFill; }
    }

    public override ShapeType Type
    {
      get
      {
        return ShapeType.Chart;
      }
    }

    internal override ShapeBase CreateForSheet(DrawingContext sheet)
    {
      return new ChartShape(sheet);
    }

    public override bool IsLocked
    {
      // Extended chart kinds report as locked; every other kind reports as unlocked.
      get { return ChartTypeHelper.IsExtendedChartType(this.Extension.ChartKind); }
    }

    protected override void ValidateUniqueName(string name)
    { 
      if (!IsNameAvailable(name))
      {
        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.ExceptionInvalidArgumentDuplicateName2, "chart", name, Sheet.Name));
      }
    }

    public override AnchoredShape Create(WorkbookContext3 context, bool isX2007 = true)
    {
      var pos = base.Create(context, isX2007);
      // Extended kinds must not keep a geometry node, and ordinary kinds must not keep a grouping,
      // so each branch removes the other route before writing its own.
      if (ChartTypeHelper.IsExtendedChartType(this.Extension.ChartKind))
      {
        if (pos.Geometry != null)
        {
          pos.Geometry = null;
        }

        if (pos.Grouping == null)
        {
          pos.Grouping = new ShapeGroup2();
        }

        if (pos.Grouping.Reference == null)
        {
          pos.Grouping.Reference = new ShapeReference3();
        }

        // Funnel is tagged "cx2" and every other extended kind "cx1".
        if (this.Extension.ChartKind == ChartType.Funnel)
        {
          pos.Grouping.Reference.Identifier = "cx2";
        }
        else
        {
          pos.Grouping.Reference.Identifier = "cx1";
        }

        pos.Grouping.Reference.Geometry = GetGraphicData(pos.Grouping.Reference.Geometry, context, isX2007);
      }
      else
      {
        if (pos.Grouping != null)
        {
          pos.Grouping = null;
        }
          
        pos.Geometry = GetGraphicData(pos.Geometry, context, isX2007);
      }

      // A visibility node is always present on the result, created empty if the base did not
      // supply one.
      if (pos.Visibility == null)
      {
        pos.Visibility = new ShapeVisibility();
      }

      return pos;
    }

    public override ShapeKind Kind
    {
      get
      {
        return ShapeKind.Chart;
      }
    }

    public override void Apply(AnchoredShape position, WorkbookContext3 context)
    {
      base.Apply(position, context);

      // When series data sits under the grouping reference, the chart is read from there and
      // treated as lower-level, so its chart type is set explicitly.
      if (ChartTypeHelper.HasSeriesData(position))
      {
        InitializeBy(position.Grouping.Reference.Geometry, context, true);
        return;
      }

      InitializeBy(position.Geometry, context, false);
    }

    private void InitializeBy(ShapeGeometry container, WorkbookContext3 context, bool isLowerLevelChart = false)
    {
      // Non-visual properties are applied first, before the chart object is replaced.
      ApplyNonVisualProperties(container.Transform.Transform);

      ChartType chartType = ChartTypeHelper.GetChartType((container?.Content?.Series?.Binding?.Value as ChartPartModel)?.Background?.Container);
      
      // Extended or lower-level charts are built with the detected type; other charts are built
      // without one and get their type from the model applied below.
      if (isLowerLevelChart || ChartTypeHelper.IsExtendedChartType(chartType))
      {
        this.m_chartContainer = new ChartObject((ShapeBase)this, chartType);
      }
      else
      {
        this.m_chartContainer = new ChartObject((ShapeBase)this);
      }

      // Inside a group, child coordinates are scaled from the group's child extent to its real
      // size. Example: group width 100pt is 1,270,000 EMU; with a child extent of 2,540,000,
      // ScaleX is 0.5, and a child offset of 1,270,000 from a group child origin of 0 gives
      // 635,000 EMU, which is 50pt plus the group's Left.
      if (Parent != null)
      {
        this.ScaleX = ((double)FormulaUtil.PointsToEmu(this.ParentGroup.Width)) / (double)this.ParentGroup.IsFullSheet.ShapeData.RootNode.EndTail.Low;
        this.ScaleY = ((double)FormulaUtil.PointsToEmu(this.ParentGroup.Height)) / (double)this.ParentGroup.IsFullSheet.ShapeData.RootNode.EndTail.High;

        if (container.DataSource.HeadStyle != null)
        {
          Left = FormulaUtil.EmuToPoints((long)((container.DataSource.HeadStyle.Low - this.ParentGroup.IsFullSheet.ShapeData.RootNode.EndHead.Low) * this.ScaleX)) + this.ParentGroup.Left;
          Top = FormulaUtil.EmuToPoints((long)((container.DataSource.HeadStyle.High - this.ParentGroup.IsFullSheet.ShapeData.RootNode.EndHead.High) * this.ScaleY)) + this.ParentGroup.Top;
        }
        ApplySize(container.DataSource.TailStyle);
      }

      this.m_chartContainer.Apply(container.Content.Series.Binding.Value as ChartPartModel, context);

      this.m_oleObject = container.Content.Series.Binding.Source;
    }

    private ShapeGeometry GetGraphicData(ShapeGeometry container, WorkbookContext3 context, bool isX2007 = true)
    {
      ShapeGeometry ctr = null;
      if (container != null)
      {
        // With isX2007 false, the method works on Clone() and DeepClone() results instead of the
        // existing objects; CreateOnSheet takes this path.
        ctr = isX2007 ? container : container.Clone();
      }
      else
      {
        ctr = new ShapeGeometry();
      }

      if (ctr.Transform == null)
      {
        ctr.Transform = new ShapeTransform();
      }

      ImageOptions cd = null;
      if (container != null && container.Transform != null && container.Transform.Transform != null)
      {
        cd = isX2007 ? container.Transform.Transform : container.Transform.Transform.DeepClone();
      }
      else
      {
        cd = new ImageOptions();
      }

      ctr.Transform.Transform = WriteNonVisualProperties(cd);
      // The caption always carries the shape's current name.
      ctr.Transform.Transform.Caption = this.m_chartContainer.Owner.Name;

      if (ctr.Transform.TransformData == null)
      {
        ctr.Transform.TransformData = new ChartTitleOptions();
      }

      ctr.DataSource = CreateTransform();

      // Content is rebuilt on every call, so any previous series set is replaced; the name is the
      // DrawingML chart namespace URI, which marks the graphic data as a chart.
      ctr.Content = new ChartSeriesSet();
      ctr.Content.Series = new ChartSeriesBinding();
      ctr.Content.Series.Name = "http://schemas.openxmlformats.org/drawingml/2006/chart";
      if (ctr.Content.Series.Binding == null)
      {
        ctr.Content.Series.Binding = new ChartDataBinding();
      }

      ctr.Content.Series.Binding.Value = this.m_chartContainer.Create(context, isX2007);
      ctr.Content.Series.Binding.Source = this.m_oleObject;
      return ctr;
    }

    internal override void ApplyModelExtras(ShapeBase3 container, WorkbookContext3 context)
    {
      // A container that is not a ShapeGeometry becomes null here.
      m_preserveFos = container as ShapeGeometry;

      InitializeBy(m_preserveFos, context, false);
    }

    internal override ShapeBase3 CreateModelExtras(WorkbookContext3 context, bool isX2007 = true)
    {
      // With no stored geometry, GetGraphicData starts from a new one.
      return GetGraphicData(m_preserveFos, context, isX2007);
    }

    internal override ShapeBase CreateClone(DrawingContext sheet, int duplicateIndex = 0, int duplicateCount = 0)
    {
      // Returns an empty chart shape on the given sheet, with no chart model yet.
      return new ChartShape(sheet);
    }

    public override ShapeBase CreateOnSheet(DrawingContext sheet)
    {
      ChartShape newChart = new ChartShape(sheet);
      // The copy serializes with isX2007 false and is then rebuilt on the target sheet from that
      // model, so the new chart gets its own objects.
      AnchoredShape position = this.Create(OwnerWorksheet.Workbook, false);
      newChart.Apply(position, sheet.Workbook);

      RenameSheetReferences(newChart, sheet);
      return newChart;
    }

    internal override void OnCloned()
    {
      ShapeCollection2 shapes = Sheet.Shapes;

      if (shapes == null)
      {
        return;
      }

      // The shape is renamed only when the sheet already holds a shape with its name.
      if (shapes.FindShapeByName(this.ShapeName) == null)
      {
        return;
      }

      RenameShape(shapes.NextChartName());
    }

    private void RenameSheetReferences(ChartShape newChart, DrawingContext sheet)
    {
      // Only references that name the source sheet change, and each series formula is regenerated
      // only when one of its references changed.
      foreach (ChartSeries series in newChart.m_chartContainer.SeriesCollection.SeriesItems)
      {
        if (series.NameReference.HasValue)
        {
          // CellReference is copied out, changed and stored back. This suggests a value type, so
          // changes made in place would be lost.
          CellReference reference = series.NameReference.Value;
          bool changed = ReplaceSheetName(ref reference, sheet);
          series.NameReference = reference;
          if (changed)
          {
            string formula = reference.ToA1Reference(null, null);
            series.SetNameFormula(formula, true);
          }
        }

        if (series.ValueReferences != null && ReplaceSheetNames(series.ValueReferences, sheet))
        {
          string formula = ChartTypeHelper.FormatRanges(series.ValueReferences, true);
          series.SetValuesFormula(formula, true);
        }

        if (series.XValueReferences != null && ReplaceSheetNames(series.XValueReferences, sheet))
        {
          string formula = ChartTypeHelper.FormatRanges(series.XValueReferences, true);
          series.SetXValuesFormula(formula, true);
        }

        if (series.BubbleSizeReferences != null && ReplaceSheetNames(series.BubbleSizeReferences, sheet))
        {
          string formula = ChartTypeHelper.FormatRanges(series.BubbleSizeReferences, true);
          series.SetBubbleSizesFormula(formula, true);
        }
      }
    }

    private bool ReplaceSheetNames(List<CellReference> references, DrawingContext sheet)
    {
      bool changed = false;
      // Every element is written back, changed or not, because each element is a copy; an empty
      // list returns false.
      for (int i = 0; i < references.Count; i++)
      {
        CellReference reference = references[i];
        if (ReplaceSheetName(ref reference, sheet))
        {
          changed = true;
        }
        references[i] = reference;
      }

      return changed;
    }

    private bool ReplaceSheetName(ref CellReference reference, DrawingContext sheet)
    {
      bool changed = false;
      // Sheet names are compared with ==, so the match is exact and case-sensitive; the end sheet
      // name is checked too so that both ends of a multi-sheet reference move.
      if (reference.SheetName == OwnerWorksheet.Name)
      {
        reference.SheetName = sheet.Name;
        changed = true;
      }

      if (reference.EndSheetName == OwnerWorksheet.Name)
      {
        reference.EndSheetName = sheet.Name;
        changed = true;
      }

      return changed;
    }
  }

}
