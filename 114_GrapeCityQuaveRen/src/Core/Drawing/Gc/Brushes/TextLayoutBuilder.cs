/*
 * Builds GrapeCity Documents text layouts from the renderer's font, string format, bounds and
 * colour. BuildTextLayout takes a layout from PrepareTextLayout, which gives either a new one or a
 * per-thread pooled one. It sets flow direction, size limits, alignment, wrapping, trimming and
 * justification, resolves fonts through the factory, and builds a TextFormat. It then appends the
 * text in one of three ways: plainly, split at tabs, or with digit runs marked upright in vertical
 * text. When tab stops exist, it converts them, may pad the text for a lone trailing stop, and
 * fills tab gaps with leader characters by measuring the text and laying it out again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.Documents.Text;
using TextAlignment = GrapeCity.Documents.Text.TextAlignment;
using CoreCanvas = GrapeCity.QuaveRen.Drawing.Core.Canvas;

namespace GrapeCity.QuaveRen.Core.Drawing.Gc.Brushes
{
	internal sealed class TextLayoutBuilder
	{
		/// <summary>
		/// Used only as a filter: the two patterns below can match runs such as "." or "()" that
		/// hold no digit, and those runs are dropped.
		/// </summary>
		private static readonly Regex DigitsRegex = new Regex(@"\d+", RegexOptions.Compiled);
		/// <summary>
		/// Matches optional opening brackets, optional signs, a run of digits, dots or commas, an
		/// optional percent sign and optional closing brackets, so "(-12.5%)" is one match.
		/// </summary>
		private static readonly Regex DigitsUprightRegex = new Regex(@"(([\(\[\{]*)(\-|\+)*([\d\.,]+)(%)*([\)\]\}]*))", RegexOptions.Compiled);
		/// <summary>
		/// Same as the digits pattern, but also allows letter runs before and after the digits, so
		/// "A4" or "x10y" becomes one match.
		/// </summary>
		private static readonly Regex DigitsAndLettersUprightRegex = new Regex(@"(([\(\[\{]*)(\-|\+)*([a-zA-Z]*)([\d\.,]+)(%)*([a-zA-Z]*)([\)\]\}]*))", RegexOptions.Compiled);
		private readonly float _resolution;
		private readonly IFontsFactory _fontsFactory;
		private readonly LineBreakingAlgorithm _lineBreaking;
		private readonly EmulateFontStyle _fontStyleEmulation;
		private readonly bool _usePool;
		private readonly float _defaultTabStopValue;

		/// <summary>
		/// Character spacing is divided by this times the font size in GetTextFormat, which treats
		/// the spacing as twips.
		/// </summary>
		private const int TwipsPerPoint = 20;
		private const float TwipsPerInch = 1440f;
		/// <summary>
		/// Code point of the horizontal ellipsis character (U+2026), used when trimming adds an
		/// ellipsis.
		/// </summary>
		private const int CharEllipsis = 8230;

		public TextLayoutBuilder(float resolution, IFontsFactory fontsFactory,
			LineBreakingAlgorithm lineBreaking, EmulateFontStyle fontStyleEmulation, bool usePool = true)
		{
			_resolution = resolution;
			_fontsFactory = fontsFactory;
			_lineBreaking = lineBreaking;
			_fontStyleEmulation = fontStyleEmulation;
			// Computed once at this resolution and assigned to DefaultTabStops on every layout
			// this builder produces.
			_defaultTabStopValue = CoreCanvas.Converter.ToValue(720f, resolution);
			_usePool = usePool;
		}

		/// <summary>
		/// returns an instance of TextLayout.
		/// If pooling is enabled, returned instance is global per thread, so you should not cache it,
		/// but use it only in the calling code, usually a "using" block.
		/// See also <see cref="Release"/>.
		/// </summary>
		/// <returns></returns>
		private TextLayout PrepareTextLayout()
		{
			if (!_usePool)
				return new TextLayout(_resolution);

			// The pooled instance is created with the resolution of the first builder that uses it
			// on this thread, so BuildTextLayout sets Resolution again on every build.
			if (_textLayoutsPool != null)
				return _textLayoutsPool;
			return _textLayoutsPool = new TextLayout(_resolution);
		}

		/// <summary>
		/// Every builder on one thread shares this single instance, so building a second layout
		/// before the first is finished overwrites the first.
		/// </summary>
		[ThreadStatic]
		private static TextLayout _textLayoutsPool;

		/// <summary>
		/// Releases the text layout instance and makes it ready for re-use.
		/// </summary>
		public void Release(TextLayout textLayout)
		{
			// Clear empties the content only, and layout properties stay as they were, which is
			// why BuildTextLayout sets each property on every build.
			textLayout.Clear();
		}

		public TextLayout BuildTextLayout(FontInfo fontInfo, StringFormatEx format, string contentText, SizeF bounds)
		{
			return BuildTextLayout(fontInfo, format, contentText, bounds, Color.Transparent);
		}

		public TextLayout BuildTextLayout(FontInfo fontInfo, StringFormatEx format, string contentText, SizeF bounds,
			Color foreColor)
		{
			var tl = PrepareTextLayout();
			if(_lineBreaking == LineBreakingAlgorithm.Legacy)
				tl.LineBreakingRules = LineBreakingRules.Legacy;

			tl.Resolution = _resolution;
			tl.DefaultTabStops = _defaultTabStopValue;
			tl.LastLineIsEndOfParagraph = true;
			// In vertical text the right-to-left flag chooses bottom-to-top or top-to-bottom flow
			// instead of reading order, so RightToLeft stays off.
			if (format.IsVertical)
			{
				tl.FlowDirection = format.IsRightToLeft
					? FlowDirection.BottomToTop
					: FlowDirection.TopToBottom;
				tl.RightToLeft = false;
			}
			else
			{
				tl.FlowDirection = FlowDirection.LeftToRight;
				tl.RightToLeft = format.IsRightToLeft;
			}
			tl.MaxLastLineOverflowFactor = 0f;
			// Bounds arrive in renderer units and are converted to layout units at this builder's
			// resolution.
			tl.MaxWidth = CoreCanvas.Converter.ToValue(bounds.Width, _resolution);
			tl.MaxHeight = CoreCanvas.Converter.ToValue(bounds.Height, _resolution);
			tl.ParagraphAlignment = TranslateLineAlignment(format.LineAlignment);
			tl.WrapMode = TranslateWrapMode(format.WrapMode);
			tl.TrimmingGranularity = TranslateTrimming(format.Trimming);
			// Only the two ellipsis trimming modes draw an ellipsis; zero means no ellipsis
			// character.
			tl.EllipsisCharCode = IsEllipsisTrimming(format.Trimming) ? CharEllipsis : 0;

			// Default stretches only spaces, Letters stretches between characters, and Words
			// switches to Distributed alignment. The extension is scaled by font size, so a
			// 10-point font gives 1000.
			if (format.Alignment == StringAlignmentEx.Justify)
			{
				switch (format.TextJustify)
				{
					case TextJustify.Default:
						tl.TextAlignment = TextAlignment.Justified;
						tl.JustifiedTextExtension = 0f;
						tl.JustifiedSpaceExtension = 100*fontInfo.Size;
						break;
					case TextJustify.Letters:
						tl.TextAlignment = TextAlignment.Justified;
						tl.JustifiedTextExtension = 100 * fontInfo.Size;
						tl.JustifiedSpaceExtension = 0f;
						break;
					case TextJustify.Words:
						tl.TextAlignment = TextAlignment.Distributed;
						tl.JustifiedTextExtension = 100 * fontInfo.Size;
						tl.JustifiedSpaceExtension = 0f;
						break;
					case TextJustify.Condensed:
					// These modes use the default TextAlignment and justify extensions of a new
					// TextLayout, so a pooled layout does not keep values from the last build.
					case TextJustify.AutoTrim:
					case TextJustify.None:
						var defaultLayout = new TextLayout(_resolution);
						tl.TextAlignment = defaultLayout.TextAlignment;
						tl.JustifiedTextExtension = defaultLayout.JustifiedTextExtension;
						tl.JustifiedSpaceExtension = defaultLayout.JustifiedSpaceExtension;
						break;
				}
			}
			else
			{
				// Non-justified text still gets fixed extension values so that values from an
				// earlier justified build on a pooled layout do not carry over.
				tl.TextAlignment = TranslateAlignment(format.Alignment);
				tl.JustifiedTextExtension = 0.3f;
				tl.JustifiedSpaceExtension = 2.5f;
			}

			// An empty collection becomes null, and GetTextFormat then falls back to the font
			// family name.
			var fonts = _fontsFactory.GetFonts(fontInfo);
			tl.FontCollection = fonts.Count > 0 ? fonts : null;
			var fontScope = _fontsFactory as IFontScope;
			// A factory that also implements IFontScope decides the fallback scope and whether
			// EUDC fonts are allowed; any other factory gets global fallback with EUDC allowed.
			tl.FontFallbackScope = fontScope?.FontFallbackScope ?? FontFallbackScope.GlobalFallback;
			var textFormat = GetTextFormat(fontInfo, fonts, format, foreColor, fontScope?.WithEudc ?? true);

			if(_lineBreaking == LineBreakingAlgorithm.Legacy)
				textFormat.TreatHyphenMinusAsHyphen = true;//to get old behavior

			if (format.TabStops == null || format.TabStops.Count <= 0)
			{
				// without tabs
				if (format.IsVertical && format.UprightInVerticalText != UprightTextMode.NotUpright)
					AppendUpright(contentText, tl, textFormat, format.UprightInVerticalText);
				else
					tl.Append(contentText, textFormat);
				// Cleared so a pooled layout does not keep tab stops from a previous build.
				tl.TabStops = null;
			}
			else
			{
				// With underline or strikethrough, each tab is appended in a copy of the format
				// with those decorations turned off, so tab gaps are not drawn decorated. For
				// example, "a\tb" is appended as "a", a plain "\t", then "b".
				if (textFormat.Strikethrough || textFormat.Underline || textFormat.DoubleUnderline)
				{
					var tabFormat = GetTextFormat(fontInfo, fonts, format, foreColor, fontScope?.WithEudc ?? true);
					tabFormat.Strikethrough = false;
					tabFormat.Underline = false;
					tabFormat.DoubleUnderline = false;
					bool firstPass = true;
					foreach (var text in contentText.Split(new char[] { '\t' }))
					{
						if (!firstPass)
						{
							tl.Append("\t", tabFormat);
						}
						if (format.IsVertical && format.UprightInVerticalText != UprightTextMode.NotUpright)
							AppendUpright(text, tl, textFormat, format.UprightInVerticalText);
						else
							tl.Append(text, textFormat);
						firstPass = false;
					}
				}
				else if (format.IsVertical && format.UprightInVerticalText != UprightTextMode.NotUpright)
					AppendUpright(contentText, tl, textFormat, format.UprightInVerticalText);
				else
					tl.Append(contentText, textFormat);

				// Each stop is converted to layout units and capped at MaxWidth, so a stop beyond
				// the box lands at its edge; with no MaxWidth no cap applies.
				tl.TabStops = format.TabStops.Select(it => new GrapeCity.Documents.Text.TabStop(
					Math.Min(CoreCanvas.Converter.ToValue(it.Position, _resolution), tl.MaxWidth ?? float.MaxValue),
					TranslateTabAlignment(it.Type))).ToList();

				// The text returned may contain extra tabs, and leader filling below must work on
				// that same text.
				contentText = SetTabsInEnd(contentText, tl, textFormat);
				if (format.TabStops.Any(it => !string.IsNullOrEmpty(it.LeadingChar)))
				{
					var textMetricsProvider = new TextMetricsProvider(_fontsFactory, _lineBreaking, _fontStyleEmulation, false);
					// The measuring function reports widths in renderer units, so they are
					// converted to layout units to compare with tab run widths.
					FindMaxLengthLine(contentText, tl, textFormat, format,
						text => CoreCanvas.Converter.ToValue(
							textMetricsProvider.MeasureString(fontInfo, text, format, float.MaxValue, float.MaxValue).Width,
							_resolution));
				}
			}

			return tl;
		}

		/// <summary>
		/// Splits the text into plain runs and matched digit runs, which are appended with an
		/// upright copy of the format. Match length picks glyph widths: one character stays full
		/// width, two use half widths, three use third widths, and longer runs use quarter widths,
		/// so "12%" gets ThirdWidths.
		/// </summary>
		private static void AppendUpright(string text, TextLayout textLayout, TextFormat textFormat,
			UprightTextMode mode)
		{
			var upTextFormat = new TextFormat(textFormat);
			upTextFormat.UprightInVerticalText = true;
			upTextFormat.GlyphWidths = GlyphWidths.Default;
			upTextFormat.TextRunAsCluster = true;

			TextFormat digitsAndLetters = null;
			TextFormat digits = null;
			TextFormat others = null;

			IEnumerable<Match> matches;
			if (mode == UprightTextMode.DigitsUpright)
				matches = DigitsUprightRegex.Matches(text).Cast<Match>();
			else
				matches = DigitsAndLettersUprightRegex.Matches(text).Cast<Match>();
			// Matches are ordered by position, and Regex matches never overlap, so each gap
			// substring below has a length of zero or more.
			matches = matches.Where(it => DigitsRegex.IsMatch(it.Value)).OrderBy(it => it.Index).ToArray();

			if (matches.Any())
			{
				int index = 0;
				Match lastMatch = null;

				foreach (var match in matches)
				{
					// The first gap starts at 0, and each later gap starts where the previous
					// match ended.
					if (lastMatch != null)
						index = lastMatch.Index + lastMatch.Length;
					textLayout.Append(text.Substring(index, match.Index - index), textFormat);
					textLayout.Append(match.Value, GetTextFormat(match.Length, upTextFormat, digitsAndLetters, digits, others));
					lastMatch = match;
				}
				if (lastMatch != null)
					index = lastMatch.Index + lastMatch.Length;
				// The text after the last match is appended, even when it is empty.
				textLayout.Append(text.Substring(index), textFormat);
			}
			else
				textLayout.Append(text, textFormat);

			TextFormat GetTextFormat(int length, TextFormat upright, TextFormat digitsLetters, TextFormat digitsTxt, TextFormat othersTxt)
			{
				switch (length)
				{
					case 1:
						return upright;
					case 2:
						if (digitsLetters == null)
							digitsLetters = new TextFormat(upright)
							{
								GlyphWidths = GlyphWidths.HalfWidths
							};
						return digitsLetters;
					case 3:
						if (digitsTxt == null)
						{
							digitsTxt = new TextFormat(upright)
							{
								GlyphWidths = GlyphWidths.ThirdWidths
							};
						}
						return digitsTxt;
					default:
						if (othersTxt == null)
						{
							othersTxt = new TextFormat(upright)
							{
								GlyphWidths = GlyphWidths.QuarterWidths
							};
						}
						return othersTxt;
				}
			}
		}

		/// <summary>
		/// Acts only when the last tab stop is Trailing and no earlier stop is. It lays the text
		/// out, finds the last line with glyph runs and, if that line has fewer tab runs than there
		/// are stops, counts the earlier stops that lie past the line's last tab. That many tabs
		/// are inserted before the last tab so the final segment still reaches the trailing stop.
		/// For example, with stops at 100, 200 and trailing 400 and a last tab at 50, two tabs are
		/// inserted. The layout is then rebuilt from the new text.
		/// </summary>
		private static string SetTabsInEnd(string text, TextLayout textLayout, TextFormat textFormat)
		{
			if (textLayout.TabStops.LastOrDefault() == null || textLayout.TabStops.Last().Alignment != TabStopAlignment.Trailing || !textLayout.TabStops.Take(textLayout.TabStops.Count - 1).All(it => it.Alignment != TabStopAlignment.Trailing))
				return text;

			if (textLayout.TabStops.Count > 1)
			{
				textLayout.PerformLayout(false);
				var lastLine = textLayout.Lines.LastOrDefault(it => it.GlyphRuns != null);

				if (lastLine != null)
				{
					var tabs = lastLine.GlyphRuns.Where(it => it != null && it.IsTab).ToList();
					if (tabs.Count > 0 && tabs.Count < textLayout.TabStops.Count)
					{
						var lastTabInLine = tabs[tabs.Count - 1];
						var tabCount = textLayout.TabStops.Take(textLayout.TabStops.Count - 1).Count(it => lastTabInLine.Offset < it.Offset);

						if (tabCount > 0)
						{
							var offset = text.LastIndexOf('\t');

							text = text.Insert(offset, string.Join("", Enumerable.Repeat("\t", tabCount)));
							textLayout.Clear();
							textLayout.Append(text, textFormat);
							textLayout.PerformLayout(true);
						}
					}
				}
			}

			return text;
		}

		/// <summary>
		/// FontSizeInGraphicUnits is false, so the size is taken in points; the line gap is
		/// converted from renderer units.
		/// </summary>
		private TextFormat GetTextFormat(FontInfo fontInfo, FontCollection fonts, StringFormatEx format, Color foreColor, bool withEudc)
		{
			var textFormat = new TextFormat
			{
				FontSize = fontInfo.Size,
				FontSizeInGraphicUnits = false,
				ForeColor = foreColor,
				LineGap = CoreCanvas.Converter.ToValue(format.LineSpacing, _resolution),
				TextDecorations = TranslateFontDecoration(fontInfo.Decoration),
				AllowFallbackToEudcFonts = withEudc
			};
			if (fonts.Count > 0)
				textFormat.Font = fonts.First();
			else
				textFormat.FontName = fontInfo.Family;

			// Spacing in twips becomes font units through UnitsPerEm / (20 × size), then a
			// fraction of the average character width. For example, 20 twips at 10 points with
			// 2048 units per em gives 204.8 units; with an average width of 1024 that is 0.2, so
			// the advance factor is 1.2.
			if (format.CharacterSpacing > 0 && textFormat.Font != null)
			{
				var tracking = format.CharacterSpacing * textFormat.Font.UnitsPerEm / (TwipsPerPoint * fontInfo.Size);
				if (textFormat.FontBold && !textFormat.Font.FontBold)
				{
					// GcFont != XForms derived boldness
					tracking = Math.Max(0, tracking - 0.017f * textFormat.Font.UnitsPerEm);
				}
				tracking /= textFormat.Font.AvgCharWidth;
				// all glyphs will be scaled the same way, but we avoid applying scale if tracking is negligible
				if (tracking > 0.01)
					textFormat.GlyphAdvanceFactor = tracking + 1;
			}

			textFormat.FontItalic = fontInfo.Style == FontStyle.Italic;
			// Bold is derived from weight only under automatic style emulation; at SemiBold or
			// heavier it is set, and otherwise FontBold keeps its default.
			if (_fontStyleEmulation == EmulateFontStyle.Automatic)
				textFormat.FontBold = (int)fontInfo.Weight >= (int)FontWeight.SemiBold;
			return textFormat;
		}

		/// <summary>
		/// Inserts leader characters before each tab. The count is the tab run's width × 10 divided
		/// by the width of ten copies of the leader, minus totalTabsGap; a 50-wide tab with ten
		/// dots measuring 20 gets 25 dots. A tab whose stop has no leader reuses the previous tab's
		/// leader, and tabs past the last stop use the last stop's leader. If the filled text wraps
		/// onto more lines, the original text is restored and the loop retries with one leader
		/// fewer per tab.
		/// </summary>
		private static void FindMaxLengthLine(string text, TextLayout textLayout, TextFormat textFormat, StringFormatEx format, Func<string, float> measureWidth, bool convertComplete = false)
		{
			textLayout.PerformLayout(true);
			bool setTab = false;
			int totalTabsGap = 0;
			var lastLineCount = textLayout.Lines.Count;
			do
			{
				int tabPosition = -1;
				string leadingEnd = String.Empty;
				var content = text;
				foreach (var line in textLayout.Lines.Where(it => it.GlyphRuns != null).SelectMany(it => it.GlyphRuns).Where(it => it != null && it.IsTab))
				{
					setTab = true;
					tabPosition++;
					var tabWidth = line.Length; // advance width of the tab
					var leadingChars = tabPosition < format.TabStops.Count ? format.TabStops[tabPosition].LeadingChar : format.TabStops.Last().LeadingChar;
					if (string.IsNullOrWhiteSpace(leadingChars))
					{
						if (string.IsNullOrWhiteSpace(leadingEnd))
							continue;
						leadingChars = leadingEnd;
					}
					else
						leadingEnd = leadingChars;
					var tenLeading = string.Join("", Enumerable.Repeat(leadingChars, 10));
					// Measuring ten copies instead of one reduces rounding error in the per-leader
					// width.
					var countLeading = (int)Math.Floor(tabWidth * 10 / measureWidth(tenLeading)) - totalTabsGap;

					if (countLeading > 0)
					{
						var ordLeading = string.Join("", Enumerable.Repeat(leadingChars, countLeading));
						// Inserted leaders contain no tabs, so skipping tabPosition earlier tabs
						// still finds the current tab.
						content = ReplaceFirst(content, "\t", ordLeading + "\t", tabPosition);
					}
				}

				if (setTab)
				{
					textLayout.Clear();
					textLayout.Append(content, textFormat);
					textLayout.PerformLayout(true);
					if (textLayout.Lines.Count > lastLineCount)
					{
						textLayout.Clear();
						textLayout.Append(text, textFormat);
						textLayout.PerformLayout(true);
						totalTabsGap++;
					}
					else
					{
						totalTabsGap = 0;
						text = content;
					}
				}

			} while (totalTabsGap != 0 & setTab); // necessary bc of the counter iteration option

			// When no tab runs were found but the text has tabs and wraps, the last tab is moved
			// onto a new line and the method runs once more; convertComplete stops further
			// recursion.
			if (!convertComplete && !setTab && text.Contains('\t') && textLayout.Lines.Count > 1)
			{
				// If there are tabs that could not be processed because the tab is equal to a line's length,
				// the text layout would be crowded together, so this formats it with line breaks and tabs.
				text = ReplaceLast(text, "\t", Environment.NewLine + "\t");
				textLayout.Clear();
				textLayout.Append(text, textFormat);
				FindMaxLengthLine(text, textLayout, textFormat, format, measureWidth, true);
			}

		}

		/// <summary>
		/// The search restarts one character after each hit, so overlapping hits are reported;
		/// "aaa" with "aa" yields 0 and 1.
		/// </summary>
		internal static IEnumerable<int> FindSubstringIndexes(string text, string occurrence)
		{
			int index = -1;
			while ((index = text.IndexOf(occurrence, index + 1, StringComparison.Ordinal)) >= 0)
				yield return index;
		}

		/// <summary>
		/// Replaces the occurrence after the first skip hits, so "a\tb\tc" with skip 1 replaces the
		/// second tab. The text is returned unchanged when there are too few hits.
		/// </summary>
		internal static string ReplaceFirst(string text, string occurrence, string replacement, int skip = 0)
		{
			var occureces = FindSubstringIndexes(text, occurrence).Skip(skip).ToArray();

			if (!occureces.Any()) return text;

			int nextIndex = occureces.First();
			return text.Remove(nextIndex, occurrence.Length).Insert(nextIndex, replacement);
		}

		/// <summary>
		/// Replaces only the final ordinal occurrence and returns the text unchanged when there is
		/// none.
		/// </summary>
		internal static string ReplaceLast(string text, string occurrence, string replacement)
		{
			int place = text.LastIndexOf(occurrence, StringComparison.Ordinal);

			if (place <= -1) return text;
			return text.Remove(place, occurrence.Length).Insert(place, replacement);
		}

		/// <summary>
		/// Maps each of the three known flags independently, so combinations such as underline with
		/// strikeout carry over, and other flags are dropped.
		/// </summary>
		private static TextDecorations TranslateFontDecoration(FontDecoration fd)
		{
			var result = TextDecorations.None;
			if ((fd & FontDecoration.Underline) != 0)
			{
				result |= TextDecorations.Underline;
			}

			if ((fd & FontDecoration.Strikeout) != 0)
			{
				result |= TextDecorations.StrikeThrough;
			}

			if ((fd & FontDecoration.Overline) != 0)
			{
				result |= TextDecorations.Overline;
			}

			return result;
		}

		/// <summary>
		/// Near and any unlisted value map to Top.
		/// </summary>
		private static ParagraphAlignment TranslateLineAlignment(StringLineAlignmentEx la)
		{
			switch (la)
			{
				case StringLineAlignmentEx.Far:
					return ParagraphAlignment.Bottom;
				case StringLineAlignmentEx.Center:
					return ParagraphAlignment.Center;
				default:
					return ParagraphAlignment.Top;
			}
		}

		/// <summary>
		/// Any tab type other than Leading or Trailing maps to Center.
		/// </summary>
		private static TabStopAlignment TranslateTabAlignment(Extensibility.Rendering.Components.TabType type)
		{
			switch (type)
			{
				case Extensibility.Rendering.Components.TabType.Leading:
					return TabStopAlignment.Leading;
				case Extensibility.Rendering.Components.TabType.Trailing:
					return TabStopAlignment.Trailing;
				default:
					return TabStopAlignment.Center;
			}
		}

		/// <summary>
		/// Justify is handled before this is called; Near and Far map to Leading and Trailing, and
		/// anything else maps to Center.
		/// </summary>
		private static TextAlignment TranslateAlignment(StringAlignmentEx a)
		{
			switch (a)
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
		/// Any mode other than word or character wrap disables wrapping.
		/// </summary>
		private static GrapeCity.Documents.Text.WrapMode TranslateWrapMode(GrapeCity.QuaveRen.Drawing.WrapMode wrapModeEx)
		{
			switch (wrapModeEx)
			{
				case GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap:
					return GrapeCity.Documents.Text.WrapMode.WordWrap;
				case GrapeCity.QuaveRen.Drawing.WrapMode.CharWrap:
					return GrapeCity.Documents.Text.WrapMode.CharWrap;
				default:
					return GrapeCity.Documents.Text.WrapMode.NoWrap;
			}
		}

		/// <summary>
		/// Each ellipsis variant shares its plain variant's granularity; the ellipsis character
		/// itself is set separately through IsEllipsisTrimming.
		/// </summary>
		private static TrimmingGranularity TranslateTrimming(GrapeCity.QuaveRen.Drawing.StringTrimmingEx trimmingEx)
		{
			switch (trimmingEx)
			{
				case GrapeCity.QuaveRen.Drawing.StringTrimmingEx.Character:
				case GrapeCity.QuaveRen.Drawing.StringTrimmingEx.EllipsisCharacter:
					return TrimmingGranularity.Character;
				case GrapeCity.QuaveRen.Drawing.StringTrimmingEx.Word:
				case GrapeCity.QuaveRen.Drawing.StringTrimmingEx.EllipsisWord:
					return TrimmingGranularity.Word;
				default:
					return TrimmingGranularity.None;
			}
		}

		private static bool IsEllipsisTrimming(GrapeCity.QuaveRen.Drawing.StringTrimmingEx trimming)
		{
			return trimming == StringTrimmingEx.EllipsisCharacter || trimming == StringTrimmingEx.EllipsisWord;
		}
	}
}
