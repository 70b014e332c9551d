/*
 * Abstract drawing surface that concrete canvases implement for lines, polygons, paths, rectangles
 * and text. The base itself only tracks the clip state and derives simple text measurement from
 * the extended measurement. Anti-alias modes are set through a push and pop pair, and registered
 * drawing is bracketed by RegisteredDrawStart and RegisteredDrawEnd, which returns a region and
 * bounds.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	internal abstract class Canvas
	{
		private RectangleF? _clipBounds;
		internal RectangleF? ClipBounds
		{
			get { return _clipBounds; }
			set
			{
				// Assigning the current value does nothing; otherwise any existing clip is reset
				// first, so assigning null only clears it.
				if (_clipBounds == value)
					return;
				if (_clipBounds.HasValue)
					ResetClip();
				if (value.HasValue)
					SetClip(value.Value);
				_clipBounds = value;
			}
		}

		protected Canvas() { }

		protected abstract void ResetClip();
		protected abstract void SetClip(RectangleF rect);

		internal abstract void DrawPolyline(Line pen, PointF[] polyline, bool isClosed, bool isCentered);
		public abstract void DrawPolygon(Line pen, PointF[] polygon);
		public abstract void FillPolygon(FillStyleDescriptor fillStyle, PointF[] polygon);
		public abstract void DrawPath(Line pen, GraphicsPath path);
		public abstract void FillPath(FillStyleDescriptor fillStyle, GraphicsPath path);
		public abstract void DrawRectangle(Line pen, RectangleF bounds, bool isCentered);
		public abstract void FillRectangle(FillStyleDescriptor fillStyle, RectangleF bounds);

		public virtual MeasureTextInfo MeasureText(string text, PointF anchorPoint, TextStyle textStyle)
		{
			MeasureTextInfoEx mtie = MeasureTextEx(text, anchorPoint, textStyle);
			// The measured text polygon is reduced to its bounding rectangle and paired with the
			// text rectangle.
			return new MeasureTextInfo(GraphicUtils.GetPolygonBounds(mtie.TextBounds), mtie.TextRectangle);
		}

		public abstract void PushAAMode(AntiAliasMode mode);
		public abstract void PopAAMode();

		public abstract MeasureTextInfoEx MeasureTextEx(string text, PointF anchorPoint, TextStyle textStyle);
		public abstract void DrawText(string text, TextStyle style, PointF anchorPoint);

		internal abstract void RegisteredDrawStart();
		internal abstract void RegisteredDrawEnd(out Region region, out RectangleF bounds);
	}
}
