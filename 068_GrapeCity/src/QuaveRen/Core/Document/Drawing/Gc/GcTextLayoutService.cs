/*
 * Measures text and breaks it into lines with GrapeCity.Documents.Text layouts, returning the line
 * strings and the content size in inches. Each public entry point builds a TextFormat, then a
 * TextLayout whose width is in device units from DeviceInfo, runs ApplyLayoutAdjustments and hands
 * off to GetResult. GetResult reads the lines once and rebuilds the layout from the extracted
 * text: it drops trailing blank lines, or keeps only the first line for single-line text. It then
 * reads the lines a second time. The FontResolver chosen at construction supplies fonts to both
 * the format and the layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Adapters;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Documents.Text;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using FontCollection = GrapeCity.Documents.Text.FontCollection;
using TextAlignment = GrapeCity.QuaveRen.Drawing.TextAlignment;
using TextJustify = GrapeCity.QuaveRen.Drawing.TextJustify;
using FontStyle = System.Drawing.FontStyle;
using ResourceStrings = GrapeCity.QuaveRen.Core.Document.Support.ResourceStrings;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc
{
	public sealed partial class GcTextLayoutService : ITextLayoutService
	{
		internal static TextFormat CreateTextFormat(
			Font font,
			Color foreColor,
			float deviceDpi,
			FontResolver collectionBuilder,
			TextLayoutParams param,
			bool useFontStyle
		)
		{
			// Font size is taken in points. LineGap scales LineSpacing by the dpi, so a spacing of
			// 0.1 at 96 dpi gives a gap of 9.6.
			var format = new TextFormat
			{
				FontSize = font.SizeInPoints,
				FontSizeInGraphicUnits = false,
				ForeColor = foreColor,
				LineGap = param.LineSpacing * deviceDpi,
			};

			format.TextDecorations = (font.Underline ? TextDecorations.Underline : TextDecorations.None) |
			                  (font.Strikeout ? TextDecorations.Strikethrough : TextDecorations.None);

			// The first resolved font is used when there is one. If resolution yields nothing, the
			// format falls back to the font's name and the spacing block below is skipped, because
			// format.Font stays null.
			FontCollection fonts = collectionBuilder.Resolve(font);
			if (fonts.Count > 0)
				format.Font = fonts[0];
			else
				format.FontName = font.OriginalFontName;

			if (param.CharacterSpacing > 0 && format.Font != null)
			{
				// This converts spacing into font design units. For example, CharacterSpacing 0.01
				// with 2048 units per em at size 12 gives 0.01*2048*72/12 = 122.88. Dividing by an
				// AvgCharWidth of 1000 gives 0.123, so GlyphAdvanceFactor becomes 1.123. Results
				// of 0.01 or less leave the advance unchanged.
				float spacing = param.CharacterSpacing * format.Font.UnitsPerEm * 72f / font.Size;
				if(format.FontBold && !format.Font.FontBold)
					spacing = Math.Max(0f, spacing - 0.017f * format.Font.UnitsPerEm);
				spacing /= format.Font.AvgCharWidth;
				if (spacing > 0.01)
					format.GlyphAdvanceFactor = spacing + 1;
			}

			if (useFontStyle)
			{
				// Styles are compared by equality, so a combined Bold|Italic style sets neither
				// flag.
				format.FontBold = font.Style == FontStyle.Bold;
				format.FontItalic = font.Style == FontStyle.Italic;
			}

			return format;
		}

		internal static void ApplyLayoutAdjustments(
			TextLayout layout,
			bool runOuterPerformLayout
		)
		{
			// After the first layout, text that overflows along its stacking axis is reset to Near
			// alignment and laid out again, so it starts at the near edge. Only horizontal flow
			// checks height and only vertical right-to-left flow checks width.
			layout.PerformLayout(runOuterPerformLayout);

			if (layout.ParagraphAlignment != ParagraphAlignment.Near &&
				((layout.FlowDirection == FlowDirection.HorizontalTopToBottom
				&& !layout.ContentHeightFitsInBounds)
				|| (layout.FlowDirection == FlowDirection.VerticalRightToLeft
				&& !layout.ContentWidthFitsInBounds)))
			{
				layout.ParagraphAlignment = ParagraphAlignment.Near;
				layout.PerformLayout(false);
			}
		}

		internal static TextLayout CreateTextLayout(
			string text,
			Font font,
			TextFormat textFormat,
			float width,
			float deviceDpi,
			FontResolver collectionBuilder,
			TextLayoutParams param
		)
		{
			// Builds an unbounded-height layout for one text run. Callers that need a height limit
			// set MaxHeight afterwards.
			var layout = new TextLayout(deviceDpi);

			layout.LastLineIsEndOfParagraph = true;

			if (param.IsVertical)
			{
				// Vertical text lays its columns right to left for RTL and left to right otherwise; the
				// direction is carried by FlowDirection, so RightToLeft stays false.
				layout.FlowDirection = param.IsRtl
					? FlowDirection.VerticalRightToLeft
					: FlowDirection.VerticalLeftToRight;
				layout.RightToLeft = false;
			}
			else
			{
				layout.FlowDirection = FlowDirection.HorizontalTopToBottom;
				layout.RightToLeft = param.IsRtl;
			}

			layout.MaxWidth = width;
			layout.MaxHeight = null;

			layout.ParagraphAlignment = GraphicsExtensions2.ToParagraphAlignment(
				param.VerticalAlignment);
			layout.WrapMode = GraphicsExtensions2.ToWrapMode(param.WrapMode);
			// Auto justification widens only spaces, Distribute widens between characters, and
			// DistributeAllLines also stretches the last line. A TextJustify value outside these
			// three cases leaves TextAlignment at its default.
			if (param.HorizontalAlignment == TextAlignment.Justify)
			{
				switch (param.TextJustify)
				{
					case TextJustify.Auto:
						layout.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Justified;
						layout.JustifiedTextExtension = 0;
						layout.JustifiedSpaceExtension = 100 * font.Size;
						break;
					case TextJustify.Distribute:
						layout.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Justified;
						layout.JustifiedTextExtension = 100 * font.Size;
						layout.JustifiedSpaceExtension = 0;
						break;
					case TextJustify.DistributeAllLines:
						layout.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Distributed;
						layout.JustifiedTextExtension = 100 * font.Size;
						layout.JustifiedSpaceExtension = 0;
						break;
				}
			}
			else
				layout.TextAlignment = GraphicsExtensions2.ToTextAlignment(param.HorizontalAlignment);

			layout.FontCollection = collectionBuilder.Resolve(font);

			layout.Append(text, textFormat);

			return layout;
		}

		private static TextLayoutResult GetLayoutResult(
			TextLayout layout,
			TextFormat textFormat,
			string originalText,
			DeviceInfo deviceInfo,
			bool isMultiline,
			bool isJustify,
			float? fixedHeight
		)
		{
			// Collects one string per visible line. With fixedHeight set, a line is dropped if its
			// top plus a quarter of its height is at or above 0, or if its position plus half its
			// height passes the limit. Example: a 1-inch limit at 96 dpi gives 96, so a line at 80
			// with height 40 reaches 80+20=100 and is dropped. A line with no glyph runs yields an
			// empty string, and single-line mode stops after the first kept line.
			List<string> strings = new List<string>();
			StringBuilder currentString = new StringBuilder();
			foreach (var textLine in layout.Lines)
			{
				const float topMarginFactor = 0.25f;
				const float bottomMarginFactor = 0.5f;
				float topMargin = textLine.Height * topMarginFactor;
				float bottomMargin = textLine.Height * bottomMarginFactor;

				// only include lines that are within the fixed height bounds
				if (fixedHeight.HasValue
					&& (textLine.Position + topMargin <= 0
						|| textLine.Position + bottomMargin > fixedHeight.Value * deviceInfo.DpiY))
				{
					continue;
				}

				if (textLine.GlyphRuns == null)
				{
					strings.Add(string.Empty);
					continue;
				}
				currentString.Clear();
				foreach (var glyphRun in textLine.GlyphRuns)
				{
					if (glyphRun.CodePointIndex < 0 || glyphRun.CodePointCount == 0)
						continue;
					AddToString(currentString, glyphRun);
				}
				strings.Add(currentString.ToString());
				if (!isMultiline)
					break;
			}

			string[] originalStrings = null;
			// Original paragraph strings are returned only for justified text with no height
			// bound. They are split on '\n' and stripped of '\r'.
			if (isJustify && layout.MaxHeight == null)
			{
				originalStrings = originalText.Split('\n').Select(s => s.Trim('\r')).ToArray();
			}

			// The width is returned in inches. The height is the content height in inches, capped
			// at fixedHeight when a limit is given.
			return new TextLayoutResult(
				strings.ToArray(),
				new SizeF(
					layout.ContentWidth / deviceInfo.DpiX,
					fixedHeight.HasValue && fixedHeight.Value < layout.ContentHeight / deviceInfo.DpiY
						? fixedHeight.Value
						: layout.ContentHeight / deviceInfo.DpiY
				),
				originalStrings
			);
		}

		private static void AddToString(StringBuilder currentString, GlyphRun glyphRun)
		{
			var codePoints = glyphRun.CodePoints;
			for (int i = glyphRun.CodePointIndex; i < glyphRun.CodePointIndex + glyphRun.CodePointCount; i++)
			{
				var codePoint = codePoints[i];
				// Code points above U+FFFF are appended as surrogate pairs through
				// ConvertFromUtf32, while BMP code points go in as single chars.
				if (codePoint <= '\xFFFF')
					currentString.Append((char)codePoint);
				else
					currentString.Append(char.ConvertFromUtf32(codePoint));
			}
		}

		private const int TypographicPointsPerInch = 72;

		private readonly DeviceInfo deviceInfo;
		private readonly FontResolver fontCollectionBuilder;
		/// <summary>
		/// Defaults to true, and the public constructor never changes it. Only the internal
		/// constructor can turn style mapping off.
		/// </summary>
		private readonly bool useFontStyle = true;

		public GcTextLayoutService(DeviceInfo deviceInfo, string[] fallbackFonts = null)
		{
			this.deviceInfo = deviceInfo;
			// A null fallbackFonts array uses the shared FontResolver.Default. Otherwise a new
			// resolver is built over the given fallbacks.
			this.fontCollectionBuilder = fallbackFonts == null
				? FontResolver.Default
				: new FontResolver(
					true,
					fallbackFonts
				);
		}

		internal GcTextLayoutService(
			DeviceInfo deviceInfo,
			FontResolver fontCollectionBuilder,
			bool useFontStyle
		)
		{
			this.deviceInfo = deviceInfo;
			this.fontCollectionBuilder = fontCollectionBuilder;
			this.useFontStyle = useFontStyle;
		}

		public TextLayoutResult Layout(
			string text,
			Font font,
			float width,
			TextLayoutParams param
		)
		{
			// Null or empty text returns no lines and a zero size without building any layout.
			if (string.IsNullOrEmpty(text))
				return new TextLayoutResult(new string[] { }, SizeF.Empty);

			// The color is fixed to black because these layouts are only measured and never drawn.
			var textFormat = CreateTextFormat(
				font,
				Color.Black,
				deviceInfo.DpiX,
				fontCollectionBuilder,
				param,
				useFontStyle
			);

			var layout = CreateTextLayout(
				text,
				font,
				textFormat,
				width * deviceInfo.DpiX,
				deviceInfo.DpiX,
				fontCollectionBuilder,
				param
			);

			ApplyLayoutAdjustments(layout, true);

			return GetResult(
				text,
				font,
				width,
				param,
				layout,
				textFormat,
				default(float?)
			);
		}

		public TextLayoutResult LayoutShrinkToFit(
			string text,
			Font font,
			float width,
			float height,
			TextLayoutParams param,
			out float fontSize
		)
		{
			// fontSize starts at the font's size, so empty text or text that already fits reports
			// the original size.
			fontSize = font.Size;

			if (string.IsNullOrEmpty(text))
				return new TextLayoutResult(new string[] { }, SizeF.Empty);

			var textFormat = CreateTextFormat(
				font,
				Color.Black,
				deviceInfo.DpiX,
				fontCollectionBuilder,
				param,
				useFontStyle
			);

			var layout = CreateTextLayout(
				text,
				font,
				textFormat,
				width * deviceInfo.DpiX,
				deviceInfo.DpiX,
				fontCollectionBuilder,
				param
			);
			layout.MaxHeight = height * deviceInfo.DpiY;

			ApplyLayoutAdjustments(layout, true);

			// Shrinks by 0.5 per pass until the content fits both bounds or the size reaches 2.
			// From 12, that is at most 20 passes: 12, 11.5, and so on down to 2. Every TextRun
			// gets the new size before each re-layout.
			while((!layout.ContentWidthFitsInBounds || !layout.ContentHeightFitsInBounds) && fontSize > 2)
			{
				fontSize -= 0.5f;
				var acceptFlagToChange = layout.Inlines.OfType<TextRun>();
				foreach (var run in acceptFlagToChange)
						run.Format.FontSize = fontSize;
				layout.PerformLayout(true);
			}

			// A temporary Font at the shrunk size is passed to GetResult and disposed once the
			// result is built. The caller's Font is left untouched.
			using (font = new Font(font.OriginalFontName, fontSize, font.Style, font.Unit,
				font.GdiCharSet, font.GdiVerticalFont))
			{
				return GetResult(
					text,
					font,
					width,
					param,
					layout,
					textFormat,
					default(float?)
				);
			}
		}

		public TextLayoutResult TrimTextLines(
			string text,
			Font font,
			float width,
			float height,
			TextLayoutParams param
		)
		{
			if (string.IsNullOrEmpty(text))
				return new TextLayoutResult(new string[] { }, SizeF.Empty);

			// Justification is swapped for left alignment before the format and layout are built.
			// Because of this, GetResult later sees isJustify as false and returns no original
			// strings.
			if (param.HorizontalAlignment == TextAlignment.Justify)
			{
				param.HorizontalAlignment = TextAlignment.Left;
			}

			var textFormat = CreateTextFormat(
				font,
				Color.Black,
				deviceInfo.DpiX,
				fontCollectionBuilder,
				param,
				useFontStyle
			);

			var layout = CreateTextLayout(
				text,
				font,
				textFormat,
				width * deviceInfo.DpiX,
				deviceInfo.DpiX,
				fontCollectionBuilder,
				param
			);
			// Trimming cuts at character boundaries, and ellipsis code 0 is set. The height passed
			// on to GetResult also filters the lines.
			layout.TrimmingGranularity = TrimmingGranularity.Character;
			layout.EllipsisCharCode = 0;
			layout.MaxHeight = height * deviceInfo.DpiY;

			ApplyLayoutAdjustments(layout, true);

			return GetResult(
				text,
				font,
				width,
				param,
				layout,
				textFormat,
				height
			);
		}

		private TextLayoutResult GetResult(
			string text,
			Font font,
			float width,
			TextLayoutParams param,
			TextLayout layout,
			TextFormat textFormat,
			float? fixedHeight = null
		)
		{
			bool isJustify = param.HorizontalAlignment == TextAlignment.Justify;

			var result = GetLayoutResult(
				layout,
				textFormat,
				text,
				deviceInfo,
				param.MultiLine,
				isJustify,
				fixedHeight
			);

			// Multi-line results whose last line has content are returned from the first pass
			// unchanged. Otherwise trailing blank lines are removed and the rest are joined with
			// the separator resource. For example, ["a","b","",""] becomes "a", separator, "b".
			if (param.MultiLine && !string.IsNullOrWhiteSpace(text))
			{
				if (result.Strings.Length == 0
					|| !string.IsNullOrWhiteSpace(result.Strings[result.Strings.Length - 1]))
					return result;

				text = string.Join(
					ResourceStrings.GetString(8524),
					result.Strings.AsEnumerable().Reverse().SkipWhile(s => string.IsNullOrWhiteSpace(s)).Reverse()
				);
			}
			else
			{
				// Single-line or whitespace-only text is reduced to its first laid-out line, or to
				// empty when there was none.
				text = result.Strings.FirstOrDefault() ?? string.Empty;
			}

			// The rebuilt layout has no MaxHeight, because CreateTextLayout resets it. Only
			// fixedHeight still limits which lines are returned, and the size and original strings
			// now come from the reduced text.
			layout = CreateTextLayout(
				text,
				font,
				textFormat,
				width * deviceInfo.DpiX,
				deviceInfo.DpiX,
				fontCollectionBuilder,
				param
			);

			ApplyLayoutAdjustments(layout, true);

			return GetLayoutResult(
				layout,
				textFormat,
				text,
				deviceInfo,
				param.MultiLine,
				isJustify,
				fixedHeight
			);
		}
	}
}
