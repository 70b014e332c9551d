using System.Drawing;
using System.Numerics;

namespace GrapeCity.QuaveRen.BarCodes
{
	public abstract partial class DrawingDeviceBase : System.IDisposable
	{
		private readonly float _angle;

		/// <summary>
		/// Initializes a new instance of the DrawingDeviceBase and configures initial transform.
		/// </summary>
		protected DrawingDeviceBase(Direction direction, RectangleF bounds)
		{
			float scaleX;
			// Only the angle is kept; scaleX is computed but the transform is built with a scale
			// of 1.
			GetAngleAndScaleX(direction, bounds, out _angle, out scaleX);
			Transform = GetTransform(bounds, _angle, 1f);
		}

		/// <summary>
		/// Gets the drawing transform which incorporates direction information passed to constructor.
		/// </summary>
		protected Matrix3x2 Transform { get; private set; }

		/// <summary>
		/// Gets the rotate angle of the specified barcode direction.
		/// </summary>
		protected float Angle => _angle;

		/// <summary>
		/// Gets the bounding box of the specified rectangle in Drawing Coordinates.
		/// </summary>
		protected internal RectangleF RotateRectangle(RectangleF bounds)
		{
			var m = Transform;
			// The identity transform leaves the rectangle as it is.
			if (!m.IsIdentity)
			{
				// Two opposite corners are enough because the angles are multiples of 90 degrees,
				// which keep the box axis-aligned; after rotation min and max restore top-left and
				// bottom-right.
				var corners = new PointF[] { bounds.Location, new PointF(bounds.Right, bounds.Bottom) };
				GrapeCity.QuaveRen.Drawing.MatrixEx.TransformPoints(Transform, corners);
				var topLeft = new PointF(System.Math.Min(corners[0].X, corners[1].X), System.Math.Min(corners[0].Y, corners[1].Y));
				var bottomRight = new PointF(System.Math.Max(corners[0].X, corners[1].X), System.Math.Max(corners[0].Y, corners[1].Y));
				bounds = new RectangleF(topLeft, new SizeF(bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y));
			}
			return bounds;
		}

		private static void GetAngleAndScaleX(Direction direction, RectangleF bounds, out float angle, out float scaleX)
		{
			angle = 0;
			scaleX = 1;
			switch (direction)
			{
				case Direction.LeftToRight:
					break;
				case Direction.TopToBottom:
					angle = 90;
					// For vertical directions the bar length runs along the height, e.g. bounds
					// 100 wide and 50 high give scaleX 0.5; a zero width gives infinity.
					scaleX = bounds.Height / bounds.Width;
					break;
				case Direction.BottomToTop:
					angle = 270;
					scaleX = bounds.Height / bounds.Width;
					break;
				case Direction.RightToLeft:
					angle = 180;
					// Directions not listed keep angle 0 and scale 1.
					break;
			}
		}

		/// <summary>
		/// Rotates about the centre of the bounds, so the barcode turns in place; an angle of 0
		/// leaves the identity transform.
		/// </summary>
		private static Matrix3x2 GetTransform(RectangleF bounds, float angle, float scaleX)
		{
			if (angle == 0)
				return Matrix3x2.Identity;
			var center = new Vector2(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
			return Matrix3x2.CreateTranslation(-center)
				* Matrix3x2.CreateScale(scaleX, 1 / scaleX)
				* Matrix3x2.CreateRotation((float)(angle * System.Math.PI / 180))
				* Matrix3x2.CreateTranslation(center);
		}

		#region IDisposable implementation
		#region static
		protected const float TwipsPerInch = 1440f;

		public virtual void Dispose() { }

		#endregion
		#endregion
	}
}
