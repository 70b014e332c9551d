/*
 * Implements a PrimitiveRenderer whose drawing, filling, clipping, anti-alias and flush overrides
 * accept their arguments and do nothing. Only the two query methods produce values: text
 * measurement yields a default layout, and clip queries yield a new region with empty bounds.
 */
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class NoOpRenderer : PrimitiveRenderer
	{
		protected override void OnFitBoundsChanged(RectangleF rect)
		{
		}

		protected override void PopAllClipBounds()
		{
		}

		internal override void DrawPolyLine(StrokeStyle pen, PointF[] polyline, bool isClosed, bool isCentered)
		{
		}

		public override void FillPolygon(FillStyle2 fillStyle, PointF[] polygon)
		{
		}

		public override void FillAndDrawPath(FillStyle2 fillStyle, StrokeStyle pen, PathEx path)
		{
		}

		public override void DrawRectangle(StrokeStyle pen, RectangleF bounds, bool isCentered)
		{
		}

		public override void FillRectangle(FillStyle2 fillStyle, RectangleF bounds)
		{
		}

		/// <summary>
		/// Push and pop keep no stack here, so unbalanced pairs have no effect.
		/// </summary>
		public override void PushAAMode(AntiAliasMode mode)
		{
		}

		public override void PopAAMode()
		{
		}

		public override TextLayout2 MeasureTextEx(string text, PointF anchorPoint, TextStyle2 textStyle)
		{
			// Callers get the type's default value, not a measured layout.
			return default(TextLayout2);
		}

		public override void DrawText(string text, TextStyle2 style, PointF anchorPoint)
		{
		}

		internal override void Flush()
		{
		}

		/// <summary>
		/// The C# language requires out parameters to be assigned before returning, so both get
		/// placeholder values: a newly created RegionEx and a rectangle of zero location and size.
		/// </summary>
		internal override void GetClipRegion(out RegionEx region, out RectangleF bounds)
		{
			region = new RegionEx();
			bounds = RectangleF.Empty;
		}
	}
}
