/*
 * Converts chart data-label and shape formatting between runtime objects and their model classes.
 * DataLabelFormat maps four show flags onto the Picture2 geometry flags, its shape format onto
 * Transform and its label font onto Outline. ShapeFormat holds fill, line, 3-D and four effect
 * parts. Its Apply spreads a ChartOptions3 model over those parts, creating each on first use, and
 * Build collects them back into a model. Each part is created with the matching part of the parent
 * ShapeFormat as its parent. Both converters keep the last applied model and, when reuse is true,
 * write into it instead of into a clone.
 */
using System;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
  /// <summary>
  /// Six independent display switches, all true until set.
  /// </summary>
  internal class DisplayFlags
  {
    public bool ShowValue
    {
      get { return showValue; }
      set { showValue = value; }
    }

    public bool ShowCategory
    {
      get { return showCategory; }
      set { showCategory = value; }
    }

    public bool ShowSeriesName
    {
      get { return showSeriesName; }
      set { showSeriesName = value; }
    }

    public bool ShowPercent
    {
      get { return showPercent; }
      set { showPercent = value; }
    }

    public bool ShowBubbleSize
    {
      get { return showBubbleSize; }
      set { showBubbleSize = value; }
    }

    public bool ShowLeaderLines
    {
      get { return showLeaderLines; }
      set { showLeaderLines = value; }
    }

    private bool showValue = true;

    private bool showCategory = true;

    private bool showSeriesName = true;

    private bool showPercent = true;

    private bool showBubbleSize = true;

    private bool showLeaderLines = true;
  }

  internal class DataLabelFormat : ChartNodeBase, IConverter<Picture2>
  {
    private readonly ChartObject context;
    private ShapeTextFrame textFrame;
    /// <summary>
    /// These flags start true and stay true until a model that carries the matching flag is
    /// applied.
    /// </summary>
    private bool showValue = true;
    private bool showCategory = true;
    private bool showSeriesName = true;
    private bool showPercent = true;
    private Picture2 model;

    public DataLabelFormat(ChartObject chart)
    {
      context = chart;
      // The label font is parented to the chart format's font; when Validate returns false for the
      // Size property, the size is set to 9.
      textFrame = new ShapeTextFrame(context.Owner, context.ChartFormat.Font as FontFormat, null);
      if(!((textFrame.TextBody.TextFormat.Font as FontFormat).Validate(FontPropertyKind.Size,true)))
        textFrame.TextBody.TextFormat.Font.Size = 9;
      InitializeLine();
    }

    /// <summary>
    /// Gives the label's format a Dark1 line at 0.75 pt with 0.85 brightness.
    /// </summary>
    private void InitializeLine()
    {
      ChartFormat.Line.Color.ObjectThemeColor = ThemeColor.Dark1;
      ChartFormat.Line.Weight = 0.75;
      ChartFormat.Line.Color.Brightness = 0.85;
    }

    public IFontFormat Extension
    {
      get { return textFrame.TextBody.TextFormat.Font; }
    }

    public IChartFormat ChartFormat
    {
      get { return base.Extension; }
    }

    public ChartObject Context
    {
      get { return context; }
    }

    public bool ShowValue
    {
      get { return showValue; }
      set { showValue = value; }
    }
    
    public bool ShowCategory
    {
      get { return showCategory; }
      set { showCategory = value; }
    }

    public bool ShowSeriesName
    {
      get { return showSeriesName; }
      set { showSeriesName = value; }
    }

    public bool ShowPercent
    {
      get { return showPercent; }
      set { showPercent = value; }
    }

    public void Apply(Picture2 source, WorkbookContext3 modelContext)
    {
      model = source;
      // Each flag is overwritten only when the model carries it; a missing flag keeps the value
      // this instance already had.
      if(source.Geometry != null)
        showValue = source.Geometry.Value;
      if (source.LineGeometry != null)
        showCategory = source.LineGeometry.Value;
      if (source.ShapeGeometry != null)
        showSeriesName = source.ShapeGeometry.Value;
      if (source.EffectGeometry != null)
        showPercent = source.EffectGeometry.Value;
      ApplyFormat(source.Transform, modelContext);
      // The text frame is rebuilt before the font is applied, so font settings from an earlier
      // Apply do not survive; if Outline is null, the new frame keeps only the chart font it is
      // parented to.
      ResetTextFrame();
      if (source.Outline != null)
        textFrame.TextBody.Apply(new GroupedExtension(){Font = source.Outline}, modelContext);
    }

    private void ResetTextFrame()
    {
      var frame = new ShapeTextFrame(context.Owner, context.ChartFormat.Font as FontFormat, null);
      if (textFrame != null)
        ((FontFormat) textFrame.TextBody.TextFormat.Font).ReparentChildren(null);
      textFrame = frame;
    }
    
    public Picture2 Create(WorkbookContext3 modelContext, bool reuse = true)
    {
      Picture2 result = null;
      if (model != null)
        result = reuse ? model : model.Clone();
      else
        result = new Picture2();
      // All four flags are always written, so a reused model gains explicit flags even if it had
      // none before.
      result.Geometry = (BoolFlag)showValue;
      result.LineGeometry = (BoolFlag)showCategory;
      result.ShapeGeometry = (BoolFlag)showSeriesName;
      result.EffectGeometry = (BoolFlag)showPercent;
      result.Transform = ExtractFormat(modelContext, reuse);
      if (textFrame.TextBody != null)
      {
        var extension = textFrame.TextBody.Create(modelContext, reuse);
        if (extension != null)
        {
          result.Outline = extension.Font;
          // For extended chart types, each layer's SecondaryLayer is set to its PrimaryLayer's
          // Target after the font model is built.
          if (ChartTypeHelper.IsExtendedChartType(Context.ChartKind) &&
              result.Outline != null && result.Outline.Items != null)
          {
            foreach (ShapeLayers layers in result.Outline.Items)
              layers.SecondaryLayer = layers.PrimaryLayer.Target;
          }
        }
        else
        {
          // A null result from the text body clears Outline; when TextBody itself is null, Outline
          // keeps whatever the reused or cloned model held.
          result.Outline = null;
        }
      }
      return result;
    }

    protected override ShapeFormat CreateFormat()
    {
      return new ShapeFormat(context, null, null, null, null);
    }

    /// <summary>
    /// Deleting a label only clears the chart's HasUserShapes flag; the base Delete is not called.
    /// </summary>
    public override void Delete()
    {
      context.HasUserShapes = false;
    }
  }

  /// <summary>
  /// Builds its fill, line, 3-D and effect parts on first access, each given the parent's matching
  /// part as parent. fillColorFactory and lineColorFactory are handed to the fill and line when
  /// those are built; the container argument is not stored.
  /// </summary>
  internal class ShapeFormat : FlagNode<ShapeFormatFlags>, IChartFormat, IConverter<ChartOptions3>
  {
    public ShapeFormat(ChartObject chart, ShapeFormat parent = null, Func<SolidColorFormat> fillColorFactory = null, Func<SolidColorFormat> lineColorFactory = null, IContainer container = null) : base(parent)
    {
      context = chart;
      parentFormat = parent;
      this.fillColorFactory = fillColorFactory;
      this.lineColorFactory = lineColorFactory;
    }
    
    public IFillFormat Fill
    {
      get { return FillImpl; }
    }

    public ILineFormat Line
    {
      get { return LineImpl; }
    }
    
    public IThreeDFormat ThreeD
    {
      get { return ThreeDImpl; }
    }

    public void Apply(ChartOptions3 source, WorkbookContext3 modelContext)
    {
      model = source;
      if (source == null)
        return;
      // The fill comes from the first non-null of LineFormat, LegendOptions, Format, ShadowFormat
      // and GlowFormat. LegendOptions only sets the color type to None. If all five are null, the
      // fill is left as it was.
      if (source.LineFormat != null)
        FillImpl.Apply(source.LineFormat, modelContext);
      else if (source.LegendOptions != null)
        FillImpl.Color.ColorType = SolidColorType.None;
      else if (source.Format != null)
        FillImpl.Apply(source.Format, modelContext);
      else if (source.ShadowFormat != null)
        FillImpl.Apply(source.ShadowFormat, modelContext);
      else if(source.GlowFormat != null)
        FillImpl.Apply(source.GlowFormat, modelContext);
      if (source.SoftEdgeFormat != null)
      {
        LineImpl.Apply(source.SoftEdgeFormat, modelContext);
        // A weight of -1 left after applying the line becomes 0.75 pt, and only for funnel charts.
        if (LineImpl.Weight == -1d && ChartTypeHelper.IsFunnel(context.ChartKind))
          LineImpl.Weight = 0.75;
      }
      else
        SetLine(null);
      // The 3-D part is created and applied when either of its two model fields is present.
      if(source.ShapeObject != null || source.LayoutOptions != null)
        ThreeDImpl.Apply(new DrawingRefs(){Geometry = source.ShapeObject, Fill = source.LayoutOptions}, modelContext);
      // The effect parts are read from SeriesOptions; a null SeriesOptions removes all four.
      ApplyStyle(source.SeriesOptions, modelContext);
    }

    public ChartOptions3 Create(WorkbookContext3 modelContext, bool reuse = true)
    {
      return Build(modelContext, reuse);
    }

    public ChartOptions3 Build(WorkbookContext3 modelContext, bool reuse = true)
    {
      ChartOptions3 result = null;
      if (model != null)
        result = reuse ? model : model.Clone();
      else
        result = new ChartOptions3();

      // All five fill slots are cleared first, so at most one is set, picked by the runtime type
      // of the fill's output. For example, a fill yielding a ChartPlotArea lands in LegendOptions,
      // the slot Apply reads as no fill.
      result.LineFormat = null;
      result.GlowFormat = null;
      result.Format = null;
      result.ShadowFormat = null;
      result.LegendOptions = null;

      if (fill != null)
      {
        var element = fill.Create(modelContext, reuse);
        if (element is ChartFloor)
          result.LineFormat = element as ChartFloor;
        else if (element is ChartAxisLink)
          result.GlowFormat = element as ChartAxisLink;
        else if (element is ChartDataPoint)
          result.Format = element as ChartDataPoint;
        else if (element is ChartDataSeries)
          result.ShadowFormat = element as ChartDataSeries;
        else if (element is ChartPlotArea)
          result.LegendOptions = element as ChartPlotArea;
      }
      if (line != null)
        result.SoftEdgeFormat = line.Create(modelContext, reuse);
      else
        result.SoftEdgeFormat = null;
      // The 3-D fields are written only when the 3-D part validates; otherwise a reused model
      // keeps its previous ShapeObject and LayoutOptions.
      if (threeD != null && threeD.Validate())
      {
        var refs = threeD.Create(modelContext, reuse);
        result.ShapeObject = refs.Geometry;
        result.LayoutOptions = refs.Fill;
      }
      
      result.SeriesOptions = BuildStyle(modelContext, reuse);
      return result;
    }

    /// <summary>
    /// Copies fill, line, 3-D, flags and the parent reference. The four effects, the stored model
    /// and the color factories are not carried over, so the copy builds its effects anew on first
    /// access.
    /// </summary>
    public ShapeFormat Clone()
    {
      var copy = new ShapeFormat(context, null, null, null, null);
      if (fill != null)
        copy.fill = fill.Clone();
      if (line != null)
        copy.line = line.Clone();
      else
        copy.line = null;
      if(threeD != null)
        copy.threeD = threeD.Clone();
      copy.flags = flags;
      copy.parentFormat = parentFormat;
      return copy;
    }

    /// <summary>
    /// Returns true as soon as fill, line or 3-D validates, checked in that order; effects are not
    /// consulted before deferring to the base.
    /// </summary>
    public override bool Validate(bool force = false)
    {
      if(fill != null && fill.Validate())
        return true;
      if (line != null && line.Validate())
        return true;
      if (threeD != null && threeD.Validate())
        return true;
      return base.Validate(force);
    }

    /// <summary>
    /// Relinks every existing part to the matching part of the new parent. Reading
    /// parentFormat.Fill and the other part getters creates those parts on the parent if it lacks
    /// them. With no parent, every part is unlinked.
    /// </summary>
    protected override void OnParentChanged(IHierarchyNode<ShapeFormatFlags> parent)
    {
      parentFormat = parent as ShapeFormat;
      if (parentFormat != null)
      {
        if (fill != null)
          fill.Parent = parentFormat.Fill as FillFormat;
        if (line != null)
          line.Parent = parentFormat.Line as LineFormatImpl;
        if (threeD != null)
          threeD.Parent = parentFormat.ThreeD as ShapeThreeDFormat;

        if (glow != null)
          glow.Parent = parentFormat.GlowImpl;
        if (shadow != null)
          shadow.Parent = parentFormat.ShadowImpl;
        if (softEdge != null)
          softEdge.Parent = parentFormat.SoftEdgeImpl;
        if (reflection != null)
          reflection.Parent = parentFormat.ReflectionImpl;
      }
      else
      {
        if (fill != null)
          fill.Parent = null;
        if (line != null)
          line.Parent = null;
        if (threeD != null)
          threeD.Parent = null;

        if (glow != null)
          glow.Parent = null;
        if (shadow != null)
          shadow.Parent = null;
        if (softEdge != null)
          softEdge.Parent = null;
        if (reflection != null)
          reflection.Parent = null;
      }
    }

    private void ApplyStyle(ChartStyle style, WorkbookContext3 modelContext)
    {
      if(style == null)
      {
        SetShadow(null);
        SetGlow(null);
        SetSoftEdge(null);
        SetReflection(null);
        return;
      }
      // The shadow model is taken from the first non-null of Axis, Series and DataLabels.
      if (style.Axis != null)
        ShadowImpl.Apply(style.Axis, modelContext);
      else if(style.Series != null)
        ShadowImpl.Apply(style.Series, modelContext);
      else if (style.DataLabels != null)
        ShadowImpl.Apply(style.DataLabels, modelContext);
      else
        SetShadow(null);
      if (style.Legend != null)
        GlowImpl.Apply(style.Legend, modelContext);
      else
        SetGlow(null);
      if(style.Markers != null)
        SoftEdgeImpl.Apply(style.Markers, modelContext);
      else
        SetSoftEdge(null);
      if(style.Gridlines != null)
        ReflectionImpl.Apply(style.Gridlines, modelContext);
      else
        SetReflection(null);
    }

    private ChartStyle BuildStyle(WorkbookContext3 modelContext, bool reuse = true)
    {
      ChartStyle style = null;
      // With reuse, the model's own SeriesOptions is edited in place: its effect slots are nulled
      // before being refilled from the current effects.
      if (model != null && model.SeriesOptions != null)
        style = reuse ? model.SeriesOptions : model.SeriesOptions.Clone();
      else
        style = new ChartStyle();

      style.Series = null;
      style.Axis = null;
      style.DataLabels = null;
      if (shadow != null)
      {
        var effect = shadow.Create(modelContext, reuse);
        // The shadow's runtime type picks its slot: ChartPlotOptions goes to Series,
        // ChartSeriesFormat to Axis and ChartLegendOptions2 to DataLabels.
        if (effect is ChartPlotOptions)
          style.Series = effect as ChartPlotOptions;
        else if (effect is ChartSeriesFormat)
          style.Axis = effect as ChartSeriesFormat;
        else if (effect is ChartLegendOptions2)
          style.DataLabels = effect as ChartLegendOptions2;
      }
      style.Legend = null;
      if (glow != null)
      {
        style.Legend = glow.Create(modelContext, reuse);
      }
      style.Markers = null;
      if (softEdge != null)
      {
        style.Markers = softEdge.Create(modelContext, reuse);
      }
      style.Gridlines = null;
      if (reflection != null)
      {
        style.Gridlines = reflection.Create(modelContext, reuse);
      }
      // Title and PlotArea are never cleared here, so a reused style that had either is still
      // returned. An otherwise empty style is swapped for a new ChartStyle, though a reused
      // model's SeriesOptions has already had its other slots nulled.
      if (HasStyle(style))
        return style;
      return new ChartStyle();
    }

    private FillFormat FillImpl
    {
      get
      {
        // Building a part first builds the parent's matching part, so the first access on a deep
        // child creates that part along the whole parent chain.
        if(fill == null)
          fill = new FillFormat(context, parentFormat != null ? parentFormat.FillImpl : null, fillColorFactory, context.Owner);
        return fill;
      }
    }
    
    private LineFormatImpl LineImpl
    {
      get
      {
        if(line == null)
          line = new LineFormatImpl(context, parentFormat != null ? parentFormat.LineImpl : null, lineColorFactory);
        return line;
      }
    }
    
    private ShapeThreeDFormat ThreeDImpl
    {
      get
      {
        if(threeD == null)
          threeD = new ShapeThreeDFormat(context, parentFormat != null ? parentFormat.ThreeDImpl : null);
        return threeD;
      }
    }
    
    private ShadowEffect ShadowImpl
    {
      get
      {
        if(shadow == null)
          shadow = new ShadowEffect(context, parentFormat != null ? parentFormat.ShadowImpl : null);
        return shadow;
      }
    }
    
    private GlowEffect GlowImpl
    {
      get
      {
        if(glow == null)
          glow = new GlowEffect(context, parentFormat != null ? parentFormat.GlowImpl : null);
        return glow;
      }
    }
    
    private SoftEdgeEffect SoftEdgeImpl
    {
      get
      {
        // The soft-edge part is built without context or parent; it gains a parent only through
        // OnParentChanged.
        if(softEdge == null)
          softEdge = new SoftEdgeEffect();
        return softEdge;
      }
    }

    private ReflectionEffect ReflectionImpl
    {
      get
      {
        if (reflection == null)
          reflection = new ReflectionEffect(context, parentFormat != null ? parentFormat.ReflectionImpl : null);
        return reflection;
      }
    }
    
    /// <summary>
    /// Moves current's children and parent over to replacement, then unlinks current. When current
    /// is null, nothing is relinked, even if replacement is not null.
    /// </summary>
    private void ReplaceNode<T>(FlagNode<T> current, FlagNode<T> replacement)
    {
      if (current != null)
      {
        current.ReparentChildren(replacement);
        if (replacement != null)
          replacement.Parent = current.Parent;
        current.Parent = null;
      }
    }
    
    private void SetLine(LineFormatImpl value)
    {
      ReplaceNode(line, value);
      line = value;
    }

    private void SetShadow(ShadowEffect value)
    {
      ReplaceNode(shadow, value);
      shadow = value;
    }

    private void SetGlow(GlowEffect value)
    {
      ReplaceNode(glow, value);
      glow = value;
    }

    private void SetReflection(ReflectionEffect value)
    {
      ReplaceNode(reflection, value);
      reflection = value;
    }

    private void SetSoftEdge(SoftEdgeEffect value)
    {
      ReplaceNode(softEdge, value);
      softEdge = value;
    }

    /// <summary>
    /// A style counts only if at least one of its eight sections is set.
    /// </summary>
    private bool HasStyle(ChartStyle style)
    {
      return style.Title != null || style.PlotArea != null || style.Legend != null || style.Axis != null || style.Series != null || style.DataLabels != null ||
             style.Gridlines != null || style.Markers != null;
    }

    private readonly ChartObject context;
    private FillFormat fill;
    private LineFormatImpl line;
    private ShapeThreeDFormat threeD;
    private ShadowEffect shadow;
    private GlowEffect glow;
    private SoftEdgeEffect softEdge;
    private ReflectionEffect reflection;
    /// <summary>
    /// Kept in step with the base parent by OnParentChanged and read by the part getters when they
    /// create parts.
    /// </summary>
    private ShapeFormat parentFormat;
    private readonly Func<SolidColorFormat> fillColorFactory;
    private readonly Func<SolidColorFormat> lineColorFactory;
    /// <summary>
    /// Last model passed to Apply; Build and BuildStyle reuse it or clone it.
    /// </summary>
    private ChartOptions3 model;
  }
}
