/*
 * Wraps a chart canvas so that each drawing call is forwarded to an inner GDI-backed canvas.
 * Between RegisteredDrawStart and RegisteredDrawEnd, the shapes drawn by polylines, paths, fills
 * and text are also unioned into a Region. A caller opens that bracket, draws, then closes it to
 * receive the covered region and its bounding box. Outside the bracket _drawingRegion is null and
 * calls are only forwarded. Dispose releases the bitmaps the inner canvas caches for chart images.
 */
using GrapeCity.QuaveRen.Chart.Drawing;
using GrapeCity.QuaveRen.Chart.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Document.Drawing;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using Region = GrapeCity.QuaveRen.Chart.Drawing.Region;

namespace GrapeCity.QuaveRen.Win.Internal
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class RegionTrackingCanvas : Canvas, IDisposable
	{
		private readonly Graphics _g;
	    private readonly GrapeCity.QuaveRen.SectionReportModel.ChartInternal.GcChartCanvas _canvas;
        private Region _drawingRegion;
	    /// <summary>
	    /// Bitmaps made from chart images, handed to the inner canvas through its constructor; this
	    /// class owns them and releases them in Dispose.
	    /// </summary>
	    private readonly Dictionary<GrapeCity.QuaveRen.Chart.Drawing.Image, Documents.Imaging.GcBitmap> _imagesCache = new Dictionary<GrapeCity.QuaveRen.Chart.Drawing.Image, Documents.Imaging.GcBitmap>();

		[EditorBrowsable(EditorBrowsableState.Never)]
		public RegionTrackingCanvas(Graphics g, IFontResolver fonts)
		{
			_g = g;
			var gcGraphics = new GrapeCity.QuaveRen.Core.Document.Drawing.GcGdi.GcGdiGraphics(g);
			// A null font resolver falls back to the global font collection, so the inner canvas
			// always receives a font factory.
			_canvas = new GrapeCity.QuaveRen.SectionReportModel.ChartInternal.GcChartCanvas(gcGraphics, fonts != null
				? new GrapeCity.QuaveRen.FontResolver.CustomDocumentFontsFactory(fonts)
				: new GrapeCity.QuaveRen.FontResolver.CustomDocumentFontsFactory(GlobalFonts.Fonts)
				, _imagesCache);
		}

	    public void Dispose()
	    {
            foreach (var item in _imagesCache)
                item.Value.Dispose();
            // Clearing after disposing keeps a second Dispose call from disposing the same bitmaps
            // again.
            _imagesCache.Clear();
	    }

		public override void SetClip(RectangleF rect)
		{
            this._canvas.SetClip(rect);
		}

		public override void ResetClip()
		{
            this._canvas.ResetClip();
		}

		public override void DrawPolyline(PointF[] polyline, Color color, int width, LineStyle style, bool isClosed, bool isCentered, LineJoin lineJoin)
		{
		    this._canvas.DrawPolyline(polyline, color, width, style, isClosed, isCentered, lineJoin);

		    // With no registered draw open there is no region to grow, so the polyline is only
		    // drawn.
		    if (_drawingRegion == null)
		        return;
            // A closed polyline joins the region as a polygon, so its whole interior counts as
            // covered area.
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
                    // An open polyline has no interior, so its outline is widened by a 2-unit pen
                    // to give it a thin band of area the region can hold.
                    path.Widen(2f);
                    _drawingRegion.Union(path);
                }
            }
        }

		public override void DrawLine(PointF p1, PointF p2, Color color)
		{
		    this._canvas.DrawLine(p1, p2, color);
		}

		public override void DrawPath(GraphicsPath path, Color color, int width, LineStyle style)
		{
		    this._canvas.DrawPath(path, color, width, style);
            _drawingRegion?.Union(path);
		}

		public override void FillPath(GraphicsPath path, GraphicsPath surroundPath, PointF? centerPoint, Color centerColor, Color[] colors, Matrix3x2 brushTransform)
		{
		    this._canvas.FillPath(path, surroundPath, centerPoint, centerColor, colors, brushTransform);
            _drawingRegion?.Union(path);
		}

		public override void FillPath(GraphicsPath path, RectangleF bounds, Color[] colors, float[] projections, float angle, Matrix3x2 brushTransform)
		{
		    this._canvas.FillPath(path, bounds, colors, projections, angle, brushTransform);
            _drawingRegion?.Union(path);
        }

		public override void FillPath(GraphicsPath path, Color color)
		{
		    this._canvas.FillPath(path, color);
            _drawingRegion?.Union(path);
        }

		public override void FillPath(GraphicsPath path, HatchStyle hatchStyle, Color foreColor, Color backColor)
		{
		    this._canvas.FillPath(path, hatchStyle, foreColor, backColor);
            _drawingRegion?.Union(path);
		}

		public override void FillPath(GraphicsPath path, GrapeCity.QuaveRen.Chart.Drawing.Image image, bool repeat, float opacity, Matrix3x2 brushTransform)
		{
		    this._canvas.FillPath(path, image, repeat, opacity, brushTransform);
            _drawingRegion?.Union(path);
        }

		public override void PushAAMode(AntiAliasMode mode)
		{
            this._canvas.PushAAMode(mode);
		}

		public override void PopAAMode()
		{
            this._canvas.PopAAMode();
		}

		public override SizeF MeasureText(string text, TextStyle textStyle)
		{
			return this._canvas.MeasureText(text, textStyle);
		}

		public override void DrawText( string text, TextStyle textStyle, RectangleF bounds, PointF rotationAnchor)
		{
			this._canvas.DrawText(text, textStyle, bounds, rotationAnchor);
			using (var path = new GraphicsPath())
			{
				path.AddRectangle(bounds);
				// Rotated text covers a rotated box, so the bounds rectangle is turned by the
				// style angle about the rotation anchor before it joins the region.
				if (textStyle.Angle != 0f)
				{
					var matrix = Matrix3x2.Identity;
					matrix = MatrixEx.RotateAt(matrix, textStyle.Angle.ToRadians(), rotationAnchor.ToVector(), MatrixOrderEx.Prepend);
					path.Transform(matrix);
				}

				_drawingRegion?.Union(path);
			}
		}

        /// <summary>
        /// Starts the bracket with an empty region, so the result at the end is the union of only
        /// the shapes drawn in between.
        /// </summary>
        public override void RegisteredDrawStart()
        {
            this._canvas.RegisteredDrawStart();
            _drawingRegion = new Region();
            _drawingRegion.MakeEmpty();
        }

        /// <summary>
        /// The caller receives this class's own tracking rather than the inner canvas's values:
        /// null and empty bounds when no bracket was open, otherwise a clone of the tracked region
        /// that the caller owns, plus its bounding box.
        /// </summary>
        public override void RegisteredDrawEnd(out Region region, out RectangleF bounds)
        {
            this._canvas.RegisteredDrawEnd(out region, out bounds);

            if (_drawingRegion == null)
            {
                region = null;
                bounds = RectangleF.Empty;
                return;
            }
		    
		    region = _drawingRegion.Clone();
            bounds = _drawingRegion.GetBounds();
		    // The tracked region is released and set back to null, so later drawing is only
		    // forwarded until the next RegisteredDrawStart.
		    _drawingRegion.Dispose();
		    _drawingRegion = null;
        }
    }

    static class AngleExtensions
	{
		public static float ToRadians(this float angle)
		{
			// Degrees to radians: 90 becomes 90 / 180 × π ≈ 1.5708.
			return (float)(angle / 180f * Math.PI);
		}
	}
}
