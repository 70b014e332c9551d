/*
 * Draws a barcode report item onto an RDF page. It fills the item's background, works out the
 * padded area, font, caption alignment, color and rotation, and hands the item a factory for
 * drawing devices over the page. If the barcode cannot be drawn, its callback prints the error
 * message instead. Afterwards it brings the context back in line with the page and draws the
 * border. RenderError saves the page's text settings in a clone and restores them afterwards, so
 * the caller's page state is left as it was.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Common;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Rendering.Common;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
	/// <summary>
	/// Barcode control converter.
	/// </summary>
	internal class BarcodeRenderer : ReportItemRenderer
	{
		public override ControlType GetControlType()
		{
			return ControlType.Barcode;
		}

		/// <summary>
		/// Maps the caption alignment to text alignment: Near gives Left, Far gives Right, and any
		/// other value gives Center.
		/// </summary>
		private static TextAlignment ToTextAlign(StringAlignmentEx align)
		{
			switch (align)
			{
				case StringAlignmentEx.Near:
					return TextAlignment.Left;
				case StringAlignmentEx.Far:
					return TextAlignment.Right;
				default:
					return TextAlignment.Center;
			}
		}

		public const float TWIPSPERINCH = 1440f;

		public override void RenderContents(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
		{
			// Items that do not expose the RDF barcode interface are skipped entirely; no
			// background or border is drawn for them.
			var barcodeReportItem = area.ReportItem as IBarcodeRdfRenderer;
			if (barcodeReportItem == null)
				return;

			var style = area.GetStyle();
			System.Drawing.Color backColor = Utils.GetColor(style.BackgroundColor);
			// The context keeps the last background color applied to the page, so the page color
			// is only reassigned when it changes.
			if (context.BackColor != backColor)
			{
				context.BackColor = backColor;
				page.BackColor = backColor;
			}
			// The fill is skipped for a transparent or empty color and for a zero-height area.
			if (backColor != System.Drawing.Color.Transparent && backColor != System.Drawing.Color.Empty && bounds.Height != 0.0)
				page.FillRect(bounds);

			var devBounds = bounds;
			Utils.ApplyPadding(style, ref devBounds);
			var direction = barcodeReportItem.Rotation;
			var font = barcodeReportItem.FontInfo.ToNative();
			var captionAlignment = ToTextAlign(barcodeReportItem.CaptionAlignment);
			// An empty color string gives Color.Empty from ColorTranslator, which is turned into
			// Transparent here.
			var color = ColorTranslator.FromHtml(barcodeReportItem.StyleEvaluator.Color);
			if (color.IsEmpty)
				color = System.Drawing.Color.Transparent;

			// MaxiCode gets the image-based page device and every other symbology gets the plain
			// page device. Each call builds a fresh DrawCanvas over the same page, using the
			// bounds the item passes in rather than the padded bounds captured here.
			Func<RectangleF, IDrawingDevice> createDrawingDevice = b => barcodeReportItem.Symbology == BarCodeStyle.MaxiCode
				? (IDrawingDevice)new BarCodes.Drawing.PageImageDrawingDevice(
					GdiTextLayoutService.Instance,
					new DrawCanvas(DeviceInfo.Default, GdiTextLayoutService.Instance, GdiImagePersistenceService.Instance, page),
					captionAlignment,
					font,
					color,
					(BarCodes.Direction)direction,
					b)
				: new BarCodes.Drawing.PageDrawingDevice(
					GdiTextLayoutService.Instance,
					new DrawCanvas(DeviceInfo.Default, GdiTextLayoutService.Instance, GdiImagePersistenceService.Instance, page),
					captionAlignment,
					font,
					color,
					(BarCodes.Direction)direction,
					b);

			// The error callback does not use its two color arguments or its last argument. The
			// message is drawn black on transparent across the full, unpadded bounds, with the
			// barcode's font, rotation and caption alignment.
			barcodeReportItem.Render(createDrawingDevice, devBounds, 
				(message, c1, c2, st) => { RenderError(page, message, System.Drawing.Color.Black, System.Drawing.Color.Transparent, bounds, font, direction, captionAlignment); }
			);

			// The drawing devices have written to the page, so the context's font is cleared and
			// its colors are copied back from the page to match.
			context.Font = null;
			context.BackColor = page.BackColor;
			context.ForeColor = page.ForeColor;

			RenderBorder(context, area, page, bounds);
		}

		/// <summary>
		/// Rotated barcodes (90 or 270) turn the text, center it along the rotated line, and move
		/// the caption alignment onto the vertical axis; for example, Left at 90 gives Top.
		/// Unrotated barcodes keep the caption alignment and center vertically. The background is
		/// filled with backColor before the word-wrapped message is drawn.
		/// </summary>
		internal static void RenderError(Page page, string message, System.Drawing.Color foreColor, System.Drawing.Color backColor, RectangleF devBgRect, System.Drawing.Font font, Rotation direction, TextAlignment captionAlignment)
		{
			var origPage = SavePageState(page);
			var inRotatedText = direction == Rotation.Rotate90Degrees ||
								direction == Rotation.Rotate270Degrees;
			var textAngle = inRotatedText ? 900 : 0;
			var textAlign = inRotatedText ? TextAlignment.Center : captionAlignment;
			var vAlign = inRotatedText ? ConvertAlignToVAlign(captionAlignment) : VerticalTextAlignment.Middle;

			page.CharacterSpacing = 0;
			page.LineSpacing = 0;
			page.TextAngle = textAngle;
			page.TextRenderHint = TextRenderHint.None;
			page.VerticalTextAlignment = vAlign;
			page.VerticalText = false;
			page.RightToLeft = false;
			page.WrapMode = WrapMode.WordWrap;
			page.TextAlignment = textAlign;
			page.BackColor = backColor;
			page.FillRect(devBgRect);
			page.Font = font;
			page.ForeColor = foreColor;
			page.DrawText(message, devBgRect);

			RestorePageState(page, origPage);
		}

		/// <summary>
		/// Left maps to Top, Center to Middle, Right to Bottom, and anything else, such as Justify,
		/// to Middle.
		/// </summary>
		private static VerticalTextAlignment ConvertAlignToVAlign(TextAlignment align)
		{
			switch (align)
			{
				case TextAlignment.Left:
					return VerticalTextAlignment.Top;
				case TextAlignment.Center:
					return VerticalTextAlignment.Middle;
				case TextAlignment.Right:
					return VerticalTextAlignment.Bottom;
				default:
					return VerticalTextAlignment.Middle;
			}
		}

		private static Page SavePageState(Page page)
		{
			return page.Clone() as Page;
		}

		/// <summary>
		/// Puts back exactly the twelve text and color properties that RenderError changes, taking
		/// them from the clone made by SavePageState.
		/// </summary>
		private static void RestorePageState(Page page, Page originPage)
		{
			page.CharacterSpacing = originPage.CharacterSpacing;
			page.LineSpacing = originPage.LineSpacing;
			page.TextAngle = originPage.TextAngle;
			page.TextRenderHint = originPage.TextRenderHint;
			page.VerticalTextAlignment = originPage.VerticalTextAlignment;
			page.VerticalText = originPage.VerticalText;
			page.RightToLeft = originPage.RightToLeft;
			page.WrapMode = originPage.WrapMode;
			page.TextAlignment = originPage.TextAlignment;
			page.BackColor = originPage.BackColor;
			page.Font = originPage.Font;
			page.ForeColor = originPage.ForeColor;
		}

		/// <summary>
		/// Null or empty input gives Transparent. Any failure from ColorTranslator is rethrown as
		/// an ArgumentException with the original exception as its inner exception.
		/// </summary>
		private static System.Drawing.Color ColorFromString(string color)
		{
			if (string.IsNullOrEmpty(color))
				return System.Drawing.Color.Transparent;
			try
			{
				return ColorTranslator.FromHtml(color);
			}
			catch (Exception e)
			{
				throw new ArgumentException("The value of the color argument is not a valid color.", e);
			}
		}

		/// <summary>
		/// Never throws for a bad color string: it traces a warning and the error message, then
		/// returns defaultColor.
		/// </summary>
		internal static System.Drawing.Color ColorFromString(string color, System.Drawing.Color defaultColor)
		{
			try
			{
				return ColorFromString(color);
			}
			catch (ArgumentException e)
			{
				System.Diagnostics.Trace.TraceWarning(
					$"Conversion of color was failed from string: '{color}', returns default color: {defaultColor}");
				System.Diagnostics.Trace.TraceError(e.Message);
				return defaultColor;
			}
		}
	}
}
