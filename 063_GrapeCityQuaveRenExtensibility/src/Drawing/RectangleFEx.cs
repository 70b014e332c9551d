/*
 * Float rectangle value type kept as position plus size, with edges derived from them, in-place
 * Offset and Inflate, and an intersection that falls back to the all-zero Empty value. It converts
 * implicitly both ways with System.Drawing.RectangleF by copying the four fields.
 */
using System;

namespace GrapeCity.QuaveRen.Extensibility.Drawing
{
	public struct RectangleFEx
	{
		public static readonly RectangleFEx Empty = new RectangleFEx(0, 0, 0, 0);
		private float _x;
		private float _y;
		private float _width;
		private float _height;

		#region Constructors
		public RectangleFEx(float x, float y, float width, float height)
		{
			_x = x;
			_y = y;
			_width = width;
			_height = height;
		}
		#endregion

		/// <summary>
		/// The same rectangle as System.Drawing's (the renderers take either).
		/// </summary>
		public static implicit operator System.Drawing.RectangleF(RectangleFEx r) => new System.Drawing.RectangleF(r._x, r._y, r._width, r._height);

		public static implicit operator RectangleFEx(System.Drawing.RectangleF r) => new RectangleFEx(r.X, r.Y, r.Width, r.Height);

		#region Properties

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

		public float Width
		{
			get
			{
				return _width;
			}
			set
			{
				_width = value;
			}
		}

		public float Height
		{
			get
			{
				return _height;
			}
			set
			{
				_height = value;
			}
		}

		public float Left
		{
			get
			{
				return _x;
			}
		}

		public float Top
		{
			get
			{
				return _y;
			}
		}

		public float Right
		{
			get
			{
				// Right and Bottom are computed from the size each time, so setting Width moves
				// the right edge while Left stays.
				return _x + _width;
			}
		}

		public float Bottom
		{
			get
			{
				return _y + _height;
			}
		}
		#endregion

		#region Methods

		public void Offset(float dx, float dy)
		{
			_x += dx;
			_y += dy;
		}

		public bool IsEmpty
		{
			get
			{
				// Only the all-zero rectangle counts as empty; a zero-size rectangle at (5, 5)
				// does not.
				return (_x == 0 && _y == 0 && _width == 0 && _height == 0);
			}
		}

		public void Inflate(float width, float height)
		{
			// Grows by the amounts on every side: (10, 10, 20, 20) inflated by (2, 3) becomes (8,
			// 7, 24, 26); negative amounts shrink it.
			_x -= width;
			_y -= height;
			_width += 2 * width;
			_height += 2 * height;
		}

		public static RectangleFEx Intersect(RectangleFEx rect1, RectangleFEx rect2)
		{
			float newLeft = Math.Max(rect1.X, rect2.X);
			float newRight = Math.Min(rect1.X + rect1.Width, rect2.X + rect2.Width);
			float newTop = Math.Max(rect1.Y, rect2.Y);
			float newBottom = Math.Min(rect1.Y + rect1.Height, rect2.Y + rect2.Height);
			// Edges that only touch pass this test, giving a zero-width or zero-height result
			// rather than Empty; (0, 0, 10, 10) with (5, 5, 10, 10) gives (5, 5, 5, 5).
			if (newRight >= newLeft && newBottom >= newTop)
			{
				return new RectangleFEx(newLeft, newTop, newRight - newLeft, newBottom - newTop);
			}
			return Empty;
		}

		public static RectangleFEx Offset(RectangleFEx rect, float dx, float dy)
		{
			// rect is a copy, as the struct is passed by value, so the caller's rectangle stays
			// unchanged.
			rect.Offset(dx, dy);
			return rect;
		}
		#endregion
	}
}
