/*
 * Fills a rectangle as four triangles that meet at a centre point, each reaching out to one edge
 * with the same colour list. The centre is held in normalised form, from -1 to 1 on each axis
 * relative to the rectangle's middle. It is set directly or from one of nine ContentAlignment
 * values.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
	using System.Drawing;
	using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;

	internal sealed class TriangleBoxGradientBrush : BoxGradientBrush
	{
		private Color[] _colors;
		private PointF _centrePoint;
		public TriangleBoxGradientBrush(Color[] colors, PointF centrePoint)
		{
			_colors = colors;
			_centrePoint = centrePoint;
		}

		public TriangleBoxGradientBrush(Color[] colors, ContentAlignment centrePoint)
		{
			_colors = colors;
			switch (centrePoint)
			{
				case ContentAlignment.TopLeft:
					// TopLeft maps to (-1, -1), the rectangle's top-left corner; the other
					// alignments follow on the same scale.
					_centrePoint = new PointF(-1, -1);
					break;
				case ContentAlignment.TopCenter:
					_centrePoint = new PointF(0, -1);
					break;
				case ContentAlignment.TopRight:
					_centrePoint = new PointF(1, -1);
					break;
				case ContentAlignment.MiddleLeft:
					_centrePoint = new PointF(-1, 0);
					break;
				case ContentAlignment.MiddleCenter:
					_centrePoint = new PointF(0, 0);
					break;
				case ContentAlignment.MiddleRight:
					_centrePoint = new PointF(1, 0);
					break;
				case ContentAlignment.BottomLeft:
					_centrePoint = new PointF(-1, 1);
					break;
				case ContentAlignment.BottomCenter:
					_centrePoint = new PointF(0, 1);
					break;
				case ContentAlignment.BottomRight:
					_centrePoint = new PointF(1, 1);
					break;
				default:
					// Any value outside the nine single alignments, such as a combined flag, is
					// rejected.
					throw new System.ArgumentException("centrePoint");
			}
		}

		public Color[] Colors
		{
			get
			{
				return _colors;
			}
			set
			{
				_colors = value;
			}
		}

		public PointF CentrePoint
		{
			get
			{
				return _centrePoint;
			}
			set
			{
				_centrePoint = value;
			}
		}

		internal override void FillRectangle(DeviceContext deviceContext, Rectangle rectangle)
		{
			if (Colors == null || Colors.Length == 0)
			{
				return;
			}
			// Centre X = middle + Width*X/2. For Left 0, Width 100 and X 1 this is 50 + 50 = 100,
			// the right edge; the int cast truncates.
			Point center = new Point((int)((rectangle.Left + rectangle.Right) / 2f + rectangle.Width * CentrePoint.X / 2f), (int)((rectangle.Top + rectangle.Bottom) / 2f + rectangle.Height * CentrePoint.Y / 2f));
			// The triangles are drawn top, right, bottom, left, in clockwise order around the
			// centre.
			FillTriangle(deviceContext, center, new Point(rectangle.Left, rectangle.Top), new Point(rectangle.Right, rectangle.Top), Colors);
			FillTriangle(deviceContext, center, new Point(rectangle.Right, rectangle.Top), new Point(rectangle.Right, rectangle.Bottom), Colors);
			FillTriangle(deviceContext, center, new Point(rectangle.Right, rectangle.Bottom), new Point(rectangle.Left, rectangle.Bottom), Colors);
			FillTriangle(deviceContext, center, new Point(rectangle.Left, rectangle.Bottom), new Point(rectangle.Left, rectangle.Top), Colors);
		}
	}
}
