/*
 * Turns an SVG radial gradient into a paint that fills paths through GcGraphics. Create reduces
 * the stop elements the same way the linear gradient paint does. It takes center, radius, focal
 * point and focal radius from the referencing gradient, falling back to a radial target gradient,
 * and maps them into a bounds rectangle plus transform for either gradient unit system. The end
 * circle gets the center and radius. The start circle gets the focal radius and, only when a focal
 * coordinate is given, the focal point. Null means nothing to paint, and a SolidColorPaint is
 * returned when the stops reduce to one color.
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

  internal class RadialGradientPaint : SvgPaint2
  {
    private readonly RadialGradientBrush brush;
    private readonly RectangleF bounds;
    private readonly Matrix3x2 transform;

    private RadialGradientPaint(RadialGradientBrush gradient, RectangleF bounds, Matrix3x2 transform)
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
      SvgRadialGradientElement gradientRef,
      SvgGradientElement targetGradient,
      SvgColor color,
      float opacity)
    {
      // Below 0.0001 the paint is invisible and null is returned.
      if (opacity < 0.0001f)
        return (SvgPaint2) null;
      SvgElementCollection stops = gradientRef.bs();
      // Stops fall back to the target gradient's children only when the referencing gradient has
      // none; if both lack them there is no paint.
      if (SvgPaint2.HasOnlyMetadata(stops) && (targetGradient == null || SvgPaint2.HasOnlyMetadata(stops = targetGradient.bs())))
        return (SvgPaint2) null;
      GradientStop first = (GradientStop) null;
      GradientStop second = (GradientStop) null;
      List<GradientStop> gradientStopList = new List<GradientStop>();
      // num1 tracks the offset before the pending end stop, and num2 the last offset read.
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
          // Alpha is scaled by the product of both opacities: opacity 0.5 on a stop with alpha 200
          // gives 0.5·200/255 ≈ 0.392, stored as (int)(100.0 + 0.5) = 100.
          float num3 = stopOpacity * opacity;
          if ((double) num3 < 1.0)
          {
            float num4 = num3 * (float) rgb.A / (float) byte.MaxValue;
            rgb = Color.FromArgb((int) ((double) num4 * (double) byte.MaxValue + 0.5), rgb);
          }
          // Clamping keeps offsets non-decreasing in document order and within 0 to 1.
          if ((double) offset < (double) num2)
            offset = num2;
          else if ((double) offset > 1.0)
            offset = 1f;
          GradientStop gradientStop = new GradientStop(rgb, offset);
          if (first == null)
          {
            // A first stop at a positive offset is copied at 0, so the start color fills the span
            // up to it.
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
            // Among three or more stops at one offset only the first and last survive; offsets 0,
            // 0.3, 0.3, 0.3 drop the middle 0.3.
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
      if (first == null)
        return (SvgPaint2) null;
      // Without a second stop, or with only two stops of one color, a solid paint replaces the
      // gradient.
      if (second == null || gradientStopList.Count == 0 && second.Color == first.Color)
        return (SvgPaint2) new SolidColorPaint(first.Color);
      // An end stop short of 1 joins the interior list, and its color is repeated at 1.
      if ((double) second.Offset < 1.0)
      {
        gradientStopList.Add(second);
        second = new GradientStop(second.Color, 1f);
      }
      int index1 = 0;
      num1 = 0.0001f;
      num2 = 0.9999f;
      // The interior stops are pushed inward from both ends, as in the linear paint; with two
      // stops at 0.5 neither moves, since each half of the walk sees only one of them.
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
      // Missing focal coordinates come from the target only when it is radial; center and radii go
      // through the Inherited getters with the target, or the plain value getters without one.
      SvgRadialGradientElement d = targetGradient as SvgRadialGradientElement;
      SvgLength? nullable1;
      SvgLength? nullable2;
      SvgLength svgLength1;
      SvgLength svgLength2;
      SvgLength svgLength3;
      SvgLength svgLength4;
      if (d != null)
      {
        SvgLength? nullable3 = gradientRef.FocalX;
        nullable1 = nullable3 ?? d.FocalX;
        nullable3 = gradientRef.FocalY;
        nullable2 = nullable3 ?? d.FocalY;
        svgLength1 = gradientRef.GetCenterXInherited(d);
        svgLength2 = gradientRef.GetCenterYInherited(d);
        svgLength3 = gradientRef.GetRadiusInherited(d);
        svgLength4 = gradientRef.GetFocalRadiusInherited(d);
      }
      else
      {
        nullable1 = gradientRef.FocalX;
        nullable2 = gradientRef.FocalY;
        svgLength1 = gradientRef.GetCenterXValue();
        svgLength2 = gradientRef.GetCenterYValue();
        svgLength3 = gradientRef.GetRadiusValue();
        svgLength4 = gradientRef.GetFocalRadiusValue();
      }
      bool flag = false;
      SvgLength focalX;
      SvgLength focalY;
      // A focal point exists when either coordinate is given, and a missing one takes the matching
      // center coordinate: fx = 30% with no fy gives the focus (30%, cy). Without either, focalX
      // and focalY stay zero and are not used.
      if (nullable1.HasValue || nullable2.HasValue)
      {
        focalX = nullable1.GetValueOrDefault(svgLength1);
        focalY = nullable2.GetValueOrDefault(svgLength2);
        flag = true;
      }
      else
      {
        focalX = SvgLength.Zero;
        focalY = SvgLength.Zero;
      }
      SvgRenderContext2.SavedState savedState = documentContext.FindState(currentElement);
      Matrix inverse = documentContext.Transform.Invert();
      // No paint when the context transform cannot be inverted.
      if ((object) inverse == null)
        return (SvgPaint2) null;
      PointF focus = PointF.Empty;
      PointF center;
      Matrix matrix1;
      RectangleF bounds;
      float x;
      float y;
      if (gradientRef.ResolveGradientUnits(targetGradient) == SvgUnitType.UserSpaceOnUse)
      {
        SvgBoundingBoxCalculator userSpace = currentElement.bb(savedState);
        float width = userSpace.X;
        float height = userSpace.Y;
        // Near-zero width or height would make the divisions below meaningless, so no paint is
        // made.
        if (width < 0.0001f || height < 0.0001f)
          return (SvgPaint2) null;
        // Radii are normalized by sqrt((width² + height²) / 2), so a 300 by 400 user space gives
        // sqrt(125000) ≈ 353.6. Center and focus are divided by width and height separately.
        float num5 = (float) Math.Sqrt((double) ((width * width + height * height) * 0.5f));
        matrix1 = userSpace.Transform.Multiply(inverse);
        matrix1 = gradientRef.ResolveGradientTransform(documentContext, targetGradient).Multiply(matrix1);
        bounds = new RectangleF(0.0f, 0.0f, width, height);
        center = new PointF(svgLength1.a(userSpace, SvgPaintType2.a) / width, svgLength2.a(userSpace, SvgPaintType2.b) / height);
        if (flag)
          focus = new PointF(focalX.a(userSpace, SvgPaintType2.a) / width, focalY.a(userSpace, SvgPaintType2.b) / height);
        // x holds the end-circle radius and y the focal radius used for the start circle.
        x = svgLength3.a(userSpace, SvgPaintType2.Other) / num5;
        y = svgLength4.a(userSpace, SvgPaintType2.Other) / num5;
      }
      else
      {
        // In object units the transform maps the unit square to the bounding box, so resolved
        // lengths are used without division.
        SvgBoundingBoxCalculator objectBounds = currentElement.bd(savedState, SvgBoundingBoxType.Object, false);
        if (!objectBounds.HasBounds)
          return (SvgPaint2) null;
        matrix1 = objectBounds.SavedTransform;
        matrix1 = matrix1.Translate((double) objectBounds.BoundsLeft, (double) objectBounds.BoundsTop);
        matrix1 = matrix1.Scale((double) (objectBounds.BoundsRight - objectBounds.BoundsLeft), (double) (objectBounds.BoundsBottom - objectBounds.BoundsTop));
        matrix1 = matrix1.Multiply(inverse);
        bounds = new RectangleF(0.0f, 0.0f, 1f, 1f);
        // The context's X and Y are saved and 1 and 1 passed to Translate while lengths and the
        // gradient transform are resolved against the context; the saved values are passed back
        // afterwards.
        float savedX = documentContext.X;
        float savedY = documentContext.Y;
        documentContext.Translate(1f, 1f);
        matrix1 = gradientRef.ResolveGradientTransform(documentContext, targetGradient).Multiply(matrix1);
        center = new PointF(svgLength1.a(documentContext, SvgPaintType2.a), svgLength2.a(documentContext, SvgPaintType2.b));
        if (flag)
          focus = new PointF(focalX.a(documentContext, SvgPaintType2.a), focalY.a(documentContext, SvgPaintType2.b));
        x = svgLength3.a(documentContext, SvgPaintType2.Other);
        y = svgLength4.a(documentContext, SvgPaintType2.Other);
        documentContext.Translate(savedX, savedY);
      }
      RadialGradientBrush radialGradientBrush = new RadialGradientBrush(first.Color, second.Color)
      {
        GradientStops = gradientStopList,
        RadiusOfEndCircle = new float?(x),
        RadiusOfStartCircle = y,
        CenterOfEndCircle = center
      };
      // CenterOfStartCircle is left unassigned when there is no focal point.
      if (flag)
        radialGradientBrush.CenterOfStartCircle = new PointF?(focus);
      return new RadialGradientPaint(radialGradientBrush, bounds, matrix1.ToMatrix3x2());
    }
  }
}
