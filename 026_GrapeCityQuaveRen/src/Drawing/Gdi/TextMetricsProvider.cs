/*
 * Measures text for layout and supplies per-font metrics, with all lengths in twips. MeasureString
 * resolves the FontInfo through FontCache2 and picks a measurer: GDI+ in pixels off Windows; on
 * Windows, RText formatting when the text prefers GDI rendering, has custom spacing, is justified
 * or contains tabs, and otherwise GDI+ in points. For character wrap the text is first split by
 * TextLayoutHelper.ApplyCharWrap, measured as joined lines, and the fitted lines are mapped back
 * to a character count in the original text. GetFontMetrics caches line spacing, baseline and
 * maximum character width for each FontInfo.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Core.Drawing.Gdi.Canvases;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
	/// <summary>
	/// Provides associations between <see cref="FontInfo"/> and <see cref="FontMetrics"/>
	/// </summary>
	public sealed class TextMetricsProvider : ITextMetricsProvider, IDisposable
	{
		private const int TwipsPerPoint = 20;
		private const int TwipsPerInch = 1440;
		private readonly FontCache2 _fonts = new FontCache2();
		/// <summary>
		/// Entries are only added, so FontInfo equality decides when metrics are reused.
		/// </summary>
		private readonly ConcurrentDictionary<FontInfo, FontMetrics> _metrics = new ConcurrentDictionary<FontInfo, FontMetrics>();

		internal FontCache2 Fonts => _fonts;

		/// <summary>
		/// Measures the string with a particular font and format in a particular width and height
		/// </summary>
		/// <param name="font">The font.</param>
		/// <param name="contentText">String to be rendered</param>
		/// <param name="stringFormat">String format</param>
		/// <param name="boundWidth">Max width</param>
		/// <param name="boundHeight">Max height</param>
		/// <returns></returns>
		public TextMetrics MeasureString(FontInfo font, string contentText, StringFormatEx stringFormat, float boundWidth, float boundHeight)
		{
			// A null format falls back to the generic typographic format with trailing spaces
			// measured.
			stringFormat = stringFormat ?? GetCustomForMeasureString;
			int lines, chars;
			Font mappedFont = Fonts.GetFont(font);
			try
			{
				StringFormatEx localFormatEx;
				bool vert = ((stringFormat.FormatFlags & StringFormatFlagsEx.DirectionVertical) != 0);
				var layoutSize = new SizeF(Math.Max(0f, boundWidth), Math.Max(0f, boundHeight));
				// True only when neither character nor line spacing is set; any nonzero spacing
				// sends Windows measurement to the RText path.
				bool spacing = (stringFormat.CharacterSpacing == 0.0f && stringFormat.LineSpacing == 0.0f);
				bool tabs = contentText.Contains("\t");
				Func<string, SizeF, StringFormatEx, TextMetrics> measurer;
				if (!GraphicsCanvasFactory.IsWindows)
				{
					measurer = (s, size, o) => MeasureStringWithLinux(SafeGraphics.ReferenceGraphics, s, mappedFont, size, o);
				}
				else
				{
					measurer = GraphicsExtensions.PreferGdiRendering(contentText) || !spacing || stringFormat.IsJustified || tabs
						     ? (Func<string, SizeF, StringFormatEx, TextMetrics>) ((s, size, o) => MeasureStringInternal(SafeGraphics.ReferenceGraphics, s, mappedFont, size, o))
						     : ((s, size, o) => MeasureStringWithGraphics(SafeGraphics.ReferenceGraphics, s, mappedFont, size, o));
				}
				string[] breaks = null;
				bool charWrap = stringFormat.WrapMode == WrapMode.CharWrap;
				// This writes to the caller's format object: shrink-to-fit with word wrap forces
				// character trimming.
				if (stringFormat.ShrinkToFit && stringFormat.WrapMode == WrapMode.WordWrap)
				{
					stringFormat.Trimming = StringTrimmingEx.Character;
				}
				if (charWrap)
				{
					//break text by lines according to predefined width
					localFormatEx = stringFormat.Clone();
					// The per-line counter works on a clone that always measures horizontally; for
					// vertical text the column length comes from the layout height instead.
					localFormatEx.FormatFlags &= ~StringFormatFlagsEx.DirectionVertical;
					float size = vert ? layoutSize.Height : layoutSize.Width;
					// The counter's box is one line tall: the font's line spacing in twips plus 20
					// twips (one point).
					breaks = GrapeCity.QuaveRen.Core.Drawing.Gdi.Canvases.TextLayoutHelper.ApplyCharWrap(contentText, (s, layout) => measurer(s, layout, localFormatEx).CharsFitted, size, GetFontLineSpacing(mappedFont) + TwipsPerPoint);
				}
				// Joining with CRLF makes each computed break a hard line break for the final
				// measurement.
				var metrics = measurer(charWrap ? string.Join("\r\n", breaks) : contentText, layoutSize, stringFormat);
				lines = metrics.LinesFilled;
				chars = metrics.CharsFitted;
				var size2 = new SizeF(metrics.Width, metrics.Height);
				// The measurer counted characters of the joined text, so the count is rebuilt
				// against the original: each fitted line is located in the unconsumed text,
				// retrying without leading whitespace, and the cursor moves past it and any
				// whitespace after it. With "abcd ef" broken into "abcd" and "ef", the lines add 4
				// + 1 and then 2, giving 7.
				if (charWrap)
				{
					chars = 0;
					int lineCount = 0;
					string testText = contentText;
					foreach (string sublines in breaks)
					{
						if (lineCount >= lines)
							break;
						lineCount++;
						if (string.IsNullOrEmpty(sublines))
							continue;
						string line = sublines;
						var lastInd = testText.IndexOf(line, StringComparison.Ordinal);
						if (lastInd < 0)
						{
							var newLine = line.TrimStart();
							lastInd = testText.IndexOf(newLine, StringComparison.Ordinal);
							if (lastInd < 0)
								continue;
							line = newLine;
						}

						var fittedLen = lastInd + line.Length;
						testText = testText.Substring(fittedLen);
						var prevLength = testText.Length;
						testText = testText.TrimStart();
						chars += fittedLen + (prevLength - testText.Length);
					}
				}
				boundWidth = size2.Width;
				boundHeight = size2.Height + 1;
			}
			catch (System.Runtime.InteropServices.ExternalException e)
			{
				throw new InvalidOperationException(e.Message, e);
			}
			int charCount = string.IsNullOrEmpty(contentText) ? 0 : contentText.Length;
			// Multi-line word wrap without shrink-to-fit reports the whole text as fitted;
			// otherwise the measured count is capped at the text length.
			int fittedChars = lines > 1 && stringFormat.WrapMode == WrapMode.WordWrap && !stringFormat.ShrinkToFit
				                  ? charCount
				                  : Math.Min(charCount, chars);
			// Trailing spaces, tabs and line breaks need not fit for the text to count as fully
			// measured.
			bool textFullyMeasured = fittedChars >= contentText.TrimEnd(' ', '\t', '\n', '\r').Length;
			return new TextMetrics(boundWidth, boundHeight, lines, fittedChars, textFullyMeasured);
		}

		private static StringFormatEx GetCustomForMeasureString
		{
			get
			{
				var format = StringFormatEx.GetGenericTypographic;
				format.FormatFlags |= StringFormatFlagsEx.MeasureTrailingSpaces;
				return format;
			}
		}

		/// <summary>
		/// Gets the font metrics for the specified <see cref="FontInfo"/>.
		/// If the font metrics is not defined, it will be defined for the specified <see cref="FontInfo"/>
		/// </summary>
		/// <params name="font">The font to get metrics</params>
		/// <returns></returns>
		public FontMetrics GetFontMetrics(FontInfo font)
		{
			return _metrics.GetOrAdd(font,
				f =>
				{
					var native = Fonts.GetFont(font);
					return new FontMetrics(GetFontLineSpacing(native),
										   GetFontBaseline(native),
										   GetMaxCharWidth(native));
				});
		}
		
		#region NativeGdi32
		[DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
		private static extern bool DeleteObject(IntPtr objectHandle);

		[DllImport("gdi32.dll", EntryPoint = "SelectObject")]
		private static extern IntPtr SelectObject(
			IntPtr hdc,	    // ContextDevice
			IntPtr hgdiobj);	// Fonts

		[DllImport("gdi32.dll", EntryPoint = "GetTextMetrics", CharSet = CharSet.Auto)]
		private static extern bool GetTextMetrics(IntPtr hdc, out TEXTMETRICW lptm);

		/// <summary>
		/// Sequential layout mirrors the native TEXTMETRICW field order, which GetTextMetrics fills
		/// by position.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct TEXTMETRICW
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
			public UInt16 tmFirstChar;
			public UInt16 tmLastChar;
			public UInt16 tmDefaultChar;
			public UInt16 tmBreakChar;
			public byte tmItalic;
			public byte tmUnderlined;
			public byte tmStruckOut;
			public byte tmPitchAndFamily;
			public byte tmCharSet;
		}
		#endregion

		private static int GetFontLineSpacing(Font font)
		{
			// Scales the family's line spacing from design units to the font size in twips,
			// rounding up; spacing 2355 on an em of 2048 at 10 pt gives 2355 × 10 × 20 / 2048 ≈
			// 229.98, so 230.
			return (int)Math.Ceiling(font.FontFamily.GetLineSpacing(font.Style) * font.SizeInPoints * TwipsPerPoint / font.FontFamily.GetEmHeight(font.Style));
		}

		private static int GetFontBaseline(Font font)
		{
			FontFamily fcont = font.FontFamily;
			// Ascent over em height, times the point size, in twips and rounded; 1854 / 2048 × 10
			// × 20 ≈ 181.
			return (int)Math.Round(font.SizeInPoints * fcont.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(System.Drawing.FontStyle.Regular) * TwipsPerPoint);
		}

		private static int GetMaxCharWidth(Font font)
		{
			// On Windows the font's HFONT is selected into the reference graphics' device context,
			// and tmMaxCharWidth in pixels is scaled by 1440 / dpi; 20 px at 96 dpi gives 300.
			// Elsewhere, or when GetTextMetrics fails, the result is 0.
			if (GraphicsCanvasFactory.IsWindows)
			{
				IntPtr hdc = IntPtr.Zero;
				IntPtr fontPtr = IntPtr.Zero;
				IntPtr prevPtr = IntPtr.Zero;
				using (var gr = SafeGraphics.CreateReferenceGraphics())
				{
					try
					{
						float dpi = gr.DpiX;
						hdc = gr.GetHdc();
						fontPtr = font.ToHfont();
						prevPtr = SelectObject(hdc, fontPtr);
						if (GetTextMetrics(hdc, out var metrics))
							return (int)Math.Ceiling(metrics.tmMaxCharWidth * TwipsPerInch / dpi);
					}
					finally
					{
						// Restores the previously selected object before the created HFONT is
						// deleted, then releases the device context.
						if (prevPtr != IntPtr.Zero)
							SelectObject(hdc, prevPtr);
						if (fontPtr != IntPtr.Zero)
							DeleteObject(fontPtr);
						gr.ReleaseHdc();
					}
				}
			}
			return 0;
		}

		public string GetFontFamily(string fontName)
		{
			// CSS-style generic family names map to the GDI+ generic families.
			if ("monospace".Equals(fontName, System.StringComparison.InvariantCultureIgnoreCase))
			{
				return System.Drawing.FontFamily.GenericMonospace.Name;
			}
			else if ("sans-serif".Equals(fontName, System.StringComparison.InvariantCultureIgnoreCase))
			{
				return System.Drawing.FontFamily.GenericSansSerif.Name;
			}
			else if ("serif".Equals(fontName, System.StringComparison.InvariantCultureIgnoreCase))
			{
				return System.Drawing.FontFamily.GenericSerif.Name;
			}
			try
			{
				using (var font = new Font(fontName, 10f, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))
				{
					// The constructed font reports the family actually resolved, compared here by
					// its English (LCID 1033) name.
					var actualFontName = font.FontFamily.GetName(1033);

					if (actualFontName == fontName)
					{
						return actualFontName;
					}
					// A differing name is returned as the resolved family, except this one, which
					// is reported as null; construction errors also give null.
					if (actualFontName == "Microsoft Sans Serif")
					{
						return null;
					}
					return actualFontName;
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Formats with RText in inches and converts results back to twips. Text that fits the
		/// height bound, or forms one non-blank line, returns its full size and length; otherwise
		/// lines are re-formatted cumulatively to find how many fit, then the count is extended up
		/// to the point where one more character would add a line.
		/// </summary>
		private static TextMetrics MeasureStringInternal(Graphics gDummy, string text, Font font, SizeF boundSize, StringFormatEx stringFormat)
		{
			using (var srcGraphics = new GraphicsCache(gDummy))
			{
				var destStrFormat = srcGraphics.StringFormat;
				GrapeCity.QuaveRen.Core.Drawing.Gdi.Canvases.TextLayoutHelper.CopyStringFormatSettings(stringFormat, destStrFormat);
				GrapeCity.QuaveRen.Core.Drawing.Gdi.Canvases.TextLayoutHelper.RTextWithFix txt = GrapeCity.QuaveRen.Core.Drawing.Gdi.Canvases.TextLayoutHelper.CreateRText(text, font, Color.Black, stringFormat);
				var maxWidth = boundSize.Width;
				// A zero width means no width limit; otherwise twips become inches.
				var txtWidth = maxWidth == 0 ? float.MaxValue : maxWidth / 1440;

				// Format text
				txt.FormatText(srcGraphics, txtWidth);

				System.Collections.Generic.IList<string> lines = txt.GetLines();
				if (lines == null || lines.Count == 0)
					return new TextMetrics(0, 0, 0, 0, false);

				var estimatedLines = lines.Count;
				System.Collections.Generic.IList<string> effectiveLines = lines;
				// Trailing blank lines are dropped from effectiveLines, while estimatedLines keeps
				// the full count.
				if (string.IsNullOrEmpty(lines[lines.Count-1]) || (lines[lines.Count-1] != null && string.IsNullOrEmpty(lines[lines.Count-1].Trim())))
				{
					effectiveLines = new System.Collections.Generic.List<string>(lines.Count);
					for (var i = lines.Count-1; i >= 0; i--)
					{
						if ((effectiveLines.Count != 0) || ((!string.IsNullOrEmpty(lines[i])) && (!string.IsNullOrEmpty(lines[i].Trim()))))
							effectiveLines.Insert(0, lines[i]);
					}
					if ((boundSize.Height <= 0) && effectiveLines.Count == 0)
					{
						return new TextMetrics(0, 0, estimatedLines, text.Length, false);
					}
				}
				bool bLineLimit = (stringFormat.FormatFlags & StringFormatFlagsEx.LineLimit) != 0;
				var txtWidth2 = txt.m_outputSize.Width * 1440;
				var txtHeight = txt.m_outputSize.Height * 1440;

				if (effectiveLines.Count == 1 || (boundSize.Height > 0 && txtHeight <= boundSize.Height))
				{
					// A single line overflowing the height bound under LineLimit reports nothing
					// fitted.
					if (bLineLimit && boundSize.Height > 0 && txtHeight > boundSize.Height)
					{
						return new TextMetrics(0, 0, 0, 0, false);
					}
					return new TextMetrics(txtWidth2, txtHeight, estimatedLines, text.Length, false);
				}
				var renderedLines = 0;
				txtWidth2 = txtHeight = 0.0f;
				var strText = String.Empty;
				var chars = 0;
				// Each pass formats the first i + 1 lines. Under LineLimit an overflowing line is
				// excluded; without it the first overflowing line is kept and the loop stops after
				// it.
				for (var i = 0; i < lines.Count; ++i)
				{
					var line = lines[i] ?? String.Empty;
					strText += (i == 0 ? String.Empty : "\n") + line;

					txt.Text = strText;
					txt.FormatText(srcGraphics, txtWidth);
					var w = txt.m_outputSize.Width * 1440;
					var h = txt.m_outputSize.Height * 1440;

					if (bLineLimit && boundSize.Height > 0 && h > boundSize.Height)
						break;

					txtWidth2 = w;
					txtHeight = h;
					++renderedLines;
					chars += line.Length;
					// Skipping the CR and/or LF that ended the line keeps chars an index into the
					// original text.
					if ((text.Length > chars) && (text[chars] == '\r'))
						chars++;
					if ((text.Length > chars) && (text[chars] == '\n'))
						chars++;
					if (boundSize.Height > 0 && txtHeight > boundSize.Height)
						break;
				}
				// Without a height bound, rendering every non-blank line means the whole text
				// fitted.
				if ((renderedLines >= effectiveLines.Count) && (boundSize.Height <= 0))
				{
					renderedLines = estimatedLines;
					chars = text.Length;
				}
				// Grows chars while the prefix one character longer still formats into no more
				// than renderedLines lines.
				while (chars < text.Length)
				{
					txt.Text = text.Substring(0, chars + 1);
					txt.FormatText(srcGraphics, txtWidth);
					if (txt.GetLines().Length > renderedLines)
						break;
					chars++;
				}
				return new TextMetrics(txtWidth2, txtHeight, renderedLines, chars, false);
			}
		}

		private static TextMetrics MeasureStringWithLinux(Graphics graphics, string textValue, Font font, SizeF layoutArea, StringFormatEx formatEx)
		{
			// Works in pixels: twips are divided by 1440 / dpi (15 at 96 dpi) and results
			// multiplied back, and the caller's page unit is restored in the finally block.
			var pgUn = graphics.PageUnit;
			var dx = TwipsPerInch / graphics.DpiX;
			var dy = TwipsPerInch / graphics.DpiY;
			graphics.PageUnit = GraphicsUnit.Pixel;
			try {
				float layoutWidth = layoutArea.Width / dx;
				float layoutHeight = layoutArea.Height / dy;
				SizeF layoutSizeF = new SizeF(layoutWidth, layoutHeight);
				using (var format = StringFormatExtensions.ToNative(formatEx))
				{
					var size = graphics.MeasureString(textValue, font, layoutSizeF, format, out var charsFitted,
						out var linesFitted);
					// When GDI+ reports nothing fitted but returns a size other than the layout
					// size, the text is treated as fully fitted on one line.
					if (charsFitted == 0 && linesFitted == 0)
					{
						if (size.Height != layoutSizeF.Height || size.Width != layoutSizeF.Width)
						{
							charsFitted = textValue.Length;
							linesFitted = 1;
						}
					}

					return new TextMetrics(size.Width * dx, size.Height * dy, linesFitted, charsFitted, false);
				}
			}
			finally {
				graphics.PageUnit = pgUn;
			}
		}

		private static TextMetrics MeasureStringWithGraphics(Graphics graphics, string textValue, Font font, SizeF layoutArea, StringFormatEx formatEx)
		{
			var pgUn = graphics.PageUnit;
			// Works in points: twips are divided by 20 and sizes multiplied by 20 on return, with
			// the page unit restored afterwards.
			graphics.PageUnit = GraphicsUnit.Point;
			try {
				var lW = layoutArea.Width / TwipsPerPoint;
				var lH = layoutArea.Height / TwipsPerPoint;
				var layoutSizeF = new SizeF(lW, lH);
				using (var format = StringFormatExtensions.ToNative(formatEx))
				{
					var size = graphics.MeasureString(textValue, font, layoutSizeF, format, out var charsFitted,
						out var linesFitted);

					return new TextMetrics(size.Width * TwipsPerPoint, size.Height * TwipsPerPoint, linesFitted, charsFitted, false);
				}
			}
			finally {
				graphics.PageUnit = pgUn;
			}
		}

		public void Dispose() => _fonts.Dispose();
	}
}
