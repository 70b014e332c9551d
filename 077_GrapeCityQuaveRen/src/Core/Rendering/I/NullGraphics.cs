/*
 * Acts as a graphics target that draws nothing: it derives from fnl and overrides drawing,
 * filling, path, text and anti-alias operations with empty bodies. Calls made through it leave no
 * output, and the members that must return something hand back empty values.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Core;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.I
{
	internal sealed class NullGraphics : fnl
	{
		protected override void __n3d0b1af5223bbf054f5dfd58(RectangleF rect)
		{
		}

		protected override void __n41ada064598cacdc267014e0()
		{
		}

		internal override void __n7097acaff887f30a1ada2cdc(foa pen, PointF[] polyline, bool isClosed, bool isCentered)
		{
		}

		public override void FillPolygon(fnm fillStyle, PointF[] polygon)
		{
		}

		public override void FillAndDrawPath(fnm fillStyle, foa pen, PathEx path)
		{
		}

		public override void DrawRectangle(foa pen, RectangleF bounds, bool isCentered)
		{
		}

		public override void FillRectangle(fnm fillStyle, RectangleF bounds)
		{
		}

		public override void PushAAMode(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.AntiAliasMode mode)
		{
		}

		/// <summary>
		/// No mode stack is kept, so pop calls need not match earlier pushes.
		/// </summary>
		public override void PopAAMode()
		{
		}

		public override foj MeasureTextEx(string text, PointF anchorPoint, fol textStyle)
		{
			// Text is never measured; callers receive foj's default value whatever the text or
			// style.
			return default(foj);
		}

		public override void DrawText(string text, fol style, PointF anchorPoint)
		{
		}

		internal override void __nd569f65ac7be64108c26cf33()
		{
		}

		internal override void __n9cc172b43c50670f45051a06(out RegionEx region, out RectangleF bounds)
		{
			// C# requires both out parameters to be assigned before returning, so an empty region
			// and a zero-size rectangle are supplied.
			region = new RegionEx();
			bounds = RectangleF.Empty;
		}
	}
}
