using System;
using System.Drawing;
using System.Drawing.Text;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.Imaging;
using System.ComponentModel;

namespace GrapeCity.Documents.OpenType
{
  /// <summary>
  /// Contains some implementation utilities.
  /// </summary>
  internal static class GeometryUtils
  {
    private const float Epsilon = 1e-06f;

    /// <summary>
    /// Gets the angle between two vectors in radians.
    /// </summary>
    /// <param name="a">The first vector.</param>
    /// <param name="b">The second vector.</param>
    /// <returns>The angle between <paramref name="a"/> and <paramref name="b"/> in radians.</returns>
    public static float AngleBetween(PointF a, PointF b)
    {
      // Normalize returns a new value and the results are discarded, so a and b stay as passed.
      // Atan2 depends only on direction, so the angle is the same either way.
      GeometryUtils.Normalize(a);
      GeometryUtils.Normalize(b);
      var num = Math.Atan2(b.Y, b.X) - Math.Atan2(a.Y, a.X);
      // Wraps the difference of the two Atan2 values, which can span (-2π, 2π), into [-π, π]. For
      // example, 350° minus 10° becomes -20°.
      if (num > Math.PI)
      {
        num -= 2.0 * Math.PI;
      }
      else if (num < -Math.PI)
      {
        num += 2.0 * Math.PI;
      }
      return (float)num;
    }

    /// <summary>
    /// Gets the length of the vector.
    /// </summary>
    /// <param name="v">The vector.</param>
    /// <returns>The length of <paramref name="v"/>.</returns>
    private static float VectorLength(PointF v)
    {
      return (float)Math.Sqrt(v.X * v.X + v.Y * v.Y);
    }

    /// <summary>
    /// Makes the length of the vector equal to 1.
    /// </summary>
    /// <param name="v">The vector.</param>
    /// <returns>A normalized vector.</returns>
    private static PointF Normalize(PointF v)
    {
      var num = GeometryUtils.VectorLength(v);
      // A vector shorter than Epsilon is returned unchanged, which avoids dividing by zero.
      if (num > Epsilon)
      {
        var num2 = 1f / num;
        v.X *= num2;
        v.Y *= num2;
      }
      return v;
    }

    /// <summary>
    /// Adjusts the MinWidth and MinHeight points.
    /// </summary>
    /// <param name="p">The point.</param>
    /// <param name="minPoint">Stores MinWidth and MinHeight of <paramref name="p"/>.</param>
    /// <param name="maxPoint">Stores MaxWidth and MaxHeight of <paramref name="p"/>.</param>
    public static void ExpandBounds(PointF p, ref PointF minPoint, ref PointF maxPoint)
    {
      minPoint.X = Math.Min(minPoint.X, p.X);
      minPoint.Y = Math.Min(minPoint.Y, p.Y);
      maxPoint.X = Math.Max(maxPoint.X, p.X);
      maxPoint.Y = Math.Max(maxPoint.Y, p.Y);
    }

    /// <summary>
    /// The factor converting degrees to radians.
    /// </summary>
    public const float DegToRad = 0.017453292f;

    /// <summary>
    /// The factor converting radians to degrees.
    /// </summary>
    public const float RadToDeg = 57.29578f;

    /// <summary>
    /// A quarter of Pi.
    /// </summary>
    public const float QuarterPi = 0.7853982f;

