/*
 * Turns an SVG linear gradient into a paint object that fills paths through GcGraphics. Create
 * takes the stop elements from the referencing gradient or, when it has none, from the target
 * gradient. It folds them into a start color, an end color and a list of interior stops, then
 * works out the endpoints and the brush transform for either gradient unit system. It returns null
 * when nothing should be painted and a SolidColorPaint when the stops reduce to one color. The
 * result keeps brush, bounds and transform in readonly fields, and Fill passes them straight to
 * FillPath.
 */
namespace GrapeCity.Documents.OpenType
{
  #nullable disable
  using GrapeCity.Documents.Common;
  using GrapeCity.Documents.Drawing;
  using GrapeCity.Documents.Svg;
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Numerics;

  internal class LinearGradientPaint : SvgPaint2
  {
    private readonly LinearGradientBrush brush;
    /// <summary>
    /// Rectangle that the brush coordinates refer to: the user-space size for userSpaceOnUse, or
    /// the unit square for objectBoundingBox.
    /// </summary>
    private readonly RectangleF bounds;
    /// <summary>
    /// Maps bounds space to the output; Create builds it from the element transform, the inverse of
    /// the context transform and the gradient transform.
    /// </summary>
    private readonly Matrix3x2 transform;

    private LinearGradientPaint(LinearGradientBrush gradient, RectangleF bounds, Matrix3x2 transform)
    {
      this.brush = gradient;
      this.bounds = bounds;
      this.transform = transform;
    }

    internal override void Fill(GcGraphics gcGraphics, IPath path)
    {
      gcGraphics.FillPath(path, this.brush, new RectangleF?(this.bounds), new Matrix3x2?(this.transform));
    }

