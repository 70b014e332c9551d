/*
 * Breaks a string into drawable lines using an extended string format and a metrics provider.
 * BreakLines chooses between two paths. Plain text with no spacing, justification or tabs goes
 * through GetLines, which splits on newlines and measures each piece through SplitLines,
 * TrimString and DetermineSplitIndex. Everything else goes through BreakLinesInternal, which lays
 * the text out with RText and converts its pieces into positioned TextBlock and Tab blocks. Both
 * paths yield Line objects, each a block sequence with an IsLast flag. LineContext carries the
 * per-segment measuring state, and its cached metrics travel across Update calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Resources;
using System.Text;
using GrapeCity.QuaveRen.Drawing.Gdi.Tools;
using GrapeCity.QuaveRen.VisualStudio.Internal;

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
	/// <summary>
	/// Provides extended line breaking implementation.
	/// </summary>
	public static class LineBreakingUtils
	{
		/// <summary>
		/// Bounds are treated as twips. Dividing by 1440 gives the inches that RText formats in,
		/// and Convert multiplies piece positions back. One point (20 twips) is added as vertical
		/// slack when measuring a single line.
		/// </summary>
		private const float TwipsPerPoint = 20f;
		private const float TwipsPerInch = 1440f;

		/// <summary>
		/// Returns an enumerable with valid lines using the specified string format.
		/// </summary>
		/// <remarks>
		/// Handles the direction vertical flag properly.
		/// </remarks>
		public static IEnumerable<Line> BreakLines(
			string text, ITextMetricsProvider metricsProvider, StringFormatEx format, FontInfo fontInfo, SizeF bounds)
		{
			// A null text yields no lines, while an empty text yields exactly one empty line, so
			// it still occupies a row.
			if (text == null)
			{
				yield break;
			}

			if (text == string.Empty)
			{
				yield return new Line();
				yield break;
			}

			// This is the fast path, usable only when no spacing adjustments, justification or tab
			// layout are needed.
			if (format.LineSpacing == 0 && format.CharacterSpacing == 0 && !format.IsJustified && !text.Contains("\t"))
			{
				var vertical = (format.FormatFlags & StringFormatFlagsEx.DirectionVertical) != 0;
				var lineHeight = metricsProvider.GetFontMetrics(fontInfo).LineSpacing + format.LineSpacing;
				var lineLimit = (format.FormatFlags & StringFormatFlagsEx.LineLimit) == StringFormatFlagsEx.LineLimit;
				var extent = vertical ? bounds.Width : bounds.Height;
				// The bounds are only widened when a line limit is requested and the extent along
				// the line-stacking direction is positive and finite.
				if (0f < extent && extent < float.MaxValue && lineLimit)
				{
					// extend the bounds to hold the whole last visible line
					var linesCount = System.Convert.ToInt32(Math.Round((extent + format.LineSpacing) / lineHeight + 0.1, MidpointRounding.AwayFromZero));
					var size = vertical ? bounds.Width : bounds.Height;
					// Example: lineHeight 30 and extent 85 give round(2.833 + 0.1) = 3 lines,
					// needing 90, so delta is 5 and the extent grows to 90. With extent 100,
					// round(3.433) = 3 needs 90, so delta is 0.
					var delta = Math.Max(size, linesCount * lineHeight - format.LineSpacing) - size;
					bounds = new SizeF(vertical ? bounds.Width + delta : bounds.Width, vertical ? bounds.Height : bounds.Height + delta);
				}

				foreach (var gdiLine in GetLines(text, metricsProvider, fontInfo, format, bounds, vertical))
				{
					if (string.IsNullOrEmpty(gdiLine.Text))
					{
						yield return new Line(string.Empty, isLast: true);
						continue;
					}

					// Carriage returns are stripped from both ends of each produced line.
					var cleared = gdiLine.Text.Trim('\r');

					yield return new Line(cleared, !format.IsJustified || gdiLine.IsLast);
				}

				yield break;
			}

			// Materialising the list runs the whole rich-text pass before the first line is
			// yielded. As a result, the graphics cache and any native font are disposed before
			// callers see results.
			var linebreaker = new List<Line>(BreakLinesInternal(text, metricsProvider, format, fontInfo, bounds));
			foreach (var line in linebreaker)
			{
				yield return line;
			}
		}

		/// <summary>
		/// Each thread lazily creates and keeps its own reference Graphics, because the field
		/// starts null on every thread.
		/// </summary>
		[ThreadStatic]
		private static Graphics _measurer;

		private static Graphics EnsureGraphicsInitialized()
		{
			return _measurer ?? (_measurer = SafeGraphics.CreateReferenceGraphics());
		}

		/// <summary>
		/// A sequence of the rich text lines for further processing.
		/// </summary>
		private static IEnumerable<Line> BreakLinesInternal(
			string text, ITextMetricsProvider metricsProvider, StringFormatEx formatEx, FontInfo fontInfo, SizeF bounds)
		{
			Font nativeFont = null;
			// A font taken from a TextMetricsProvider's font cache is not disposed here. Only a
			// font created by ToNative is kept in nativeFont and released in the finally block.
			Font font = metricsProvider is TextMetricsProvider ? ((TextMetricsProvider) metricsProvider).Fonts.GetFont(fontInfo) : (nativeFont = fontInfo.ToNative());
			using (var graphicsCache = new GraphicsCache(EnsureGraphicsInitialized()))
			{
				try
				{
					// The clone keeps the caller's format untouched when LineLimit is cleared
					// below.
					var format = formatEx.Clone();

					// With LineLimit cleared, all lines are laid out, and the visible count is
					// decided separately further down.
					format.FormatFlags &= ~StringFormatFlagsEx.LineLimit;

					// apply formatting
					gci.CopyStringFormatSettings(format, graphicsCache.StringFormat);

					var rt = gci.CreateRText(text, font, Color.Black, format);
					rt.FormatText(graphicsCache, bounds.Width / TwipsPerInch);
					rt.FixLineEnds();

					// A null block list is treated as no lines at all.
					var lines = (rt.GetBlocks() ?? Enumerable.Empty<RText.Line>()).ToArray();

					// have nothing to break
					if (lines.Length == 0)
					{
						yield break;
					}

					// get the indexes of the last lines of paragraphs
					var lastLinesRt = rt.GetLastLinesIndexes().ToArray();

					var linesToDraw = lines.Length;
					// The output height is in inches, so it is converted to twips before
					// comparing. When it overflows, the provider's LinesFilled decides how many
					// lines are drawn.
					if (rt.m_outputSize.Height * TwipsPerInch > bounds.Height)
					{
						// the text does not fit - calculate how many lines can be drawn
						var w = bounds.Width;
						var h = bounds.Height;
						var origins = metricsProvider.MeasureString(fontInfo, text, format, w, h);
						linesToDraw = origins.LinesFilled;
						// If nothing fits the bounds at all, the sequence is empty.
						if (origins.CharsFitted == 0 || linesToDraw == 0)
						{
							yield break;
						}
					}

					for (var lineIndex = 0; lineIndex < lines.Length; lineIndex++)
					{
						var textPart = lines[lineIndex];

						// in RichText, newline symbol is a part of text part - remove it
						var text2 = textPart.GetText().TrimEnd('\n', '\r');

						// Lines beyond the visible count end the sequence.
						if (lineIndex >= linesToDraw)
						{
							yield break;
						}

						// Empty lines become a blank Line with no blocks, marked as last.
						if (string.IsNullOrEmpty(text2))
						{
							yield return new Line();
							continue;
						}

						// recreate the line as a single one
						if (format.WrapMode == WrapMode.CharWrap)
						{
							// With char wrap, rt is reused to reformat this line alone, and its
							// first block replaces the piece. This is safe because lines and
							// lastLinesRt were already copied into arrays.
							rt.Text = text2;
							rt.WrapMode = WrapMode.CharWrap;
							rt.FormatText(graphicsCache, bounds.Width / TwipsPerInch);
							textPart = rt.GetBlocks().ToArray()[0];
						}

						// check whether this line ends a paragraph
						var lastLine = Array.BinarySearch(lastLinesRt, lineIndex) >= 0;

						// The binary search relies on the paragraph-end indexes being in ascending
						// order.
						yield return new Line(Convert(textPart.Pieces), lastLine);
					}
				}
				finally
				{
					nativeFont?.Dispose();
				}
			}
		}

		/// <summary>
		/// Breaks the text into lines using the metrics provider measurements.
		/// </summary>
		private static IEnumerable<Line> GetLines(string text, ITextMetricsProvider metricsProvider, FontInfo fontInfo, StringFormatEx format, SizeF bounds, bool vertical)
		{
			// newlines for the wrapping strings are \r\n
			text = text.Replace("\r", string.Empty);

			text = text.Replace("\t", string.Empty);

			var formatex = format.Clone();
			// Any wrap mode other than word wrap measures with NoWrap on the cloned format.
			if (format.WrapMode != WrapMode.WordWrap)
			{
				formatex.FormatFlags |= StringFormatFlagsEx.NoWrap;
			}

			// LineLimit is off for the whole-text measurement and is switched on afterwards for
			// per-segment measuring.
			formatex.FormatFlags &= ~StringFormatFlagsEx.LineLimit;

			// formatting bounds
			var w = bounds.Width;
			var h = bounds.Height;

			var wrapChar = format.WrapMode == WrapMode.CharWrap;

			// int.MaxValue means char wrap imposes no line cap.
			var maxLinesDetected = int.MaxValue;
			if (!wrapChar)
			{
				// The whole text is measured once to learn how many lines fit. A result of zero
				// fitted lines yields nothing.
				var all = metricsProvider.MeasureString(fontInfo, text, formatex, w, h);
				maxLinesDetected = all.LinesFilled;
				var charsFitted = all.CharsFitted;

				if (maxLinesDetected == 0)
				{
					yield break;
				}

				formatex.FormatFlags |= StringFormatFlagsEx.LineLimit;

				var lines = text.Split('\n');

				// When only one line fits, only the first segment is returned. It is returned as
				// is if every character fitted, and otherwise trimmed, for example "ab\ncd" with
				// three fitted characters.
				if (charsFitted > 0 && maxLinesDetected == 1 && lines.Length > 0)
				{
					var line = charsFitted == text.Length ? lines[0] : TrimString(new LineContext(lines[0], metricsProvider, fontInfo, formatex, vertical ? bounds.Height : bounds.Width, vertical), out _);
					yield return new Line(line);
					yield break;
				}
			}
			else
			{
				formatex.FormatFlags |= StringFormatFlagsEx.LineLimit;

				var lines = text.Split('\n');
				// With empty text the cap becomes zero, so the loop below ends before yielding
				// anything.
				if (string.IsNullOrEmpty(text) || lines.Length == 0)
				{
					maxLinesDetected = 0;
				}
			}

			var lineNumber = 0;
			// lineNumber counts emitted lines. Each check post-increments it before yielding, so
			// at most maxLinesDetected lines come out across all segments.
			foreach (var line in text.Split('\n'))
			{
				// bypass all the machinery on empty lines
				if (string.IsNullOrEmpty(line))
				{
					if (lineNumber++ >= maxLinesDetected)
					{
						yield break;
					}

					yield return new Line(line, isLast: true);
					continue;
				}

				var gdi = new LineContext(line, metricsProvider, fontInfo, formatex, vertical ? bounds.Height : bounds.Width, vertical);

				// In no-wrap mode each segment becomes exactly one line, cut according to the
				// format's trimming.
				if (formatex.WrapMode == WrapMode.NoWrap)
				{
					var result_nolinebreak = TrimString(gdi, out var _);

					// line counter
					if (lineNumber++ >= maxLinesDetected)
					{
						yield break;
					}

					yield return new Line(result_nolinebreak, isLast: true);
					continue;
				}

				if (!wrapChar)
				{
					// For word wrap, a segment whose full length fits is emitted whole without
					// splitting.
					var maxBufferSize = LineBreakingUtils.DetermineMaxStringLength(gdi, out var _);

					if (maxBufferSize > 0 && maxBufferSize >= line.Length)
					{
						// the whole line fits
						if (lineNumber++ >= maxLinesDetected)
						{
							yield break;
						}

						yield return new Line(line, isLast: true);
						continue;
					}
				}

				// Only the final piece of a split segment is marked IsLast, which marks where the
				// source segment ended.
				var p = SplitLines(gdi);
				for (var index = 0; index < p.Count; index++)
				{
					var result = p[index];

					if (lineNumber++ >= maxLinesDetected)
					{
						yield break;
					}

					yield return new Line(result, index == p.Count - 1);
				}
			}
		}

		/// <summary>
		/// Returns the longest fitting prefix, plus "…" for ellipsis trimming modes. For example,
		/// with width 1000 and an ellipsis 120 wide, the remeasure uses 880. If ten characters fit,
		/// the result is the first ten plus "…". If the ellipsis is wider than the width, a plain
		/// cut is returned.
		/// </summary>
		internal static string TrimString(LineContext context, out bool outOfWidth)
		{
			var str = context.SourceLine;
			var trimming = context.StringFormat.Trimming;

			if (trimming == StringTrimmingEx.None)
			{
				outOfWidth = false;
				return str;
			}

			var charsFitted = DetermineSplitIndex(context, out var success, out outOfWidth);
			var truncated = charsFitted < str.Length;

			var isEllipsis = trimming == StringTrimmingEx.EllipsisCharacter || trimming == StringTrimmingEx.EllipsisPath || trimming == StringTrimmingEx.EllipsisWord;
			if (isEllipsis && charsFitted > 0 && truncated)
			{
				isEllipsis = context.WithEllipsisTrimming();
				if (isEllipsis)
				{
					var charsFittedExceptEllipsis = DetermineSplitIndex(context, out success, out outOfWidth);
					// This must follow WithEllipsisTrimming because both change the StringFormat
					// that the contexts share. Calling either one twice in a row throws.
					context.WithoutEllipsisTrimming();
					if (charsFittedExceptEllipsis > 0)
					{
						charsFitted = charsFittedExceptEllipsis;
						truncated = charsFitted < str.Length;
					}
				}
			}

			// When not even one character fits, the untrimmed string is returned.
			if (!success)
			{
				return str;
			}

			var result = truncated ? str.Substring(0, charsFitted) : str;

			if (isEllipsis && charsFitted > 0 && truncated)
			{
				result += "…";
			}

			return result;
		}

		/// <summary>
		/// Gets the collection of output lines.
		/// </summary>
		private static IList<string> SplitLines(LineContext context)
		{
			// The source segment is consumed piece by piece, and Update carries the cached metrics
			// forward. Example: "abcdef" with four characters fitting, then two, yields "abcd" and
			// "ef".
			var blocks = new List<string>();
			while (!string.IsNullOrEmpty(context.SourceLine))
			{
				var splitIndex = DetermineSplitIndex(context, out var success, out var outOfWidth);

				// add current block and shorten the source string by the unwrapped length
				if (success)
				{
					if (splitIndex < context.SourceLine.Length)
					{
						blocks.Add(context.SourceLine.Substring(0, splitIndex));
						var contextSourceLine = context.SourceLine.Substring(splitIndex);
						context = context.Update(contextSourceLine);
						continue;
					}

					// there are no leftover chars - ready to break
					blocks.Add(context.SourceLine);
					break;
				}

				// A failure that is not out of width means a single remaining character did not
				// fit. It is emitted whole to end the loop.
				if (!outOfWidth)
				{
					blocks.Add(context.SourceLine);
					break;
				}

				// can't fit the symbol - put it on its own line and wrap the leftover string
				blocks.Add(context.SourceLine.Substring(0, 1));
				context = context.Update(context.SourceLine.Substring(1));
			}

			return blocks;
		}

		/// <summary>
		/// Gets the length of the [0,n] string fitting by width inside the given bounds.
		/// </summary>
		private static int DetermineSplitIndex(LineContext context, out bool success, out bool outOfWidth)
		{
			var charsFitted = DetermineMaxStringLength(context, out outOfWidth);

			// Zero fitted characters on a non-empty line is a failure, and success otherwise
			// requires a positive count.
			if (charsFitted == 0 && context.SourceLine.Length > 0)
			{
				success = false;
				return 0;
			}

			success = charsFitted > 0;
			return charsFitted;
		}

		/// <summary>
		/// Gets the count of the characters of the line that fit a single line of the available width.
		/// </summary>
		internal static int DetermineMaxStringLength(LineContext context, out bool outOfWidth)
		{
			// A single character is measured with unlimited width so that it always gets a result.
			// The height is one line plus one point, so only one line can be counted.
			var w = context.SourceLine.Length > 1 ? (float) context.AvailableWidth : float.MaxValue;
			var h = context.FontLineHeight + TwipsPerPoint;

			// Vertical text stacks lines horizontally, so the width and height limits are swapped
			// before measuring.
			if (context.Vertical)
			{
				var swap = w;
				w = h;
				h = swap;
			}

			var metrics = context.MetricsProvider.MeasureString(context.FontInfo, context.SourceLine, context.StringFormat, w, h);

			// no chars fit the bounds
			if (metrics.CharsFitted == 0)
			{
				// Zero fit counts as out of width only when there is more than one character.
				outOfWidth = context.SourceLine.Length > 1;
				return 0;
			}

			// This compares the extent actually used along the line against AvailableWidth.
			outOfWidth = (context.Vertical ? h : w) >= context.AvailableWidth;

			return metrics.CharsFitted;
		}

		/// <summary>
		/// Piece positions and widths are converted from inches to twips. Pieces that are neither
		/// text nor tab are skipped.
		/// </summary>
		private static IEnumerable<LineBlock> Convert(IEnumerable<RText.LinePiece> blocks)
		{
			foreach (var linePiece in blocks)
			{
				if (linePiece is RText.TextPiece text)
				{
					yield return new TextBlock((float) text.X * TwipsPerInch, text.Text);
				}
				else if (linePiece is RText.TabPiece tab)
				{
					yield return new Tab((float) tab.X * TwipsPerInch, (float) tab.Width * TwipsPerInch, (float) tab.Anchor * TwipsPerInch, tab.Tab?.LeadingChar);
				}
			}
		}

		/// <summary>
		/// Holds one source segment with its measuring inputs. Contexts created by Update share the
		/// same StringFormat instance, so ellipsis mode changes are seen by all of them.
		/// </summary>
		internal sealed class LineContext
		{
			public readonly string SourceLine;
			public readonly ITextMetricsProvider MetricsProvider;
			public readonly StringFormatEx StringFormat;
			public readonly bool Vertical;
			private StringTrimmingEx _stringTrimmingBackup;
			/// <summary>
			/// Zero means not yet measured, so a cached value is only kept once it is positive.
			/// </summary>
			private float _singleLineHeight;
			private float _ellipsisWidth;
			private bool _ellipsisTrimming;
			public double AvailableWidth { get; private set; }
			public readonly FontInfo FontInfo;

			public LineContext(string sourceLine, ITextMetricsProvider metricsProvider, FontInfo fontInfo, StringFormatEx stringFormat, double availableWidth,
				bool vertical)
			{
				this.SourceLine = sourceLine;
				this.MetricsProvider = metricsProvider;
				this.StringFormat = stringFormat;
				_stringTrimmingBackup = StringFormat.Trimming;
				this.AvailableWidth = availableWidth;
				this.Vertical = vertical;
				FontInfo = fontInfo;
			}

			public float FontLineHeight
			{
				get
				{
					if (this._singleLineHeight > 0.0f)
						return this._singleLineHeight;
					return this._singleLineHeight = this.MetricsProvider.GetFontMetrics(this.FontInfo).LineSpacing;
				}
			}

			private float EllipsisWidth
			{
				get
				{
					if (this._ellipsisWidth > 0.0f)
						return this._ellipsisWidth;
					return this._ellipsisWidth = this.MetricsProvider.MeasureString(this.FontInfo, "…",
							this.StringFormat, (float) this.AvailableWidth, this.FontLineHeight + TwipsPerPoint)
						.Width;
				}
			}

			public bool WithEllipsisTrimming()
			{
				if (this._ellipsisTrimming)
					throw new InvalidOperationException("Double ellipsis trimming");
				// If the ellipsis does not fit within the available width, false is returned and
				// no state changes.
				if (this.AvailableWidth <= (double)this.EllipsisWidth)
					return false;
				this._ellipsisTrimming = true;
				this.AvailableWidth -= this.EllipsisWidth;
				this._stringTrimmingBackup = this.StringFormat.Trimming;
				// Character trimming is used while remeasuring, so the narrowed width is filled
				// character by character.
				this.StringFormat.Trimming = StringTrimmingEx.Character;
				return true;
			}

			public void WithoutEllipsisTrimming()
			{
				if (!this._ellipsisTrimming)
					throw new InvalidOperationException("Double ellipsis trimming reset");
				this._ellipsisTrimming = false;
				this.AvailableWidth += (double)this.EllipsisWidth;
				this.StringFormat.Trimming = this._stringTrimmingBackup;
			}

			public LineContext Update(string sourceLine)
			{
				// The new context keeps the line height and ellipsis width caches. Its trimming
				// backup is taken from the format's current trimming.
				return new LineContext(sourceLine, this.MetricsProvider, FontInfo, this.StringFormat, this.AvailableWidth, this.Vertical)
				{
					_singleLineHeight = this._singleLineHeight,
					_ellipsisWidth = this._ellipsisWidth
				};
			}
		}

		/// <summary>
		/// Holds block geometry.
		/// </summary>
		public sealed class Line
		{
			/// <summary>
			/// An empty line has no blocks, so its Text is an empty string.
			/// </summary>
			public Line() : this(Enumerable.Empty<LineBlock>(), isLast: true)
			{
			}

			public Line(string text) : this(text, isLast: true)
			{
			}

			public Line(string text, bool isLast) : this(new TextBlock(0, text), isLast)
			{
			}

			public Line(LineBlock block, bool isLast) : this(new[] {block}, isLast)
			{
			}

			public Line(IEnumerable<LineBlock> blocks, bool isLast)
			{
				this.Blocks = blocks;
				this.IsLast = isLast;
			}

			/// <summary>
			/// Gets the blocks this line consists of.
			/// </summary>
			/// <remarks>
			/// All blocks must be recombined with no gaps in order to obtain the original line.
			/// </remarks>
			public IEnumerable<LineBlock> Blocks { get; }

			/// <summary>
			/// Identifies whether this is the last line in the sequence.
			/// </summary>
			/// <remarks>
			/// This is not true if some of the blocks were wrapped.
			/// </remarks>
			public bool IsLast { get; }

			/// <summary>
			/// Gets the string value without modification.
			/// </summary>
			public string Text => Blocks.Aggregate(new StringBuilder(), (acc, b) => acc.Append(b.Text)).ToString();
		}

		/// <summary>
		/// Represents a part of a line.
		/// </summary>
		public abstract class LineBlock
		{
			/// <summary>
			/// This is the offset from the line start in twips, taken from rich-text positions. On
			/// the fast path it is always 0.
			/// </summary>
			public readonly float X;
			public readonly string Text;

			protected LineBlock(float x, string text)
			{
				this.X = x;
				this.Text = text;
			}
		}

		/// <summary>
		/// Represents a single text block.
		/// </summary>
		public sealed class TextBlock : LineBlock
		{
			public TextBlock(float x, string text) : base(x, text)
			{
			}
		}

		public sealed class Tab : LineBlock
		{
			public readonly float Anchor;
			public readonly float Width;
			public readonly string LeadingChar;

			/// <summary>
			/// The text is "\t" so that Line.Text rebuilds the tab character. The anchor and width
			/// are stored in twips.
			/// </summary>
			public Tab(float x, float width, float anchor, string leadingChar) : base(x, "\t")
			{
				Anchor = anchor;
				LeadingChar = leadingChar;
				Width = width;
			}
		}
	}
}
