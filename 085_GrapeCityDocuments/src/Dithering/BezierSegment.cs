/*
 * Holds a quadratic Bezier segment as three control points (x0,y0), (x1,y1), (x2,y2) and a
 * parameter range startT..endT, which the constructor sets to the full 0..1. Callers read and
 * write the fields directly, and P0 to P2 wrap them in new PointF values on each read.
 */
using System.Drawing;

namespace GrapeCity.Documents.Dithering
{
	internal class BezierSegment
	{
		internal float x0;

		internal float x1;

		internal float y0;

		internal float y1;

		internal float x2;

		internal float y2;

		internal float startT;

		internal float endT;

		internal bool IsLeftHalf;

		internal bool IsRightHalf;

		internal BezierSegment(float x0, float y0, float x1, float y1, float x2, float y2)
		{
			this.x0 = x0;
			this.x1 = x1;
			this.y0 = y0;
			this.y1 = y1;
			this.x2 = x2;
			this.y2 = y2;
			this.startT = 0f;
			this.endT = 1f;
		}

		internal PointF P0 => new PointF(this.x0, this.y0);

		internal PointF P1 => new PointF(this.x1, this.y1);

		internal PointF P2 => new PointF(this.x2, this.y2);

		internal PointF MidPoint
		{
			get
			{
				// Interpolates on the line from P0 to P1 at the parameter halfway between startT
				// and endT. With the default 0..1 this is t = 0.5, the midpoint of P0 and P1, and
				// P2 is not used.
				float num = (this.startT + this.endT) / 2f;
				return new PointF((this.x1 - this.x0) * num + this.x0, (this.y1 - this.y0) * num + this.y0);
			}
		}
	}
}
