/*
 * Text-drawing canvas items are each turned into an RText paragraph and drawn at the item's bounds
 * shifted by context.origin. Font, colors, alignment, wrapping, spacing and padding come from the
 * current RenderContext state, which items handled by ForeColorRenderer, AlignRenderer and similar
 * renderers set. DrawTextLink and DrawText2 draw through Utility.RenderWithScale, which applies
 * the context's horizontal scale, while DrawText and TextOut draw directly without it.
 * NullRenderer draws nothing. In every text renderer a SelectionOffset of -1 means no selection.
 */
using System;
using System.Security;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace GrapeCity.QuaveRen.Document.Section.CanvasRenderers
{
	/// <summary>
	/// Summary description for NullRenderer.
	/// </summary>
	
	///	<summary>
	///	@internal
	///	</summary>
	internal class NullRenderer : ICanvasRenderer
	{
		/// <summary>
		/// Leaves both the context state and the graphics unchanged.
		/// </summary>
		public void Render(RenderContext context, CanvasItem canvasItem)
		{
			/// do nothing
		}
	}

	/// <summary>
	/// Summary description for DrawTextLinkRenderer.
	/// </summary>
	///	<summary>
	///	@internal
	///	</summary>
	internal sealed class DrawTextLinkRenderer : CanvasRenderer<DrawTextLink>
	{
		/// <summary>
		/// Uses the context font and colors unless the page's user preferences turn on hyperlink
		/// settings; then the preference colors replace both colors and the underline state is
		/// forced to match the preference.
		/// </summary>
		protected override void RenderImpl(RenderContext context, DrawTextLink canvas)
		{
			Color fontColor = context.ForeColor;
			Color backColor = context.BackColor;
			var gdiFont = context.Font;
			if( canvas.Page.UserPreferences != null && canvas.Page.UserPreferences.UseHyperLinkSettings )
			{
				var prefs = canvas.Page.UserPreferences;
				fontColor = prefs.HyperLinkForeColor;
				backColor = prefs.HyperLinkBackColor;

				// A new Font is built only when the underline state differs. For example, a Bold
				// context font with HyperLinkUnderline true becomes Bold|Underline, and
				// Bold|Underline with the preference false keeps Bold and clears only the
				// underline bit.
				if( prefs.HyperLinkUnderline != context.Font.Underline )
				{
					var style = prefs.HyperLinkUnderline ? FontStyle.Underline | context.Font.Style : context.Font.Style & ~FontStyle.Underline;
					gdiFont = new Font( context.Font, style );
				}
			}

			RText rtext = new RText(canvas.Text,
				gdiFont,
				fontColor)
				{
					BackColor = backColor,
					Printing = context.Printing,
					TextAngle = context.TextAngle,
					VerticalText = context.VerticalText,
					WrapMode = context.WrapMode,
					Kinsoku = context.EnableKinsoku,
					Alignment = context.TextAlignment,
					TextJustify = context.TextJustify,
					VertAlignment = context.VerticalTextAlignment,
					RightToLeft = context.RightToLeft,
					CharacterSpacing = context.CharacterSpacing,
					LineSpacing = context.LineSpacing,
					Padding = (context.Padding).ToGdiPadding()
				};
			// Any offset other than -1 sets the selection range and applies the search highlight
			// colors to it.
			if (canvas.SelectionOffset != -1)
			{
				rtext.Selection = new RText.SelectionRange(canvas.SelectionOffset, canvas.SelectionLength);
				DrawText.ApplySearchHighlightColors(context, canvas, rtext);
			}
			// Bounds are page-relative, so origin is added before scaling and drawing.
			RectangleF rect = canvas.Bounds;
			rect.Offset(context.origin);
			Utility.RenderWithScale(context, rect, rtext);
		}
	}

	/// <summary>
	/// Summary description for DrawTextRenderer.
	/// </summary>
	///	<summary>
	///	@internal
	///	</summary>
	internal sealed class DrawTextRenderer : CanvasRenderer<DrawText>
	{
		/// <summary>
		/// Widens or heightens the bounds so the measured string fits, but never shrinks them.
		/// </summary>
		protected override void RenderImpl(RenderContext context, DrawText canvas)
		{
			RectangleF rect = canvas.Bounds;

			rect.Offset(context.origin);

			// The measured size is divided by the DPI before it is compared with the bounds. For
			// example, a string measuring 192 wide at DpiX 96 counts as width 2.
			SizeF tsize = context.Graphics.MeasureString(canvas.Text, context.Font);

			// The right edge is saved before widening so that right-aligned text grows to the
			// left. For example, X 1 and width 2 (right edge 3) widened to 3 moves X to 0.
			float right = rect.Right;
			rect.Width = Math.Max(rect.Width, tsize.Width / context.Graphics.DpiX);
			rect.Height = Math.Max(rect.Height, tsize.Height / context.Graphics.DpiY);

			if (context.TextAlignment == GrapeCity.QuaveRen.Drawing.TextAlignment.Right)
				rect.X = right - rect.Width;

			RText rtext = new RText(canvas.Text,
									context.Font,
									context.ForeColor)
									{
										Printing = context.Printing,
										TextAngle = context.TextAngle,
										WrapMode = context.WrapMode,
										Kinsoku = context.EnableKinsoku,
										Alignment = context.TextAlignment,
										TextJustify = context.TextJustify,
										VertAlignment = context.VerticalTextAlignment,
										RightToLeft = context.RightToLeft,
										CharacterSpacing = context.CharacterSpacing,
										LineSpacing = context.LineSpacing
									};
			if (canvas.SelectionOffset != -1)
			{
				rtext.Selection = new RText.SelectionRange(canvas.SelectionOffset, canvas.SelectionLength);
				DrawText.ApplySearchHighlightColors(context, canvas, rtext);
			}
			// Draws without RenderWithScale, so ScaleX has no effect on this item.
			rtext.Render(context.graphicsCache, rect);
		}
	}

	/// <summary>
	/// DrawText2Renderer
	/// </summary>
	///	<summary>
	///	@internal
	///	</summary>
	internal sealed class DrawText2Renderer : CanvasRenderer<DrawText2>
	{
		/// <summary>
		/// Null or empty text draws nothing and skips the height measurement as well.
		/// </summary>
		protected override void RenderImpl(RenderContext context, DrawText2 canvasItem)
		{
			if (string.IsNullOrEmpty(canvasItem.Text))
				return;

			// Auto-shrink is used only when the Autoshrink hint is set and the angle is 0.
			// Otherwise a non-empty tab-stop array picks the RText constructor that takes the
			// stops converted to RText.TabStop.
			var autoFit = (context.TextRenderHint & TextRenderHint.Autoshrink) != 0 && context.TextAngle == 0;
			var tabStops = context.TabStops;
			var drawParagraph = autoFit ? new RTextWithAutoFit(canvasItem.Text, context.Font, context.ForeColor) :
				tabStops is null || tabStops.Length == 0 ? new RText(canvasItem.Text, context.Font, context.ForeColor) :
				new RText(canvasItem.Text, context.Font, context.ForeColor, tabStops.Select(t => new RText.TabStop(t.Position, (RText.TabType)t.Type, t.Leading)));

			// Ensuring up to date visible height at textbox canvas item
			if (canvasItem.MeasureTextHeight)
			{
				// Reset for the work is done
				canvasItem.MeasureTextHeight = false;

				// The flag is cleared before measuring, so the height is refreshed once per
				// request. The paragraph is measured at the item's width, and Height only ever
				// grows. Here the angle is read from renderState.textAngle, while the drawing pass
				// below reads context.TextAngle.
				drawParagraph.TextAngle = (float)context.renderState.textAngle;
				drawParagraph.WrapMode = context.WrapMode;
				drawParagraph.Kinsoku = context.EnableKinsoku;
				drawParagraph.Alignment = context.TextAlignment;
				drawParagraph.VertAlignment = context.VerticalTextAlignment;
				drawParagraph.TextJustify = context.TextJustify;
				drawParagraph.CharacterSpacing = context.CharacterSpacing;
				drawParagraph.LineSpacing = context.LineSpacing;
				drawParagraph.Padding = (context.Padding).ToGdiPadding();

				// Measuring up to date visible height
				// PageLineにWidth、Heightを持たせたことでtextboxのWidthが反映されなかったので追加
				SizeF sizeF = drawParagraph.GetParagraphSize(context.graphicsCache, canvasItem.Width);

				// For textbox autofit
				canvasItem.Height = Math.Max(sizeF.Height, canvasItem.Height);

				// Clear out to not saving PageLines
				drawParagraph.ClearRuns();
			}

			// note: adding the page origin
			RectangleF rect = canvasItem.Bounds;
			rect.Offset(context.origin);

			// Every layout property and Text is assigned again from the context after the
			// measuring pass has cleared the runs.
			drawParagraph.m_bFormatted = false;
			drawParagraph.Font = context.Font;
			drawParagraph.TextColor = context.ForeColor;
			drawParagraph.Printing = context.Printing;
			drawParagraph.TextAngle = context.TextAngle;
			drawParagraph.WrapMode = context.WrapMode;
			drawParagraph.Kinsoku = context.EnableKinsoku;
			drawParagraph.VerticalText = context.VerticalText;
			drawParagraph.Alignment = context.TextAlignment;
			drawParagraph.TextJustify = context.TextJustify;
			drawParagraph.VertAlignment = context.VerticalTextAlignment;
			drawParagraph.Text = canvasItem.Text;
			drawParagraph.RightToLeft = context.RightToLeft;
			drawParagraph.CharacterSpacing = context.CharacterSpacing;
			drawParagraph.LineSpacing = context.LineSpacing;
			drawParagraph.Padding = (context.Padding).ToGdiPadding();
			if (canvasItem.SelectionOffset != -1)
			{
				drawParagraph.Selection = new RText.SelectionRange(canvasItem.SelectionOffset, canvasItem.SelectionLength);
				DrawText.ApplySearchHighlightColors(context, canvasItem, drawParagraph);
			}
			drawParagraph.MultiParagraphProcessing = false;
			// Drawing goes through RenderWithScale so that a ScaleX other than 1 stretches the
			// text horizontally.
			Utility.RenderWithScale(context, rect, drawParagraph);
		}
	}

	/// <summary>
	/// Summary description for TextOutRenderer.
	/// </summary>
	///	<summary>
	///	@internal
	///	</summary>
	internal sealed class TextOutRenderer : CanvasRenderer<TextOut>
	{
		/// <summary>
		/// Text is drawn from a single point, and the 10000 by 10000 box leaves it room to the
		/// right and below. Spacing, justify and padding are not applied here, and a selection is
		/// set without search highlight colors.
		/// </summary>
		protected override void RenderImpl(RenderContext context, TextOut canvas)
		{
			// make a rectangle at a relative position from a report section line
			var rect = new RectangleF(canvas.X, canvas.Y, 10000, 10000);

			// note: adding the page origin
			rect.Offset(context.origin);

			var rText = new RText(canvas.Text, context.Font, context.ForeColor)
			{
				m_bFormatted = false,
				Printing = context.Printing,
				TextAngle = context.TextAngle,
				WrapMode = context.WrapMode,
				Kinsoku = context.EnableKinsoku,
				Alignment = context.TextAlignment,
				VertAlignment = context.VerticalTextAlignment,
				RightToLeft = context.RightToLeft
			};

			if (canvas.SelectionOffset != -1)
			{
				rText.Selection = new RText.SelectionRange(canvas.SelectionOffset, canvas.SelectionLength);
			}

			rText.Render(context.graphicsCache, rect);
		}
	}

	internal class Utility
	{
		/// <summary>
		/// When ScaleX is not 1, X, width and the left and right padding are divided by ScaleX, and
		/// the graphics are then scaled by ScaleX. The text therefore lands at its original
		/// position and width with stretched glyphs. For example, ScaleX 2 with X 100 and width 50
		/// draws at 50 and 25 in scaled space, which maps back to 100 and 50.
		/// </summary>
		public static void RenderWithScale(RenderContext context, RectangleF rect, RText rText)
		{
			if (context.ScaleX != 1f)
			{
				// The transform is cloned so it can be put back after drawing and later items are
				// not scaled.
				var tr = context.graphicsCache.Graphics.Transform.Clone();
				rect.X = rect.X / context.ScaleX;
				rect.Width /= context.ScaleX;
				context.graphicsCache.Graphics.ScaleTransform(context.ScaleX, 1f);
				// The int cast truncates, so left padding 5 with ScaleX 2 becomes 2.
				rText.Padding = (new PaddingEx((int)(rText.Padding.Left / context.ScaleX), rText.Padding.Top, (int)(rText.Padding.Right / context.ScaleX), rText.Padding.Bottom)).ToGdiPadding();
				rText.Render(context.graphicsCache, rect);
				context.graphicsCache.Graphics.Transform = tr;
			}
			else
			{
				rText.Render(context.graphicsCache, rect);
			}
		}
	}
}
