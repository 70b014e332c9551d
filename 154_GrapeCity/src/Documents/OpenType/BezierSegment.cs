/*
 * Holds a Bezier segment as start, control and end coordinates plus a parameter range, which the
 * constructor sets to the whole span from 0 to 1. The isReversed and isClosed flags start false.
 * PathPoint pairs a position with a width and a height.
 */
#nullable enable annotations

namespace GrapeCity.Documents.OpenType
{
  internal class BezierSegment
  {
    internal float startX, controlX, startY, controlY, endX, endY, tStart, tEnd;
    internal bool isReversed, isClosed;

    internal BezierSegment(float startX, float startY, float controlX, float controlY, float endX, float endY)
    {
      this.startX = startX;
      this.controlX = controlX;
      this.startY = startY;
      this.controlY = controlY;
      this.endX = endX;
      this.endY = endY;
      this.tStart = 0;
      this.tEnd = 1;
    }

    internal System.Drawing.PointF StartPoint { get { return new System.Drawing.PointF(this.startX, this.startY); } }

    internal System.Drawing.PointF ControlPoint { get { return new System.Drawing.PointF(this.controlX, this.controlY); } }

    internal System.Drawing.PointF EndPoint { get { return new System.Drawing.PointF(this.endX, this.endY); } }

    internal System.Drawing.PointF MidPoint
    {
      get
      {
        // t is the middle of the parameter range. The result lies on the straight line from the
        // start point toward the control point; for example, tStart 0 and tEnd 1 give t 0.5,
        // halfway between the two.
        float t = (this.tStart + this.tEnd) / 2;
        return new System.Drawing.PointF((this.controlX - this.startX) * t + this.startX, (this.controlY - this.startY) * t + this.startY);
      }
    }
  }

  internal struct PathPoint
  {
    internal System.Drawing.PointF Position;
    internal float Width, Height;

    internal PathPoint(float x, float y, float width, float height)
    {
      this.Position = new System.Drawing.PointF(x, y);
      this.Width = width;
      this.Height = height;
    }

    /// <summary>
    /// Never assigned here, so it keeps the default: position (0, 0) with zero width and height.
    /// </summary>
    internal static PathPoint Empty;
  }
}