    /// <summary>
    /// Creates an arc segment of the ellipse.
    /// </summary>
    /// <param name="bounds">The rectangle to draw an ellipse.</param>
    /// <param name="stAngle">Start angle in degrees</param>
    /// <param name="swAngle">Sweep angle in degrees</param>
    /// <returns>The arc segment.</returns>
    public static ArcSegment CreateArcSegment(RectangleF bounds, float stAngle, float swAngle)
    {
      // The arc ends at the point for stAngle + swAngle. The start point comes from the path the
      // segment is added to.
      var endAngle = stAngle + swAngle;
      var arcSegment = new ArcSegment();
      arcSegment.Point = PointOnEllipse(bounds, endAngle);
      arcSegment.Size = new SizeF(bounds.Width / 2f, bounds.Height / 2f);
      // A positive sweep means clockwise, because Y grows downward. Zero falls to Counterclockwise.
      arcSegment.SweepDirection = swAngle > 0f ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
      arcSegment.RotationAngle = 0f;    // always zero
      // A sweep of exactly 180° or more picks the large arc.
      arcSegment.ArcSize = (Math.Abs(swAngle) < 180f) ? ArcSize.Small : ArcSize.Large;

      return arcSegment;
    }

    /// <summary>
    /// Gets a point of the ellipse at given angle.
    /// </summary>
    /// <param name="bounds">The bounds.</param>
    /// <param name="angle">Angle in degrees.</param>
    /// <returns>The point which is on the ellipse.</returns>
    /// <remarks>
    /// How to calculate a position of an ellipse point corresponding to an angle.
    /// 1) Calculate angle for the mapping ellipse.
    /// 2) Calculate intersection of a vertical/horizontal line to the mapping ellipse.
    /// 3) Convert the mapping point to the real point. 
    /// </remarks>
    public static PointF PointOnEllipse(RectangleF bounds, float angle)
    {
      // Brings the angle into [0, 360). For example, -30 becomes 330. An exact multiple of -360
      // gives 360, which still behaves like 0 below.
      if (angle < 0f)
      {
        angle = (angle % 360f) + 360f;
      }
      else
      {
        angle %= 360f;
      }
      // At 90° and 270° the tangent is infinite, so those two points are returned directly. Angle
      // 90 maps to the bottom centre and 270 to the top centre, because Y grows downward.
      if (Math.Abs(angle - 90f) < 0.00001f)
      {
        return new PointF(bounds.X + (bounds.Width / 2f), bounds.Y + bounds.Height);
      }
      if (Math.Abs(angle - 270f) < 0.00001f)
      {
        return new PointF(bounds.X + (bounds.Width / 2f), bounds.Y);
      }
      float num;
      float num2;
      // num is the horizontal semi-axis and num2 the vertical one, whichever way the rectangle is oriented.
      if (bounds.Width > bounds.Height)
      {
        num = bounds.Width / 2f;
        num2 = bounds.Height / 2f;
      }
      else
      {
        num = bounds.Width / 2f;
        num2 = bounds.Height / 2f;
      }
      var num3 = Math.Pow(num, 2.0);
      var num4 = Math.Pow(num2, 2.0);
      var num5 = (angle * Math.PI) / 180.0;
      var num6 = Math.Tan(num5);
      // Solves x = ab / √(b² + a²·tan²θ) for the point where the line y = x·tanθ meets the
      // ellipse. For a = 2, b = 1 and θ = 45°, x = 2/√5 ≈ 0.894.
      var width = Math.Sqrt((num3 * num4) / (num4 + ((num3 * Math.Pow(num6, 2.0)))));
      // Between 90° and 270° the point is left of centre, so x is negated. y = x·tanθ then gets
      // the correct sign as well.
      if ((angle > 90f) && (angle < 270f))
      {
        width = -width;
      }
      var height = width * num6;
      width += bounds.X + (bounds.Width / 2f);
      height += bounds.Y + (bounds.Height / 2f);
      return new PointF((float)width, (float)height);
    }

    #region

    /// <summary>
    /// Returns true if <paramref name="rectangle"/> contains <paramref name="p"/>.
    /// </summary>
    /// <param name="rectangle">The rectangle to check.</param>
    /// <param name="p">The point to check.</param>
    /// <returns>True if <paramref name="rectangle"/> contains <paramref name="p"/>.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool RectContainsPoint(RectangleF rectangle, PointF p)
    {
      return (FloatCompare.j(p.X, rectangle.X) && FloatCompare.l(p.X, rectangle.Right) && FloatCompare.j(p.Y, rectangle.Y) && FloatCompare.l(p.Y, rectangle.Bottom));
    }

