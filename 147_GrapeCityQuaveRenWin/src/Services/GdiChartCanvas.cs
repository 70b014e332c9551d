/*
 * GdiChartCanvas draws chart output onto a GDI Graphics by passing every call to a GcChartCanvas
 * built over that Graphics. Between RegisteredDrawStart and RegisteredDrawEnd it also builds, as a
 * union, the area covered by drawn shapes and text. RegisteredDrawEnd hands that area back with
 * its bounds. Outside that pair the region is null and nothing is tracked. The image cache is
 * shared with the inner canvas, and Dispose releases its bitmaps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Numerics;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Drawing;
using GrapeCity.QuaveRen.Chart.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Core.Document.Drawing.GcGdi;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FontResolver;
using GrapeCity.QuaveRen.SectionReportModel.ChartInternal;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using Image = GrapeCity.QuaveRen.Chart.Drawing.Image;
using Matrix = GrapeCity.QuaveRen.Drawing.MatrixEx;
using HatchStyle = GrapeCity.QuaveRen.Chart.Drawing.Drawing2D.HatchStyle;

namespace GrapeCity.QuaveRen.Win.Services
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class GdiChartCanvas : Canvas, IDisposable
	{
		private readonly Graphics _g;
		private readonly GcChartCanvas _canvas;
		/// <summary>
		/// The inner canvas receives this dictionary, and the bitmaps it holds are disposed here in
		/// Dispose.
		/// </summary>
		private readonly Dictionary<Image, GcBitmap> _imagesCache = new Dictionary<Image, GcBitmap>();
		/// <summary>
		/// Non-null only between RegisteredDrawStart and RegisteredDrawEnd. The null checks in the
		/// drawing methods depend on this.
		/// </summary>
		private GrapeCity.QuaveRen.Chart.Drawing.Region _drawingRegion;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public GdiChartCanvas(Graphics g, IFontResolver fonts)
		{
			_g = g;
			// A null resolver falls back to GlobalFonts.Fonts, so a font factory always exists.
			_canvas = new GcChartCanvas(new GcGdiGraphics(g), fonts != null ? new CustomDocumentFontsFactory(fonts) : new CustomDocumentFontsFactory(GlobalFonts.Fonts), _imagesCache);
		}

		/// <summary>
		/// Clearing after disposing means a second Dispose call finds an empty cache and disposes
		/// nothing twice.
		/// </summary>
		public void Dispose()
		{
			foreach (var kvp in _imagesCache)
				kvp.Value.Dispose();
			_imagesCache.Clear();
		}

		public override void SetClip(RectangleF rect)
		{
			_canvas.SetClip(rect);
		}

		public override void ResetClip()
		{
			_canvas.ResetClip();
		}

		public override void DrawPolyline(PointF[] polyline, Color color, int width, LineStyle style, bool isClosed, bool isCentered, LineJoin lineJoin)
		{
			_canvas.DrawPolyline(polyline, color, width, style, isClosed, isCentered, lineJoin);
			// Drawing always happens. The region is updated only while registered drawing is
			// active.
			if (_drawingRegion == null)
				return;
			if (isClosed)
			{
				using (var path = new GraphicsPath())
				{
					path.AddPolygon(polyline);
					_drawingRegion.Union(path);
				}
			}
			else
			{
				using (var path = new GraphicsPath())
				{
					path.AddLines(polyline);
					// An open polyline has no interior, so its outline is widened by a fixed 2
					// units to give it an area.
					path.Widen(2);
					_drawingRegion.Union(path);
				}
			}
		}

		public override void DrawLine(PointF p1, PointF p2, Color color)
		{
			_canvas.DrawLine(p1, p2, color);
		}

		public override void DrawPath(GraphicsPath path, Color color, int width, LineStyle style)
		{
			_canvas.DrawPath(path, color, width, style);
			// The path's own area is added, not the stroked outline at the given width.
			_drawingRegion?.Union(path);
		}

		public override void FillPath(GraphicsPath path, GraphicsPath surroundPath, PointF? centerPoint, Color centerColor, Color[] colors, Matrix3x2 brushTransform)
		{
			_canvas.FillPath(path, surroundPath, centerPoint, centerColor, colors, brushTransform);
			_drawingRegion?.Union(path);
		}

		public override void FillPath(GraphicsPath path, RectangleF bounds, Color[] colors, float[] projections, float angle, Matrix3x2 brushTransform)
		{
			_canvas.FillPath(path, bounds, colors, projections, angle, brushTransform);
			_drawingRegion?.Union(path);
		}

		public override void FillPath(GraphicsPath path, Color color)
		{
			_canvas.FillPath(path, color);
			_drawingRegion?.Union(path);
		}

		public override void FillPath(GraphicsPath path, HatchStyle hatchStyle, Color foreColor, Color backColor)
		{
			_canvas.FillPath(path, hatchStyle, foreColor, backColor);
			_drawingRegion?.Union(path);
		}

		public override void FillPath(GraphicsPath path, Image image, bool repeat, float opacity, Matrix3x2 brushTransform)
		{
			_canvas.FillPath(path, image, repeat, opacity, brushTransform);
			_drawingRegion?.Union(path);
		}

		public override void PushAAMode(AntiAliasMode mode)
		{
			_canvas.PushAAMode(mode);
		}

		public override void PopAAMode()
		{
			_canvas.PopAAMode();
		}

		public override SizeF MeasureText(string text, TextStyle textStyle)
		{
			return _canvas.MeasureText(text, textStyle);
		}

		public override void DrawText(string text, TextStyle textStyle, RectangleF bounds, PointF rotationAnchor)
		{
			_canvas.DrawText(text, textStyle, bounds, rotationAnchor);
			// The text's area is its layout rectangle. When the text is angled, the rectangle is
			// rotated about rotationAnchor, for example by pi/2 radians for 90 degrees.
			using (var path = new GraphicsPath())
			{
				path.AddRectangle(bounds);
				if (textStyle.Angle != 0)
				{
					Matrix3x2 matrix = Matrix3x2.Identity;
					matrix = Matrix.RotateAt(matrix, textStyle.Angle.ToRadians(), rotationAnchor.ToVector());
					path.Transform(matrix);
				}

				_drawingRegion?.Union(path);
			}
		}

		public override void RegisteredDrawStart()
		{
			_canvas.RegisteredDrawStart();
			// Starting again replaces any region from a previous start with a new, empty one.
			_drawingRegion = new Chart.Drawing.Region();
			_drawingRegion.MakeEmpty();
		}

		public override void RegisteredDrawEnd(out Chart.Drawing.Region region, out RectangleF bounds)
		{
			// The inner canvas's outputs are overwritten. The results come only from this class's
			// own region, or null and Empty if no start was made.
			_canvas.RegisteredDrawEnd(out region, out bounds);
			region = null;
			bounds = RectangleF.Empty;
			if (_drawingRegion != null)
			{
				// The caller gets a clone. The tracked original is disposed and cleared, which
				// ends tracking.
				region = _drawingRegion.Clone();
				bounds = _drawingRegion.GetBounds();
				_drawingRegion.Dispose();
				_drawingRegion = null;
			}
		}
	}

	static class NumericExtensions
	{
		public static float ToRadians(this float angle)
		{
			// Degrees to radians, for example 180 becomes about 3.1416.
			return (float)(angle / 180f * Math.PI);
		}
	}
}
