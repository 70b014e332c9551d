/*
 * Draws an arrow-shaped annotation with text inside its shaft, using GDI+. ReCreatePath converts
 * the annotation's bounds to device units. It then builds a closed seven-point polygon at the
 * origin and the rectangle for the text, and caches both in fields. The constructor and each
 * PropertyChanged event rebuild them with the Dpi values. Render rebuilds them whenever the target
 * Graphics has another DPI or the printing flag changed. It then moves the origin to the
 * annotation, fills and outlines the path, undoes the move and draws the text in a rectangle
 * offset by the same amount.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Document.Section.Annotations;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Adapters
{
	internal class AnnotationArrowRenderer : TextAnnotationRenderer<AnnotationArrow>
	{
		/// <summary>
		/// Cached outline in device units, relative to the annotation's own top-left corner;
		/// disposed and replaced on each rebuild.
		/// </summary>
		private GraphicsPath m_path;
		/// <summary>
		/// Printing flag that Render last built the path for; compared on every Render call.
		/// </summary>
		private bool m_printing;
		/// <summary>
		/// Text area inside the shaft, in the same origin-relative device units as the path; Render
		/// offsets a copy before drawing.
		/// </summary>
		private RectangleF m_textRectangle = RectangleF.Empty;

		public AnnotationArrowRenderer(AnnotationArrow annotation): base(annotation)
		{
			annotation.PropertyChanged += this.Annotation_PropertyChanged;
			ReCreatePath(null);
		}

		private void Annotation_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ReCreatePath(null);
		}

		/// <summary>
		/// Only the size of the converted bounds is used, because Render applies the position by
		/// translation. DotsPerInch records the DPI the path was built for, so Render can tell when
		/// it is stale.
		/// </summary>
		private void ReCreatePath(Graphics graphics, bool printing)
		{
			RectangleF rect;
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
			}

			SizeF arrowSize = rect.Size;

			// For every direction the vertices run: shaft end, shaft/head corner, barb, tip, barb,
			// shaft/head corner, shaft end.
			PointF[] points = new PointF[7];

			switch (Annotation.ArrowDirection)
			{
				// Example, 100 by 80: the points are (25,80), (25,24), (0,24), (50,0), (100,24),
				// (75,24) and (75,80). The tip is at the top centre, and the text rectangle is
				// (25, 24, 50, 56).
				case ArrowDirection.Right:
					points[0].X = arrowSize.Width * 0.25f;
					points[0].Y = arrowSize.Height;

					points[1].X = points[0].X;
					points[1].Y = arrowSize.Height * 0.3f;

					points[2].X = 0;
					points[2].Y = points[1].Y;

					points[3].X = arrowSize.Width * 0.5f;
					points[3].Y = 0;

					points[4].X = arrowSize.Width;
					points[4].Y = points[1].Y;

					points[5].X = arrowSize.Width * 0.75f;
					points[5].Y = points[1].Y;

					points[6].X = points[5].X;
					points[6].Y = arrowSize.Height;

					m_textRectangle.X = points[1].X;
					m_textRectangle.Y = points[1].Y;
					m_textRectangle.Width = points[5].X - points[1].X;
					m_textRectangle.Height = points[0].Y - points[1].Y;

					break;
				// Tip at the left middle; the head fills the left 30% of the width and the shaft
				// spans 25% to 75% of the height.
				case ArrowDirection.Left:
					points[0].X = arrowSize.Width;
					points[0].Y = arrowSize.Height * 0.25f;

					points[1].X = arrowSize.Width * 0.3f;
					points[1].Y = points[0].Y;

					points[2].X = points[1].X;
					points[2].Y = 0;

					points[3].X = 0;
					points[3].Y = arrowSize.Height * 0.5f;

					points[4].X = points[1].X;
					points[4].Y = arrowSize.Height;

					points[5].X = points[1].X;
					points[5].Y = arrowSize.Height * 0.75f;

					points[6].X = arrowSize.Width;
					points[6].Y = points[5].Y;

					m_textRectangle.X = points[1].X;
					m_textRectangle.Y = points[1].Y;
					m_textRectangle.Width = points[0].X - points[1].X;
					m_textRectangle.Height = points[6].Y - points[1].Y;

					break;
				// Tip at the bottom middle; the head fills the bottom 30% of the height and the
				// text sits in the shaft above it.
				case ArrowDirection.Down:
					points[0].X = arrowSize.Width * 0.25f;
					points[0].Y = 0;

					points[1].X = points[0].X;
					points[1].Y = arrowSize.Height * 0.7f;

					points[2].X = 0;
					points[2].Y = points[1].Y;

					points[3].X = arrowSize.Width * 0.5f;
					points[3].Y = arrowSize.Height;

					points[4].X = arrowSize.Width;
					points[4].Y = points[1].Y;

					points[5].X = arrowSize.Width * 0.75f;
					points[5].Y = points[1].Y;

					points[6].X = points[5].X;
					points[6].Y = 0;

					m_textRectangle.X = points[0].X;
					m_textRectangle.Y = points[0].Y;
					m_textRectangle.Width = points[6].X - points[0].X;
					m_textRectangle.Height = points[1].Y - points[0].Y;

					break;
				// Tip at the right middle; the head fills the right 30% of the width.
				case ArrowDirection.Up:
					points[0].X = 0;
					points[0].Y = arrowSize.Height * 0.25f;

					points[1].X = arrowSize.Width * 0.7f;
					points[1].Y = points[0].Y;

					points[2].X = points[1].X;
					points[2].Y = 0;

					points[3].X = arrowSize.Width;
					points[3].Y = arrowSize.Height * 0.5f;

					points[4].X = points[1].X;
					points[4].Y = arrowSize.Height;

					points[5].X = points[1].X;
					points[5].Y = arrowSize.Height * 0.75f;

					points[6].X = 0;
					points[6].Y = points[5].Y;

					m_textRectangle.X = points[0].X;
					m_textRectangle.Y = points[0].Y;
					m_textRectangle.Width = points[1].X - points[0].X;
					m_textRectangle.Height = points[6].Y - points[0].Y;

					break;
			}

			// A direction matching no case leaves all seven points at (0,0) and keeps the previous
			// text rectangle. The old path is disposed so its GDI+ handle is released before
			// replacement.
			if (m_path != null)
			{
				m_path.Dispose();
			}
			m_path = new GraphicsPath();
			m_path.StartFigure();
			m_path.AddLines(points);
			m_path.CloseFigure();
		}

		private void ReCreatePath(Graphics graphics)
		{
			ReCreatePath(graphics, false);
		}

		/// <summary>
		/// Renders the annotation
		/// </summary>
		public override void Render(Graphics graphics, PointF location, bool printing, bool evaluation)
		{
			// Rebuild when nothing is cached, when the path was built for another DPI (including
			// the Dpi values used by property-change rebuilds), or when it was built for the other
			// printing mode.
			if (m_path == null || DotsPerInch.X != graphics.DpiX || DotsPerInch.Y != graphics.DpiY || m_printing != printing)
			{
				m_printing = printing;
				ReCreatePath(graphics, printing);
			}

			Color color = Annotation.Color;

			PointF locationDev = DeviceUnits.InchesToDevice(graphics, location, printing);
			PointF offsetDev = DeviceUnits.InchesToDevice(graphics, Annotation.Bounds.Location, printing);

			// The path is origin-relative, so this translation places it at the location plus the
			// annotation's offset, both converted from inches.
			graphics.TranslateTransform(offsetDev.X + locationDev.X, offsetDev.Y + locationDev.Y);

			using (var brush = new SolidBrush(color))
			{
				graphics.FillPath(brush, m_path);
			}
			// The border is a fixed width in inches, converted to device X units for this Graphics
			// and printing mode.
			float borderWidth = DeviceUnits.InchesToDeviceX(graphics, 0.0069444445f, printing);
			
			using (var pen = new Pen(Annotation.Border.Color, borderWidth))
			{
				// Bevel joins keep the sharp tip and barb corners from drawing long mitre spikes.
				pen.LineJoin = LineJoin.Bevel;
				graphics.DrawPath(pen, m_path);
			}
			
			// Undo the translation so the caller's transform is left as it was; the text is
			// positioned by offsetting a copy of the cached rectangle instead.
			graphics.TranslateTransform(-(offsetDev.X + locationDev.X), -(offsetDev.Y + locationDev.Y));

			var textRectangle = m_textRectangle;
			textRectangle.Offset(offsetDev.X + locationDev.X, offsetDev.Y + locationDev.Y);

			using (var textBrush = new SolidBrush(Annotation.TextColor))
			{
				graphics.DrawString(Annotation.Text, GdiConversions.ToGdi(Annotation.Font), textBrush, textRectangle, GdiConversions.ToGdi(Annotation.Format));		
			}
		}
	}
}
