/*
 * Measures text and font metrics in twips. MeasureString builds a layout through the shared
 * TextLayoutBuilder, and the horizontal or vertical helper counts the lines that fit.
 * GetFittedChars then finds how many characters those lines hold, and the layout is handed back
 * with Release. Font metrics come from the first font the factory returns, or the system default,
 * and are cached per FontInfo. GetFontFamily maps generic family names to concrete families, and
 * the mapping differs between Windows and other platforms.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Core.Drawing.Gc.Pooling;
using GrapeCity.Documents.Text;
using TabStop = GrapeCity.QuaveRen.Extensibility.Rendering.Components.TabStop;

namespace GrapeCity.QuaveRen.Drawing.Core
{
	/// <summary>
	/// Provides text measurements using GrapeCity.Documents.Text.
	/// </summary>
	public sealed class TextMetricsProvider : ITextMetricsProvider, IFontNameResolver
	{
		/// <summary>
		/// Set once per process; it selects which generic-family table GetFontFamily uses.
		/// </summary>
		private static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

		/// <summary>
		/// A point is 1/72 inch, so 1440 / 72 = 20 twips per point; this scales font sizes given in
		/// points.
		/// </summary>
		private const int TwipsPerPoint = 20;
		private const int TwipsPerInch = 1440;
		private readonly IFontsFactory _fontsFactory;
		private readonly TextLayoutBuilder _textLayoutEngine;
		/// <summary>
		/// Keyed by FontInfo, so equal FontInfo values share one entry; entries are never removed.
		/// </summary>
		private readonly ConcurrentDictionary<FontInfo, FontMetrics> _metrics = new ConcurrentDictionary<FontInfo, FontMetrics>();

		public TextMetricsProvider(IFontsFactory fontsFactory, bool fontStyleEmulation = true)
		{
			_fontsFactory = fontsFactory;
			// A layout resolution of 1440 units per inch makes the layout's positions and sizes
			// come out in twips.
			_textLayoutEngine = new TextLayoutBuilder(TwipsPerInch, fontsFactory, fontStyleEmulation, false);
		}

		/// <inheritdoc />
		public TextMetrics MeasureString(FontInfo font, string contentText, StringFormatEx format, float boundWidth, float boundHeight)
		{
			// With NoClip the text may grow past its box, so both bounds become float.MaxValue and
			// every line counts as fitting; the reported width is then the full content width.
			bool canGrow = (format.FormatFlags & StringFormatFlagsEx.NoClip) != 0;
			float boundHeightForGrow = canGrow ? float.MaxValue : boundHeight;
			float boundWidthForGrow = canGrow ? float.MaxValue : boundWidth;
			var measurementFormat = ToMeasurementFormat(format);
			var tl = _textLayoutEngine.BuildTextLayout(font, measurementFormat, contentText, new SizeF(boundWidthForGrow, boundHeightForGrow));
			tl.PerformLayout(true);

			TextMetrics res;
			if (format.IsVertical)
				res = GetMetricsVer(tl, contentText, boundWidthForGrow);
			else
				res = GetMetricsHor(tl, contentText, boundWidthForGrow, boundHeightForGrow);
			// Release comes only after the helper has finished reading lines from the layout.
			_textLayoutEngine.Release(tl);
			return res;
		}

		private static TextMetrics GetMetricsVer(TextLayout tl, string contentText, float boundWidth)
		{
			// Vertical lines stack across the width; a line fits if its far edge is within
			// boundWidth.
			var linesFit = tl.Lines.TakeWhile(l => l.Position + l.Width <= boundWidth).Count();
			// No line fits, for example when the first line already crosses boundWidth, so every
			// measure is zero.
			if (linesFit == 0)
				return new TextMetrics(0.0f, 0.0f, 0, 0);

			// The block's other dimension is the largest Height among the fitted lines only.
			var blockWidth = tl.Lines
				.Take(linesFit)
				.Max(t => t.Height);

			int charCount = GetFittedChars(tl, contentText, linesFit);

			return new TextMetrics(Math.Min(boundWidth, tl.ContentWidth), blockWidth, linesFit, charCount, tl.ContentWidthFitsInBounds && tl.ContentHeightFitsInBounds);
		}

		private static TextMetrics GetMetricsHor(TextLayout tl, string contentText, float boundWidth, float boundHeight)
		{
			// A line fits while its far edge, Position + Height, stays within boundHeight.
			// Counting stops at the first line that overflows, even if later lines are shorter.
			var linesFit = tl.Lines.TakeWhile(l => l.Position + l.Height <= boundHeight).Count();
			float cntHeight;
			switch (linesFit)
			{
				case 0:
					return new TextMetrics(0.0f, 0.0f, 0, 0);
				case int n:
					var lastLine = tl.Lines[n - 1];
					// The height runs to the bottom of the last fitting line: lines at 0 and 240,
					// each 240 high, with boundHeight 500 give two lines and a height of 480.
					cntHeight = lastLine.Position + lastLine.Height;
					break;
			}

			var charCount = GetFittedChars(tl, contentText, linesFit);

			return new TextMetrics(Math.Min(boundWidth, tl.ContentWidth), cntHeight, linesFit, charCount, tl.ContentWidthFitsInBounds && tl.ContentHeightFitsInBounds);
		}

		private static int GetFittedChars(TextLayout tl, string contentText, int fittedLinesCount)
		{
			// When every line fits, the whole string counts and no mapping is needed.
			if (fittedLinesCount == tl.Lines.Count)
				return contentText.Length;
			// Otherwise the first glyph of the first line that does not fit marks where the fitted
			// text ends. Its code point index is mapped with MapCodePointsToCharRange over the
			// range starting at 0 to get the char count.
			var charCount = tl.Lines[fittedLinesCount].FirstGlyph.CodePointIndex;
			var s = 0;
			tl.MapCodePointsToCharRange(ref s, ref charCount);
			return charCount;
		}

		private static StringFormatEx ToMeasurementFormat(StringFormatEx format)
		{
			// The settings are changed on a clone of the format: alignment is forced to Near so
			// line positions start at the box origin, LineLimit is cleared and justification is
			// turned off.
			var measurementFormat = format.Clone();
			measurementFormat.Alignment = StringAlignmentEx.Near;
			measurementFormat.LineAlignment = StringLineAlignmentEx.Near;
			measurementFormat.FormatFlags &= ~StringFormatFlagsEx.LineLimit; // for native behavior GdiPlus version
			measurementFormat.IsJustified = false; // it's legacy flag
			// Each tab stop keeps its position and type; its string part is replaced with an empty
			// string in a new list.
			measurementFormat.TabStops = measurementFormat.TabStops?.Select(ts => new TabStop(ts.Position, string.Empty, ts.Type)).ToList();
			return measurementFormat;
		}

		/// <inheritdoc />
		public FontMetrics GetFontMetrics(FontInfo font)
		{
			// ConcurrentDictionary.GetOrAdd may run the factory more than once when threads race
			// for the same font, but only one result is stored. The third metric is always 0.
			return _metrics.GetOrAdd(font, f => new FontMetrics(GetFontLineSpacing(f), GetFontBaseline(f), 0));
		}

		/// <summary>
		/// Scales the font's line spacing from design units to twips, rounding up: spacing 2355,
		/// UnitsPerEm 2048 at 10 pt gives 2355 * 10 * 20 / 2048 = 229.98, so 230.
		/// </summary>
		private int GetFontLineSpacing(FontInfo font)
		{
			var fonts = _fontsFactory.GetFonts(font);

			// Only the first font the factory returns is used. With none, the system default font
			// is used, and with no default either, the metric is 0.
			var gcFont = fonts.Count > 0 ? fonts[0] : FontCollection.SystemFonts.DefaultFont;
			if (gcFont == null)
				return 0;

			// HorizontalLineSpacing is equal to difference between top and bottom lines in a singe-spaced paragraph
			return (int)Math.Ceiling(gcFont.HorizontalLineSpacing * font.Size * TwipsPerPoint / gcFont.UnitsPerEm);
		}

		/// <summary>
		/// Scales HorizontalHeight minus MathBaseline from design units to twips, rounding to
		/// nearest: a difference of 1500 units, UnitsPerEm 2000 at 12 pt gives 1500 * 12 * 20 /
		/// 2000 = 180.
		/// </summary>
		private int GetFontBaseline(FontInfo font)
		{
			var fonts = _fontsFactory.GetFonts(font);

			var gcFont = fonts.Count > 0 ? fonts[0] : FontCollection.SystemFonts.DefaultFont;
			if (gcFont == null)
				return 0;

			return (int) Math.Round((gcFont.HorizontalHeight - gcFont.MathBaseline) * font.Size * TwipsPerPoint / gcFont.UnitsPerEm);
		}

		/// <summary>
		/// Matching is case-insensitive. On Windows six generic names map to concrete families, and
		/// elsewhere only monospace, sans-serif and serif are mapped. Any other name, including
		/// cursive off Windows, is returned as given.
		/// </summary>
		public string GetFontFamily(string fontName)
		{
			// "monospace" or "sans-serif" or "serif" are only valid values supported on linux
			return IsWindows
				? "monospace".Equals(fontName, StringComparison.InvariantCultureIgnoreCase) ? "Courier New"
				: "sans-serif".Equals(fontName, StringComparison.InvariantCultureIgnoreCase) ? "Arial"
				: "serif".Equals(fontName, StringComparison.InvariantCultureIgnoreCase) ? "Times New Roman"
				: "cursive".Equals(fontName, StringComparison.InvariantCultureIgnoreCase) ? "Monotype Corsiva"
				: "fantasy".Equals(fontName, StringComparison.InvariantCultureIgnoreCase) ? "Impact"
				: "system-ui".Equals(fontName, StringComparison.InvariantCultureIgnoreCase) ? "Tahoma"
				: fontName
				: "monospace".Equals(fontName, StringComparison.InvariantCultureIgnoreCase) ? "adobe-courier"
				: "sans-serif".Equals(fontName, StringComparison.InvariantCultureIgnoreCase) ? "adobe-helvetica"
				: "serif".Equals(fontName, StringComparison.InvariantCultureIgnoreCase) ? "adobe-times"
				: fontName;
		}

		/// <summary>
		/// The exports name a run's font by the family this provider maps it to.
		/// </summary>
		string IFontNameResolver.ResolveFontName(string fontFamily) => GetFontFamily(fontFamily);
	}
}
