/*
 * Gives every canvas operation an empty body, so code can run against a Canvas while drawing,
 * clipping, antialiasing and registered sessions have no effect.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;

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

		public override void FillPolygon(FillStyleDescriptor fillStyle, PointF[] polygon)
		{
		}

		public override void FillAndDrawPath(FillStyleDescriptor fillStyle, Line pen, PathEx path)
		{
		}

		public override void DrawRectangle(Line pen, RectangleF bounds, bool isCentered)
		{
		}

		public override void FillRectangle(FillStyleDescriptor fillStyle, RectangleF bounds)
		{
		}

		public override void PushAAMode(AntiAliasMode mode)
		{
		}

		public override void PopAAMode()
		{
		}

		public override MeasureTextInfoEx MeasureTextEx(string text, PointF anchorPoint, TextStyle textStyle)
		{
			// Text measurement returns the type's default value instead of an anchored box.
			return default(MeasureTextInfoEx);
		}

		public override void DrawText(string text, TextStyle style, PointF anchorPoint)
		{
		}


		internal override void RegisteredDrawStart()
		{
		}

		internal override void RegisteredDrawEnd(out RegionEx region, out RectangleF bounds)
		{
			// Registered drawing still returns a newly built region and empty bounds, so the out
			// values are never left unset.
			region = new RegionEx();
			bounds = RectangleF.Empty;
		}
	}
}
