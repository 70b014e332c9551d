/*
 * Turns chart series data into drawable items and saves or loads a graph's properties as XML.
 * SeriesDataProcessor.RenderItems reads every series of a layer into a value matrix and rescales
 * each column when stacked. It then passes the matrix to ComputeLayout with a SeriesPointBuffer
 * and queues that buffer in RenderContext.Shapes; the buffer later draws each series' markers at
 * its stored points. BarSeriesRenderer builds the 3-D shape for one bar, and LegendMarkerLayout
 * draws per-point rectangles that switch between two backdrops. Persistence walks the public
 * properties declared on ISharpGraph in one fixed order, writing or reading one child element per
 * property.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Reflection;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Rendering;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using GrapeCity.QuaveRen.Chart;
using System.Collections;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Exchange;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
  /// <summary>
  /// Builds one bar's shape from a BarSeriesStyle: a SpikeBubble for the Bar, Pyramid and Custom
  /// styles, and a ConeRenderer for every other style.
  /// </summary>
  internal class BarSeriesRenderer : ClusteredColumnSeriesBase
  {
    /// <summary>
    /// Non-stacked renderer; derived types pass true through the protected constructor.
    /// </summary>
    public BarSeriesRenderer(ChartLayer layer)
      : base(layer, false)
    {
    }

    protected BarSeriesRenderer(ChartLayer layer, bool isStacked)
      : base(layer, isStacked)
    {
    }

    /// <summary>
    /// Returns null when the bar would have neither outline nor fill. That also covers a style that
    /// is not a BarSeriesStyle, so the later reads of barStyle never see null.
    /// </summary>
    protected override ChartItem CreateBarElement(ChartRendererBase renderer, RectangleF bounds, BorderStyle2 style)
    {
      BarSeriesStyle barStyle = style as BarSeriesStyle;
      Line stroke = (Line) null;
      // The outline is kept only for bars at least 4 units in both directions. Height is tested by
      // absolute value and width is not, so a bar 10 wide and -6 high keeps its stroke, while one
      // 3 wide drops it.
      if (Math.Abs(bounds.Height) >= 4f && bounds.Width >= 4f && barStyle != null && barStyle.Stroke != null)
        stroke = barStyle.Stroke;
      Backdrop bkg = (Backdrop) null;
      // Fill is applied only when height is positive; a bar of zero or negative height gets at
      // most the outline.
      if (barStyle != null && barStyle.Fill != null && bounds.Height > 0f)
      {
        bkg = barStyle.Fill.Backdrop;
        // The fill's Backdrop is marked Y-inverted and fitted to this bar's bounds before the
        // shape receives it.
        bkg.InvertedY = true;
        bkg.FitToRectangle(bounds);
      }
      if (bkg == null && stroke == null)
        return (ChartItem) null;
      if (barStyle.Style == BarStyle.Bar || barStyle.Style == BarStyle.Pyramid || barStyle.Style == BarStyle.Custom)
      {
        SpikeBubble spikeBubble = new SpikeBubble(stroke, bkg, bounds);
        int num;
        float angle;
        // Custom takes its side count from GapWidth and its start angle from Angle; Bar and
        // Pyramid are fixed at 4 sides and 45 degrees.
        if (barStyle.Style == BarStyle.Custom)
        {
          num = barStyle.GapWidth;
          angle = barStyle.Angle;
        }
        else
        {
          num = 4;
          angle = 45f;
        }
        // Inset is 1 for Bar, 0 for Pyramid and Overlap/100 for Custom. SpikeLength is MaxWidth as
        // a fraction, so a MaxWidth of 80 gives 0.8.
        spikeBubble.Inset = this.GetBaseScale(barStyle);
        spikeBubble.SpikeLength = (float) barStyle.MaxWidth / 100f;
        spikeBubble.SideCount = num;
        // Converts degrees to radians: 45 gives about 0.785.
        spikeBubble.StartAngle = 3.1415927f * angle / 180f;
        return (ChartItem) spikeBubble;
      }
      // Cone and any other style taper from GetBaseScale at the start to MaxWidth/100 at the end.
      return (ChartItem) new ConeRenderer(stroke, bkg, bounds)
      {
        StartScale = this.GetBaseScale(barStyle),
        EndScale = (float) barStyle.MaxWidth / 100f
      };
    }

    /// <summary>
    /// Maps the style to a fraction of full width: Pyramid 0, Cone and Custom Overlap/100 (Overlap
    /// 50 gives 0.5), and any other style 1. Overlap is not clamped here.
    /// </summary>
    private float GetBaseScale(BarSeriesStyle style)
    {
      int num;
      switch (style.Style)
      {
        case BarStyle.Pyramid:
          num = 0;
          break;
        case BarStyle.Cone:
        case BarStyle.Custom:
          num = style.Overlap;
          break;
        default:
          num = 100;
          break;
      }
      return (float) num / 100f;
    }
  }
}

namespace GrapeCity.QuaveRen.Chart.Rendering
{
  /// <summary>
  /// Stacked variant of BarSeriesRenderer; it adds only the constructor flag.
  /// </summary>
  internal sealed class PlainBarRenderer : BarSeriesRenderer
  {
    public PlainBarRenderer(ChartLayer layer)
      : base(layer, true)
    {
    }
  }
}

namespace GrapeCity.QuaveRen.Chart.Rendering
{
  /// <summary>
  /// Base for renderers that lay out all series of a layer at once. RenderItems gathers the values
  /// and rescales them when stacked, and ComputeLayout in the derived class places the points.
  /// </summary>
  internal abstract class SeriesDataProcessor : ColumnSeriesRenderer
  {
    /// <summary>
    /// Set once by the constructor; it decides whether RenderItems rescales the columns.
    /// </summary>
    private readonly bool isStacked;

    public bool IsStacked
    {
      get
      {
        return this.isStacked;
      }
    }

    protected SeriesDataProcessor(ChartLayer layer, bool isStacked)
      : base(layer)
    {
      this.isStacked = isStacked;
    }

    protected override void RenderItems(ChartRendererBase renderer, ref RenderContext renderContext)
    {
      // The target space must be a LogarithmicScale whose maximum is above its minimum; an empty
      // or inverted range throws before any work is done.
      LogarithmicScale scale = this.Context.TargetSpace as LogarithmicScale;
      if (scale.ScaleMax <= scale.ScaleMin)
        throw new InvalidOperationException(StringTable.GetString(51340));
      // The buffer gets one row of points per series; its false argument makes it draw entries in
      // forward order.
      SeriesPointBuffer buffer = new SeriesPointBuffer(this.Context, renderContext.Scale, renderContext.Index, false);
      // Rows are series in GetSeries order and columns are points from FirstIndex on. The matrix
      // and the buffer share ItemCount and PointCount, so row r of values matches row r of points.
      double[,] values = new double[this.ItemCount, this.PointCount];
      buffer.AllocatePoints(this.ItemCount, this.PointCount);
      int seriesIndex = 0;
      foreach (DataSeries series in this.GetSeries())
      {
        // A short series fills only the columns it has, and the while loop below pads the rest
        // with 0. For example, 7 points with FirstIndex 2 and PointCount 8 give count 5 and three
        // padded zeros.
        int count = Math.Min(series.FirstPoint.Count - this.FirstIndex, this.PointCount);
        int pointIndex;
        for (pointIndex = 0; pointIndex < count; ++pointIndex)
        {
          int index = this.FirstIndex + pointIndex;
          // A point for which IsVisible returns true contributes 0; otherwise its stored value is
          // used, the same rule as in GetStackedRange.
          double value = series.FirstPoint.IsVisible(index) ? 0.0 : series.FirstPoint[index];
          // On a logarithmic axis a value becomes its logarithm in LogBase, so 1000 with base 10
          // gives 3. Zero and negative values, which have no logarithm, become 0.
          if (scale.IsLogarithmic)
            value = value > 0.0 ? Math.Log(value, scale.LogBase) : 0.0;
          values[seriesIndex, pointIndex] = value;
        }
        while (pointIndex < this.PointCount)
          values[seriesIndex, pointIndex++] = 0.0;
        ++seriesIndex;
      }
      if (this.IsStacked)
      {
        // Extremes of the per-index stacked sums over all columns; both start at 0, so an
        // all-positive chart keeps minTotal at 0.
        double minTotal = 0.0;
        double maxTotal = 0.0;
        for (int index = 0; index < this.PointCount; ++index)
        {
          double negative;
          double positive;
          SeriesDataProcessor.GetStackedRange(this.Context, this.FirstIndex + index, out negative, out positive);
          minTotal = Math.Min(minTotal, negative);
          maxTotal = Math.Max(maxTotal, positive);
        }
        // limit is the largest total span a column may have. It starts at 0 and changes only
        // through Math.Max, so a negative ScaleMin leaves it at 0, while a positive ScaleMax
        // together with a positive total sets it to ScaleMax. A limit of 0 skips the rescaling
        // loop.
        double limit = 0.0;
        if (minTotal < 0.0 && scale.ScaleMin < 0.0)
          limit = Math.Max(limit, scale.ScaleMin);
        if (maxTotal > 0.0 && scale.ScaleMax > 0.0)
          limit = Math.Max(limit, scale.ScaleMax);
        int column = 0;
        while (column < this.PointCount && limit > 0.0)
        {
          double negativeSum = 0.0;
          double positiveSum = 0.0;
          // Splits the column into a positive and a negative sum; zeros fall into the negative
          // branch but add nothing.
          int row = this.ItemCount;
          while ((row = row - 1) >= 0)
          {
            if (values[row, column] > 0.0)
              positiveSum += values[row, column];
            else
              negativeSum += values[row, column];
          }
          // An all-zero column is left as it is.
          if (negativeSum != 0.0 || positiveSum != 0.0)
          {
            // 100 marks that no bound has been applied yet. Each axis end that a sum can reach
            // lowers the factor to the largest multiplier that keeps that sum inside the axis.
            double factor = 100.0;
            if (negativeSum < 0.0 && scale.ScaleMin < 0.0)
              factor = Math.Min(factor, scale.ScaleMin / negativeSum);
            if (positiveSum > 0.0 && scale.ScaleMax > 0.0)
              factor = Math.Min(factor, scale.ScaleMax / positiveSum);
            // If neither sum could be tied to an axis end, the column is scaled by 0.
            if (factor == 100.0)
              factor = 0.0;
            // Caps the column's total span at limit. With ScaleMin 0, ScaleMax 10 and values 2 and
            // 3, both 10/5 and limit/(5-0) give 2, so the values become 4 and 6 and stack to 10.
            factor = Math.Min(factor, limit / (positiveSum - negativeSum));
            int item = this.ItemCount;
            while ((item = item - 1) >= 0)
              values[item, column] = values[item, column] * factor;
          }
          ++column;
        }
      }
      // ComputeLayout receives the final matrix and the buffer by reference. The entries are then
      // set in the same GetSeries order as the rows, and the buffer is queued in
      // renderContext.Shapes.
      this.ComputeLayout(renderer, values, ref buffer);
      buffer.SetEntries(this.GetSeries());
      renderContext.Shapes.Add((object) buffer);
    }

    /// <summary>
    /// Sums all series of the layer at one data index into a negative and a positive total, using
    /// the same visibility and logarithm rules as RenderItems. Both outputs are 0 when the target
    /// space is not a LogarithmicScale, and series with no point at the index are skipped. Values
    /// of 0 or below go to negative, including the logarithms of values up to 1.
    /// </summary>
    public static void GetStackedRange(ChartLayer layer, int index, out double negative, out double positive)
    {
      LogarithmicScale scale = layer.TargetSpace as LogarithmicScale;
      negative = positive = 0.0;
      if (scale != null)
      {
        foreach (DataSeries series in layer.IndexMap.GetSeries())
        {
          if (series.FirstPoint.Count > index)
          {
            if (!series.FirstPoint.IsVisible(index))
            {
              double num = series.FirstPoint[index];
              if (scale.IsLogarithmic)
                num = 0.0 >= num ? 0.0 : Math.Log(num, scale.LogBase);
              if (num <= 0.0)
                negative += num;
              else
                positive += num;
            }
          }
        }
      }
    }

    /// <summary>
    /// Called once per RenderItems with the value matrix, which is already rescaled in stacked
    /// mode, and the buffer whose point rows it can fill.
    /// </summary>
    protected abstract void ComputeLayout(ChartRendererBase renderer, double[,] values, ref SeriesPointBuffer buffer);
  }
}

namespace GrapeCity.QuaveRen.Chart.Rendering
{
  /// <summary>
  /// Draws one rectangle per step of a series, spanning a low-high band that is updated from
  /// successive values and centered in the category slot. Rises use Backdrop and falls use
  /// AlternateBackdrop.
  /// </summary>
  internal class LegendMarkerLayout : MarkerLegendBase, IScalable
  {
    /// <summary>
    /// IScalable exposes the same percentage as MarkerRatioPercent.
    /// </summary>
    float IScalable.Scale { get => MarkerRatioPercent; set => MarkerRatioPercent = value; }
    /// <summary>
    /// Fraction of each slot's width that a marker takes, kept between 0 and 1; 0.9 leaves a 5% gap
    /// on each side.
    /// </summary>
    private float markerRatio = 0.9f;

    public float MarkerRatioPercent
    {
      get
      {
        return this.markerRatio * 100f;
      }
      set
      {
        // Values are percentages: 45 stores 0.45, 150 is clamped to 1 and -20 to 0.
        this.markerRatio = Math.Min(Math.Max(0.0f, value / 100f), 1f);
      }
    }

    protected LegendMarkerLayout(ChartLayer layer, bool isStacked)
      : base(layer, isStacked)
    {
    }

    public LegendMarkerLayout(ChartLayer layer)
      : base(layer, false)
    {
    }

    protected override void RenderSeries(ChartRendererBase renderer, DataSeries series, int seriesIndex, ref SeriesPointBuffer buffer)
    {
      IAxisValues values = series.FirstPoint;
      ArrayList items = new ArrayList();
      int first;
      int count;
      this.Context.SourceSpace.GetLabelRange(out first, out count);
      // A label range that starts before 0 is cut at 0, so first -2 with count 10 becomes first 0
      // with count 8.
      if (first < 0)
      {
        count = count + first;
        first = 0;
      }
      // Each step reads the value after its own index, so the step count is held to LastIndex - 1
      // - first; fewer than 1 step draws nothing.
      count = Math.Min(count, values.LastIndex - 1 - first);
      if (count < 1)
        return;
      float firstValue = (float) values[first];
      // Slot 0 holds no marker, because DrawEntry skips empty points; the center of step i goes
      // into slot i+1.
      buffer.SetPoint(seriesIndex, 0, PointF.Empty);
      // low and high both start at the first value and then slide as values arrive.
      float low = firstValue;
      float high = firstValue;
      for (int index = 0; index < count; ++index)
      {
        int pointIndex = first + index;
        float value = (float) values[pointIndex + 1];
        MarkerLegendBase.Direction direction;
        // A value above high is a rise: the old high becomes low and the value becomes high. Any
        // other value is a fall: the old low becomes high and the value becomes low.
        if (value > high)
        {
          direction = Direction.Up;
          low = high;
          high = value;
        }
        else
        {
          direction = Direction.Down;
          high = low;
          low = value;
        }
        float start;
        float end;
        this.Context.SourceSpace.GetLabelSize(pointIndex, out start, out end);
        // Centers the marker in its slot: a slot from 0 to 20 with ratio 0.9 gives x 1 and width
        // 18.
        float x = start + (end - start) * (1f - this.markerRatio) / 2f;
        float width = (end - start) * this.markerRatio;
        // y and height come from the axis positions of low and high, so the sign of height depends
        // on ValueToPosition.
        float y = this.Context.TargetSpace.ValueToPosition(low);
        float height = this.Context.TargetSpace.ValueToPosition(high) - y;
        RectangleF bounds = new RectangleF(x, y, width, height);
        ChartItem item = this.CreateMarkerShape(bounds, direction, series.Style);
        if (item != null)
        {
          item.Item = series.MouseHandler;
          // Id is the data index of the value that ended this step, tied to the series' mouse
          // handler.
          item.Id = pointIndex + 1;
          items.Add((object) item);
        }
        PointF center = new PointF(x + width / 2f, y + height / 2f);
        buffer.SetPoint(seriesIndex, index + 1, center);
      }
      this.SortItems(items, renderer);
      renderer.AddItems(items);
      float labelStart;
      float labelEnd;
      // Moves the renderer's base point along Normal by half a marker width, measured on the
      // FirstIndex slot, and keeps both edges.
      this.Context.SourceSpace.GetLabelSize(this.FirstIndex, out labelStart, out labelEnd);
      float depth = (labelEnd - labelStart) * this.markerRatio;
      OrientationKind basePoint = renderer.BasePoint + renderer.Normal * depth / 2f;
      renderer.SetPoints(basePoint, renderer.FirstEdge, renderer.SecondEdge);
    }

    /// <summary>
    /// The style must be a PlotAreaStyle. Falls use AlternateBackdrop and everything else uses
    /// Backdrop, both outlined with Border.
    /// </summary>
    protected virtual ChartItem CreateMarkerShape(RectangleF bounds, MarkerLegendBase.Direction direction, ElementStyle style)
    {
      PlotAreaStyle plotStyle = style as PlotAreaStyle;
      Backdrop bkgrd = direction == Direction.Down ? plotStyle.AlternateBackdrop : plotStyle.Backdrop;
      return (ChartItem) new RectanglePolygon(plotStyle.Border, bkgrd, bounds);
    }

    /// <summary>
    /// Returns two legend markers under the series name, one with Backdrop and one with
    /// AlternateBackdrop, the same pair that CreateMarkerShape chooses from.
    /// </summary>
    public override LegendEntryBase[] CreateLegendEntries(DataSeries series)
    {
      PlotAreaStyle style = series.Style as PlotAreaStyle;
      return this.CreateMarkers(StdLegendMarkers.Bar, style.Border, new BackdropElement(style.Backdrop), StdLegendMarkers.Bar, style.Border, new BackdropElement(style.AlternateBackdrop), LegendRendererBase.GetSeriesName(series));
    }
  }
}

namespace GrapeCity.QuaveRen.Chart.Rendering
{
  /// <summary>
  /// Stacked variant whose markers are LegendMarkerShape items instead of RectanglePolygon items.
  /// </summary>
  internal sealed class SymmetricLegendMarkerLayout : LegendMarkerLayout
  {
    public SymmetricLegendMarkerLayout(ChartLayer layer)
      : base(layer, true)
    {
    }

    protected override ChartItem CreateMarkerShape(RectangleF bounds, MarkerLegendBase.Direction direction, ElementStyle style)
    {
      PlotAreaStyle plotStyle = style as PlotAreaStyle;
      Backdrop bkgrd = direction == Direction.Down ? plotStyle.AlternateBackdrop : plotStyle.Backdrop;
      return (ChartItem) new SymmetricLegendMarkerLayout.LegendMarkerShape(bounds){
        Backdrop = bkgrd,
        Line = plotStyle.Border
      };
    }

    /// <summary>
    /// Marker item that, when rendered, hands the renderer a SideFaceRenderer over its bounds. Its
    /// center is fixed at construction and reported as its position.
    /// </summary>
    private sealed class LegendMarkerShape : ChartItem, MarkerLegendBase.IPositioned
    {
      PointF MarkerLegendBase.IPositioned.Position => Center;
      private RectangleF bounds;
      private PointF center;
      private Line line;
      private Backdrop backdrop;

      public Backdrop Backdrop
      {
        get
        {
          return this.backdrop;
        }
        set
        {
          this.backdrop = value;
        }
      }

      public Line Line
      {
        get
        {
          return this.line;
        }
        set
        {
          this.line = value;
        }
      }

      public PointF Center
      {
        get
        {
          return this.center;
        }
      }

      public LegendMarkerShape(RectangleF bounds)
      {
        this.bounds = bounds;
        // Bounds never change after construction, so this center stays in step with them.
        this.center = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
      }

      protected override void Render(ChartRendererBase renderer)
      {
        // Depth equals the marker width and the offset is half of it, so width 18 gives depth 18
        // and offset 9.
        SideFaceRenderer sideFace = new SideFaceRenderer(this.Line, this.Backdrop, this.bounds);
        sideFace.Depth = this.bounds.Width;
        sideFace.Offset = this.bounds.Width / 2f;
        renderer.AddItem((ChartItem) sideFace);
      }
    }
  }
}

namespace GrapeCity.QuaveRen.Chart.Rendering
{
  /// <summary>
  /// Carries the state of one pass into RenderItems: Shapes collects the buffers it produces, and
  /// Scale and Index go to each SeriesPointBuffer.
  /// </summary>
  internal class RenderContext : IDisposable
  {
    public ArrayList Shapes;
    public ChartRendererBase Target;
    public float Scale;
    public int Index;

    public RenderContext()
    {
      this.Shapes = new ArrayList();
    }

    /// <summary>
    /// Shapes is null after Dispose, so the context cannot be used again.
    /// </summary>
    public void Dispose()
    {
      this.Shapes.Clear();
      this.Shapes = (ArrayList) null;
    }
  }
}

namespace GrapeCity.QuaveRen.Chart.Rendering
{
  /// <summary>
  /// Holds one screen point per series and data slot, plus the series in matching order, and later
  /// draws each series' markers at those points. AllocatePoints must run before SetPoint, and
  /// SetEntries or AddEntry must run before Render, with entry i matching point row i.
  /// </summary>
  internal class SeriesPointBuffer
  {
    protected PointF[][] points;
    private readonly ChartLayer layer;
    private float scale;
    /// <summary>
    /// Multiplied by the layer's Position to set the third coordinate of the drawing origin in
    /// Render.
    /// </summary>
    private int index;
    private ArrayList entries;
    /// <summary>
    /// When true, entries are drawn from last to first.
    /// </summary>
    private bool reverse;

    public SeriesPointBuffer(ChartLayer layer, float scale, int index, bool reverse)
    {
      this.layer = layer;
      this.scale = scale;
      this.index = index;
      this.reverse = reverse;
    }

    /// <summary>
    /// Replaces any earlier entries; AddEntry appends instead and creates the list on first use.
    /// </summary>
    public void SetEntries(IEnumerable series)
    {
      this.entries = new ArrayList();
      foreach (DataSeries entry in series)
        this.entries.Add((object) entry);
    }

    public void AddEntry(DataSeries series)
    {
      if (this.entries == null)
        this.entries = new ArrayList();
      this.entries.Add((object) series);
    }

    public void AllocatePoints(int seriesCount, int pointCount)
    {
      // Every slot starts as PointF.Empty, which DrawEntry treats as having no marker, so a point
      // at exactly (0,0) is skipped as well.
      this.points = new PointF[seriesCount][];
      for (int index = 0; index < seriesCount; ++index)
        this.points[index] = new PointF[pointCount];
    }

    public void ClearPoints()
    {
      this.points = (PointF[][]) null;
    }

    public void SetPoint(int seriesIndex, int pointIndex, PointF point)
    {
      this.points[seriesIndex][pointIndex] = point;
    }

    public void ResetPoint(int seriesIndex, int pointIndex)
    {
      this.SetPoint(seriesIndex, pointIndex, PointF.Empty);
    }

    /// <summary>
    /// Pairs entries[i] with points[i] in either direction, so entries must not outnumber the point
    /// rows.
    /// </summary>
    protected void DrawEntries(ChartRendererBase renderer)
    {
      int start = 0;
      if (this.reverse)
        start = this.entries.Count - 1;
      int end = this.reverse ? -1 : this.entries.Count;
      int index = start;
      while (index != end)
      {
        this.DrawEntry(renderer, (DataSeries) this.entries[index], this.points[index]);
        if (this.reverse)
          --index;
        else
          ++index;
      }
    }

    protected void DrawEntry(ChartRendererBase renderer, DataSeries series, PointF[] seriesPoints)
    {
      // On a FormattedAxis, slot 0 maps to data index (int)ScaleMin, so 3.7 gives 3; on any other
      // axis it maps to 0. A negative start is raised to 0.
      int start = 0;
      if (this.layer.SourceSpace is FormattedAxis)
        start = (int) this.layer.SourceSpace.ScaleMin;
      start = Math.Max(0, start);
      // Stops at whichever ends first, the point row or the series' remaining data.
      int count = Math.Min(seriesPoints.Length, series.FirstPoint.Count - start);
      for (int index = 0; index < count; ++index)
      {
        int pointIndex = start + index;
        // A per-point marker overrides the series marker; with neither, or with an empty point,
        // nothing is drawn.
        LegendMarker marker = series.Presentation[pointIndex].Marker;
        if (marker == null)
          marker = series.Marker;
        if (marker != null && seriesPoints[index] != PointF.Empty)
        {
          // Decoration bounds span the whole plot: source-axis length by target-axis length.
          marker.Decoration.Bounds = new RectangleF(0.0f, 0.0f, this.layer.SourceSpace.Length, this.layer.TargetSpace.Length);
          // DrawScope ties the drawing to the series mouse handler and the data index. The marker
          // backdrop is Y-inverted before rendering, as the bar fills are.
          using (new ChartExtensions.DrawScope(series.MouseHandler, renderer, pointIndex))
          {
            marker.Backdrop.Backdrop.InvertedY = true;
            marker.Render(renderer, seriesPoints[index], this.layer.FormatLabelText(series, pointIndex, marker.Decoration.Format));
          }
        }
      }
    }

    public void Render(ChartRendererBase renderer)
    {
      // The origin's third coordinate is the layer's Position times index, so Position 10 and
      // index 2 give 20. The axes follow the layer's source and target orientations.
      renderer.SetPoints(new OrientationKind(0.0f, 0.0f, this.layer.Position * this.index), this.layer.SourceSpace.Orientation, this.layer.TargetSpace.Orientation);
      renderer.ShouldTransform = true;
      this.DrawEntries(renderer);
    }
  }
}

namespace GrapeCity.QuaveRen.Chart.Exchange
{
  /// <summary>
  /// Saves and loads a graph by reflecting over the public properties declared on ISharpGraph, with
  /// one child element named after each property.
  /// </summary>
  public static class Persistence
  {
    /// <summary>
    /// Serializes an instance of <see cref="T:GrapeCity.QuaveRen.Chart.ISharpGraph"/> into its XML representation.
    /// </summary>
    /// <param name="sharpChartControl">An instance of <see cref="T:GrapeCity.QuaveRen.Chart.ISharpGraph"/>.</param>
    /// <param name="rootElement">An XmlElement instance where the XML representation of the graph is to be saved.</param>
    /// <param name="includeData">Specifies whether the data should be included in the XML.</param>
    /// <remarks>
    /// <para>
    /// The <paramref name="rootElement"/> parameter is the place where the XML representation of the graph is saved. 
    /// You need to create the document yourself, create its "root" node and pass it to the method.
    /// </para>
    /// <para>The method will append a number of child elements to the rootElement.</para>
    /// </remarks>
    /// <seealso cref="T:GrapeCity.QuaveRen.Chart.Exchange.Persistence"/>
    public static void ToXml(ISharpGraph sharpChartControl, XmlElement rootElement, bool includeData)
    {
      // Properties come from the interface type with DeclaredOnly, so only those declared on
      // ISharpGraph itself are saved. The sort uses the same order as FromXml.
      Type type = typeof (ISharpGraph);
      GraphXmlSerializationContext xmlSerializationContext = new GraphXmlSerializationContext(sharpChartControl, GraphXmlSerializationContext.DirectionType.ToXml, rootElement.OwnerDocument, includeData);
      ArrayList arrayList = new ArrayList((ICollection) type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly));
      arrayList.Sort((IComparer) new Persistence.PropertiesComparer());
      foreach (PropertyInfo propertyInfo in arrayList)
      {
        if (Attribute.GetCustomAttribute((MemberInfo) propertyInfo, typeof (GraphXmlNonSerializableAttribute)) == null)
        {
          // The getter runs outside the try, so an exception from it stops the save; a failure
          // while serializing only leaves that property out.
          object obj = propertyInfo.GetValue((object) sharpChartControl, (object[]) null);
          try
          {
            XmlNode newChild = ChartSerializer.SerializeToXml(obj, propertyInfo.Name, xmlSerializationContext);
            rootElement.AppendChild(newChild);
          }
          catch
          {
          }
        }
      }
    }

    /// <summary>
    /// Serializes an instance of <see cref="T:GrapeCity.QuaveRen.Chart.ISharpGraph"/> into its XML representation.
    /// </summary>
    /// <param name="sharpChartControl">An instance of <see cref="T:GrapeCity.QuaveRen.Chart.ISharpGraph"/>.</param>
    /// <param name="fileName">The name of the file where the XML representation of the graph is to be saved.</param>
    /// <seealso cref="T:GrapeCity.QuaveRen.Chart.Exchange.Persistence"/>
    public static void ToXml(ISharpGraph sharpChartControl, string fileName)
    {
      // Saving leaves data out by default, whereas FromXml loads data by default.
      Persistence.ToXml(sharpChartControl, fileName, false);
    }

    /// <summary>
    /// Serializes an instance of <see cref="T:GrapeCity.QuaveRen.Chart.ISharpGraph"/> into its XML representation.
    /// </summary>
    /// <param name="sharpChartControl">An instance of <see cref="T:GrapeCity.QuaveRen.Chart.ISharpGraph"/>.</param>
    /// <param name="fileName">The name of the file where the XML representation of the graph is to be saved.</param>
    /// <param name="includeData">Specifies whether the data should be included in the XML.</param>
    /// <seealso cref="T:GrapeCity.QuaveRen.Chart.Exchange.Persistence"/>
    public static void ToXml(ISharpGraph sharpChartControl, string fileName, bool includeData)
    {
      XmlDocument xmlDocument = new XmlDocument();
      // The root element's name comes from the string table, and the finished document is saved to
      // fileName.
      XmlElement rootElement = xmlDocument.CreateElement(StringTable.GetString(51401));
      xmlDocument.AppendChild((XmlNode) rootElement);
      Persistence.ToXml(sharpChartControl, rootElement, includeData);
      xmlDocument.Save(fileName);
    }

    /// <summary>
    /// Deserializes the instance of the <see cref="T:GrapeCity.QuaveRen.Chart.ISharpGraph"/> from its XML representation.
    /// </summary>
    /// <param name="sharpChartControl">An instance of <see cref="T:GrapeCity.QuaveRen.Chart.ISharpGraph"/>.</param>
    /// <param name="rootElement">An XmlElement instance from which the XML representation of the graph is to be loaded.</param>
    /// <seealso cref="T:GrapeCity.QuaveRen.Chart.Exchange.Persistence"/>
    public static void FromXml(ISharpGraph sharpChartControl, XmlElement rootElement)
    {
      Persistence.FromXml(sharpChartControl, rootElement, true);
    }

    /// <summary>
    /// Deserializes the instance of the <see cref="T:GrapeCity.QuaveRen.Chart.ISharpGraph"/> from its XML representation.
    /// </summary>
    /// <param name="sharpChartControl">An instance of <see cref="T:GrapeCity.QuaveRen.Chart.ISharpGraph"/>.</param>
    /// <param name="rootElement">An XmlElement instance from which the XML representation of the graph is to be loaded.</param>
    /// <param name="includeData">Specifies whether the data should be loaded from the XML.</param>
    /// <remarks>
    /// The <paramref name="rootElement"/> parameter is the root XmlElement of the document that contains the XML representation of the graph. You need to load the document yourself and pass it to the method.
    /// The method will not touch any of the other nodes that are contained in the document but outside the rootElement.
    /// Data is a special property of the graph and requires some attention when deserializing.
    /// </remarks>
    /// <seealso cref="T:GrapeCity.QuaveRen.Chart.Exchange.Persistence"/>
    public static void FromXml(ISharpGraph sharpChartControl, XmlElement rootElement, bool includeData)
    {
      // BeginInit, and the FixReferences and EndInit calls at the end, bracket all property
      // updates.
      sharpChartControl.BeginInit();
      Type type = typeof (ISharpGraph);
      GraphXmlSerializationContext xmlSerializationContext = new GraphXmlSerializationContext(sharpChartControl, GraphXmlSerializationContext.DirectionType.FromXml, rootElement.OwnerDocument, includeData);
      // StrictImport is switched on when a root attribute matches a string-table value, compared
      // case-insensitively with the invariant culture.
      XmlAttribute attribute = rootElement.Attributes[StringTable.GetString(51414)];
      if (attribute != null && string.Compare(attribute.Value, StringTable.GetString(51423), true, CultureInfo.InvariantCulture) == 0)
        xmlSerializationContext.StrictImport = true;
      ArrayList arrayList = new ArrayList((ICollection) type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly));
      arrayList.Sort((IComparer) new Persistence.PropertiesComparer());
      foreach (PropertyInfo propertyInfo in arrayList)
      {
        // Only properties with a child element of the same name are touched; all others keep their
        // current values.
        if (Attribute.GetCustomAttribute((MemberInfo) propertyInfo, typeof (GraphXmlNonSerializableAttribute)) == null && rootElement.SelectSingleNode(propertyInfo.Name) != null)
        {
          try
          {
            // The current value is passed by reference to the deserializer, and IList results are
            // not assigned back through the setter.
            object obj = propertyInfo.GetValue((object) sharpChartControl, (object[]) null);
            ChartSerializer.DeserializeFromXml(ref obj, rootElement.SelectSingleNode(propertyInfo.Name), propertyInfo.PropertyType, xmlSerializationContext);
            if (!(obj is IList))
              propertyInfo.SetValue((object) sharpChartControl, obj, (object[]) null);
          }
          catch (Exception ex)
          {
            // In strict mode the first failure stops the load; otherwise the failing property is
            // skipped.
            if (xmlSerializationContext.StrictImport)
              throw ex;
          }
        }
      }
      sharpChartControl.FixReferences();
      sharpChartControl.EndInit();
    }

    /// <summary>
    /// Deserializes the instance of the <see cref="T:GrapeCity.QuaveRen.Chart.ISharpGraph"/> from its XML representation.
    /// </summary>
    /// <param name="sharpChartControl">An instance of <see cref="T:GrapeCity.QuaveRen.Chart.ISharpGraph"/>.</param>
    /// <param name="fileName">
    /// The name of the file from which the XML representation of the graph is to be loaded.
    /// </param>
    /// <seealso cref="T:GrapeCity.QuaveRen.Chart.Exchange.Persistence"/>
    public static void FromXml(ISharpGraph sharpChartControl, string fileName)
    {
      Persistence.FromXml(sharpChartControl, fileName, true);
    }

    /// <summary>
    /// Deserializes the instance of the <see cref="T:GrapeCity.QuaveRen.Chart.ISharpGraph"/> from its XML representation.
    /// </summary>
    /// <param name="sharpChartControl">An instance of <see cref="T:GrapeCity.QuaveRen.Chart.ISharpGraph"/>.</param>
    /// <param name="fileName">
    /// The name of the file from which the XML representation of the graph is to be loaded.
    /// </param>
    /// <param name="includeData">Specifies whether the data should be loaded from the XML.</param>
    /// <seealso cref="T:GrapeCity.QuaveRen.Chart.Exchange.Persistence"/>
    public static void FromXml(ISharpGraph sharpChartControl, string fileName, bool includeData)
    {
      XmlDocument xmlDocument = new XmlDocument();
      // With no resolver, external DTDs and entities that the file references are not fetched.
      xmlDocument.XmlResolver = (XmlResolver) null;
      xmlDocument.Load(fileName);
      XmlElement rootElement = xmlDocument.DocumentElement;
      Persistence.FromXml(sharpChartControl, rootElement, includeData);
    }

    /// <summary>
    /// Puts the property whose name equals a string-table entry before all others, then orders the
    /// rest with the culture-sensitive String.CompareTo, so saving and loading walk the properties
    /// in the same order.
    /// </summary>
    internal class PropertiesComparer : IComparer
    {
      public int Compare(object x, object y)
      {
        bool flag = ((PropertyInfo) x).Name == StringTable.GetString(51426);
        if (flag && ((PropertyInfo) y).Name != StringTable.GetString(51426))
          return -1;
        if (!flag && ((PropertyInfo) y).Name == StringTable.GetString(51426))
          return 1;
        return ((PropertyInfo) x).Name.CompareTo(((PropertyInfo) y).Name);
      }
    }
  }
}