    internal static SvgPaint2 Create(
      SvgRenderContext2 documentContext,
      SvgGraphicsElement currentElement,
      SvgLinearGradientElement gradientRef,
      SvgGradientElement targetGradient,
      SvgColor color,
      float opacity)
    {
      // Paint whose opacity is below 0.0001 counts as invisible, and null tells the caller there
      // is nothing to fill.
      if (opacity < 0.0001f)
        return (SvgPaint2) null;
      SvgElementCollection stops = gradientRef.bs();
      // When the referencing gradient has no stops, the assignment inside the condition switches
      // stops to the target gradient's children; the result is null only if both lack stops.
      if (SvgPaint2.HasOnlyMetadata(stops) && (targetGradient == null || SvgPaint2.HasOnlyMetadata(stops = targetGradient.bs())))
        return (SvgPaint2) null;
      GradientStop first = (GradientStop) null;
      GradientStop second = (GradientStop) null;
      List<GradientStop> gradientStopList = new List<GradientStop>();
      // num1 holds the offset of the stop before the pending end stop, and num2 the offset of the
      // last stop read; both drive the clamping and duplicate removal below.
      float num1 = -1f;
      float num2 = 0.0f;
      for (int index = 0; index < stops.Count; ++index)
      {
        if (stops[index] is SvgStopElement svgStopElement)
        {
          float offset = svgStopElement.GetOffsetValue();
          float stopOpacity = svgStopElement.GetStopOpacityValue();
          SvgColor stopColor = svgStopElement.GetStopColorValue();
          if (stopColor.IsCurrentColor)
            stopColor = color;
          Color rgb = stopColor.Rgb;
          // Stop opacity and paint opacity multiply into the alpha channel; for example
          // stop-opacity 0.5, opacity 1 and alpha 255 give (int)(127.5 + 0.5) = 128.
          float num3 = stopOpacity * opacity;
          if ((double) num3 < 1.0)
          {
            float num4 = num3 * (float) rgb.A / (float) byte.MaxValue;
            rgb = Color.FromArgb((int) ((double) num4 * (double) byte.MaxValue + 0.5), rgb);
          }
          // Offsets are made non-decreasing and capped at 1; a negative first offset rises to 0
          // because num2 starts at 0.
          if ((double) offset < (double) num2)
            offset = num2;
          else if ((double) offset > 1.0)
            offset = 1f;
          GradientStop gradientStop = new GradientStop(rgb, offset);
          if (first == null)
          {
            // If the first stop lies after 0, a copy of its color is pinned at 0 so the start
            // color covers the leading span, and the real stop becomes the pending end.
            if ((double) offset == 0.0)
            {
              first = gradientStop;
            }
            else
            {
              num1 = 0.0f;
              first = new GradientStop(rgb, 0.0f);
              second = gradientStop;
            }
          }
          else if (second == null)
          {
            second = gradientStop;
            num1 = num2;
          }
          else
          {
            // The pending stop is committed only when the new offset is beyond the one before it,
            // so a run of equal offsets keeps just its first and last stops; offsets 0, 0.5, 0.5,
            // 0.5, 1 leave the first and third 0.5 stops in the list and the stop at 1 as the end.
            if ((double) offset > (double) num1)
            {
              gradientStopList.Add(second);
              num1 = num2;
            }
            second = gradientStop;
          }
          num2 = offset;
        }
      }
      // No stop element at all yields no paint.
      if (first == null)
        return (SvgPaint2) null;
      // One stop, or two stops of the same color with nothing between them, collapse to a solid
      // color.
      if (second == null || gradientStopList.Count == 0 && second.Color == first.Color)
        return (SvgPaint2) new SolidColorPaint(first.Color);
      // When the last stop ends before 1 it becomes an interior stop, and a copy at 1 carries its
      // color to the end.
      if ((double) second.Offset < 1.0)
      {
        gradientStopList.Add(second);
        second = new GradientStop(second.Color, 1f);
      }
      int index1 = 0;
      num1 = 0.0001f;
      num2 = 0.9999f;
      // Walks the interior stops inward from both ends at once. Each stop met from the left is
      // raised to at least 0.0001, and at least 0.0001 above the one before it. Each stop met from
      // the right is lowered to at most 0.9999, and at least 0.0001 below the one after it.
      // Offsets [0, 0, 1] become [0.0001, 0.0002, 0.9999], and the stop objects are changed in
      // place.
      for (int index2 = gradientStopList.Count - 1; index2 >= index1; ++index1, --index2)
      {
        GradientStop gradientStop = gradientStopList[index1];
        if ((double) gradientStop.Offset >= (double) num1)
          num1 = gradientStop.Offset;
        else
          gradientStop.Offset = num1;
        num1 += 0.0001f;
        gradientStop = gradientStopList[index2];
        if ((double) gradientStop.Offset <= (double) num2)
          num2 = gradientStop.Offset;
        else
          gradientStop.Offset = num2;
        num2 -= 0.0001f;
      }
      // Endpoints not set on the referencing gradient come from the target when it is also linear,
      // and otherwise take the defaults 0, 0, 100% and 0.
      SvgLinearGradientElement d = targetGradient as SvgLinearGradientElement;
      SvgLength svgLength1;
      SvgLength svgLength2;
      SvgLength svgLength3;
      SvgLength svgLength4;
      if (d != null)
      {
        SvgLength? x1 = gradientRef.X1;
        svgLength1 = x1.HasValue ? x1.GetValueOrDefault() : d.X1 ?? SvgLength.Zero;
        x1 = gradientRef.Y1;
        svgLength2 = x1.HasValue ? x1.GetValueOrDefault() : d.Y1 ?? SvgLength.Zero;
        x1 = gradientRef.X2;
        svgLength3 = x1.HasValue ? x1.GetValueOrDefault() : d.X2 ?? SvgLength.Percent100;
        x1 = gradientRef.Y2;
        svgLength4 = x1.HasValue ? x1.GetValueOrDefault() : d.Y2 ?? SvgLength.Zero;
      }
      else
      {
        SvgLength? x1 = gradientRef.X1;
        svgLength1 = x1.HasValue ? x1.GetValueOrDefault() : SvgLength.Zero;
        x1 = gradientRef.Y1;
        svgLength2 = x1.HasValue ? x1.GetValueOrDefault() : SvgLength.Zero;
        x1 = gradientRef.X2;
        svgLength3 = x1.HasValue ? x1.GetValueOrDefault() : SvgLength.Percent100;
        x1 = gradientRef.Y2;
        svgLength4 = x1.HasValue ? x1.GetValueOrDefault() : SvgLength.Zero;
      }
      SvgRenderContext2.SavedState savedState = documentContext.FindState(currentElement);
      // A context transform that cannot be inverted gives no paint, since the brush transform is
      // built from its inverse.
      Matrix inverse = documentContext.Transform.Invert();
      if ((object) inverse == null)
        return (SvgPaint2) null;
      float x1_1;
      float y1;
      float x2;
      float y2;
      Matrix matrix1;
      RectangleF bounds;
      // For userSpaceOnUse the bounds take the size read from the user-space calculator, and the
      // endpoints are divided by it so the brush sees them as fractions of bounds.
      if (gradientRef.ResolveGradientUnits(targetGradient) == SvgUnitType.UserSpaceOnUse)
      {
        SvgBoundingBoxCalculator userSpace = currentElement.bb(savedState);
        float width = userSpace.X;
        float height = userSpace.Y;
        // A width or height under 0.0001 would leave those divisions near zero, so no paint is
        // made.
        if (width < 0.0001f || height < 0.0001f)
          return (SvgPaint2) null;
        matrix1 = userSpace.Transform.Multiply(inverse);
        // The gradient transform is multiplied onto the element transform, which already includes
        // the inverse of the context transform.
        matrix1 = gradientRef.ResolveGradientTransform(documentContext, targetGradient).Multiply(matrix1);
        bounds = new RectangleF(0.0f, 0.0f, width, height);
        x1_1 = svgLength1.a(userSpace, SvgPaintType2.a) / width;
        y1 = svgLength2.a(userSpace, SvgPaintType2.b) / height;
        x2 = svgLength3.a(userSpace, SvgPaintType2.a) / width;
        y2 = svgLength4.a(userSpace, SvgPaintType2.b) / height;
      }
      else
      {
        // For objectBoundingBox the transform maps the unit square onto the element's bounding
        // box, so the endpoints are used as resolved, without division.
        SvgBoundingBoxCalculator objectBounds = currentElement.bd(savedState, SvgBoundingBoxType.Object, false);
        if (!objectBounds.HasBounds)
          return (SvgPaint2) null;
        matrix1 = objectBounds.SavedTransform;
        matrix1 = matrix1.Translate((double) objectBounds.BoundsLeft, (double) objectBounds.BoundsTop);
        matrix1 = matrix1.Scale((double) (objectBounds.BoundsRight - objectBounds.BoundsLeft), (double) (objectBounds.BoundsBottom - objectBounds.BoundsTop));
        matrix1 = matrix1.Multiply(inverse);
        bounds = new RectangleF(0.0f, 0.0f, 1f, 1f);
        // The context's X and Y are saved, then 1 and 1 are passed to Translate while the gradient
        // transform and endpoints are resolved against the context. The saved values are passed
        // back afterwards.
        float savedX = documentContext.X;
        float savedY = documentContext.Y;
        documentContext.Translate(1f, 1f);
        matrix1 = gradientRef.ResolveGradientTransform(documentContext, targetGradient).Multiply(matrix1);
        x1_1 = svgLength1.a(documentContext, SvgPaintType2.a);
        y1 = svgLength2.a(documentContext, SvgPaintType2.b);
        x2 = svgLength3.a(documentContext, SvgPaintType2.a);
        y2 = svgLength4.a(documentContext, SvgPaintType2.b);
        documentContext.Translate(savedX, savedY);
      }
      // The brush runs from the first color at (x1, y1) to the end color at (x2, y2), with the
      // interior stops between.
      return new LinearGradientPaint(new LinearGradientBrush(first.Color, new PointF(x1_1, y1), second.Color, new PointF(x2, y2))
      {
        GradientStops = gradientStopList
      }, bounds, matrix1.ToMatrix3x2());
    }
  }
}
