/*
 * Renderers that draw nothing and only change the shared RenderContext state: fore and back color,
 * text angle, the clip region stack, text alignment and reading direction. Text and shape items
 * drawn later read this state. Each setting stays in effect until a later item changes it, so the
 * order of items in the stream decides what a drawn item looks like.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace GrapeCity.QuaveRen.Document.Section.CanvasRenderers
{
	/// <summary>
	/// Summary description for ForeColorRenderer.
	/// </summary>
	internal sealed class ForeColorRenderer : CanvasRenderer<ForeColor>
	{
		protected override void RenderImpl(RenderContext context, ForeColor item)
		{
			context.ForeColor = item.Color;
		}
	}

	/// <summary>
	/// Summary description for BackColorRenderer.
	/// </summary>
	internal sealed class BackColorRenderer : CanvasRenderer<BackColor>
	{
		protected override void RenderImpl(RenderContext context, BackColor canvas)
		{
			context.BackColor = canvas.Color;
		}
	}

	/// <summary>
	/// Summary description for TextAngleRenderer.
	/// </summary>
	internal sealed class TextAngleRenderer : CanvasRenderer<TextAngle>
	{
		protected override void RenderImpl(RenderContext context, TextAngle canvas)
		{
			context.TextAngle = canvas.Angle;
		}
	}

	/// <summary>
	/// Summary description for ClipRectRenderer.
	/// </summary>
	internal sealed class ClipRectRenderer : CanvasRenderer<ClipRect>
	{
		protected override void RenderImpl(RenderContext context, ClipRect canvas)
		{
			// A push saves the current clip on the context stack. Any other type pops the most
			// recent saved clip and replaces the current one with it, so pushes and pops need to
			// pair up. A pop on an empty stack leaves the clip unchanged.
			if (CanvasType.PushClipRect == canvas.Type)
			{
				// push the current graphics clip rect
				Region region = context.Graphics.Clip;

				// Graphics.Clip returns a new Region, so later clip changes do not alter the saved
				// value.
				context.stkClipRegions.Push(region);
			}
			else // CanvasType.PopClipRect == canvas.Type
			{
				if (0 < context.stkClipRegions.Count)
				{
					Region region = (Region)context.stkClipRegions.Pop();

					context.Graphics.SetClip(region, CombineMode.Replace);
				}
			}
		}
	}

	/// <summary>
	/// Summary description for AlignRenderer.
	/// </summary>
	internal sealed class AlignRenderer : CanvasRenderer<Align>
	{
		protected override void	RenderImpl(RenderContext context, Align canvasItem)
		{
			// Horizontal types set TextAlignment and vertical types set VerticalTextAlignment, so
			// one setting of each kind can be in effect at once. The justify types also set
			// TextJustify to Auto, Distribute or DistributeAllLines. Left, Center and Right leave
			// TextJustify at its last value. Any other type changes nothing.
			switch (canvasItem.Type)
			{
				// textbox align
				case CanvasType.AlignLeft:
					context.TextAlignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Left;
					break;

				case CanvasType.AlignCenter:
					context.TextAlignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Center;
					break;

				case CanvasType.AlignRight:
					context.TextAlignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Right;
					break;

				case CanvasType.AlignJustify:
					context.TextAlignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Justify;
					context.TextJustify = GrapeCity.QuaveRen.Drawing.TextJustify.Auto;
					break;

				// vertical align in textbox
				case CanvasType.AlignTop:
					context.VerticalTextAlignment = GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Top;
					break;

				case CanvasType.AlignMiddle:
					context.VerticalTextAlignment = GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Middle;
					break;

				case CanvasType.AlignBottom:
					context.VerticalTextAlignment = GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Bottom;
					break;

				case CanvasType.JustifyDistribute:
					context.TextAlignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Justify;
					context.TextJustify = GrapeCity.QuaveRen.Drawing.TextJustify.Distribute;
					break;

				case CanvasType.JustifyDistributeAllLines:
					context.TextAlignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Justify;
					context.TextJustify = GrapeCity.QuaveRen.Drawing.TextJustify.DistributeAllLines;
					break;
			}
		}
	}

	/// <summary>
	/// Summary description for RTLRenderer.
	/// </summary>
	internal sealed class RTLRenderer : CanvasRenderer<RTL>
	{
		protected override void RenderImpl(RenderContext context, RTL canvas)
		{
			// Only the two direction types have an effect: RightToLeft becomes true or false. Any
			// other type leaves it unchanged.
			switch( canvas.Type )
			{
				case CanvasType.RightToLeft:
				case CanvasType.LeftToRight:
					context.RightToLeft = ( canvas.Type == CanvasType.RightToLeft );
					break;
			}
		}
	}
}
