/*
 * Abstract drawing surface: subclasses supply clipping, polyline, polygon, path and rectangle
 * drawing, text measuring and text drawing, and anti-alias mode push/pop. The base class only
 * tracks the current clip and derives a simple bounding box from MeasureTextEx.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	internal abstract class Canvas
	{
		protected abstract void ResetClip();
		protected abstract void SetClip(RectangleF rect);

		internal abstract void DrawPolyline(Line pen, PointF[] polyline, bool isClosed, bool isCentered);
		public abstract void FillPolygon(FillStyleDescriptor fillStyle, PointF[] polygon);
		public abstract void FillAndDrawPath(FillStyleDescriptor fillStyle, Line pen, Drawing.PathEx path);
		public abstract void DrawRectangle(Line pen, RectangleF bounds, bool isCentered);
		public abstract void FillRectangle(FillStyleDescriptor fillStyle, RectangleF bounds);

		public abstract void PushAAMode(AntiAliasMode mode);
		public abstract void PopAAMode();

		internal RectangleF? ClipBounds
		{
			get { return _clipBounds; }
			// Assigning the current value does nothing. Otherwise an existing clip is reset before
			// the new one is applied, and assigning null just removes the clip.
			set
			{
				if (_clipBounds == value)
				{
					return;
				}
				if (_clipBounds.HasValue)
				{
					ResetClip();
				}
				if (value.HasValue)
				{
					SetClip(value.Value);
				}
				_clipBounds = value;
			}
		}

		/// <summary>
		/// Reduces the polygon from MeasureTextEx to its axis-aligned bounding box and keeps the
		/// text rectangle as given.
		/// </summary>
		public MeasureTextInfo MeasureText(string text, PointF anchorPoint, TextStyle textStyle)
		{
			var info = this.MeasureTextEx(text, anchorPoint, textStyle);
			return new MeasureTextInfo(GraphicUtils.GetPolygonBounds(info.TextBounds), info.TextRectangle);
		}

		public abstract MeasureTextInfoEx MeasureTextEx(string text, PointF anchorPoint, TextStyle textStyle);

		public abstract void DrawText(string text, TextStyle style, PointF anchorPoint);

		internal abstract void RegisteredDrawStart();

		internal abstract void RegisteredDrawEnd(out Drawing.RegionEx region, out RectangleF bounds);

		private RectangleF? _clipBounds;
	}
}
