/*
 * Measures text and fonts for layout, working in twips (1440 per inch, 20 per point).
 * MeasureString picks one of three routines: a pixel-based GDI+ measure off Windows, a point-based
 * GDI+ measure for plain text, or a line-by-line RText layout for spacing, justification, tabs or
 * text that prefers GDI rendering. For character wrapping it first splits the text into lines,
 * then maps the fitted lines back onto the original string. Font metrics come from the family's
 * design units and, for the widest character, from native GDI; they are cached per FontInfo.
 * Native fonts come from a FontsProvider owned here and released by Dispose.
 */
using System.Drawing;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.VisualStudio.Internal;
using System;
using System.Linq;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
	public sealed class TextMetricsProvider : ITextMetricsProvider, IDisposable
	{
		/// <summary>
		/// Native GDI entry points, used only by GetMaxCharWidth, to select a font into a device
		/// context, read its metrics and free the font handle.
		/// </summary>
		[DllImport("gdi32.dll")]
		private static extern bool DeleteObject(IntPtr objectHandle);

		[DllImport("gdi32.dll")]
		private static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

		[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
		private static extern bool GetTextMetrics(IntPtr hdc, out TEXTMETRIC lptm);

		internal FontsProvider Fonts
		{
			get { return _fonts; }
		}

		/// <summary>
		/// Bound sizes and the returned width and height are in twips. A null format falls back to
		/// typographic measuring that counts trailing spaces, and negative bounds are clamped to
		/// zero. ExternalException from GDI+ is rethrown as InvalidOperationException. The returned
		/// height is one twip more than the measured height.
		/// </summary>
		public TextMetrics MeasureString(FontInfo font, string contentText, StringFormatEx stringFormat, float boundWidth, float boundHeight)
		{
			if (stringFormat == null)
				stringFormat = GetCustomForMeasureString;
			int linesFilled = 0;
			int charactersFitted = 0;
			var mappedFont = _fonts.GetFont(font);
			try
			{
				bool isVertical = (stringFormat.FormatFlags & StringFormatFlagsEx.DirectionVertical) != 0;
				boundWidth = Math.Max(0, boundWidth);
				boundHeight = Math.Max(0, boundHeight);
				SizeF boundSize = new SizeF(boundWidth, boundHeight);
				// Nonzero character or line spacing forces the RText path on Windows.
				bool preferGdi = stringFormat.CharacterSpacing == 0 && stringFormat.LineSpacing == 0;
				Func<string, SizeF, StringFormatEx, TextMetrics> measurer;

				bool containsTabSymbol = contentText.Contains("\t");

				// Every measurer uses the shared reference Graphics; the two GDI+ routines change
				// its PageUnit and restore it afterwards.
				if (!GraphicsCanvasFactory.IsWindows)
					measurer = (s, size, g) => MeasureStringWithLinux(SafeGraphics.ReferenceGraphics, s, mappedFont, size, g);
				else if (!contentText.PreferGdiRendering() && preferGdi && !stringFormat.IsJustified && !containsTabSymbol)
					measurer = (s, size, g) => MeasureStringWithGraphics(SafeGraphics.ReferenceGraphics, s, mappedFont, size, g);
				else
					measurer = (s, size, g) => MeasureStringInternal(SafeGraphics.ReferenceGraphics, s, mappedFont, size, g);

				string[] lines = null;
				bool charWrapMode = stringFormat.WrapMode == WrapMode.CharWrap;
				// Shrink-to-fit with word wrap sets trimming to Character on the passed format
				// object itself, so the caller sees the change.
				if (stringFormat.ShrinkToFit && stringFormat.WrapMode == WrapMode.WordWrap)
					stringFormat.Trimming = StringTrimmingEx.Character;

				if (charWrapMode)
				{
					// Lines are measured horizontally on a copy with the vertical flag cleared.
					// The wrap length is the bound height for vertical text and the width
					// otherwise, and the line height passed in is the font's line spacing plus one
					// point (20 twips).
					StringFormatEx formatEx = stringFormat.Clone();
					formatEx.FormatFlags &= ~StringFormatFlagsEx.DirectionVertical;
					float maxLength = isVertical ? boundSize.Height : boundSize.Width;
					Func<string, SizeF, int> wordCounter = (s, size) => measurer(s, size, formatEx).CharsFitted;
					lines = contentText.ApplyCharWrap(wordCounter, maxLength, GetFontLineSpacing(mappedFont) + TwipsPerPoint);
				}
				// Char-wrapped lines are rejoined with CRLF so the measurer sees explicit breaks.
				TextMetrics metrics = measurer(charWrapMode ? string.Join("\r\n", lines) : contentText, boundSize, stringFormat);

				linesFilled = metrics.LinesFilled;
				charactersFitted = metrics.CharsFitted;
				SizeF boundSizeReal = new SizeF(metrics.Width, metrics.Height);
				// The measurer counted characters of the rejoined text, whose CRLFs are not in the
				// original, so the count is rebuilt by finding each filled line in what remains of
				// the original. Example: "ab cd" split into "ab" and "cd" with two lines filled:
				// "ab" is found at 0 and takes 2 characters plus the following space, giving 3;
				// "cd" adds 2, giving 5.
				if (charWrapMode)
				{
					charactersFitted = 0;
					int i = 0;
					string contentReal = contentText;
					foreach (string line in lines)
					{
						if (i >= linesFilled)
							break;
						i++;
						if (string.IsNullOrEmpty(line))
							continue;
						string formattedString = line;
						int pos = contentReal.IndexOf(formattedString, StringComparison.Ordinal);
						// A line not found as is gets searched again without its leading
						// whitespace; a line still not found adds nothing to the count.
						if (pos < 0)
						{
							formattedString = formattedString.TrimStart();
							pos = contentReal.IndexOf(formattedString, StringComparison.Ordinal);
							if (pos < 0)
								continue;
						}

						int measuredLineLength = pos + formattedString.Length;
						contentReal = contentReal.Substring(measuredLineLength);

						// Whitespace at the break between lines counts as fitted, and the next
						// search starts at the following visible text.
						int initialLength = contentReal.Length;
						contentReal = contentReal.TrimStart();
						charactersFitted += measuredLineLength + (initialLength - contentReal.Length);
					}
				}

				boundWidth = boundSizeReal.Width;
				boundHeight = boundSizeReal.Height + 1;
			}
			catch (ExternalException ex)
			{
				throw new InvalidOperationException(ex.Message, ex);
			}
			int contentTextLength = string.IsNullOrEmpty(contentText) ? 0 : contentText.Length;
			// When more than one line is filled under word wrap without shrink-to-fit, the whole
			// text is reported as fitted; otherwise the count is capped at the text length.
			int actualViewCharactersFitted = linesFilled > 1 && stringFormat.WrapMode == WrapMode.WordWrap && !stringFormat.ShrinkToFit ? contentTextLength : Math.Min(contentTextLength, charactersFitted);
			// Trailing spaces, tabs and line breaks are ignored. Example: for "abc  \r\n", three
			// fitted characters meet the trimmed length 3, so the text counts as fitted.
			bool textFitted = actualViewCharactersFitted >= contentText.TrimEnd(' ', '\t', '\n', '\r').Length;
			return new TextMetrics(boundWidth, boundHeight, linesFilled, actualViewCharactersFitted, textFitted);
		}
		/// <summary>
		/// Typographic format that includes trailing spaces in the measured width, used when the
		/// caller passes no format.
		/// </summary>
		private static StringFormatEx GetCustomForMeasureString {
			get {

				var measureFormat = StringFormatEx.GetGenericTypographic;
				measureFormat.FormatFlags = measureFormat.FormatFlags | StringFormatFlagsEx.MeasureTrailingSpaces;
				return measureFormat;
			}
		}
		/// <summary>
		/// Computed once per FontInfo and cached. On concurrent first calls,
		/// ConcurrentDictionary.GetOrAdd may run the factory more than once but keeps a single
		/// result. Line spacing, baseline and widest character are all in twips.
		/// </summary>
		public FontMetrics GetFontMetrics(FontInfo font)
		{
			return _metrics.GetOrAdd(font, f =>
			{
				var nativeFont = _fonts.GetFont(font);
				return new FontMetrics(
					GetFontLineSpacing(nativeFont),
					GetFontBaseline(nativeFont),
					GetMaxCharWidth(nativeFont));
			});
		}

		private readonly FontsProvider _fonts = new FontsProvider();
		private readonly ConcurrentDictionary<FontInfo, FontMetrics> _metrics = new ConcurrentDictionary<FontInfo, FontMetrics>();

		private const int TwipsPerPoint = 20;
		private const int TwipsPerInch = 1440;

		/// <summary>
		/// Sequential layout mirroring the native TEXTMETRIC structure so that GetTextMetrics can
		/// fill it; the order and types of the fields must match the native layout.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct TEXTMETRIC
		{
			public int tmHeight;
			public int tmAscent;
			public int tmDescent;
			public int tmInternalLeading;
			public int tmExternalLeading;
			public int tmAveCharWidth;
			public int tmMaxCharWidth;
			public int tmWeight;
			public int tmOverhang;
			public int tmDigitizedAspectX;
			public int tmDigitizedAspectY;
			public ushort tmFirstChar;
			public ushort tmLastChar;
			public ushort tmDefaultChar;
			public ushort tmBreakChar;
			public byte tmItalic;
			public byte tmUnderlined;
			public byte tmStruckOut;
			public byte tmPitchAndFamily;
			public byte tmCharSet;
		}

		/// <summary>
		/// Font line spacing in twips
		/// </summary>
		private static int GetFontLineSpacing(Font font)
		{
			// Design-unit line spacing scaled by point size over em height, in twips, rounded up.
			// Example: line spacing 2400 and em height 2048 at 10 pt give 2400 × 10 × 20 / 2048 =
			// 234.4, so 235.
			return (int)Math.Ceiling(font.FontFamily.GetLineSpacing(font.Style) * font.SizeInPoints * TwipsPerPoint / font.FontFamily.GetEmHeight(font.Style));
		}

		private static int GetFontBaseline(Font font)
		{
			FontFamily fontFamily = font.FontFamily;
			var ascent = fontFamily.GetCellAscent(font.Style);
			// Cell ascent scaled to the point size, in twips and rounded; the em height always
			// comes from the Regular style. Example: ascent 1854, em height 2048, 12 pt give
			// 217.3, so 217.
			return (int)Math.Round(font.SizeInPoints * ascent / fontFamily.GetEmHeight(FontStyle.Regular) * TwipsPerPoint);
		}

		private static int GetMaxCharWidth(Font font)
		{
			// Without Windows GDI, the widest-character width is reported as 0.
			if (!GraphicsCanvasFactory.IsWindows)
				return 0;
			IntPtr hdc = IntPtr.Zero;
			IntPtr newHandle = IntPtr.Zero;
			IntPtr savedHandle = IntPtr.Zero;
			using (Graphics g = SafeGraphics.CreateReferenceGraphics())
			{
				try
				{
					var screenResolution = g.DpiX;
					hdc = g.GetHdc();
					newHandle = font.ToHfont();
					// The device context's previous font is kept so it can be selected back before
					// the created font handle is deleted.
					savedHandle = SelectObject(hdc, newHandle);

					TEXTMETRIC textMetrics;
					if (GetTextMetrics(hdc, out textMetrics))
					{
						// tmMaxCharWidth is in device pixels, and dividing by the horizontal DPI
						// converts it to twips. Example: 16 px at 96 DPI is 16 × 1440 / 96 = 240
						// twips.
						return (int)Math.Ceiling(textMetrics.tmMaxCharWidth * TwipsPerInch / screenResolution);
					}

					return 0;
				}
				finally
				{
					if (savedHandle != IntPtr.Zero)
					{
						SelectObject(hdc, savedHandle);
					}
					if (newHandle != IntPtr.Zero)
					{
						DeleteObject(newHandle);
					}
					// The device context is released before the Graphics is disposed, also when
					// GetTextMetrics fails.
					g.ReleaseHdc();
				}
			}
		}

		/// <summary>
		/// Maps the generic names monospace, sans-serif and serif, ignoring case, to the GDI+
		/// generic families. Other names resolve to the family's English name, or to null when
		/// creating the font throws.
		/// </summary>
		public string GetFontFamily(string fontName)
		{
			if ("monospace".Equals(fontName, StringComparison.InvariantCultureIgnoreCase))
			{
				return FontFamily.GenericMonospace.Name;
			}
			else if ("sans-serif".Equals(fontName, StringComparison.InvariantCultureIgnoreCase))
			{
				return FontFamily.GenericSansSerif.Name;
			}
			else if ("serif".Equals(fontName, StringComparison.InvariantCultureIgnoreCase))
			{
				return FontFamily.GenericSerif.Name;
			}

			try
			{
				using (var font = new Font(fontName, 10, FontStyle.Bold | FontStyle.Italic))
				{
					var family = font.FontFamily.GetName(1033); //American English LCID
					// GDI+ substitutes Microsoft Sans Serif for a font it cannot find, so that
					// result is accepted only when it was the name asked for; otherwise the method
					// returns null.
					if (family == fontName || family != "Microsoft Sans Serif")
					{
						return family;
					}
				}
			}
			catch
			{
				return null;
			}

			return null;
		}

		/// <summary>
		/// Lays the text out with RText using a native format copied from the given one. RText
		/// works in inches, so sizes are converted to and from twips here, and a zero bound width
		/// means no wrap limit.
		/// </summary>
		private static TextMetrics MeasureStringInternal(Graphics gDummy, string text, Font font, SizeF boundSize, StringFormatEx stringFormat)
		{
			using (var gCache = new GraphicsCache(gDummy))
			{
				StringFormatEx stringFormatBackup = stringFormat;
				// prepare native string format
				StringFormat nativeStringFormat = gCache.StringFormat;
				TextFormattingExtensions.CopyStringFormatSettings(stringFormatBackup, nativeStringFormat);
				// create RText object for measuring
				RText resultText = TextFormattingExtensions.CreateRText(text, font, Color.Black, stringFormat);
				// without a bound width the text is measured unbounded
				float floatMaxSize = boundSize.Width == 0 ? float.MaxValue : boundSize.Width / TwipsPerInch;
				resultText.FormatText(gCache, floatMaxSize);
				IList<string> lines = resultText.GetLines();
				if (lines == null || lines.Count == 0)
					return new TextMetrics(0, 0, 0, 0, false);

				int totalLines = lines.Count;
				IList<string> visibleLines = lines;
				// When the last line is blank, the visible list is rebuilt without the blank lines
				// at the end; blank lines between text lines are kept.
				if (string.IsNullOrWhiteSpace(lines[lines.Count - 1]))
				{
					// skip trailing empty lines
					visibleLines = new List<string>(lines.Count);
					for (int n = lines.Count - 1; n >= 0; n--)
					{
						if (visibleLines.Count != 0 || !string.IsNullOrWhiteSpace(lines[n]))
							visibleLines.Insert(0, lines[n]);
					}
					// With no bound height and only blank lines, all lines and characters are
					// reported with zero size.
					if (boundSize.Height <= 0 && visibleLines.Count == 0)
						return new TextMetrics(0, 0, totalLines, text.Length, false);
				}

				bool lineLimit = (stringFormat.FormatFlags & StringFormatFlagsEx.LineLimit) != 0;
				float width = resultText.m_outputSize.Width * TwipsPerInch;
				float height = resultText.m_outputSize.Height * TwipsPerInch;
				// A single visible line, or a whole text that fits the bound height, reports every
				// line and character at the full measured size. Under LineLimit, a single line
				// taller than the bound reports nothing fitted.
				if (visibleLines.Count == 1 || boundSize.Height > 0 && height <= boundSize.Height)
				{
					if (lineLimit && boundSize.Height > 0 && height > boundSize.Height)
						return new TextMetrics(0, 0, 0, 0, false);
					return new TextMetrics(width, height, totalLines, text.Length, false);
				}

				// add lines one by one until the bound height is exceeded
				int linesFitted = 0;
				width = height = 0;
				string measuredText = string.Empty;
				int charsFitted = 0;
				// Lines are added one at a time and laid out again. Under LineLimit, the line that
				// overflows the bound height is left out; without it, that line is still counted
				// before the loop stops. The CR and LF that follow each line in the text are
				// counted too.
				for (int i = 0; i < lines.Count; i++)
				{
					string line = lines[i] ?? string.Empty;
					measuredText = measuredText + (i == 0 ? string.Empty : "\n") + line;
					resultText.Text = measuredText;
					resultText.FormatText(gCache, floatMaxSize);
					float lineWidth = resultText.m_outputSize.Width * TwipsPerInch;
					float lineHeight = resultText.m_outputSize.Height * TwipsPerInch;
					if (lineLimit && boundSize.Height > 0 && lineHeight > boundSize.Height)
						break;
					width = lineWidth;
					height = lineHeight;
					linesFitted++;
					charsFitted += line.Length;
					if (text.Length > charsFitted && text[charsFitted] == '\r')
						charsFitted++;
					if (text.Length > charsFitted && text[charsFitted] == '\n')
						charsFitted++;
					if (boundSize.Height > 0 && height > boundSize.Height)
						break;
				}
				// When every visible line was laid out with no bound height, trailing blank lines
				// are included so the whole text counts as fitted.
				if (linesFitted >= visibleLines.Count && boundSize.Height <= 0)
				{
					linesFitted = totalLines;
					charsFitted = text.Length;
				}

				// take characters while they stay within the fitted lines
				while (charsFitted < text.Length)
				{
					resultText.Text = text.Substring(0, charsFitted + 1);
					resultText.FormatText(gCache, floatMaxSize);
					if (resultText.GetLines().Length > linesFitted)
						break;
					charsFitted++;
				}

				return new TextMetrics(width, height, linesFitted, charsFitted, false);
			}
		}

		/// <summary>
		/// Off Windows, converts the twip layout area to pixels with the graphics DPI, measures in
		/// pixel units, and converts the result back. Example: 1440 twips at 96 DPI is 96 pixels.
		/// </summary>
		private static TextMetrics MeasureStringWithLinux(
			Graphics graphics,
			string textValue,
			Font font,
			SizeF layoutArea,
			StringFormatEx formatEx)
		{
			GraphicsUnit oldPageUnit = graphics.PageUnit;
			try
			{
				float pixelsToTwipsX = (float)1440 / (float)graphics.DpiX;
				float pixelsToTwipsY = (float)1440 / (float)graphics.DpiY;
				graphics.PageUnit = GraphicsUnit.Pixel;
				float layoutAreaWidth = layoutArea.Width / pixelsToTwipsX;
				float layoutAreaHeight = layoutArea.Height / pixelsToTwipsY;
				SizeF layoutAreaTransformed = new SizeF(layoutAreaWidth, layoutAreaHeight);
				using (StringFormat nativeStringFormat = formatEx.ToNative())
				{
					SizeF size = graphics.MeasureString(textValue, font, layoutAreaTransformed, nativeStringFormat, out var charactersFitted, out var linesFilled);
					// When GDI+ reports no characters and no lines fitted but returns a size other
					// than the layout area, the whole text is taken as fitted on one line.
					if (charactersFitted == 0 && linesFilled == 0 && (size.Height != layoutAreaTransformed.Height || size.Width != layoutAreaTransformed.Width))
					{
						charactersFitted = textValue.Length;
						linesFilled = 1;
					}
					return new TextMetrics(size.Width * pixelsToTwipsX, size.Height * pixelsToTwipsY, linesFilled, charactersFitted, false);
				}
			}
			finally
			{
				// PageUnit is restored because the reference Graphics is shared by all measurers.
				graphics.PageUnit = oldPageUnit;
			}
		}

		/// <summary>
		/// Measures in points: twips divided by 20 go to GDI+, and the results are multiplied back.
		/// Example: a 2880-twip width becomes 144 points.
		/// </summary>
		private static TextMetrics MeasureStringWithGraphics(
			Graphics graphics,
			string textValue,
			Font font,
			SizeF layoutArea,
			StringFormatEx formatEx)
		{
			GraphicsUnit oldPageUnit = graphics.PageUnit;
			graphics.PageUnit = GraphicsUnit.Point;
			try
			{
				float newLayoutWidth = layoutArea.Width / TwipsPerPoint;
				float newLayoutHeight = layoutArea.Height / TwipsPerPoint;
				SizeF newLayoutArea = new SizeF(newLayoutWidth, newLayoutHeight);
				using (StringFormat nativeStringFormat = formatEx.ToNative())
				{
					SizeF pointMetrics = graphics.MeasureString(textValue, font, newLayoutArea, nativeStringFormat, out var charactersFitted, out var linesFilled);
					return new TextMetrics(pointMetrics.Width * TwipsPerPoint, pointMetrics.Height * TwipsPerPoint, linesFilled, charactersFitted, false);
				}
			}
			finally
			{
				graphics.PageUnit = oldPageUnit;
			}
		}

		/// <summary>
		/// Releases the native fonts held by the FontsProvider, which MeasureString and
		/// GetFontMetrics draw from.
		/// </summary>
		public void Dispose()
		{
			_fonts.Dispose();
		}

	}
}
