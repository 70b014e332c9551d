/*
 * Draws a speech-balloon annotation: a rounded rectangle with a triangular tail at one of eight
 * positions along its sides, filled, outlined and holding text. ReCreatePath sizes the body, then
 * places and clamps the three tail points. It traces the outline clockwise with quarter arcs at
 * the corners, splicing the tail into its side, and stores the text rectangle inside the corners.
 * The constructor builds no path; Render builds it on first use and whenever the DPI or printing
 * flag changes, and property changes rebuild it without a Graphics. Render draws under a saved
 * state with translation and clip, then restores it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Document.Section.Annotations;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Adapters
{
	internal class AnnotationBalloonRenderer : TextAnnotationRenderer<AnnotationBalloon>
	{
		/// <summary>
		/// Tail depth and tail margin, counted in border widths; ReCreatePath multiplies both by
		/// the border width.
		/// </summary>
		private static readonly int TIPMARGIN = 4;
		private static readonly int TIPTAIL = 23;

		/// <summary>
		/// Null until the first Render; once built, it is in device units relative to the balloon's
		/// top-left corner.
		/// </summary>
		private GraphicsPath m_path;
		private bool m_printing;
		private RectangleF m_textRectangle = RectangleF.Empty;

		public AnnotationBalloonRenderer(AnnotationBalloon annotation) : base(annotation)	
		{
			annotation.PropertyChanged += this.Annotation_PropertyChanged;
		}

		private void Annotation_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// With no Graphics, the rebuild uses the Dpi values and a border width of 1.
			ReCreatePath(null, false);
		}

		private void ReCreatePath(Graphics graphics, bool printing)
		{
			RectangleF rect;
			// Stays 1 when no Graphics is given, making the tail depth 23 and the margin 4 device
			// units.
			float borderWidth = 1;
			if (graphics == null)
			{
				DotsPerInch.X = Dpi.DotsPerInchX;
				DotsPerInch.Y = Dpi.DotsPerInchY;
				rect = DeviceUnits.InchesToDevice(Annotation.Bounds);
			}
			else
			{
				DotsPerInch.X = graphics.DpiX;
				DotsPerInch.Y = graphics.DpiY;
				rect = DeviceUnits.InchesToDevice(graphics, Annotation.Bounds, printing);
				borderWidth = DeviceUnits.InchesToDeviceX(graphics, 0.0069444445f, printing);
			}
			float tG = TIPTAIL * borderWidth;
			float mG = TIPMARGIN * borderWidth;

			// cp1 and cp2 are the body's top-left and bottom-right corners. Each case moves one of
			// them inward by tG, leaving a strip on that side for the tail.
			SizeF annotationSize = rect.Size;

			PointF[] points = new PointF[3];
			PointF cp1 = PointF.Empty;
			PointF cp2 = (PointF)annotationSize;

			switch (Annotation.Quadrant)
			{
				// Example: width 123 and tG 23 give (123-23)/4 = 25, so the points are (26,23),
				// (26,1) and (48,23). The body starts at y = 23, and the tip sits above the base's
				// left end, one unit inside the top edge.
				case AnnotationBalloon.BallonQuadrant.TopLeft:
					cp1.Y = tG;

					points[2].X = (annotationSize.Width - tG) / 4 + tG;
					points[2].Y = tG;

					points[0].X = (annotationSize.Width - tG) / 4 + 1;
					points[0].Y = points[2].Y;

					points[1].X = points[0].X;
					points[1].Y = 1;
					break;
				// Base at three quarters of the remaining width, with the tip above the base's
				// right end.
				case AnnotationBalloon.BallonQuadrant.TopRight:
					cp1.Y = tG;

					points[0].X = (annotationSize.Width - tG) / 4 * 3;
					points[0].Y = tG;

					points[2].X = (annotationSize.Width - tG) / 4 * 3 + tG - 1;
					points[2].Y = points[0].Y;

					points[1].X = points[2].X;
					points[1].Y = 1;
					break;
				// The body ends tG above the bottom edge, and the tip points down to one unit
				// above it.
				case AnnotationBalloon.BallonQuadrant.BottomLeft:
					cp2.Y = annotationSize.Height - tG;

					points[0].X = (annotationSize.Width - tG) / 4 + tG - 1;
					points[0].Y = annotationSize.Height - tG;

					points[2].X = (annotationSize.Width - tG) / 4;
					points[2].Y = points[0].Y;

					points[1].X = points[2].X;
					points[1].Y = annotationSize.Height - 1;
					break;
				case AnnotationBalloon.BallonQuadrant.BottomRight:
					cp2.Y = annotationSize.Height - tG;

					points[2].X = (annotationSize.Width - tG) / 4 * 3;
					points[2].Y = annotationSize.Height - tG;

					points[0].X = (annotationSize.Width - tG) / 4 * 3 + tG - 1;
					points[0].Y = points[2].Y;

					points[1].X = points[0].X;
					points[1].Y = annotationSize.Height - 1;
					break;
				// The left and right cases mirror the top and bottom ones on the Y axis, with the
				// tip one unit inside the left or right edge.
				case AnnotationBalloon.BallonQuadrant.LeftTop:
					cp1.X = tG;

					points[2].X = tG;
					points[2].Y = (annotationSize.Height - tG) / 4 - 1;

					points[0].X = tG;
					points[0].Y = (annotationSize.Height - tG) / 4 + tG;

					points[1].X = 1;
					points[1].Y = points[2].Y;
					break;
				case AnnotationBalloon.BallonQuadrant.LeftBottom:
					cp1.X = tG;

					points[2].X = tG;
					points[2].Y = (annotationSize.Height - tG) / 4 * 3;

					points[0].X = tG;
					points[0].Y = (annotationSize.Height - tG) / 4 * 3 + tG - 1;

					points[1].X = 1;
					points[1].Y = points[0].Y;
					break;
				case AnnotationBalloon.BallonQuadrant.RightTop:
					cp2.X = annotationSize.Width - tG;

					points[0].X = annotationSize.Width - tG;
					points[0].Y = (annotationSize.Height - tG) / 4 - 1;

					points[2].X = annotationSize.Width - tG;
					points[2].Y = (annotationSize.Height - tG) / 4 + tG;

					points[1].X = annotationSize.Width - 1;
					points[1].Y = points[0].Y;
					break;
				case AnnotationBalloon.BallonQuadrant.RightBottom:
					cp2.X = annotationSize.Width - tG;

					points[0].X = annotationSize.Width - tG;
					points[0].Y = (annotationSize.Height - tG) / 4 * 3;

					points[2].X = annotationSize.Width - tG;
					points[2].Y = (annotationSize.Height - tG) / 4 * 3 + tG - 1;

					points[1].X = annotationSize.Width - 1;
					points[1].Y = points[2].Y;
					break;
			}

			// Clamp the tail coordinates along its side into [mG, size - mG]; with mG = 4 and
			// width 123, X values are held between 4 and 119.
			switch (Annotation.Quadrant)
			{
				case AnnotationBalloon.BallonQuadrant.TopLeft:
				case AnnotationBalloon.BallonQuadrant.TopRight:
				case AnnotationBalloon.BallonQuadrant.BottomLeft:
				case AnnotationBalloon.BallonQuadrant.BottomRight:
					if (points[0].X < mG)
					{
						points[0].X = mG;
					}
					if (points[0].X > annotationSize.Width - mG)
					{
						points[0].X = annotationSize.Width - mG;
					}

					if (points[1].X < mG)
					{
						points[1].X = mG;
					}
					if (points[1].X > annotationSize.Width - mG)
					{
						points[1].X = annotationSize.Width - mG;
					}

					if (points[2].X < mG)
					{
						points[2].X = mG;
					}
					if (points[2].X > annotationSize.Width - mG)
					{
						points[2].X = annotationSize.Width - mG;
					}
					break;
				case AnnotationBalloon.BallonQuadrant.LeftTop:
				case AnnotationBalloon.BallonQuadrant.LeftBottom:
				case AnnotationBalloon.BallonQuadrant.RightTop:
				case AnnotationBalloon.BallonQuadrant.RightBottom:
					if (points[0].Y < mG)
					{
						points[0].Y = mG;
					}
					if (points[0].Y > annotationSize.Height - mG)
					{
						points[0].Y = annotationSize.Height - mG;
					}

					if (points[1].Y < mG)
					{
						points[1].Y = mG;
					}
					if (points[1].Y > annotationSize.Height - mG)
					{
						points[1].Y = annotationSize.Height - mG;
					}

					if (points[2].Y < mG)
					{
						points[2].Y = mG;
					}
					if (points[2].Y > annotationSize.Height - mG)
					{
						points[2].Y = annotationSize.Height - mG;
					}
					break;
			}

			if (m_path != null)
			{
				m_path.Dispose();
			}
			m_path = new GraphicsPath();

			// bR6 is the corner radius and bR its diameter, the box of each quarter arc; with mG =
			// 4 they are 12 and 24.
			float bR6 = mG * 3.0f;
			float bR = bR6 * 2.0f;

			// The body's edges moved inward by the radius, where straight sides meet the corner
			// arcs. With cp1 = (0,23), cp2 = (123,80) and radius 12, tX, uS, tY and uY are 12,
			// 111, 35 and 68.
			float tX = cp1.X + bR6;
			float uS = cp2.X - bR6;
			float tY = cp1.Y + bR6;
			float uY = cp2.Y - bR6;

			m_path.StartFigure();
			// Every case traces the outline clockwise, so the tail points are added in the
			// direction their side is walked: rightward on top, down on the right, leftward on the
			// bottom, up on the left. The point order chosen above matches this, so the tail joins
			// without crossing the outline.
			switch (Annotation.Quadrant)
			{
				case AnnotationBalloon.BallonQuadrant.TopLeft:
				case AnnotationBalloon.BallonQuadrant.TopRight:
					m_path.Transform(new Matrix(0, 0, 0, 0, rect.X, rect.Y));
					m_path.AddArc(cp1.X, uY - bR6, bR, bR, 90, 90);
					m_path.AddLine(cp1.X, uY, cp1.X, tY);
					m_path.AddArc(cp1.X, cp1.Y, bR, bR, 180, 90);
					m_path.AddLine(tX, cp1.Y, points[0].X, cp1.Y);
					m_path.AddLines(points);
					m_path.AddLine(points[2].X, cp1.Y, uS, cp1.Y);
					m_path.AddArc(uS - bR6, cp1.Y, bR, bR, 270, 90);
					m_path.AddLine(cp2.X, tY, cp2.X, uY);
					m_path.AddArc(uS - bR6, uY - bR6, bR, bR, 0, 90);
					m_path.AddLine(uS, cp2.Y, tX, cp2.Y);
					break;
				case AnnotationBalloon.BallonQuadrant.BottomLeft:
				case AnnotationBalloon.BallonQuadrant.BottomRight:
					m_path.AddLine(tX, cp1.Y, uS, cp1.Y);
					m_path.AddArc(uS - bR6, cp1.Y, bR, bR, 270, 90);
					m_path.AddLine(cp2.X, tY, cp2.X, uY);
					m_path.AddArc(uS - bR6, uY - bR6, bR, bR, 0, 90);
					m_path.AddLine(uS, cp2.Y, points[0].X, cp2.Y);
					m_path.AddLines(points);
					m_path.AddLine(points[2].X, cp2.Y, tX, cp2.Y);
					m_path.AddArc(cp1.X, uY - bR6, bR, bR, 90, 90);
					m_path.AddLine(cp1.X, uY, cp1.X, tY);
					m_path.AddArc(cp1.X, cp1.Y, bR, bR, 180, 90);
					break;
				case AnnotationBalloon.BallonQuadrant.LeftTop:
				case AnnotationBalloon.BallonQuadrant.LeftBottom:
					m_path.Transform(new Matrix(0, 0, 0, 0, rect.X, rect.Y));
					m_path.AddLine(tX, cp1.Y, uS, cp1.Y);
					m_path.AddArc(uS - bR6, cp1.Y, bR, bR, 270, 90);
					m_path.AddLine(cp2.X, tY, cp2.X, uY);
					m_path.AddArc(uS - bR6, uY - bR6, bR, bR, 0, 90);
					m_path.AddLine(uS, cp2.Y, tX, cp2.Y);
					m_path.AddArc(cp1.X, uY - bR6, bR, bR, 90, 90);
					m_path.AddLine(cp1.X, uY, points[0].X, points[0].Y);
					m_path.AddLines(points);
					m_path.AddLine(points[2].X, points[2].Y, cp1.X, tY);
					m_path.AddArc(cp1.X, cp1.Y, bR, bR, 180, 90);
					break;
				case AnnotationBalloon.BallonQuadrant.RightTop:
				case AnnotationBalloon.BallonQuadrant.RightBottom:
					m_path.AddLine(tX, cp1.Y, uS, cp1.Y);
					m_path.AddArc(uS - bR6, cp1.Y, bR, bR, 270, 90);
					m_path.AddLine(cp2.X, tY, points[0].X, points[0].Y);
					m_path.AddLines(points);
					m_path.AddLine(points[2].X, points[2].Y, cp2.X, uY);
					m_path.AddArc(uS - bR6, uY - bR6, bR, bR, 0, 90);
					m_path.AddLine(uS, cp2.Y, tX, cp2.Y);
					m_path.AddArc(cp1.X, uY - bR6, bR, bR, 90, 90);
					m_path.AddLine(cp1.X, uY, cp1.X, tY);
					m_path.AddArc(cp1.X, cp1.Y, bR, bR, 180, 90);
					break;
				// A quadrant matching no case gives a plain rounded rectangle over the full size,
				// with no tail.
				default:
					m_path.AddLine(tX, cp1.Y, uS, cp1.Y);
					m_path.AddArc(uS - bR6, cp1.Y, bR, bR, 270, 90);
					m_path.AddLine(cp2.X, tY, cp2.X, uY);
					m_path.AddArc(uS - bR6, uY - bR6, bR, bR, 0, 90);
					m_path.AddLine(uS, cp2.Y, tX, cp2.Y);
					m_path.AddArc(cp1.X, uY - bR6, bR, bR, 90, 90);
					m_path.AddLine(cp1.X, uY, cp1.X, tY);
					m_path.AddArc(cp1.X, cp1.Y, bR, bR, 180, 90);
					break;
			}

			// The text area is the body inset by the corner radius on every side, in the same
			// origin-relative coordinates as the path.
			m_textRectangle = new RectangleF(tX, tY, uS - tX, uY - tY);
			m_path.CloseFigure();
		}
		
		/// <summary>
		/// Renders the annotation.
		/// </summary>
		public override void Render(Graphics graphics, PointF location, bool printing, bool evaluation)
		{
			// Rebuild when nothing is cached yet, when the path was built for another DPI, or when
			// it was built for the other printing mode.
			if (m_path == null || DotsPerInch.X != graphics.DpiX || DotsPerInch.Y != graphics.DpiY || m_printing != printing)
			{
				m_printing = printing;
				ReCreatePath(graphics, printing);
			}
			// A fixed border width in inches converted to device X units; it is computed
			// separately from the width ReCreatePath used for the tail sizes.
			var borderWidth = DeviceUnits.InchesToDeviceX(graphics, 0.0069444445f, printing);

			using (var pen = new Pen(Annotation.Border.Color, borderWidth))
			using (var brush = new SolidBrush(Annotation.Color))
			using (var brushText = new SolidBrush(Annotation.TextColor))
			{
				// Saves the current state of the graphics object.
				var state = graphics.Save();

				// Measure and draw the note into the graphics object.
				var offsetDev = DeviceUnits.InchesToDevice(graphics, location, printing) + (SizeF)DeviceUnits.InchesToDevice(graphics, Annotation.Bounds.Location, printing);
				// The path and the text rectangle are both origin-relative, so this one
				// translation places both; Restore below removes it together with the clip.
				graphics.TranslateTransform(offsetDev.X, offsetDev.Y);

				// The clip covers the annotation's own size at the translated origin.
				var clip = DeviceUnits.InchesToDevice(graphics, new RectangleF(PointF.Empty, Annotation.Bounds.Size), printing);
				clip.Inflate(2, 2); //inflate clip rect because some parts of the border are drawn outside clipping region

				graphics.SetClip(clip);
				graphics.FillPath(brush, m_path);
				graphics.DrawPath(pen, m_path);
				
				graphics.DrawString(Annotation.Text, GdiConversions.ToGdi(Annotation.Font), brushText, m_textRectangle, GdiConversions.ToGdi(Annotation.Format));

				// Restores the graphics object.
				graphics.Restore(state);
			}
		}
	}
}
