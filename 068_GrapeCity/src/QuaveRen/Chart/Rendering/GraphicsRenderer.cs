/*
 * Serves as the base for chart renderers: its static helpers turn chart Line and Backdrop settings
 * into GDI+ pens and brushes, and derived renderers supply the drawing, clipping, anti-aliasing
 * and text-layout primitives. Pens and brushes are built fresh on each call, and callers get null
 * back whenever there is nothing to draw. GetTextBounds works only through the abstract
 * LayoutText, so text measurement follows whatever each subclass does.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Provides a base class for the chart graphics renderers.
	/// </summary>
	internal abstract class GraphicsRenderer
	{
		/// <summary>
		/// Per-instance matrix that starts as the identity; derived renderers can use it for their
		/// own coordinate mapping.
		/// </summary>
		protected Matrix Transform = new Matrix();

		#region Static

		/// <summary>
		/// Shared identity matrix. Because it is invertible, CreateBrush appends it to gradient and
		/// picture brushes, where it changes nothing.
		/// </summary>
		private static readonly Matrix _inversedBaseTransfrom = new Matrix();

		internal static Pen CreateLinePen(Line line)
		{
			return CreateLinePenAligned(line, true);
		}

		/// <summary>
		/// When pixelGap is false the pen is set to Inset alignment, so the stroke is drawn inside
		/// the shape's outline.
		/// </summary>
		internal static Pen CreateLinePenAligned(Line line, bool pixelGap)
		{
			return CreateLinePenWithJoin(line, pixelGap, LineJoin.Round);
		}

		internal static Pen CreateLinePenWithJoin(Line line, bool pixelGap, LineJoin lineJoin)
		{
			// Returns null for a missing, invisible, zero-width or fully transparent line, so
			// every caller must accept a null pen.
			if (line == null || line.Style == LineStyle.None || line.Weight == 0 || line.Color == Color.Transparent)
				return null;

			Pen result = new Pen(line.Color, line.Weight);
			result.LineJoin = lineJoin;
			if (line.Style == LineStyle.Solid || line.Style == LineStyle.None)
				result.DashStyle = DashStyle.Solid;
			else
				result.DashPattern = GetDashPattern(line.Style);

			if (!pixelGap)
				result.Alignment = PenAlignment.Inset;
			return result;
		}

		/// <summary>
		/// GDI+ scales DashPattern entries by the pen width, so Dash on a pen of weight 2 draws 10
		/// units on and 2 units off.
		/// </summary>
		private static float[] GetDashPattern(LineStyle ls)
		{
			float[] array;

			switch(ls)
			{
				case LineStyle.DashDot:
					array = new float[] {5, 1, 1, 1};
					break;
				case LineStyle.Dash:
					array = new float[] {5, 1};
					break;
				case LineStyle.DashDotDot:
					array = new float[] {5, 1, 1, 1, 1, 1};
					break;
				case LineStyle.Dot:
					array = new float[] {1, 1};
					break;
				case LineStyle.None:
				case LineStyle.Solid:
					array = null;
					break;
				default:
					// Any other style value throws instead of falling back to a solid line.
					throw new Exception(StringTable.GetString(38304));
			}

			return array;
		}

		internal static System.Drawing.Brush CreateBrush(Backdrop backdrop)
		{
			return CreateBrushWithTransform(backdrop, _inversedBaseTransfrom);
		}

		internal static System.Drawing.Brush CreateBrushWithTransform(Backdrop backdrop, Matrix tr)
		{
			// Returns null for a null backdrop or one whose bounds are less than one unit wide.
			if (backdrop == null)
				return null;

			RectangleF rect = backdrop.PictureBounds;
			if (rect.Width < 1)
				return null;

			if (backdrop.GraphicsBackdropStyle == BackdropStyle.Solid || backdrop.GraphicsBackdropStyle == BackdropStyle.Transparent)
			{
				return new SolidBrush(backdrop.GraphicsColor1);
			}
			else if (backdrop.GraphicsBackdropStyle == BackdropStyle.Pattern)
			{
				return new HatchBrush(backdrop.Pattern, backdrop.GraphicsColor1, backdrop.GraphicsColor2);
			}
			else if (backdrop.GraphicsBackdropStyle == BackdropStyle.Gradient)
			{
				if (backdrop.Gradient == GradientType.DiagonalDown ||
				    backdrop.Gradient == GradientType.DiagonalUp ||
				    backdrop.Gradient == GradientType.Horizontal ||
				    backdrop.Gradient == GradientType.Vertical)
				{
					//LinearGradientMode
					float angle = 0;
					switch(backdrop.Gradient)
					{
						case GradientType.DiagonalDown:
							angle = 45;
							break;
						case GradientType.DiagonalUp:
							angle = -45;
							break;
						case GradientType.Horizontal:
							angle = 0;
							break;
						case GradientType.Vertical:
							angle = 90;
							break;
						default:
							throw new InvalidOperationException(StringTable.GetString(38325));
					}

					// With an inverted Y axis the angle is negated, so a diagonal keeps its
					// on-screen direction.
					if (backdrop.InvertedY)
						angle = -angle;

					LinearGradientBrush brush = new LinearGradientBrush(
						rect, backdrop.GraphicsColor1, backdrop.GraphicsColor2, angle);

					// The extra transform is appended only when it can be inverted.
					if (tr.IsInvertible)
						brush.MultiplyTransform(tr, MatrixOrder.Append);
					return brush;

				}
				else
				{
					if (backdrop.Gradient == GradientType.FromCenter ||
					    backdrop.Gradient == GradientType.FromCorner)
					{
						// The circle is centred on the rectangle, and its radius is half the
						// diagonal so it covers the corners: a 60 by 80 rectangle gives a diagonal
						// of 100 and a radius of 50. FromCenter and FromCorner produce the same
						// brush.
						PointF start = new PointF(
							rect.X + rect.Width / 2,
							rect.Y + rect.Height / 2);
						float radius =
							(float)Math.Sqrt(rect.Width * rect.Width + rect.Height * rect.Height) / 2;

						// Keeps the ellipse from collapsing to a point when the rectangle has no
						// size.
						if (radius <= 0)
							radius = 1;

						GraphicsPath path = new GraphicsPath();
						path.AddEllipse(start.X - radius, start.Y - radius, radius * 2, radius * 2);
						Brush res;
						// If the path brush cannot be built or transformed, the result is null
						// rather than an exception.
						try
						{
							var brush = new PathGradientBrush(path)
							{
								CenterPoint = start,
								CenterColor = backdrop.GraphicsColor1,
								SurroundColors = new []{backdrop.GraphicsColor2}
							};

							brush.MultiplyTransform(tr, MatrixOrder.Append);
							res = brush;
						}
						catch
						{
							res = null;
						}

						return res;
					}
				}
			}
			else if (backdrop.GraphicsBackdropStyle == BackdropStyle.Picture)
			{
				TextureBrush res = new TextureBrush(backdrop.GraphicsPicture);
				PicturePutStyle pictAlign = backdrop.PictureAlignment;

				switch(pictAlign)
				{
					case PicturePutStyle.Stretched:
					{
						res.WrapMode = WrapMode.Clamp;

						// Scale factors map the picture onto the bounds: bounds 200 wide and a
						// picture 100 wide give k1 = 2.
						float k1 = rect.Width / backdrop.GraphicsPicture.Width;
						float k2 = rect.Height / backdrop.GraphicsPicture.Height;
						Matrix maStretch = new Matrix(k1, 0, 0, k2, 0, 0);
						res.MultiplyTransform(maStretch, MatrixOrder.Append);
					}
						break;
					case PicturePutStyle.Tiled:
					{
						res.WrapMode = WrapMode.Tile;
					}
						break;
					default:
						res.WrapMode = WrapMode.Clamp;
						break;
				}

				if (backdrop.InvertedY)
				{
					// Mirrors the picture about a horizontal line. A picture row at y = 0 moves to
					// 2Y + H, and the following shift by -Y places it at Y + H, the bottom edge of
					// the bounds.
					Matrix maFlip = new Matrix(1, 0, 0, -1, 0,
					                           rect.Y * 2 + rect.Height);
					res.MultiplyTransform(maFlip, MatrixOrder.Append);
					res.TranslateTransform(rect.Location.X, -rect.Location.Y, MatrixOrder.Append);
				}
				else
					res.TranslateTransform(rect.Location.X, rect.Location.Y, MatrixOrder.Append);


				if (tr.IsInvertible)
					res.MultiplyTransform(tr, MatrixOrder.Append);

				return res;
			}

			// Any other backdrop style, and any gradient type not handled above, ends here with an
			// exception.
			throw new NotImplementedException(StringTable.GetString(38344));
		}

		public virtual ProjectedPoint GetTextBounds(string text, PointF relativePoint, Shape2 format)
		{
			// The returned point combines the bounds of the text's corner quad with the layout's
			// own bounds.
			TextBounds layout = LayoutText(text, relativePoint, format);
			return new ProjectedPoint(GeometryHelpers.GetQuadBounds(layout.Corners), layout.Bounds);
		}

		#endregion

		internal abstract void SetClipBounds(RectangleF rectangle);
		public abstract void DrawPolyline(Pen pen, PointF[] points, bool swapXY, bool step);
		public abstract void DrawLines(Pen pen, PointF[] points);

		public abstract void FillPolygon(Brush Brush, PointF[] Points);
		public abstract void DrawPath(Pen pen, GraphicsPath path);
		public abstract void FillPath(Brush Brush, GraphicsPath path);
		public abstract void SetAntiAliasMode(AntiAliasMode mode);
		public abstract void Reset();
		public abstract TextBounds LayoutText(string text, PointF relativePoint, Shape2 format);

		public abstract void DrawText(string text, Shape2 format, PointF relativePoint);
		internal abstract void ReleaseResources();
		internal abstract void GetClip(out Region clipRegion, out RectangleF clipRectangle);
	}
}
