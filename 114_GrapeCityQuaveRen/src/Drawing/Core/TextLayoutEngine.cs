/*
 * Turns a text request (font description, string format, text and bounds) into a configured
 * GrapeCity TextLayout. BuildTextLayout obtains a layout and copies flow direction, alignment,
 * wrapping, trimming and justification onto it from the StringFormatEx. It resolves fonts through
 * the IFontsFactory, builds a TextFormat, then appends the text as one run, as pieces split around
 * tabs, or as upright number runs for vertical text. When tab stops exist, it sets them, may
 * insert extra tabs so a single trailing right-aligned stop lines up, and pads tabs with leader
 * characters by measuring and laying out again. With pooling on, every build on a thread returns
 * the same per-thread TextLayout, and nothing here clears it before appending, so Release is what
 * empties it between uses.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Drawing.Core.Canvas;
using GrapeCity.Documents.Text;
using TabStop = GrapeCity.QuaveRen.Extensibility.Rendering.Components.TabStop;

namespace GrapeCity.QuaveRen.Drawing.Core
{
	internal sealed class TextLayoutEngine
	{
		private readonly float _resolution;
		private readonly IFontsFactory _fontsFactory;
		private readonly LineBreakingAlgorithm _lineBreaking;
		private readonly EmulateFontStyle _fontStyleEmulation;
		private const int TwipsPerPoint = 20;
		private const float TwipsPerInch = 1440;

		/// <summary>
		/// One cached layout per thread, created lazily by CreateTextLayout and shared by every
		/// pooling engine on that thread.
		/// </summary>
		[ThreadStatic]
		private static TextLayout _textLayoutsPool;
		private readonly bool _usePool;

		/// <summary>
		/// Default tab interval, converted once from the constant 720 with the same
		/// Converter.ToValue call used for bounds, line gap and tab positions.
		/// </summary>
		private readonly float _defaultTabStops;

		public TextLayoutEngine(float resolution,IFontsFactory fontsFactory,LineBreakingAlgorithm lineBreaking,EmulateFontStyle fontStyleEmulation, bool usePool = true)
		{
			_resolution = resolution;
			_fontsFactory = fontsFactory;
			_lineBreaking = lineBreaking;
			_fontStyleEmulation = fontStyleEmulation;
			_defaultTabStops = Converter.ToValue(720f, resolution);
			_usePool = usePool;
		}

		/// <summary>
		/// Without pooling, a new layout is returned on every call. With pooling, the thread's
		/// cached instance is returned; it may have been created by another engine with a different
		/// resolution, which is why BuildTextLayout assigns Resolution again.
		/// </summary>
		private TextLayout CreateTextLayout()
		{
			if (!_usePool)
				return new TextLayout(_resolution);

			return _textLayoutsPool ?? (_textLayoutsPool = new TextLayout(_resolution));
		}


		/// <summary>
		/// Clearing empties the pooled instance so the next BuildTextLayout on this thread starts
		/// with no text; the instance stays in the pool.
		/// </summary>
		public void Release(TextLayout textLayout)
		{
			textLayout.Clear();
		}

		/// <summary>
		/// A transparent fore color is passed when the caller gives none.
		/// </summary>
		public TextLayout BuildTextLayout(FontInfo fontInfo, StringFormatEx format, string contentText, SizeF bounds) => BuildTextLayout(fontInfo, format, contentText, bounds, Color.Transparent);

		public TextLayout BuildTextLayout(FontInfo fontInfo, StringFormatEx format, string contentText, SizeF bounds, Color foreColor)
		{
			// Create TextLayout.
			var tl = CreateTextLayout();
			// Only the legacy algorithm changes the breaking rules here; the same setting also
			// makes the text format treat hyphen-minus as a hyphen.
			if (_lineBreaking == LineBreakingAlgorithm.Legacy)
				tl.LineBreakingRules = LineBreakingRules.Legacy;
			tl.Resolution = _resolution;
			tl.DefaultTabStops = _defaultTabStops;
			tl.LastLineIsEndOfParagraph = true;
			// For vertical text the flow runs between columns: a right-to-left format makes
			// columns advance left to right, otherwise right to left, and RightToLeft is switched
			// off. Horizontal text always stacks lines top to bottom.
			if (format.IsVertical)
			{
				tl.FlowDirection = format.IsRightToLeft ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
				tl.RightToLeft = false; // combine horz and vert
			}
			else
			{
				tl.FlowDirection = FlowDirection.TopToBottom;
				tl.RightToLeft = format.IsRightToLeft;
			}
			tl.MaxLastLineOverflowFactor = 0;
			// Initialize TextLayout with StringFormat, text, and bounds.
			tl.MaxWidth = Converter.ToValue(bounds.Width, _resolution);
			tl.MaxHeight = Converter.ToValue(bounds.Height, _resolution);
			tl.ParagraphAlignment = GetParagraphAlignment(format.LineAlignment);
			tl.WrapMode = GetWrapMode(format.WrapMode);
			tl.TrimmingGranularity = GetTrimming(format.Trimming);
			// 0x2026 is the Unicode horizontal ellipsis; 0 means no ellipsis is drawn when
			// trimming.
			tl.EllipsisCharCode = IsEllipsis(format.Trimming) ? 0x2026 : 0;
			// Each justify mode gives one extension limit a large cap of 100 times the font size
			// (1000 for a 10-point font) and sets the other to zero; distributed mode uses
			// JustifiedAll. Any other TextJustify value leaves the alignment and extensions as
			// they already were on the layout.
			if (format.Alignment == StringAlignmentEx.Justify)
			{
				switch (format.TextJustify)
				{
					case TextJustify.LetterJustify:
						tl.TextAlignment = TextAlignment.Justified;
						tl.JustifiedTextExtension = 0f;
						tl.JustifiedSpaceExtension = 100 * fontInfo.Size;
						break;
					case TextJustify.WordJustify:
						tl.TextAlignment = TextAlignment.Justified;
						tl.JustifiedTextExtension = 100 * fontInfo.Size;
						tl.JustifiedSpaceExtension = 0f;
						break;
					case TextJustify.JustifyDistrubuted:
						tl.TextAlignment = TextAlignment.JustifiedAll;
						tl.JustifiedTextExtension = 100 * fontInfo.Size;
						tl.JustifiedSpaceExtension = 0f;
						break;
				}
			}
			else
			{
				tl.TextAlignment = GetTextAlignment(format.Alignment);
				tl.JustifiedTextExtension = 0.3f;
				tl.JustifiedSpaceExtension = 2.5f;
			}

			// Create a TextFormat object that defines formatting properties.
			var fonts = _fontsFactory.GetFonts(fontInfo);
			tl.FontCollection = fonts.Count > 0 ? fonts : null;
			var fallback = _fontsFactory as IFontScope;
			tl.FontFallbackScope = fallback?.FontFallbackScope ?? FontFallbackScope.ApiTextLayout;

			var textFormat = CreateTextFormat(fontInfo, fonts, format, foreColor, fallback?.WithEudc ?? true);
			if (_lineBreaking == LineBreakingAlgorithm.Legacy)
				textFormat.TreatHyphenMinusAsHyphen = true;
			// With no tab stops, the text goes in unsplit and TabStops is reset so a pooled layout
			// keeps none from an earlier use.
			if (format.TabStops == null || format.TabStops.Count <= 0)
			{
				if (format.IsVertical && format.UprightInVerticalText != UprightTextMode.None)
					BuildUprightTextLayout(contentText, tl, textFormat, format.UprightInVerticalText);
				else
					tl.Append(contentText, textFormat);
				tl.TabStops = null;
			}
			else
			{
				// With underline or strikethrough on, each tab is appended in an undecorated copy
				// of the format so the tab gap is not drawn decorated. For example, "a\tb" becomes
				// "a" (decorated), "\t" (plain), "b" (decorated).
				if (textFormat.Strikethrough || textFormat.Underline || textFormat.DoubleUnderline)
				{
					var tabTextFormat = CreateTextFormat(fontInfo, fonts, format, foreColor, fallback?.WithEudc ?? true);
					tabTextFormat.Strikethrough = false;
					tabTextFormat.Underline = false;
					tabTextFormat.DoubleUnderline = false;
					bool addFirstTab = false;
					foreach (var textPart in contentText.Split('\t'))
					{
						if (addFirstTab)
							tl.Append("\t", tabTextFormat);
						if (format.IsVertical && format.UprightInVerticalText != UprightTextMode.None)
							BuildUprightTextLayout(textPart, tl, textFormat, format.UprightInVerticalText);
						else
							tl.Append(textPart, textFormat);
						addFirstTab = true;
					}
				}
				else
				{
					if (format.IsVertical && format.UprightInVerticalText != UprightTextMode.None)
						BuildUprightTextLayout(contentText, tl, textFormat, format.UprightInVerticalText);
					else
						tl.Append(contentText, textFormat);
				}
				// Each position is converted to layout units and capped at MaxWidth; a null
				// MaxWidth means no cap. For example, with MaxWidth 300, a stop converting to 400
				// is placed at 300.
				tl.TabStops = format.TabStops.Select(ts =>
				{
					var length = Converter.ToValue(ts.Position, _resolution);
					return new GrapeCity.Documents.Text.TabStop(Math.Min(length, (float)(tl.MaxWidth ?? float.MaxValue)), GetTabStopAlignment(ts.Type));
				}).ToList();

				// The returned text may contain inserted tabs, and leader filling works on that
				// updated text.
				contentText = AlignLastTabToTheRight(contentText, tl, textFormat);
				// Leaders are measured with a TextMetricsProvider that has fallback off, and each
				// width is converted at the engine's resolution.
				if (format.TabStops.Any(x => !string.IsNullOrEmpty(x.LeadingChar)))
				{
					var textMetricsProvider = new TextMetricsProvider(_fontsFactory, _lineBreaking, _fontStyleEmulation, useFallback: false);
					FillTabsWithFillCharacters(contentText, tl, textFormat, format, text => Converter.ToValue(textMetricsProvider.MeasureString(fontInfo, text, format, float.MaxValue, float.MaxValue).Width, _resolution));
				}
			}
			return tl;
		}

		/// <summary>
		/// Number-like matches that contain at least one digit are appended upright, and the text
		/// between them keeps the normal format. In DigitsAndPunctuation mode only brackets, signs,
		/// digits, separators and percent count; other modes also take adjacent Latin letters. For
		/// example, in digits mode "ab12cd" becomes "ab", then "12" upright with Fixed2 widths,
		/// then "cd".
		/// </summary>
		private static void BuildUprightTextLayout(string text, TextLayout textLayout, TextFormat textFormat, UprightTextMode textMode)
		{
			var digitsTextFormat = new TextFormat(textFormat);
			digitsTextFormat.UprightInVerticalText = true;
			digitsTextFormat.GlyphWidths = GlyphWidths.Flow;
			digitsTextFormat.TextRunAsCluster = true;

			TextFormat textFormat2 = null;
			TextFormat textFormat3 = null;
			TextFormat textFormat4 = null;

			IEnumerable<Match> regex;

			if (textMode == UprightTextMode.DigitsAndPunctuation)
				regex = DigitsUprightRegex.Matches(text).Cast<Match>();
			else
				regex = DigitsAndLettersUprightRegex.Matches(text).Cast<Match>();

			// The digit filter drops matches made only of '.' or ',', which the separator class
			// can match alone; sorting by index keeps the substring arithmetic below non-negative.
			regex = regex.Where(m => DigitsRegex.IsMatch(m.Value)).OrderBy(m => m.Index).ToArray();
			if (regex.Any())
			{
				int nextIndex = 0;
				Match prevMatch = null;
				foreach (Match numMatch in regex)
				{
					if (prevMatch != null)
						nextIndex = prevMatch.Index + prevMatch.Length;
					textLayout.Append(text.Substring(nextIndex, numMatch.Index - nextIndex), textFormat);
					textLayout.Append(numMatch.Value, GetUprightTextFormat(numMatch.Length, digitsTextFormat, textFormat2, textFormat3, textFormat4));
					prevMatch = numMatch;
				}
				if (prevMatch != null)
					nextIndex = prevMatch.Index + prevMatch.Length;
				textLayout.Append(text.Substring(nextIndex), textFormat);
			}
			else
				textLayout.Append(text, textFormat);
		}

		/// <summary>
		/// Picks the glyph-width mode by run length: 1 keeps the base upright format, 2 and 3 use
		/// Fixed2 and Fixed3, and anything longer uses Fixed4, copying the base format when the
		/// passed slot is null.
		/// </summary>
		private static TextFormat GetUprightTextFormat(int len, TextFormat textFormat, TextFormat textFormat2, TextFormat textFormat3, TextFormat textFormat4)
		{
			switch (len)
			{
				case 1:
					return textFormat;
				case 2:
					if (textFormat2 == null)
					{
						textFormat2 = new TextFormat(textFormat);
						textFormat2.GlyphWidths = GlyphWidths.Fixed2;
					}
					return textFormat2;
				case 3:
					if (textFormat3 == null)
					{
						textFormat3 = new TextFormat(textFormat);
						textFormat3.GlyphWidths = GlyphWidths.Fixed3;
					}
					return textFormat3;
				default:
					if (textFormat4 == null)
					{
						textFormat4 = new TextFormat(textFormat);
						textFormat4.GlyphWidths = GlyphWidths.Fixed4;
					}
					return textFormat4;
			}
		}

		private static readonly Regex DigitsRegex = new Regex(@"\d+", RegexOptions.Compiled);
		private static readonly Regex DigitsUprightRegex = new Regex(@"(([\(\[\{]*)(\-|\+)*([\d\.,]+)(%)*([\)\]\}]*))", RegexOptions.Compiled);
		private static readonly Regex DigitsAndLettersUprightRegex = new Regex(@"(([\(\[\{]*)(\-|\+)*([a-zA-Z]*)([\d\.,]+)(%)*([a-zA-Z]*)([\)\]\}]*))", RegexOptions.Compiled);

		/// <summary>
		/// Applies only with more than one stop, where the last stop is right-aligned and no
		/// earlier stop is. After layout, it counts tab runs on the last line that has glyph runs.
		/// If that line has fewer tabs than there are stops, it counts the earlier stops lying past
		/// the line's last tab and inserts that many tabs before the last tab in the text. For
		/// example, with stops at 100, 200 and right 400, a last tab at offset 50 adds two tabs.
		/// The rebuilt layout then holds the text as a single run of textFormat.
		/// </summary>
		private static string AlignLastTabToTheRight(string contentText, TextLayout tl, TextFormat textFormat)
		{
			/* This step is needed because the EMF renderer cannot find the width of the string, because of that
			 * it cannot resize the last tab width correctly, which causes a problem with the right alignment when
			 * the last tabStop is RightAlign Position. To do this we have to manually calculate the length
			 * of the last tab, (this is the length that is lacking for correct usage of the RightAlign
			 * in the last tabStop).
			 * Works only if the last tabStop has RightAlign Position, if it uses multiple lines of text.
			 */
			if (tl.TabStops.LastOrDefault()?.Alignment == TabStopAlignment.Right &&
				tl.TabStops.Take(tl.TabStops.Count - 1).All(x => x.Alignment != TabStopAlignment.Right) &&
				tl.TabStops.Count > 1)
			{
				tl.PerformLayout(false);
				var lastNewLine = tl.Lines.LastOrDefault(x => x.GlyphRuns != null);
				if (lastNewLine != null)
				{
					var tabsGlyphRuns = lastNewLine.GlyphRuns.Where(g => g != null && g.IsTab).ToList();
					if (tabsGlyphRuns.Count > 0 && tabsGlyphRuns.Count < tl.TabStops.Count)
					{
						var lastTabInLine = tabsGlyphRuns[tabsGlyphRuns.Count - 1];
						var overridedTabsCount =
							tl.TabStops.Take(tl.TabStops.Count - 1).Count(x => lastTabInLine.Offset < x.Offset);
						if (overridedTabsCount > 0)
						{
							var indexOfSeparator = contentText.LastIndexOf('\t');
							contentText = contentText.Insert(indexOfSeparator,
								string.Join("", Enumerable.Repeat("\t", overridedTabsCount)));
							tl.Clear();
							tl.Append(contentText, textFormat);
							tl.PerformLayout(true);
						}
					}
				}
			}

			return contentText;
		}

		/// <summary>
		/// Yields each ordinal start index lazily, searching again one character after each hit, so
		/// overlapping matches count: "aaa" with "aa" yields 0 and 1.
		/// </summary>
		internal static IEnumerable<int> IndexOfAll(string source, string subString)
		{
			int index = -1;
			do
			{
				index = source.IndexOf(subString, index + 1, StringComparison.Ordinal);
				if (index < 0)
					yield break;
				yield return index;
			} while (true);
		}


		/// <summary>
		/// Replaces only the occurrence that follows skipCount earlier ones, and returns the source
		/// unchanged if there are fewer. For example, ("a\tb\tc", "\t", "..\t", 1) gives
		/// "a\tb..\tc".
		/// </summary>
		internal static string StringReplace(string source, string replaceIt, string replaceWith, int skipCount = 0)
		{
			var indexes = IndexOfAll(source, replaceIt).Skip(skipCount).ToArray();
			if (indexes.Any())
			{
				var myIdnex = indexes.First();


				return source.Remove(myIdnex, replaceIt.Length).Insert(myIdnex, replaceWith);


			}

			return source;


		}


		private TextFormat CreateTextFormat(FontInfo fontInfo, FontCollection fonts, StringFormatEx format, Color foreColor, bool withEudc)
		{
			var textFormat = new TextFormat
			{
				FontSize = fontInfo.Size,
				FontSizeInGraphicUnits = false,
				ForeColor = foreColor,
				LineGap = Converter.ToValue(format.LineSpacing, _resolution),
				TextDecorations = GetDecoration(fontInfo.Decoration),
				AllowFallbackToEudcFonts = withEudc
			};
			if (fonts.Count > 0)
			{
				textFormat.Font = fonts.First();
			}
			else
			{
				textFormat.FontName = fontInfo.Family;
			}
			// Extra spacing in font units is CharacterSpacing * UnitsPerEm / (20 * size), then
			// expressed as a fraction of the average character width. For example, 40, 2048 and 10
			// give 409.6; with an average width of 1024 that is 0.4, so the advance factor becomes
			// 1.4. Values of 0.01 or less are ignored.
			if (format.CharacterSpacing > 0 && textFormat.Font != null)
			{
				var spacing = format.CharacterSpacing * textFormat.Font.UnitsPerEm / (TwipsPerPoint * fontInfo.Size);
				if (textFormat.FontBold && !textFormat.Font.FontBold)
				{
					// additionally, TextLayout could not increase bold font spacing if AA fonts replace regular fonts
					// calculations are approximate based on graphical comparison with GDI rendering
					spacing = Math.Max(0, spacing - 0.017f * textFormat.Font.UnitsPerEm);
				}
				spacing /= textFormat.Font.AvgCharWidth;
				if (spacing > 0.01)
					textFormat.GlyphAdvanceFactor = spacing + 1;
			}
			// Other emulation modes leave the bold and italic flags at their TextFormat defaults;
			// here bold means weight 600 or more, and italic requires exactly Italic.
			if (_fontStyleEmulation == EmulateFontStyle.None)
			{
				// set 'emulated inactive'
				textFormat.FontBold = (int)fontInfo.Weight >= 600;
				textFormat.FontItalic = fontInfo.Style == FontStyle.Italic;
			}
			return textFormat;
		}

		/// <summary>
		/// Walks the tab runs of every line in text order and picks each leader from the matching
		/// stop, or from the last stop once tabs outnumber stops. A blank leader reuses the
		/// previous non-blank one, and a tab with none is skipped. Ten leaders are measured and
		/// floor(tabWidth * 10 / width) of them are inserted before that tab, minus the retry
		/// count: a 50-wide tab with ten dots measuring 20 gets 25 dots. Insertion goes before the
		/// tab, so later tab indexes stay valid. If the line count grows, the original text is
		/// restored and the loop retries with one fewer leader per tab.
		/// </summary>
		private static void FillTabsWithFillCharacters(string text, TextLayout textLayout, TextFormat textFormat, StringFormatEx format, Func<string, float> measureString,
			bool isRecursiveCall = false)
		{
			string ReplaceLast(string source, string replaceIt, string replaceWith)
			{
				var place = source.LastIndexOf(replaceIt, StringComparison.Ordinal);

				if (place > -1)
					return source.Remove(place, replaceIt.Length).Insert(place, replaceWith);

				return source;
			}

			textLayout.PerformLayout(true);
			bool isFilled = false;
			int fillCharsOnNewLine = 0;
			var linesCount = textLayout.Lines.Count;

			do
			{
				int tabCount = -1;
				string fillChar = string.Empty;
				var newText = text;
				foreach (var tab in textLayout.Lines.Where(x => x.GlyphRuns != null).SelectMany(x => x.GlyphRuns).Where(g => g != null && g.IsTab))
				{
					isFilled = true;
					tabCount++;
					var length = tab.Length;
					string currentFillChar = tabCount < format.TabStops.Count
						? format.TabStops[tabCount].LeadingChar
						: format.TabStops.Last().LeadingChar;

					if (string.IsNullOrWhiteSpace(currentFillChar))
					{
						if (string.IsNullOrWhiteSpace(fillChar))
							continue;

						currentFillChar = fillChar;
					}
					else
					{
						fillChar = currentFillChar;
					}

					var fillString = string.Join("", Enumerable.Repeat(currentFillChar, 10));

					int count2 = (int)Math.Floor(length * 10 / measureString(fillString)) - fillCharsOnNewLine;

					if (count2 > 0)
					{
						var toInsert = string.Join("", Enumerable.Repeat(currentFillChar, count2));
						newText = StringReplace(newText, "\t", toInsert + "\t", tabCount);
					}
				}

				if (isFilled)
				{
					textLayout.Clear();
					textLayout.Append(newText, textFormat);
					textLayout.PerformLayout(true);

					if (textLayout.Lines.Count > linesCount)
					{
						textLayout.Clear();
						textLayout.Append(text, textFormat);
						textLayout.PerformLayout(true);
						fillCharsOnNewLine++;
					}
					else
					{
						fillCharsOnNewLine = 0;
						text = newText;
					}
				}
			} while (fillCharsOnNewLine != 0 && isFilled);

			// When layout produced no tab runs but the text has a tab and wraps, the last tab is
			// moved onto its own line and one more pass runs; the recursion flag stops any further
			// retries.
			if (!isRecursiveCall && !isFilled && text.Contains('\t') && textLayout.Lines.Count > 1)
			{
				text = ReplaceLast(text, "\t", Environment.NewLine + "\t");
				textLayout.Clear();
				textLayout.Append(text, textFormat);
				FillTabsWithFillCharacters(text, textLayout, textFormat, format, measureString, true);
			}
		}

		/// <summary>
		/// Flags combine, so underline and strikethrough together keep both.
		/// </summary>
		private static TextDecorations GetDecoration(FontDecoration fontDecoration)
		{
			var dec = TextDecorations.None;
			if ((fontDecoration & FontDecoration.Underline) != 0)
				dec |= TextDecorations.Underline;
			if ((fontDecoration & FontDecoration.DoubleUnderline) != 0)
				dec |= TextDecorations.DoubleUnderline;
			if ((fontDecoration & FontDecoration.Strikethrough) != 0)
				dec |= TextDecorations.Strikethrough;
			return dec;
		}

		/// <summary>
		/// Any value other than Near or Far centers vertically.
		/// </summary>
		private static ParagraphAlignment GetParagraphAlignment(StringLineAlignmentEx textAlignment)
		{
			switch (textAlignment)
			{
				case StringLineAlignmentEx.Near:
					return ParagraphAlignment.Near;
				case StringLineAlignmentEx.Far:
					return ParagraphAlignment.Far;
				default:
					return ParagraphAlignment.Center;
			}
		}

		/// <summary>
		/// Any type other than Left or Center maps to Right.
		/// </summary>
		private static GrapeCity.Documents.Text.TabStopAlignment GetTabStopAlignment(GrapeCity.QuaveRen.Extensibility.Rendering.Components.TabType tabStopAlignment)
		{
			switch (tabStopAlignment)
			{
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.TabType.Left:
					return GrapeCity.Documents.Text.TabStopAlignment.Left;
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.TabType.Center:
					return GrapeCity.Documents.Text.TabStopAlignment.Center;
				default:
					return GrapeCity.Documents.Text.TabStopAlignment.Right;
			}
		}

		private static TextAlignment GetTextAlignment(StringAlignmentEx textAlignment)
		{
			switch (textAlignment)
			{
				case StringAlignmentEx.Near:
					return TextAlignment.Leading;
				case StringAlignmentEx.Far:
					return TextAlignment.Trailing;
				default:
					return TextAlignment.Center;
			}
		}



		/// <summary>
		/// Unrecognized wrap modes fall back to NoWrap.
		/// </summary>
		private static GrapeCity.Documents.Text.WrapMode GetWrapMode(WrapMode wrapMode)
		{
			switch (wrapMode)
			{
				case WrapMode.Word:
					return GrapeCity.Documents.Text.WrapMode.WordWrap;
				case WrapMode.Character:
					return GrapeCity.Documents.Text.WrapMode.CharWrap;
				case WrapMode.NoWrap:
					return GrapeCity.Documents.Text.WrapMode.NoWrap;
				default:
					return GrapeCity.Documents.Text.WrapMode.NoWrap;
			}
		}

		/// <summary>
		/// Ellipsis variants share granularity with their plain forms; the ellipsis character
		/// itself is chosen separately through IsEllipsis.
		/// </summary>
		private static TrimmingGranularity GetTrimming(StringTrimmingEx trimming)
		{
			switch (trimming)
			{
				case StringTrimmingEx.Character:
				case StringTrimmingEx.EllipsisCharacter:
					return TrimmingGranularity.Character;
				case StringTrimmingEx.Word:
				case StringTrimmingEx.EllipsisWord:
					return TrimmingGranularity.Word;
				default:
					return TrimmingGranularity.None;
			}
		}

		private static bool IsEllipsis(StringTrimmingEx trimming)
		{
			return trimming == StringTrimmingEx.EllipsisCharacter || trimming == StringTrimmingEx.EllipsisWord;
		}
	}
}