    /// <summary>
    /// Returns true if <paramref name="valueToTest"/> belongs to the interval [<paramref name="value"/>, <paramref name="increment"/>].
    /// </summary>
    /// <param name="value">The lower bound.</param>
    /// <param name="increment">The upper bound.</param>
    /// <param name="valueToTest">A value to test.</param>
    /// <returns>True if <paramref name="valueToTest"/> belongs to [<paramref name="value"/>, <paramref name="increment"/>].</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool InRange(double value, double increment, double valueToTest)
    {
      return (FloatCompare.k(valueToTest, value) && FloatCompare.i(valueToTest, increment));
    }

    /// <summary>
    /// Returns true if <paramref name="rect"/> overlaps with the segment from <paramref name="p1"/> to <paramref name="p2"/>.
    /// </summary>
    /// <param name="rect">The rectangle.</param>
    /// <param name="p1">The start of the segment.</param>
    /// <param name="p2">The end of the segment.</param>
    /// <returns>True if <paramref name="rect"/> and the segment overlap, false otherwise.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool LineIntersectsRect(RectangleF rect, PointF p1, PointF p2)
    {
      double rectRight = rect.Right;
      double rectBottom = rect.Bottom;
      double y;

      // check if p1 and p2 are on the same sides - means no collisions
      if (FloatCompare.l(p1.X, rect.X) &&
        FloatCompare.l(p2.X, rect.X) ||
        FloatCompare.l(p1.Y, rect.Y) &&
        FloatCompare.l(p2.Y, rect.Y) ||
        FloatCompare.o(p1.X, rectRight) &&
        FloatCompare.o(p2.X, rectRight) ||
        FloatCompare.o(p1.Y, rectBottom) &&
        FloatCompare.o(p2.Y, rectBottom)
      )
      {
        return false;
      }

      // Slope of the segment. A vertical segment (p1.X == p2.X) gives an infinite slope, and a
      // horizontal one gives zero. Both feed into the divisions below.
      var a = (p2.Y - p1.Y) / (p2.X - p1.X);

      // Tests the segment's line against each of the four rectangle edges in turn. The early test
      // above has already removed segments lying wholly on one side.
      y = a * (rect.X - p1.X) + p1.Y;
      if (FloatCompare.k(y, rect.Y) && FloatCompare.i(y, rectBottom))
      {
        return true;
      }

      y = a * (rectRight - p1.X) + p1.Y;
      if (FloatCompare.k(y, rect.Y) && FloatCompare.i(y, rectBottom))
      {
        return true;
      }

      double x = (rect.Y - p1.Y) / a + p1.X;
      if (FloatCompare.k(x, rect.X) && FloatCompare.i(x, rectRight))
      {
        return true;
      }

      x = (rectBottom - p1.Y) / a + p1.X;
      if (FloatCompare.k(x, rect.X) && FloatCompare.i(x, rectRight))
      {
        return true;
      }

      return false;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool RectContains(RectangleF rect1, RectangleF rect2)
    {
      return GeometryUtils.IntervalContains(rect1.Left, rect1.Right, rect2.Left, rect2.Right) &&
        GeometryUtils.IntervalContains(rect1.Top, rect1.Bottom, rect2.Top, rect2.Bottom);
    }

    /// <summary>
    /// Returns true if the first interval contains the second interval.
    /// </summary>
    /// <param name="interval1left">The left bound of the first interval.</param>
    /// <param name="interval1right">The right bound of the first interval.</param>
    /// <param name="interval2left">The left bound of the second interval.</param>
    /// <param name="interval2right">The right bound of the second interval.</param>
    /// <returns>True if the first interval contains the second interval, false otherwise.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool IntervalContains(double interval1left, double interval1right, double interval2left, double interval2right)
    {
      return FloatCompare.i(interval1left, interval2left) && FloatCompare.k(interval1right, interval2right);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool RectOverlaps(RectangleF rect1, RectangleF rect2)
    {
      return GeometryUtils.IntervalOverlaps(rect1.Left, rect1.Right, rect2.Left, rect2.Right) && GeometryUtils.IntervalOverlaps(rect1.Top, rect1.Bottom, rect2.Top, rect2.Bottom);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool IntervalOverlaps(double l11, double l12, double l21, double l22)
    {
      return FloatCompare.m(l11, l22) && FloatCompare.m(l21, l12);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool RectsEqual(RectangleF rect1, RectangleF rect2)
    {
      return FloatCompare.f(rect1.X, rect2.X) && FloatCompare.f(rect1.Y, rect2.Y) && FloatCompare.f(rect1.Width, rect2.Width) && FloatCompare.f(rect1.Height, rect2.Height);
    }

    /// <summary>
    /// Returns true if <paramref name="A"/>, <paramref name="B"/>, <paramref name="C"/> and <paramref name="D"/> form a rectangle,
    /// and point <paramref name="P"/> is inside the rectangle.
    /// </summary>
    /// <param name="A">The first point (in clock-wise order).</param>
    /// <param name="B">The second point (in clock-wise order).</param>
    /// <param name="C">The third point (in clock-wise order).</param>
    /// <param name="D">The fourth point (in clock-wise order).</param>
    /// <param name="P">The point to test.</param>
    /// <returns>True if the point is inside of the rectangle, false otherwise.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool PointInQuad(PointF A, PointF B, PointF C, PointF D, /* test point */PointF P)
    {
      var isContained = false;
      // Each call flips the flag when a horizontal ray from P crosses one edge. An odd number of
      // crossings means P is inside. This is an even-odd test, so the winding direction of the
      // corners does not change the result.
      CrossingTest(P, A, D, ref isContained);
      CrossingTest(P, B, A, ref isContained);
      CrossingTest(P, C, B, ref isContained);
      CrossingTest(P, D, C, ref isContained);
      return isContained;
    }

    /// <summary>
    /// Toggles <paramref name="isContained"/> if a horizontal ray from <paramref name="P"/> crosses the edge from <paramref name="A"/> to <paramref name="B"/>.
    /// </summary>
    /// <param name="P">The point to test.</param>
    /// <param name="A">The first point.</param>
    /// <param name="B">The second point.</param>
    /// <param name="isContained">The containment flag which this method adjusts.</param>
    private static void CrossingTest(PointF P, PointF A, PointF B, ref bool isContained)
    {
      // The >= on both ends counts an edge whose end vertex lies exactly on the ray only once.
      // This also skips horizontal edges, so the division never has B.Y == A.Y.
      if (((A.Y >= P.Y) != (B.Y >= P.Y)) &&
        (P.X <= (B.X - A.X) * (P.Y - A.Y) / (B.Y - A.Y) + A.X))
      {
        isContained = !isContained;
      }
    }

    #endregion

    /// <summary>
    /// The angle is π/4, passed as the double value of the float constant QuarterPi.
    /// </summary>
    public static readonly float CosQuarterPi = (float)Math.Cos(0.7853981852531433);
    public static readonly float SinQuarterPi = (float)Math.Sin(0.7853981852531433);

    /// <summary>
    /// Returns a color which lerps <paramref name="color"/> to black in <paramref name="tintAmount"/>.
    /// </summary>
    /// <param name="color">A color to lerp.</param>
    /// <param name="tintAmount">The lerp amount.</param>
    /// <returns>The lerped color.</returns>
    public static Color Darken(Color color, float tintAmount)
    {
      // tintAmount 0 keeps the colour and 1 gives black. Alpha is dropped, so the result is always
      // opaque. Amounts outside [0, 1] can produce channels outside 0–255.
      return Color.FromArgb(
        (int)Math.Round(color.R * (1f - tintAmount)),
        (int)Math.Round(color.G * (1f - tintAmount)),
        (int)Math.Round(color.B * (1f - tintAmount)));
    }

    /// <summary>
    /// Returns a color which lerps <paramref name="color"/> to white in <paramref name="tintAmount"/>.
    /// </summary>
    /// <param name="color">A color to lerp.</param>
    /// <param name="tintAmount">The lerp amount.</param>
    /// <returns>The lerped color.</returns>
    public static Color Lighten(Color color, float tintAmount)
    {
      // tintAmount 0 keeps the colour and 1 gives white. For example, R = 100 with amount 0.5
      // gives 100 + 155·0.5 = 177.5, which rounds to 178.
      return Color.FromArgb(
        (int)Math.Round(color.R + (255 - color.R) * tintAmount),
        (int)Math.Round(color.G + (255 - color.G) * tintAmount),
        (int)Math.Round(color.B + (255 - color.B) * tintAmount));
    }

    /// <summary>
    /// Determines font scale factor for the specified <see cref="GrapeCity.Documents.Text.TextLayout"/> <paramref name="textLayout"/> object
    /// so that its content fits into the maximum width and height.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Note that a text should be set to the <paramref name="textLayout"/> first in advance.
    /// </para>
    /// </remarks>
    /// <param name="textLayout">Contains a text to measure.</param>
    public static void FitToBounds(TextLayout textLayout)
    {
      // Needs MaxWidth and MaxHeight set, because .Value throws on null. Zero content size makes
      // the NoWrap ratio infinite.
      textLayout.PerformLayout(true);

      if (textLayout.WrapMode == WrapMode.NoWrap)
      {
        textLayout.FontScaleFactor = Math.Min(textLayout.MaxWidth.Value / textLayout.ContentWidth, textLayout.MaxHeight.Value / textLayout.ContentHeight);
        textLayout.PerformLayout(true);
      }
      else
      {        
        // Lets a word wider than the line overhang instead of blocking the layout, so scaling can
        // converge.
        textLayout.AllowOverhangingWords = true;

        if (textLayout.VerticalDirection)
        {
          var maxWidth = textLayout.MaxWidth.Value;
          if (maxWidth <= 0) return;

          for (int iteration = 0; ; ++iteration)
          {
            // Scales the font by 1/ratio until the wrapped content fills 99–100% of the limit.
            // After 10 passes it stops once the content fits. There is no cap while ratio > 1.
            var ratio = textLayout.ContentWidth / maxWidth;
            if (ratio <= 1f)
            {
              if (ratio >= 0.99f || iteration >= 10)
              {
                // Wrapping controls only the stacking axis, so the other axis is then shrunk in
                // one step if it still overflows.
                var maxHeight = textLayout.MaxHeight.Value;
                if (textLayout.ContentHeight > maxHeight)
                {
                  textLayout.FontScaleFactor *= maxHeight / textLayout.ContentHeight;
                  textLayout.PerformLayout(true);
                }
                return;
              }
            }
            textLayout.FontScaleFactor /= ratio;
            textLayout.PerformLayout(true);
          }
        }
        else
        {
          var maxHeight = textLayout.MaxHeight.Value;
          if (maxHeight <= 0) return;

          for (int iteration = 0; ; ++iteration)
          {
            var ratio = textLayout.ContentHeight / maxHeight;
            if (ratio <= 1f)
            {
              if (ratio >= 0.99f || iteration >= 10)
              {
                var maxWidth = textLayout.MaxWidth.Value;
                if (textLayout.ContentWidth > maxWidth)
                {
                  textLayout.FontScaleFactor *= maxWidth / textLayout.ContentWidth;
                  textLayout.PerformLayout(true);
                }
                return;
              }
            }
            textLayout.FontScaleFactor /= ratio;
            textLayout.PerformLayout(true);
          }
        }
      }

    }
  }
}
