/*
 * Manages a chart's element selection, the default styling of element shapes and text, the layout
 * of title, legend and plot area, painting through a cached chart shape, and reading the chart
 * element from Open XML. Layout places the title first, then the legend in the space that is left,
 * then the plot area in what remains, and writes each rectangle into the shared
 * ChartPaintingContext. Style-derived shape properties and text documents are merged with any
 * custom settings supplied by the caller. Select and PaintChart share _cachedChartShape: painting
 * stores the shape when the graphics are cacheable, and selection updates and reports that same
 * shape. Import fills the title, legend, walls, 3D view and plot area, and only afterwards derives
 * the blanks display default from the first imported chart.
 */
#nullable disable
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Helpers;
using GrapeCity.Spreadsheet.IO.OpenXml;
using DrawingHelper = GrapeCity.Spreadsheet.Helpers.DrawingHelper;
using drawingContext = GrapeCity.Drawing.IDrawingContext;

#pragma warning disable CS0649
#pragma warning disable CS0169

namespace GrapeCity.Spreadsheet.Charts
{
  public partial class ChartObject : GraphicObject, IChartObject, IDrawingObject, IShapeRange, IShapeBase, ICompositeShape, ISheet, IShapes, IChart,
    ICellRangeDataSourceOwner<NumberValue>, ICellRangeDataSourceOwner<GrapeCity.Spreadsheet.Charts.Data.StringValue>, ICellRangeDataSourceOwner<double>, IChartGroups
  {
    #region Constructor

    static ChartObject()
    {
    }
    #endregion

    #region Properties

    /// <summary>
    /// True only when a 3D view is present and the first chart in the plot area reports one of the
    /// two 3D pie types; every other case returns false.
    /// </summary>
    public bool PreferAreaThickness
    {
      get
      {
        if (view3D != null)
        {
          var chart = _plotArea.GetChart(0);
          var chartType = chart.GetChartType(this);
          if (chartType == ChartType.Pie3DExploded
            || chartType == ChartType.Pie3D)
          {
            return true;
          }
        }
        return false;
      }
    }

    /// <summary>
    /// Same test as PreferAreaThickness, but for the two surface chart types: a 3D view must be
    /// present and the first chart must be Surface or SurfaceTopView.
    /// </summary>
    public bool UseBackMaterial
    {
      get
      {
        if (view3D != null)
        {
          var chart = _plotArea.GetChart(0);
          var chartType = chart.GetChartType(this);
          if (chartType == ChartType.Surface
            || chartType == ChartType.SurfaceTopView)
            return true;
        }
        return false;
      }
    }

    /// <summary>
    /// Fixed padding of 15 for this class; derived chart objects may override it.
    /// </summary>
    internal virtual double Padding
    {
      get { return 15; }
    }
    #endregion

    #region ChartsProperties

    /// <summary>
    /// Exposes the stored 3D view only when the plot area has at least one chart and the first
    /// chart implements 3D. Otherwise null is returned even if view3D holds a value, so this getter
    /// cannot tell callers whether a view was imported.
    /// </summary>
    internal View3D View3D
    {
      get
      {
        if (_plotArea.ChartCount > 0)
        {
          var chart = _plotArea.GetChart(0);
          if (!chart.Is3DImplemented())
            return null;
          return view3D;
        }
        return null;
      }
      set
      {
        // Before the new view is stored, a pie chart at position 0 has its first slice angle set
        // again through its own setter, while the old view is still in place.
        if (view3D != value)
        {
          var count = _plotArea.ChartCount;
          if (count > 0)
          {
            for (int i = 0; i < count; i++)
            {
              if (_plotArea.GetChart(0) is PieChart chart)
                chart.SetFirstSliceAngle(this, chart.GetFirstSliceAngle(this));
            }
          }
          view3D = value;
        }
      }
    }

    /// <summary>
    /// Backed by lastHitTest. Null means the chart area itself, not a sub-element, is the current
    /// selection.
    /// </summary>
    public ChartHitTestResult SelectedElement
    {
      get { return lastHitTest; }
      internal set { lastHitTest = value; }
    }


    /// <summary>
    /// A null hit, or a hit of type ChartArea, means the whole chart. Selecting the chart area
    /// while nothing else is selected only decides whether to raise the shape selection event: the
    /// event is raised when a cached shape exists and is not yet selected. Selecting the same
    /// non-area hit object again returns at once.
    /// </summary>
    public void Select(ChartHitTestResult ht, bool notifyUI = true)
    {
      var sendChartSelectionChangedEvent = false;
      var isChartArea = ht == null || ht.Type == ChartHitTestType.ChartArea;
      if (isChartArea && SelectedElement == null)
      {
        sendChartSelectionChangedEvent = _cachedChartShape == null ? false : !this._cachedChartShape.Selected;
      }
      else
      {
        if (!isChartArea && ReferenceEquals(ht, SelectedElement))
          return;
        // With notifyUI, the cached shape is updated first. If Select(shape, ht) refuses the hit,
        // the method returns with SelectedElement and the event untouched. Without a cached shape,
        // only the repaint request and the stored element change.
        if (notifyUI)
        {
          if (_cachedChartShape != null)
          {
            sendChartSelectionChangedEvent = !_cachedChartShape.Selected;
            if (ht == null)
            {
              // A null hit clears the stored element and deselects the whole cached shape.
              SelectedElement = null;
              _cachedChartShape.Deselect(true, true);
            }
            else if (Select(_cachedChartShape, ht))
              SelectedElement = ht;
            else
              return;
          }
          InvalidatePaintingIfActive();
        }
        // Runs for both notifyUI paths and overrides the assignments above: a ChartArea hit always
        // ends with SelectedElement null, and any other hit is stored.
        SelectedElement = isChartArea ? null : ht;
      }
      // The event reports the cached chart shape with ShapeChangeType.Selection to the UI manager,
      // and only when a manager is attached to the workbook set.
      if (sendChartSelectionChangedEvent)
      {
        var sheetObj = WorksheetDrawing.Worksheet as Worksheet;
        var workbook = sheetObj._workbookSet;
        if (workbook._isUIManagerAttached)
          workbook._uiManager.OnShapeChanged(sheetObj, new ShapeEventArgs(_cachedChartShape, ShapeChangeType.Selection));
      }
    }

    #endregion

    #region Events
    /// <summary>
    /// Explicit IChart events are backed by private delegate fields. The public On* methods below
    /// raise them and do nothing when no handler is subscribed.
    /// </summary>
    event System.ComponentModel.CancelEventHandler IChart.BeforeRightClick
    {
      add { this.beforeRightClick += value; }
      remove { this.beforeRightClick -= value; }
    }

    event EventHandler<ChartElementSelectingEventArgs> IChart.ElementSelecting
    {
      add { this.chartElementSelectingHandler += value; }
      remove { this.chartElementSelectingHandler -= value; }
    }
    public void OnBeforeRightClick(object sender, System.ComponentModel.CancelEventArgs eventArgs)
    {
      this.beforeRightClick?.Invoke(sender, eventArgs);
    }

    public void OnElementSelecting(object sender, ChartElementSelectingEventArgs eventArgs)
    {
      this.chartElementSelectingHandler?.Invoke(sender, eventArgs);
    }

    event EventHandler<ChartElementSelectedEventArgs> IChart.ElementSelected
    {
      add { this.chartElementSelectedHandler += value; }
      remove { this.chartElementSelectedHandler -= value; }
    }
    public void OnElementSelected(object sender, ChartElementSelectedEventArgs eventArgs)
    {
      this.chartElementSelectedHandler?.Invoke(sender, eventArgs);
    }
    #endregion Events

    /// <summary>
    /// Gets or sets the chart color style.
    /// </summary>
    public ColorStyle ColorStyle
    {
      // When no color style has been applied, ColorStyle.Default is returned instead of null.
      get { return appliedColorStyle ?? ColorStyle.Default; }
      internal set { appliedColorStyle = value; }
    }

    /// <summary>
    /// Built lazily and cached in appliedStyle. A positive _style number is passed to
    /// ChartStyle.Create, and CreateDefaultStyle is used when the number is zero or negative or
    /// when Create yields null. Setting null makes the next read rebuild the style.
    /// </summary>
    internal ChartStyle Style
    {
      get
      {
        if (appliedStyle == null)
        {
          return appliedStyle = this._style > 0 ? ChartStyle.Create(this._style) ?? CreateDefaultStyle() : CreateDefaultStyle();
        }
        return appliedStyle;
      }
      set
      {
        appliedStyle = value;
      }
    }

    /// <summary>
    /// Starts from the style's settings for the workbook theme and layers customSpPr on top, then
    /// fills in automatic fill and line. Without a chart, the element's supported fill and line
    /// flags decide the auto fill; with a chart, the chart applies its own auto fill.
    /// </summary>
    internal ShapeProperties GetChartElementSpPr(ChartElement element, Chart chart = null, ShapeProperties customSpPr = null)
    {
      ShapeProperties spPr = Style.GetChartElementSpPr(element, Worksheet.Workbook?.Theme, false);
      if (customSpPr != null)
        spPr = spPr.Composite(customSpPr, false);

      if (chart == null)
      {
        bool supportsFill, supportsLine;
        (supportsFill, supportsLine) = GetSupportedChartElementStyles(element);
        spPr = AutoFillSpPr(spPr, supportsFill, supportsLine);
      }
      else
      {
        spPr = chart.AutoFillSpPr(spPr, element);
      }

      // Floor and Wall always get a Shape3D object. These two and the listed elements go on to the
      // effects step below, while every other element returns here without it.
      switch (element)
      {
        case ChartElement.Floor:
        case ChartElement.Wall:
          if (spPr._shape3D == null)
          {
            spPr._shape3D = new Shape3D();
          }
          break;
        case ChartElement.CategoryAxis:
        case ChartElement.Chart:
        case ChartElement.ErrorBar:
        case ChartElement.GridlineMajor:
        case ChartElement.GridlineMinor:
        case ChartElement.Legend:
        case ChartElement.PlotArea:
        case ChartElement.SeriesAxis:
        case ChartElement.Title:
        case ChartElement.Trendline:
        case ChartElement.ValueAxis:
          break;
        default:
          return spPr;
      }

      // An effects list whose inner array is null is replaced by an empty one, so later code can
      // read the effects of these elements without meeting a null array.
      if (spPr._effects._innerArray == null)
      {
        spPr._effects = new DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
      }

      return spPr;
    }

    /// <summary>
    /// Returns the style's default text format for the element, completed with body properties and
    /// a baseline, then merged with customTextDoc. Unless mutable is true, the result has
    /// EditInPlace turned off.
    /// </summary>
    internal TextDocument GetChartElementTextDocument(ChartElement element, Workbook workbook = null,
      TextDocument customTextDoc = null, bool mutable = false, double? defaultFontSize = null)
    {
      TextDocument textDocument = Style.GetDefaultTextFormat(element, workbook ?? Worksheet.Workbook, this, false, defaultFontSize);
      TextBodyProperties bodyProperties = textDocument.BodyProperties;
      // Body properties are filled in only when they are missing or default. For most elements,
      // existing default properties are kept and only null is replaced.
      if (bodyProperties == null || bodyProperties.IsDefault())
      {
        switch (element)
        {
          case ChartElement.Title:
            if (bodyProperties == null)
              bodyProperties = Title.CreateDefaultBodyPr();
            break;
          case ChartElement.AxisTitle:
          case ChartElement.CategoryAxis:
          case ChartElement.SeriesAxis:
            if (bodyProperties == null)
            {
              bodyProperties = Title.CreateDefaultBodyPr();
              bodyProperties.Rotation = -1000;
            }
            break;
          // Unlike the other axis cases, ValueAxis always gets new body properties here, even when
          // default ones already exist, with the same rotation value as axis titles.
          case ChartElement.ValueAxis:
            {
              bodyProperties = Title.CreateDefaultBodyPr();
              bodyProperties.Rotation = -1000;
            }
            break;
          case ChartElement.DataTable:
          case ChartElement.Legend:
          case ChartElement.TrendlineLabel:
            if (bodyProperties == null)
              bodyProperties = Title.CreateDefaultBodyPr();
            break;
          case ChartElement.DataLabel:
          case ChartElement.DataLabelCallout:
            if (bodyProperties == null)
              bodyProperties = DataLabels.GetDefaultBodyProperties();
            break;

          default:
            if (bodyProperties == null)
              bodyProperties = new TextBodyProperties();
            break;
        }
        textDocument.BodyProperties = bodyProperties;
      }
      // Only axis and legend text whose first paragraph has a NaN baseline is given a baseline of
      // 0; other elements keep NaN.
      if (textDocument.ParagraphCount > 0)
      {
        var format = textDocument[0].DefaultFormat;
        if (format != null && double.IsNaN(format.Baseline))
        {
          switch (element)
          {
            case ChartElement.CategoryAxis:
            case ChartElement.Legend:
            case ChartElement.SeriesAxis:
            case ChartElement.ValueAxis:
              format.Baseline = 0.0;
              break;
          }
        }
      }
      textDocument = CompositeTextDocument(textDocument, customTextDoc);
      if (!mutable && textDocument != null)
        textDocument.EditInPlace = false;
      return textDocument;
    }
    /// <summary>
    /// When there is no custom document, or the default document has no paragraphs, the default is
    /// returned unchanged. Otherwise the custom document, or the copy made below, is returned.
    /// </summary>
    internal TextDocument CompositeTextDocument(TextDocument defaultTextDocument, TextDocument customTextDoc)
    {
      if (customTextDoc != null && defaultTextDocument.ParagraphCount > 0)
      {
        // A custom document that is not in edit-in-place mode is replaced by the result of
        // CloneDocument, and its cell references are reloaded against this chart, so the merge
        // below works on that result.
        if (!customTextDoc.EditInPlace)
        {
          customTextDoc = customTextDoc.CloneDocument(true, true);
          customTextDoc.LoadCellReferences(Worksheet.Workbook, this, true);
        }
        var textParagraph1 = defaultTextDocument[0];
        var defaultFormat = textParagraph1.DefaultFormat;
        // Custom body properties are merged into a clone of the default ones. When there are none,
        // the default body properties object itself is assigned and shared.
        if (customTextDoc.BodyProperties != null)
        {
          var textBodyProperties = defaultTextDocument.BodyProperties.Clone();
          textBodyProperties.MergeFrom(customTextDoc.BodyProperties);
          customTextDoc.BodyProperties = textBodyProperties;
        }
        else
          customTextDoc.BodyProperties = defaultTextDocument.BodyProperties;
        // The first paragraph of the default document supplies the format that is merged into
        // every custom paragraph's default format and into every run format.
        for (int index = 0, count = customTextDoc.ParagraphCount; index < count; ++index)
        {
          var textParagraph2 = customTextDoc[index];
          if (defaultFormat != null)
          {
            if (textParagraph2.DefaultFormat == null)
              textParagraph2.DefaultFormat = defaultFormat.Clone(true);
            else
              textParagraph2.DefaultFormat.Merge(defaultFormat);
          }
          var commands = textParagraph2.Runs;
          if (commands != null)
          {
            for (int blockIndex = 0, blockCount = commands.BlockCount; blockIndex < blockCount; ++blockIndex)
            {
              var textFormat = commands.GetBlockValue(blockIndex);
              textFormat.Merge(defaultFormat);
            }
          }
        }
        return customTextDoc;
      }
      else
      {
        return defaultTextDocument;
      }
    }

    /// <summary>
    /// Style used when no numbered style applies; derived chart objects may supply their own.
    /// </summary>
    private protected virtual ChartStyle CreateDefaultStyle()
    {
      return ChartStyle.Default;
    }

    #region Chart's Elements
    internal PlotArea PlotArea
    {
      get { return _plotArea; }
    }
    internal Title Title
    {
      get { return _title; }
    }

    internal Legend Legend
    {
      get { return _legend; }
      set { _legend = value; }
    }

    /// <summary>
    /// Deleting an existing title also sets autoTitleDeleted; with no title, nothing changes.
    /// </summary>
    internal void DeleteTitle()
    {
      if (_title != null)
      {
        _title.Delete();
        _title = null;
        this.autoTitleDeleted = true;
      }
    }
    /// <summary>
    /// Setting null also marks the auto title as deleted. A non-null title clears that flag, and
    /// its text has formula bindings loaded against this workbook and chart.
    /// </summary>
    internal void SetTitle(Title title)
    {
      _title = title;
      if (title == null)
      {
        this.autoTitleDeleted = true;
      }
      else
      {
        autoTitleDeleted = false;
        title.Text?.LoadFormulaBindings(Worksheet.Workbook, this, true, null);
      }
    }

    /// <summary>
    /// Asks the legend shape for its automatic size within a limit. The limit is the chart size
    /// less 7.5 scaled units of padding on each side, with the width cut to a third for left or
    /// right legends and the height cut to a third otherwise. For a 400 by 300 chart at scale 1,
    /// the limit is 128.3 by 285 for a right legend, or 385 by 95 for a bottom one.
    /// </summary>
    private GrapeCity.Drawing.Size GetLegendSize(ChartPaintingContext context, drawingContext graphics)
    {
      var chartSize = context.ChartSize;
      var legendShape = context.ChartShape.LegendShape;
      var scale = Utils.ZoomScaleIncludeDpi(graphics);
      var width = Math.Max(0, chartSize.Width - 7.5 * scale * 2);
      var height = Math.Max(0, chartSize.Height - 7.5 * scale * 2);
      switch (legendShape.Position)
      {
        case Position.Right:
        case Position.Left:
          width /= 3;
          break;
        default:
          height /= 3;
          break;
      }
      return legendShape.GetAutoSize(graphics, context.Worksheet.Drawing, new GrapeCity.Drawing.Size(width, height));
    }

    /// <summary>
    /// Places the title, legend and plot area and writes their rectangles into the context, in that
    /// order because each step narrows remainedRect or feeds sizes to the next. A chart with an
    /// empty or invalid size gets empty rectangles for all three, and nothing is laid out.
    /// </summary>
    private protected virtual void Layout(ChartPaintingContext context, drawingContext graphics,
      Workbook workbook)
    {
      var plotAreaShape = context.ChartShape.PlotAreaShape;
      var drawing = context.Worksheet.Drawing;
      var scale = Utils.ZoomScaleIncludeDpi(graphics);
      var chartSize = context.ChartSize;
      var chartRect = new Rectangle(new GrapeCity.Drawing.Point(), chartSize);
      var remainedRect = chartRect;
      if (remainedRect.IsInvalid || remainedRect.IsEmpty)
      {
        context.PlotAreaRect = context.LegendRect = context.TitleRect = Rectangle.Empty;
        return;
      }
      var title = _title;
      LegendShape legendShape;
      Rectangle rect;
      if (title != null)
      {
        var titleShape = context.ChartShape.TitleShape;
        var titleRect = titleShape.BoundsCore;
        var titleSize = titleRect.Size;
        GrapeCity.Drawing.Point location;
        var layout = title.Layout;
        // Without a manual layout, the title is centred horizontally, 7.5 scaled units below the
        // top. With one, the layout's X is the left edge and the centre is derived from it, so
        // both paths hand a centre point to the next step.
        if (layout == null || layout.IsEmpty())
        {
          location = new GrapeCity.Drawing.Point(remainedRect.X + remainedRect.Width / 2, remainedRect.Top + 7.5 * scale);
        }
        else
        {
          var layoutRect = layout.Calculate(chartRect);
          location = new GrapeCity.Drawing.Point(layoutRect.X + titleSize.Width / 2, layoutRect.Top);
        }
        var x = location.X - titleSize.Width / 2;
        rect = new Rectangle(x, location.Y, x + titleSize.Width, location.Y + titleSize.Height);
        Rectangle rotatedRect;
        var rotation = titleShape.Rotation;
        // A rotated title is laid out with its unrotated rectangle shifted down by half the extra
        // height of its rotated bounds, and the context keeps the rotated bounds. For example, a
        // 20 high title whose rotated bounds are 60 high moves down by 20.
        if (!double.IsNaN(rotation) && rotation != 0)
        {
          rotatedRect =  titleShape.GetRotatedRectangle(rect, rotation);

          var offset = (rotatedRect.Height - titleSize.Height) / 2;
          rect.Offset(0, offset);
        }
        else
          rotatedRect = rect;
        titleShape.Layout(context, graphics, rect);
        rect = rotatedRect;
        // A title that does not overlay the chart pushes the remaining area down by its rotated
        // height plus padding. At scale 1, a 20 high title leaves the area starting at 27.5.
        if (!title.Overlay)
          remainedRect.top += rotatedRect.Height + 7.5 * scale;
      }
      else
      {
        rect = Rectangle.Empty;
      }
      context.TitleRect = rect;

      var legend = _legend;
      legendShape = context.ChartShape.LegendShape;
      GrapeCity.Drawing.Size legendSize;
      if (legend != null && legendShape != null)
      {
        // The auto size is always measured. A manual layout may replace the width and height
        // individually, and the x and y positions individually, leaving the rest automatic.
        legendSize = GetLegendSize(context, graphics);

        var layout = legend._layout;
        var layoutRect = layout != null ? layout.Calculate(new Rectangle(new GrapeCity.Drawing.Point(), chartSize)) : Rectangle.Empty;
        var calculateSize = legendSize;
        if (layout != null && (!double.IsNaN(layout._w) || !double.IsNaN(layout._h)))
        {
          if (!double.IsNaN(layout._w))
            calculateSize.Width = layout.GetWidth(ref layoutRect);
          if (!double.IsNaN(layout._h))
            calculateSize.Height = layout.GetHeight(ref layoutRect);
        }
        var hasY = layout != null && !double.IsNaN(layout._y);
        var hasX = layout != null && !double.IsNaN(layout._x);
        // Automatic positions are taken from remainedRect, which excludes a non-overlay title, and
        // keep 7.5 scaled units from its edges. At scale 1, with remainedRect from 0,27.5 to
        // 400,300 and an 80 by 50 Right legend, x is 312.5 and y is 27.5 + (272.5 - 50) / 2 =
        // 138.75. TopRight and any unlisted position both anchor to the top-right corner.
        switch (legend.LegendPosition)
        {
          case LegendPosition.Bottom:
            {
              var midX = remainedRect.X + remainedRect.Width / 2;
              var y = hasY ? layoutRect.Y : remainedRect.Bottom - 7.5 * scale - calculateSize.Height;
              var x = hasX ? layoutRect.X : midX - calculateSize.Width / 2;
              layoutRect = new Rectangle(x, y, x + calculateSize.Width, y + calculateSize.Height);
            }
            break;

          case LegendPosition.Left:
            {
              var x = hasX ? layoutRect.X : remainedRect.X + 7.5 * scale;
              var y = hasY
                ? layoutRect.Y
                : remainedRect.Y + (remainedRect.Height - calculateSize.Height) / 2;
              layoutRect = new Rectangle(x, y, x + calculateSize.Width, y + calculateSize.Height);
            }
            break;

          case LegendPosition.Top:
            {
              var midX = remainedRect.X + remainedRect.Width / 2;
              var y = hasY ? layoutRect.Y : remainedRect.Y + 7.5 * scale;
              var x = hasX ? layoutRect.X : midX - calculateSize.Width / 2;
              layoutRect = new Rectangle(x, y, x + calculateSize.Width, y + calculateSize.Height);
            }
            break;

          case LegendPosition.Right:
            {
              var x = hasX ? layoutRect.X : remainedRect.Right - calculateSize.Width - 7.5 * scale;
              var y = hasY
                ? layoutRect.Y
                : remainedRect.Y + (remainedRect.Height - calculateSize.Height) / 2;
              layoutRect = new Rectangle(x, y, x + calculateSize.Width, y + calculateSize.Height);
            }
            break;

          case LegendPosition.TopRight:
            {
              var right = remainedRect.Right - 7.5 * scale;
              var y = hasY ? layoutRect.Y : remainedRect.Y + 7.5 * scale;
              layoutRect = new Rectangle(right - calculateSize.Width, y, right, y + calculateSize.Height);
            }
            break;
          default:
            {
              var right = remainedRect.Right - 7.5 * scale;
              var y = hasY ? layoutRect.Y : remainedRect.Y + 7.5 * scale;
              layoutRect = new Rectangle(right - calculateSize.Width, y, right, y + calculateSize.Height);
            }
            break;
        }
        // With a manual layout, a zero width or height is turned into a paintable rectangle, and
        // the preferred size is measured against the final bounds with the shape's padding set to
        // 0 and then restored. Without one, the bounds take the auto size, and that size also
        // becomes the preferred size.
        if (layout != null)
        {
          if (layoutRect.Width == 0 || layoutRect.Height == 0)
          {
            layoutRect = DrawingHelper.GetPaintableRectangle(graphics, layoutRect);
          }
          legendShape.BoundsCore = layoutRect;
          var padding = legendShape.Padding;
          legendShape.Padding = 0.0;
          legendShape.PreferredSize = legendShape.GetAutoSize(graphics, context.Worksheet.Drawing, layoutRect.Size);
          legendShape.Padding = padding;
        }
        else
        {
          legendShape.BoundsCore = new Rectangle(new GrapeCity.Drawing.Point(layoutRect.X, layoutRect.Y), legendShape.PreferredSize = legendSize);
        }
        context.LegendRect = legendShape.BoundsCore;
        legendShape.Layout(context, graphics, context.LegendRect);
      }
      else
      {
        context.LegendRect = Rectangle.Empty;
        legendSize = GrapeCity.Drawing.Size.Empty;
      }
      Rectangle plotAreaRect;
      // Auto layout subtracts the title's rotated size and the legend's auto size, not its manual
      // size, from the chart. A manual plot area layout is computed from the whole chart rectangle
      // instead. Rounding is skipped in retained graphics mode.
      if (_plotArea.IsAutoLayout)
        plotAreaRect = CalculatePlotAreaRect(context, rect.Size, legendSize, scale);
      else
        plotAreaRect = _plotArea._layout.Calculate(chartRect);
      if (!graphics.RetainedGraphicsMode)
        plotAreaShape.Round(ref plotAreaRect);
      // The computed rectangle is stored even when the plot area is not visible and is therefore
      // not laid out.
      context.AutoPlotAreaRect = plotAreaRect;
      if (PlotArea.IsVisible(ref plotAreaRect))
      {
        _plotArea.Layout(context, graphics, plotAreaRect);
      }
    }

    /// <summary>
    /// Shrinks the full chart rectangle by the height of a non-overlay title and by the width or
    /// height of a non-overlay legend on its side, each plus 7.5 scaled units. Because
    /// titleSize.Height is tested first, _title is read only when that height is positive.
    /// </summary>
    internal Rectangle CalculatePlotAreaRect(ChartPaintingContext context, GrapeCity.Drawing.Size titleSize, GrapeCity.Drawing.Size legendSize, double scale)
    {
      var padding = 7.5 * scale;
      var chartSize = context.ChartSize;
      double left = 0, top = 0;
      var right = chartSize.Width;
      var bottom = chartSize.Height;
      if (titleSize.Height > 0 && !_title.Overlay)
      {
        top += titleSize.Height + padding;
      }

      var legend = _legend;
      if (legend != null && !legend.Overlay)
      {
        switch (legend.LegendPosition)
        {
          case LegendPosition.Right:
            right -= legendSize.Width + padding;
            break;
          case LegendPosition.Bottom:
            bottom -= legendSize.Height + padding;
            break;
          case LegendPosition.Left:
            left += legendSize.Width + padding;
            break;
          case LegendPosition.Top:
            top += legendSize.Height + padding;
            break;
          // A TopRight legend always takes width from the right, but takes height from the top
          // only when it is shorter than a quarter of the chart. With a 400 by 300 chart at scale
          // 1 and an 80 by 50 legend, 50 < 75, so top grows by 57.5 and right drops to 312.5.
          case LegendPosition.TopRight:
            {
              var blank = legendSize.Height + padding;
              if (legendSize.Height < chartSize.Height / 4)
              {
                top += blank;
              }
              right -= legendSize.Width + padding;
            }
            break;
        }
      }
      // Width and height are clamped to at least 1e-5, so the result is never empty or inverted,
      // even when the title and legend use up the chart.
      var rect = new Rectangle(left, top, right, bottom);
      if (rect.Width < 1e-5) rect.Width = 1e-5;
      if (rect.Height < 1e-5) rect.Height = 1e-5;
      return rect;
    }

    #endregion Chart's Elements

    /// <summary>
    /// The chart shape is rebuilt when the graphics are not cacheable, when no shape is cached, or
    /// when the cached shape's rounded size differs from rect. Cacheable graphics then always paint
    /// the cached shape.
    /// </summary>
    private void PaintChart(Workbook workbook, drawingContext graphics, Rectangle rect)
    {
      var frame = _parent as GraphicFrame;
      var theme = workbook.Theme;
      var scale = Utils.ZoomScaleIncludeDpi(graphics);
      var cacheable = graphics.Cacheable;
      ChartShape chartShape = null;
      if (!cacheable || _cachedChartShape == null || !_cachedChartShape.BoundsCore.Size.EqualsRounded(rect.Size))
      {
        var context = new ChartPaintingContext(this, rect.Size);
        chartShape = PaintChartShape(workbook, graphics, context, rect.Size);
        if (cacheable)
          _cachedChartShape = chartShape;
      }
      if (cacheable)
        chartShape = _cachedChartShape;

      var pen = chartShape.ChartShapeBorder?.GetOutlinePen(frame, theme, true, true, scale) ?? new GrapeCity.Drawing.Pen(Brushes.ChartBorder, scale);
      // The clip is widened by half the border pen width, but by at least 1, so a border drawn on
      // the edge is not cut off. A 4 wide pen inflates the clip by 2 on each side; a 1.5 wide pen
      // inflates it by 1.
      var chartAreaW = pen.Width < 2 ? 1 : pen.Width / 2;
      var clipRect = rect;
      clipRect.Inflate(chartAreaW, chartAreaW);
      var saveState = graphics.IntersectClip(clipRect);

      // The shape is painted before its border, so the border draws on top; the saved clip is
      // restored afterwards.
      chartShape.PaintCore(workbook, graphics, rect);

      chartShape.ChartShapeBorder?.PaintCore(workbook, graphics, rect);

      graphics.RestoreClip(saveState);
    }

    /// <summary>
    /// Runs PaintChartShape at the chart's own size in measuring mode, on a graphics context from a
    /// 1 by 1 bitmap drawing visual, and returns the resulting shape without caching it. Passing
    /// paintCharts as false sets SkipPaintingCharts.
    /// </summary>
    internal ChartShape PaintMeasuringChart(bool paintCharts)
    {
      var size = this.Size;
      var chartContext = new ChartPaintingContext(this, size);
      chartContext.Measuring = true;
      chartContext.SkipPaintingCharts = !paintCharts;
      var workbook = this.Worksheet.Workbook;
      var drawingVisual = workbook._workbookSet._factory.CreateDrawingVisual(1, 1, CopyPictureFormat.Bitmap, false, Parent as IShape, false);
      var graphics = drawingVisual.RenderOpen(workbook, 0);
      return PaintChartShape(workbook, graphics, chartContext, size);
    }

    /// <summary>
    /// Overridable factories, so derived chart objects can return their own types; Import uses
    /// CreateTitle and CreateLegend.
    /// </summary>
    private protected virtual PlotArea CreatePlotArea()
    {
      return new PlotArea();
    }

    private protected virtual Title CreateTitle()
    {
      return new Title();
    }

    private protected virtual Legend CreateLegend()
    {
      return new Legend(this);
    }

    /// <summary>
    /// Default for blanks when the file gives none, decided by the first chart only. 3D area and
    /// surface charts, and line or area charts with non-standard grouping, show blanks as zero;
    /// everything else, including an empty plot area, leaves them not plotted.
    /// </summary>
    internal DisplayBlanksAs DefaultDisplayBlanksAs
    {
      get
      {
        DisplayBlanksAs displayBlanksAs = DisplayBlanksAs.NotPlotted;
        var count = this._plotArea.ChartCount;
        if (count > 0)
        {
          var chart = this._plotArea.GetChart(0);
          if (chart is Area3DChart)
          {
            displayBlanksAs = DisplayBlanksAs.Zero;
          }
          else if (chart is LineChart line)
          {
            if (line.Grouping != Grouping.Standard)
            {
              displayBlanksAs = DisplayBlanksAs.Zero;
            }
          }
          else if (chart is AreaChart area)
          {
            if (area.Grouping != Grouping.Standard)
            {
              displayBlanksAs = DisplayBlanksAs.Zero;
            }
          }
          else if (chart is SurfaceChart)
          {
            displayBlanksAs = DisplayBlanksAs.Zero;
          }
        }
        return displayBlanksAs;
      }
    }

    #region Import/Export
    /// <summary>
    /// Reads the chart element's children until this loop meets an end element. Title, legend,
    /// walls, floor and 3D view are replaced with newly imported objects, while the plot area is
    /// imported into the existing object. Unknown elements are skipped with IgnoreReadingElement.
    /// </summary>
    internal virtual void Import(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context)
    {
      // The default depends on the application version recorded in the import context, and is
      // overwritten if a plotVisOnly element is present.
      this.plotVisibleOnly = (context._AppVersion != 12);
      bool dispBlanksAsRead = false;
      while (reader.Read())
      {
        switch (reader.NodeType)
        {
          case System.Xml.XmlNodeType.Element:
            switch (reader.LocalName)
            {
              case "title":
                _title = CreateTitle();
                _title.Import(reader, packagePart, context);
                break;
              case "autoTitleDeleted":
                this.autoTitleDeleted = reader.GetValAttributeAsBoolean(false);
                break;
              // Nested containers use the same pattern: read until their end element, skip
              // non-element nodes, import known children and skip the rest.
              case "pivotFmts":
                if (!reader.IsEmptyElement)
                {
                  while (reader.Read() && reader.NodeType != System.Xml.XmlNodeType.EndElement)
                  {
                    if (reader.NodeType != System.Xml.XmlNodeType.Element)
                      continue;
                    switch (reader.LocalName)
                    {
                      case "pivotFmt":
                        var pivotFormat = new PivotFormat();
                        pivotFormat.Import(reader, packagePart, context);
                        pivotFormats.Add(pivotFormat);
                        break;
                      default:
                        reader.IgnoreReadingElement();
                        break;
                    }
                  }
                }
                break;
              case "view3D":
                var view3D = new View3D();
                this.view3D = view3D;
                view3D.Import(reader, context);
                break;
              case "floor":
                _floor = new Surface(WallType.Floor);
                _floor.Import(reader, packagePart, context);
                break;
              case "sideWall":
                _sideWall = new Surface(WallType.Side);
                _sideWall.Import(reader, packagePart, context);
                break;
              case "backWall":
                _backWall = new Surface(WallType.Back);
                _backWall.Import(reader, packagePart, context);
                break;
              case "plotArea":
                _plotArea.Import(reader, packagePart, context, this);
                break;
              case "legend":
                _legend = CreateLegend();
                _legend.Import(reader, packagePart, context);
                break;
              case "plotVisOnly":
                this.plotVisibleOnly = reader.GetValAttributeAsBoolean(true);
                break;
              case "dispBlanksAs":
                this.displayBlanksAs = OpenXmlHelper.ParseDisplayBlanksAs(reader.GetValAttributeAsText());
                dispBlanksAsRead = true;
                break;
              case "showDLblsOverMax":
                this.showDataLabelsOverMax = reader.GetValAttributeAsBoolean(true);
                break;
              // Only the extension whose uri matches the literal below is read, and from it only
              // dispNaAsBlank inside dataDisplayOptions16; other extensions are skipped whole.
              case "extLst":
                if (!reader.IsEmptyElement)
                {
                  while (reader.Read() && reader.NodeType != System.Xml.XmlNodeType.EndElement)
                  {
                    if (reader.NodeType != System.Xml.XmlNodeType.Element)
                      continue;
                    switch (reader.LocalName)
                    {
                      case "ext":
                        var attributes = reader.GetAttribute("uri");
                        switch (attributes)
                        {
                          case "{56B9EC1D-385E-4148-901F-78D8002777C0}":
                            if (!reader.IsEmptyElement)
                            {
                              while (reader.Read() && reader.NodeType != System.Xml.XmlNodeType.EndElement)
                              {
                                if (reader.NodeType != System.Xml.XmlNodeType.Element)
                                  continue;
                                switch (reader.LocalName)
                                {
                                  case "dataDisplayOptions16":
                                    if (!reader.IsEmptyElement)
                                    {
                                      while (reader.Read() && reader.NodeType != System.Xml.XmlNodeType.EndElement)
                                      {
                                        if (reader.NodeType != System.Xml.XmlNodeType.Element)
                                          continue;
                                        switch (reader.LocalName)
                                        {
                                          case "dispNaAsBlank":
                                            this.dispNaAsBlank = reader.ReadValAttributeAsBoolean();
                                            break;
                                          default:
                                            reader.IgnoreReadingElement();
                                            break;
                                        }
                                      }
                                    }
                                    break;
                                  default:
                                    reader.IgnoreReadingElement();
                                    break;
                                }
                              }
                            }
                            break;
                          default:
                            reader.IgnoreReadingElement();
                            break;
                        }
                        break;
                      default:
                        reader.IgnoreReadingElement();
                        break;
                    }
                  }
                }
                break;
              default:
                reader.IgnoreReadingElement();
                break;
            }
            break;
          // The blanks default is derived here, after all children, because it depends on the
          // charts that plotArea imported; an explicit dispBlanksAs element always wins.
          case System.Xml.XmlNodeType.EndElement:
            if (!dispBlanksAsRead)
              this.displayBlanksAs = this.DefaultDisplayBlanksAs;
            return;
        }
      }
    }
    #endregion Import/Export
  }
}
