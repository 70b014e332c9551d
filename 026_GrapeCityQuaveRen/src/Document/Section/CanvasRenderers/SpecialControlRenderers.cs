using System;
using System.Security;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Document.Section.CanvasRenderers
{
	/// <summary>
	/// Summary description for BackStyleRenderer.
	/// </summary>
	internal sealed class BackStyleRenderer : CanvasRenderer<BackStyle>
	{
		protected override void RenderImpl(RenderContext context, BackStyle canvas)
		{
			context.BackStyleTransparent = CanvasType.BackStyleTransparent == canvas.Type;
		}
	}

	/// <summary>
	/// Summary description for WordWrapRenderer.
	/// </summary>
	internal sealed class WordWrapRenderer : CanvasRenderer<WordWrap>
	{
		protected override void RenderImpl(RenderContext context, WordWrap canvas)
		{
			// Other types leave the current wrap mode unchanged.
			switch( canvas.Type )
			{
				case CanvasType.WordWrapOn:
					context.WrapMode = WrapMode.WordWrap;
					break;

				case CanvasType.WordWrapOff:
					context.WrapMode = WrapMode.NoWrap;
					break;
			}
		}
	}

	/// <summary>
	/// Summary description for WrapModeRenderer.
	/// </summary>
	internal sealed class WrapModeRenderer : CanvasRenderer<WrapModeItem>
	{
		protected override void RenderImpl(RenderContext context, WrapModeItem item)
		{
			// Sets both the wrap mode and the Kinsoku line-breaking flag from a single item.
			context.WrapMode = item.Mode;
			context.EnableKinsoku = item.Kinsoku;
		}
	}

	/// <summary>
	/// Summary description for SelectFontRenderer.
	/// </summary>
	internal sealed class SelectFontRenderer : CanvasRenderer<SelectFont>
	{
		protected override void RenderImpl(RenderContext context, SelectFont canvas)
		{
			// Selects a font by index, which is converted to int before the lookup.
			context.SetFont((int)canvas.FontIndex);
		}
	}

	/// <summary>
	/// Summary description for VerticalTextRenderer.
	/// </summary>
	internal sealed class VerticalTextRenderer : CanvasRenderer<VerticalText>
	{
		protected override void RenderImpl(RenderContext context, VerticalText canvas)
		{
			context.VerticalText = canvas.IsVerticalText;
		}
	}

	/// <summary>
	/// Summary description for PenStyleRenderer.
	/// </summary>
	internal sealed class PenStyleRenderer : CanvasRenderer<PenStyle>
	{
		protected override void RenderImpl(RenderContext context, PenStyle canvas)
		{
			context.PenStyle = canvas.Style;
		}
	}

	/// <summary>
	/// Summary description for PenWidthRenderer.
	/// </summary>
	internal sealed class PenWidthRenderer : CanvasRenderer<PenWidth>
	{
		protected override void RenderImpl(RenderContext context, PenWidth canvas)
		{
			context.PenThickness = canvas.PenThickness;
		}
	}

	/// <summary>
	/// Summary description for BorderRenderer.
	/// </summary>
	internal sealed class BorderRenderer : CanvasRenderer<BorderItem>
	{
		protected override void RenderImpl(RenderContext context, BorderItem canvas)
		{
			// Bounds are relative to the section, so the context origin is added before drawing.
			var rect = canvas.Bounds;
			// Apply the offset
			rect.Offset(context.origin);
			// Rendering the borders
			canvas.InternalBorder.Render(context.Graphics,
				rect,
				canvas.TopBorderWidth,
				canvas.LeftBorderWidth,
				canvas.BottomBorderWidth,
				canvas.RightBorderWidth,
				context.Printing
			);
		}
	}

	/// <summary>
	/// Summary description for ResetContextRenderer.
	/// </summary>
	internal sealed class ResetContextRenderer : CanvasRenderer<ResetContext>
	{
		protected override void RenderImpl(RenderContext context, ResetContext canvasItem)
		{
			// Returns every text and pen setting to its default, so later items do not inherit
			// earlier state.
			context.Reset();
		}
	}

	/// <summary>
	/// Summary description for SetCharacterSpacingRenderer.
	/// </summary>
	internal sealed class SetCharacterSpacingRenderer : CanvasRenderer<SetCharacterSpacing>
	{
		protected override void RenderImpl(RenderContext context, SetCharacterSpacing canvas)
		{
			context.CharacterSpacing = canvas.CharacterSpacing;
		}
	}

	///	<summary>
	///	Summary description for SetScaleXRenderer.
	///	</summary>
	internal sealed class SetScaleXRenderer : CanvasRenderer<SetScaleX>
	{
		protected override void RenderImpl(RenderContext context, SetScaleX canvas)
		{
			context.ScaleX = canvas.ScaleX;
		}
	}

	///	<summary>
	///	Summary description for SetLineSpacingRenderer.
	///	</summary>
	internal sealed class SetLineSpacingRenderer : CanvasRenderer<SetLineSpacing>
	{
		protected override void RenderImpl(RenderContext context, SetLineSpacing canvas)
		{
			context.LineSpacing = canvas.LineSpacing;
		}
	}

	/// <summary>
	/// Summary description for SetPaddingRenderer.
	/// </summary>
	internal sealed class SetPaddingRenderer : CanvasRenderer<SetPadding>
	{
		protected override void RenderImpl(RenderContext context, SetPadding canvas)
		{
			context.Padding = canvas.Padding;
		}
	}

	/// <summary>
	/// Summary description for TextRenderHintItemRenderer.
	/// </summary>
	internal sealed class TextRenderHintItemRenderer : CanvasRenderer<TextRenderHintItem>
	{
		protected override void RenderImpl(RenderContext context, TextRenderHintItem canvas)
		{
			context.TextRenderHint = canvas.Hint;
		}
	}

	/// <summary>
	/// TabStopsRenderer
	/// </summary>
	internal sealed class TabStopsRenderer : CanvasRenderer<TabStopsItem>
	{
		protected override void RenderImpl(RenderContext context, TabStopsItem item)
		{
			context.TabStops = item.TabStops;
		}
	}
}
