/*
 * Lays out and draws a map's color scale legend: a title, a horizontal bar split into equal-width
 * colored ranges, and tick marks with formatted value labels above the bar, below it, or
 * alternating. Measure and Render each rebuild the range list and the formatted labels, then call
 * UpdateLabelMetrics. The label gap, height and width it caches drive both the size estimate and
 * the drawing positions. Render draws shadow and backdrop, then the title, then the bar and ticks
 * inside a padded rectangle, and the border last.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data.WellKnown;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
  /// <summary>
  /// Renders the map colors scale.
  /// </summary>
  internal sealed class MapColorScaleRenderer : IMapItemRenderer
  {
    /// <summary>
    /// Added to the widest label to give the minimum width of one range in Measure, leaving room
    /// between neighboring labels.
    /// </summary>
    private const float DefaultLabelPadding = 100; // in twips

    /// <summary>
    /// Inset on every side between the outer bounds and the content; Measure adds it twice per
    /// dimension and Render subtracts it the same way, so the measured and drawn layouts agree.
    /// </summary>
    private const float ColorScalePadding = 200; // in twips

    private readonly IMapColorScale _colorScale;
    /// <summary>
    /// Passed to IFormattable labels in FormatLabel; the constructor passes a null culture through
    /// unchanged.
    /// </summary>
    private CultureInfo _culture;

    /// <summary>
    /// Creates new instance of <see cref="MapColorScaleRenderer"/>
    /// </summary>
    /// <param name="colorScale">Map color scale model</param>
    /// <param name="culture">Culture in effect for rendering this item</param>
    public MapColorScaleRenderer(IMapColorScale colorScale, CultureInfo culture)
    {
      if (colorScale == null)
        throw new ArgumentNullException(nameof(colorScale));

      _colorScale = colorScale;
      _culture = culture;
    }

    /// <summary>
    /// Set by UpdateLabelMetrics to half the wider of the first and last labels; the bar is inset
    /// by it on both sides so end labels centered on the bar ends stay inside.
    /// </summary>
    private float MeasuredLabelsGap { get; set; }
    /// <summary>
    /// Tallest label height; it sets the bar height and the height of each label band.
    /// </summary>
    private float MeasuredLabelsHeight { get; set; }
    /// <summary>
    /// Widest label; only Measure reads it.
    /// </summary>
    private float MaxLabelWidth { get; set; }

    /// <inheritdoc />
    public SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints)
    {
      if (tm == null)
        throw new ArgumentNullException(nameof(tm));

      SizeF size = MeasureTitle(tm, constraints);

      var formattedRangeLabels = GetFormattedRangeLabels();
      // No labels means no ranges, so only the title size is returned, without the border padding.
      if (formattedRangeLabels.Length == 0)
        return size;

      // Must run before the lines below, which read the cached label metrics.
      UpdateLabelMetrics(tm, formattedRangeLabels);

      // height of the ticks: 3*height of range labels
      float tickHeight = 3 * MeasuredLabelsHeight;
      // height of the color bar: 1*height of range labels
      float barHeight = MeasuredLabelsHeight;

      // width of the range area: max width of range labels + default padding
      float rangeWidth = MaxLabelWidth + DefaultLabelPadding;

      // width of one tick
      if (tickHeight < rangeWidth)
        tickHeight = rangeWidth;

      // Each visible label band adds one label height plus the tick length; Auto counts both
      // bands.
      if (TopLabelsVisible)
        size.Height += MeasuredLabelsHeight + _colorScale.TickMarkLength.ToTwips();

      size.Height += barHeight;

      if (BottomLabelsVisible)
        size.Height += MeasuredLabelsHeight + _colorScale.TickMarkLength.ToTwips();

      // Each range is given the larger of three label heights and the widest label plus padding:
      // labels 240 high and 800 wide give max(720, 900) = 900, so 4 ranges need 3600 plus the gap
      // at both ends.
      size.Width = Math.Max(size.Width, GetRanges().Count() * tickHeight + MeasuredLabelsGap * 2);

      size.Width += ColorScalePadding * 2; // border padding

      size.Height += ColorScalePadding * 2; // border padding

      // The result is clamped to the constraints, so it can be smaller than the content needs.
      var width = Math.Min(size.Width, constraints.Width);
      var height = Math.Min(size.Height, constraints.Height);

      return new SizeF(width, height);
    }

    /// <inheritdoc />
    public void Render(IMapRenderDevice device, RectangleF bounds)
    {
      IItemCollection<IMapColorScaleElement> ranges = GetRanges();
      // Returning here also avoids dividing the bar width by a zero range count in
      // RenderMapColorScaleRanges.
      if (ranges.Count == 0)
        return;

      // Refreshes the cached metrics from the device's text metrics; the bar and tick layout below
      // reads these values.
      UpdateLabelMetrics(device.TextMetricsProvider, GetFormattedRangeLabels());

      IDrawingCanvas canvas = device.Canvas;
      IMapColorScale mapColorScale = _colorScale;
      using (
        var interactiveArea = device.TrackInteractiveArea(_colorScale,
          Map.ResolveElementAction(_colorScale).IsActionEmpty(), bounds))
      {
        canvas.RenderShadow(mapColorScale.Style, bounds, mapColorScale.ShadowIntensity);
        canvas.RenderBackdrop(mapColorScale.Style, bounds);
        var paddingRect = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        paddingRect.X += ColorScalePadding;
        paddingRect.Y += ColorScalePadding;
        paddingRect.Width = Math.Max(0, paddingRect.Width - ColorScalePadding * 2);
        paddingRect.Height = Math.Max(0, paddingRect.Height - ColorScalePadding * 2);

        var titleAreaRect = new RectangleF(paddingRect.X, paddingRect.Y, paddingRect.Width, paddingRect.Height);
        // included padding
        titleAreaRect.Height = MeasureTitle(device.TextMetricsProvider, new SizeF(titleAreaRect.Width, titleAreaRect.Height)).Height;
        RenderTitle(canvas, titleAreaRect);

        // The bar area is whatever remains below the title's measured height, never negative.
        var colorBarArea = new RectangleF(
          paddingRect.X,
          paddingRect.Y + titleAreaRect.Height,
          paddingRect.Width,
          Math.Max(0, paddingRect.Height - titleAreaRect.Height));

        RenderMapColorScaleRanges(canvas, mapColorScale, colorBarArea, ranges);
        // The border is drawn last, over the full bounds, so it lies on top of the fills.
        canvas.RenderBorder(mapColorScale.Style, bounds);
      }
    }

    /// <summary>
    /// Auto shows both bands; RenderTickMarksWithLabels then alternates each label between them.
    /// </summary>
    public bool TopLabelsVisible => _colorScale.LabelPlacement == MapLabelPlacement.Auto ||
                                  _colorScale.LabelPlacement == MapLabelPlacement.Top;

    public bool BottomLabelsVisible => _colorScale.LabelPlacement == MapLabelPlacement.Auto ||
                                     _colorScale.LabelPlacement == MapLabelPlacement.Bottom;

    public bool MiddleTicks => _colorScale.LabelBehavior == MapLabelBehavior.ShowMiddleValue;

    /// <summary>
    /// Labels are middle values in ShowMiddleValue mode and range boundaries otherwise. End labels
    /// are dropped before the interval step is applied, and nulls are removed only after both, so
    /// null entries still count as positions during those steps.
    /// </summary>
    private string[] GetFormattedRangeLabels()
    {
      IItemCollection<IMapColorScaleElement> ranges = GetRanges();
      if (ranges.Count == 0)
        return new string[0];

      IEnumerable<object> labelsCollection = MiddleTicks ? ranges.Select(r => r.Middle) : GetRangeLabels(ranges);
      if (_colorScale.HideEndLabels)
        labelsCollection = HideEnds(labelsCollection);
      if (_colorScale.LabelInterval > 1)
        labelsCollection = labelsCollection.Step(_colorScale.LabelInterval);

      return labelsCollection
        .Where(x => x != null)
        .Select(x => FormatLabel(x))
        .ToArray();
    }

    /// <summary>
    /// IFormattable is checked first, so numbers and dates use LabelFormat and the culture, and any
    /// other value uses ToString.
    /// </summary>
    private string FormatLabel(object label)
    {
      if (label is IFormattable formattableLabel)
        return formattableLabel.ToString(_colorScale.LabelFormat, _culture);
      if (label is GeoShape geoLabel)
        // Format as WKT
        return WkCoder.ToString(geoLabel);
      return label.ToString();
    }

    /// <summary>
    /// Materializes the sequence, then yields all but the first and last items: [0, 10, 20, 30]
    /// gives 10, 20, and two or fewer items give nothing.
    /// </summary>
    private IEnumerable<object> HideEnds(IEnumerable<object> labels)
    {
      var collection = labels.ToArray();
      for (int i = 1; i < collection.Length - 1; i++)
        yield return collection[i];
    }

    /// <summary>
    /// Yields each range's Start and, after the loop, the last range's End, so contiguous ranges
    /// 0–10 and 10–20 give 0, 10, 20. When the next range has a null Start, this range's End is
    /// yielded too, so the boundary before it keeps a label. At least one range is required; the
    /// caller checks this.
    /// </summary>
    private IEnumerable<object> GetRangeLabels(IItemCollection<IMapColorScaleElement> ranges)
    {
      for (int i = 0; i < ranges.Count; i++)
      {
        IMapColorScaleElement range = ranges[i];
        yield return range.Start;

        IMapColorScaleElement nextRange = i < ranges.Count - 1 ? ranges[i + 1] : null;
        if (nextRange != null && nextRange.Start == null && !MiddleTicks)
          yield return range.End;
      }

      yield return ranges[ranges.Count - 1].End;
    }

    /// <summary>
    /// In boundary mode, an extra element with RangeGapColor is inserted between two consecutive
    /// scalar elements whose End differs from the next Start. Ranges 0–10 and 20–30 thus become
    /// three equal-width bar cells with the gap in the middle. Middle-value mode and lists of zero
    /// or one element are returned unchanged.
    /// </summary>
    private IItemCollection<IMapColorScaleElement> GetRanges()
    {
      IItemCollection<IMapColorScaleElement> itemCollection = _colorScale.Elements.ToItemCollection();
      if (_colorScale.LabelBehavior == MapLabelBehavior.ShowMiddleValue || itemCollection.Count <= 1)
        return itemCollection;

      var ranges = new List<IMapColorScaleElement>();
      for (int i = 0; i < itemCollection.Count - 1; i++)
      {
        IMapColorScaleElement element = itemCollection[i];
        IMapColorScaleElement nextElement = itemCollection[i + 1];
        ranges.Add(element);

        if (element.IsScalar && nextElement.IsScalar && !element.End.Equals(nextElement.Start))
          ranges.Add(new MapColorScaleElement(_colorScale.RangeGapColor, null));
      }

      ranges.Add(itemCollection[itemCollection.Count - 1]);
      return ranges.ToItemCollection();
    }

    /// <summary>
    /// Title size clamped to the constraints; Render uses its height to place the bar area below
    /// the title.
    /// </summary>
    private SizeF MeasureTitle(ITextMetricsProvider tm, SizeF constraints)
    {
      SizeF size = _colorScale.Title.Style.MeasureString(tm, _colorScale.Title.Caption);
      var width = Math.Min(size.Width, constraints.Width);
      var height = Math.Min(size.Height, constraints.Height);

      return new SizeF(width, height);
    }

    private void RenderTitle(IDrawingCanvas canvas, RectangleF rect)
    {
      string title = _colorScale.Title.Caption;
      GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style = _colorScale.Title.Style;

      using (BrushEx titleBrush = canvas.CreateSolidBrush(style.Color.ToColor()))
      {
        var titleFormat = new StringFormatEx
        {
          Alignment = HorizontalAlignment(style.TextAlign),
          LineAlignment = StringLineAlignmentEx.Center,
          WrapMode = Converters.WrapModeFromString(style.WrapMode)
        };
        FontInfo font = style.CreateFontInfo();
        canvas.DrawString(title, font, titleBrush, rect, titleFormat);
      }
    }

    /// <summary>
    /// Matching ignores case; null, empty or any other value centers the title.
    /// </summary>
    private static StringAlignmentEx HorizontalAlignment(string textAlignment)
    {
      switch ((textAlignment ?? "").ToLowerInvariant())
      {
        case "left":
          return StringAlignmentEx.Near;
        case "right":
          return StringAlignmentEx.Far;
        default:
          return StringAlignmentEx.Center;
      }
    }

    private void RenderMapColorScaleRanges(
      IDrawingCanvas canvas,
      IMapColorScale mapColorScale,
      RectangleF rect,
      IItemCollection<IMapColorScaleElement> ranges)
    {
      float tickMarkLength = mapColorScale.TickMarkLength.ToTwips();

      // The bar is inset left and right by MeasuredLabelsGap and leaves one label height plus the
      // tick length above and below for each visible label band.
      var barRect = new RectangleF(
        rect.X + MeasuredLabelsGap,
        rect.Y + (TopLabelsVisible ? MeasuredLabelsHeight + tickMarkLength : 0),
        Math.Max(0, rect.Width - MeasuredLabelsGap * 2),
        Math.Max(0, rect.Height - (TopLabelsVisible ? MeasuredLabelsHeight + tickMarkLength : 0) -
                              (BottomLabelsVisible ? MeasuredLabelsHeight + tickMarkLength : 0)));

      // Draw range color bar. 
      using (var pen = canvas.CreatePen(mapColorScale.ColorBarBorderColor))
      {
        // All ranges, gap cells included, share the width equally: 3000 twips over 3 ranges gives
        // 1000 each.
        float rangeWidth = barRect.Width / ranges.Count;
        float offsetX = barRect.Left;
        foreach (IMapColorScaleElement r in ranges)
        {
          var rangeArea = new RectangleF(offsetX, barRect.Top, rangeWidth, barRect.Height);
          using (BrushEx rangeBrush = canvas.CreateBrush(r.Style, rangeArea))
            canvas.FillRectangle(rangeBrush, rangeArea);
          canvas.DrawPolygon(pen, GetCorners(rangeArea));
          offsetX += rangeWidth;
        }

        var startX = barRect.Left;
        // In middle-value mode the first tick sits at the center of the first range instead of its
        // left edge.
        startX += MiddleTicks ? rangeWidth / 2 : 0;
        float topTicksY = barRect.Top;
        float bottomTicksY = barRect.Top + barRect.Height;
        // Ticks are spaced LabelInterval ranges apart when the interval exceeds 1, and one range
        // apart otherwise.
        var labelsStep = mapColorScale.LabelInterval > 1 ? rangeWidth * mapColorScale.LabelInterval : rangeWidth;
        // With end labels hidden, the first label belongs one range further right.
        if (mapColorScale.HideEndLabels)
          startX += rangeWidth;
        var tickMarkLengths = tickMarkLength;
        var formattedRangeLabels = GetFormattedRangeLabels();
        // Draw and position ticks.
        RenderTickMarksWithLabels(canvas, mapColorScale, startX, topTicksY, bottomTicksY, tickMarkLengths, labelsStep, labelsStep, formattedRangeLabels, pen);
      }
    }

    private void UpdateLabelMetrics(ITextMetricsProvider tm, IEnumerable<string> labels)
    {
      SizeF[] sizes = labels
        .Select(label => _colorScale.Style.MeasureString(tm, label))
        .ToArray();

      if (sizes.Length == 0)
      {
        MeasuredLabelsGap = 0;
        MeasuredLabelsHeight = 0;
        MaxLabelWidth = 0;
        return;
      }

      // For example, a first label 600 wide and a last label 900 wide give a gap of 450.
      MeasuredLabelsGap = Math.Max(sizes.First().Width, sizes.Last().Width) / 2;
      MeasuredLabelsHeight = sizes.Max(s => s.Height);
      MaxLabelWidth = sizes.Max(s => s.Width);
    }

    private void RenderTickMarksWithLabels(
      IDrawingCanvas canvas, 
      IMapColorScale mapColorScale,
      float startX, 
      float topTicksY,
      float bottomTicksY, 
      float tickMarkLength, 
      float step,
      float labelsStep,
      string[] formattedRangeLabels,
      PenEx pen)
    {
      // One tick is drawn per formatted label, so the label count decides how many ticks appear.
      float labelWidth = GetLabelWidth(mapColorScale.LabelPlacement, labelsStep);

      FontInfo labelFont = mapColorScale.Style.CreateFontInfo();
      using (BrushEx brush = canvas.CreateSolidBrush(mapColorScale.Style.Color.ToColor()))
      {
        var labelFormat = new StringFormatEx
        {
          Alignment = StringAlignmentEx.Center,
          Trimming = StringTrimmingEx.Character
        };

        // Only Top starts above the bar; Bottom stays below, and Auto starts below and switches
        // sides after each tick.
        var labelAbove = mapColorScale.LabelPlacement == MapLabelPlacement.Top;

        float startYLineCoord = topTicksY;
        float endYLineCoord = topTicksY - tickMarkLength;

        float startYLineCoord2 = bottomTicksY;
        float endYLineCoord2 = bottomTicksY + tickMarkLength;

        var p1 = new PointF(startX, 0);
        var p2 = new PointF(startX, 0);
        foreach (var formattedRangeLabel in formattedRangeLabels)
        {
          // Draw tick mark
          p1.Y = labelAbove ? startYLineCoord : startYLineCoord2;
          p2.Y = labelAbove ? endYLineCoord : endYLineCoord2;

          canvas.DrawLine(pen, p1, p2);

          // A label above the bar ends at the tick's tip, and a label below the bar starts at it;
          // each label rectangle is centered on the tick's x.
          float y = labelAbove ? (endYLineCoord - MeasuredLabelsHeight) : endYLineCoord2;
          canvas.DrawString(formattedRangeLabel, labelFont, brush,
            new RectangleF(p1.X - labelWidth / 2, y, labelWidth, MeasuredLabelsHeight), labelFormat);

          // Position next tick mark
          if (mapColorScale.LabelPlacement == MapLabelPlacement.Auto)
            labelAbove = !labelAbove;

          // Moves both endpoints of the vertical tick line to the next position.
          p2.X = p1.X += step;
        }
      }
    }

    /// <summary>
    /// In Auto mode, labels on the same side are two steps apart, so each may be twice as wide
    /// without overlapping its neighbor.
    /// </summary>
    private static float GetLabelWidth(MapLabelPlacement labelPlacement, float labelsStep)
    {
      return labelPlacement == MapLabelPlacement.Auto ? labelsStep * 2 : labelsStep;
    }

    /// <summary>
    /// Corners in clockwise order, forming the outline polygon of one range cell.
    /// </summary>
    private static PointF[] GetCorners(RectangleF rectangleF)
    {
      var topLeft = new PointF(rectangleF.Left, rectangleF.Top);
      var topRight = new PointF(rectangleF.Left + rectangleF.Width, rectangleF.Top);
      var bottomRight = new PointF(rectangleF.Left + rectangleF.Width, rectangleF.Top + rectangleF.Height);
      var bottomLeft = new PointF(rectangleF.Left, rectangleF.Top + rectangleF.Height);

      return new PointF[] {topLeft, topRight, bottomRight, bottomLeft};
    }
  }
}
