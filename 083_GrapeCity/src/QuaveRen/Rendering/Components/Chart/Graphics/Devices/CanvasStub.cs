/*
 * Stands in for a Canvas that never draws. Every clipping, drawing, fill, text and anti-alias call
 * returns without doing anything, and text measurement returns a default result. Registered
 * drawing reports an empty region and empty bounds.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Devices
{
	internal sealed class CanvasStub : Canvas
	{
		protected override void SetClip(RectangleF rect)
		{
		}

		protected override void ResetClip()
		{
		}

		internal override void DrawPolyline(Line pen, PointF[] polyline, bool isClosed, bool isCentered)
		{
		}

		public override void DrawPolygon(Line pen, PointF[] polygon)
		{
		}

		public override void FillPolygon(FillStyleDescriptor fillStyle, PointF[] polygon)
		{
		}

		public override void DrawPath(Line pen, GraphicsPath path)
		{
		}

		public override void FillPath(FillStyleDescriptor fillStyle, GraphicsPath path)
		{
		}

		public override void DrawRectangle(Line pen, RectangleF bounds, bool isCentered)
		{
		}

		public override void FillRectangle(FillStyleDescriptor fillStyle, RectangleF bounds)
		{
		}

		/// <summary>
		/// Push and pop keep no stack, so unbalanced calls have no effect here.
		/// </summary>
		public override void PushAAMode(AntiAliasMode mode)
		{
		}

		public override void PopAAMode()
		{
		}

		public override MeasureTextInfoEx MeasureTextEx(string text, PointF anchorPoint, TextStyle textStyle)
		{
			// Callers get the type's default value, not a measured size.
			return default(MeasureTextInfoEx);
		}

		public override void DrawText(string text, TextStyle style, PointF anchorPoint)
		{
		}

		/// <summary>
		/// Keeps no state, so RegisteredDrawEnd gives the same empty result whether or not this was
		/// called first.
		/// </summary>
		internal override void RegisteredDrawStart()
		{
		}

		internal override void RegisteredDrawEnd(out Region region, out RectangleF bounds)
		{
			// A new Region with no arguments is infinite, so it is made empty to match the empty
			// bounds.
			region = new Region();
			region.MakeEmpty();
			bounds = RectangleF.Empty;
		}
	}
}
