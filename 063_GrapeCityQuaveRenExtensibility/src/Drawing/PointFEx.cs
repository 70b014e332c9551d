/*
 * A mutable two-float point that converts implicitly to and from System.Drawing.PointF by copying
 * X and Y, so either type can be passed where the other is expected; the debugger shows it as its
 * coordinates.
 */
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Extensibility.Drawing
{
	[DebuggerDisplay("Point: ({X}, {Y})")]
	public struct PointFEx
	{
		private float _x;
		private float _y;

		public float X
		{
			get
			{
				return _x;
			}
			set
			{
				_x = value;
			}
		}

		public float Y
		{
			get
			{
				return _y;
			}
			set
			{
				_y = value;
			}
		}

		public PointFEx(float x, float y)
		{
			_x = x;
			_y = y;
		}

		/// <summary>
		/// The same point as System.Drawing's (the renderers take either).
		/// </summary>
		public static implicit operator System.Drawing.PointF(PointFEx p) => new System.Drawing.PointF(p._x, p._y);

		public static implicit operator PointFEx(System.Drawing.PointF p) => new PointFEx(p.X, p.Y);
	}
}
