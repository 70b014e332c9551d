/*
 * Lays out and draws a run of inline text according to the CSS white-space and text-transform
 * properties. The constructor reads white-space once, while Text applies text-transform on every
 * read. PrepareText collapses or keeps white space, caches the result in _preparedText and
 * measures the first unbreakable piece into MinimumWidth and MinimumContentWidth. Split cuts the
 * text at a forced line break or at the width limit into a left box and a right remainder box,
 * each new and each preparing its own text. OnMeasure sizes the prepared text plus inline borders,
 * and Draw paints the background, the inline borders and glyph runs, with Arabic shaping and
 * right-to-left reversal.
 */
using System;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Diagnostics;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;
using System.Linq;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
	/// <summary>
	/// Always built as BoxType.Inline over the text range it is given.
	/// </summary>
	internal class TextBox : Box
	{
		/// <summary>
		/// Values of the CSS "white-space" property.
		/// </summary>
		private enum WhiteSpace
		{
			Normal,
			Pre,
			NoWrap,
			PreWrap,
			PreLine,
		}

		/// <summary>
		/// Source range; Text reads from it on every access.
		/// </summary>
		private TextContentRange mTextRange;
		private BoxInfo _boxInfo;
		/// <summary>
		/// Stays Normal, the enum's zero value, when the style is null, the property is empty, or
		/// its value matches no case in the constructor.
		/// </summary>
		private WhiteSpace _whiteSpace;

		/// <summary>
		/// Width of the first unbreakable piece, set by PrepareText; zero until measured.
		/// </summary>
		private float _minWidth;
		/// <summary>
		/// Acts as the measure-once gate in PrepareText: it only measures while this is 0, so a
		/// measured width of 0 leaves the gate open for a later call.
		/// </summary>
		private float _minContentWidth;

		// preparedText has collapsed white spaces and may be other changes depending on the value of white-space property
		private string _preparedText;

		public TextBox(TextContentRange textRange, IContainer container)
			: base(textRange, container, BoxType.Inline)
		{
			mTextRange = textRange;

			var style = ComputedStyle();
			_boxInfo = new BoxInfo(style, this);

			if (style != null)
			{
				var whiteSpaceStr = style.GetPropertyValue("white-space");
				if (!string.IsNullOrEmpty(whiteSpaceStr))
				{
					// Values are compared exactly and case-sensitively, so "NoWrap" or an unknown
					// keyword leaves the default Normal.
					switch (whiteSpaceStr)
					{
						case "normal":
							_whiteSpace = WhiteSpace.Normal;
							break;
						case "pre":
							_whiteSpace = WhiteSpace.Pre;
							break;
						case "pre-wrap":
							_whiteSpace = WhiteSpace.PreWrap;
							break;
						case "pre-line":
							_whiteSpace = WhiteSpace.PreLine;
							break;
						case "nowrap":
							_whiteSpace = WhiteSpace.NoWrap;
							break;
					}
				}
			}
		}

		public string Text
		{
			get
			{
				var style = ComputedStyle();
				var textTransform = style.GetPropertyValue("text-transform");
				// Applied on each read, not cached. capitalize uppercases only the first character
				// of the whole range, not of each word: "hello world" becomes "Hello world". Empty
				// text falls through and is returned unchanged.
				switch (textTransform)
				{
					case "capitalize":
						if (mTextRange.TextLength == 1)
							return mTextRange.Text.ToUpper();
						if (mTextRange.TextLength > 1)
							return mTextRange.Text.Substring(0, 1).ToUpper() + mTextRange.Text.Substring(1);
						break;
					case "uppercase":
						return mTextRange.Text.ToUpper();
					case "lowercase":
						return mTextRange.Text.ToLower();
				}
				return mTextRange.Text;
			}
		}

		public override float MinimumWidth => _minWidth;

		public override float MinimumContentWidth => _minContentWidth;

		/// <summary>
		/// Prepares text to measurement according to white-space property.
		/// </summary>
		/// <returns>Text to measure</returns>
		internal string PrepareText(FormattedTextContext context, Font font)
		{
			// Most branches return mainText, the whole prepared text (pre-wrap can shorten it to
			// its first line). Pre instead returns result, its first line. result is only the
			// first segment whose width becomes MinimumWidth.
			string result;
			var mainText = string.Empty;

			// size stays 0 by 0 and is passed as the width and height limits to MeasureString.
			var size = new SizeF();
			int index;
			switch (_whiteSpace)
			{
				case WhiteSpace.Pre:
					// The prepared text is cached per box; an empty result is reprocessed on each
					// call.
					if (string.IsNullOrEmpty(_preparedText))
						_preparedText = TextHelper.ProcessPreWhiteSpace(Text, false);
					result = _preparedText;

					mainText = result;

					// NextLineBreakChar is tried first, and NextLineFeedChar only when it returns
					// a negative index. A break at index 3 keeps the first 3 characters. A break
					// at 0 becomes a single space, so the measured first line is never empty.
					index = TextHelper.NextLineBreakChar(0, result);
					// A non-negative index past the end leaves result whole.
					if (index < 0 || index > result.Length)
					{
						if (index < 0)
						{
							index = TextHelper.NextLineFeedChar(0, result);
							if (index >= 0)
							{
								result = result.Substring(0, index);
								if (index == 0)
									result = " ";
							}
						}
					}
					else
					{
						result = result.Substring(0, index);
						if (index == 0)
							result = " ";
					}

					// Measurement needs a context, a provider and a font, and happens only while
					// _minContentWidth is still 0.
					if (context != null && context.TextMetricsProvider != null &&
						_minContentWidth == 0 && font != null)
					{
						// The descriptor is built from font name, size, style name and a "Bold"
						// flag, and is disposed right after measuring.
						using (var fontInfo = context.TextMetricsProvider.CreateFontDescriptor(font.Name, font.Size,
							Enum.GetName(typeof(FontStyle), font.Style), font.Bold ? "Bold" : "", ""))
						{
							var metrics = context.TextMetricsProvider.MeasureString(fontInfo, result,
								(IStyle)null, size.Width, size.Height);
							_minWidth = metrics.Width;
							// In pre mode MinimumContentWidth takes the measured width of the
							// first line.
							_minContentWidth = _minWidth;
						}
					}

					return result;
				// No-wrap text cannot break, so the whole prepared text is measured as the minimum
				// width.
				case WhiteSpace.NoWrap:
					if (string.IsNullOrEmpty(_preparedText))
						_preparedText = TextHelper.ProcessNoWrapWhiteSpace(Text, false);

					result = _preparedText;
					mainText = result;
					if (context != null && context.TextMetricsProvider != null &&
						_minContentWidth == 0 && font != null)
					{
						using (var fontInfo = context.TextMetricsProvider.CreateFontDescriptor(font.Name, font.Size,
							Enum.GetName(typeof(FontStyle), font.Style), font.Bold ? "Bold" : "", ""))
						{
							var metrics = context.TextMetricsProvider.MeasureString(fontInfo, result,
								(IStyle)null, size.Width, size.Height);
							_minWidth = metrics.Width;
							_minContentWidth = _minWidth;
						}
					}
					break;
				case WhiteSpace.PreWrap:
					if (string.IsNullOrEmpty(_preparedText))
						_preparedText = TextHelper.ProcessPreWrapWhiteSpace(Text, false);

					result = _preparedText;
					mainText = result;
					index = TextHelper.NextLineBreakChar(0, result);
					if (index < 0)
						index = TextHelper.NextLineFeedChar(0, result);

					bool breakCharFound;
					// Returns the first split position and reports whether a break character was
					// found at all.
					int firstSplit = TextHelper.DetermineFirstSplitIndex(result, out breakCharFound);

					// The forced line break is used unless a break character comes before it, or
					// no forced break exists but a break character does. With a line break at 5
					// and a first split at 2, result becomes the first 2 characters.
					var splitAboveFirstBreak = true;
					if (index == -1)
					{
						if (breakCharFound)
							splitAboveFirstBreak = false;
					}
					else if (breakCharFound && firstSplit < index)
						splitAboveFirstBreak = false;

					if (splitAboveFirstBreak)
					{
						// When cutting at the line break, mainText is also shortened to the first
						// line, so MinimumContentWidth covers only that line. A break at 0 gives "
						// " and leaves mainText whole.
						if (index >= 0 && index <= result.Length)
						{
							if (index == 0)
							{
								result = " ";
							}
							else
							{
								result = result.Substring(0, index);
								mainText = result;
							}
						}
					}
					else
					{
						if (firstSplit >= 0 && firstSplit < result.Length)
						{
							if (firstSplit == 0)
								result = " ";
							else
								result = result.Substring(0, firstSplit);
						}
					}

					if (context != null && context.TextMetricsProvider != null &&
						_minContentWidth == 0 && font != null)
					{
						using (var fontInfo = context.TextMetricsProvider.CreateFontDescriptor(font.Name, font.Size,
							Enum.GetName(typeof(FontStyle), font.Style), font.Bold ? "Bold" : "", ""))
						{
							var metrics = context.TextMetricsProvider.MeasureString(fontInfo, result,
								(IStyle)null, size.Width, size.Height);
							_minWidth = metrics.Width;
							// Unlike pre, the content width comes from DetermineLargestString over
							// mainText, not from the first segment.
							_minContentWidth = TextHelper.DetermineLargestString(mainText, context, font);
						}
					}
					break;
				// Pre-line measures the whole prepared text, as no-wrap does.
				case WhiteSpace.PreLine:
					if (string.IsNullOrEmpty(_preparedText))
						_preparedText = TextHelper.ProcessPreLineWhiteSpace(Text, false);

					result = _preparedText;
					mainText = result;
					if (context != null && context.TextMetricsProvider != null &&
						_minContentWidth == 0 && font != null)
					{
						using (var fontInfo = context.TextMetricsProvider.CreateFontDescriptor(font.Name, font.Size,
							Enum.GetName(typeof(FontStyle), font.Style), font.Bold ? "Bold" : "", ""))
						{
							var metrics = context.TextMetricsProvider.MeasureString(fontInfo, result,
								(IStyle)null, size.Width, size.Height);
							_minWidth = metrics.Width;
							_minContentWidth = _minWidth;
						}
					}
					break;
				case WhiteSpace.Normal:
				default:
					if (string.IsNullOrEmpty(_preparedText))
						_preparedText = TextHelper.ProcessNormalWhiteSpace(Text, false);

					result = _preparedText;
					mainText = result;
					bool breakCharFound1;
					int firstSplit1 = TextHelper.DetermineFirstSplitIndex(result, out breakCharFound1);
					// An index out of range leaves the whole text as the first segment; 0 gives "
					// ".
					if (firstSplit1 >= 0 && firstSplit1 < result.Length)
					{
						if (firstSplit1 == 0)
							result = " ";
						else
							result = result.Substring(0, firstSplit1);
					}

					if (context != null && context.TextMetricsProvider != null &&
						_minContentWidth == 0 && font != null)
					{
						using (var fontInfo = context.TextMetricsProvider.CreateFontDescriptor(font.Name, font.Size,
							Enum.GetName(typeof(FontStyle), font.Style), font.Bold ? "Bold" : "", ""))
						{
							var metrics = context.TextMetricsProvider.MeasureString(fontInfo, result,
								(IStyle)null, size.Width, size.Height);
							_minWidth = metrics.Width;
							_minContentWidth = TextHelper.DetermineLargestString(mainText, context, font);
						}
					}

					break;
			}

			return mainText;
		}

		/// <summary>
		/// Returns the remainder box, or null when nothing is left over. startBox receives the part
		/// that stays on this line. success is false only when a later box on the line cannot fit
		/// anything.
		/// </summary>
		public override Box Split(float width, FormattedTextContext context, Font font, bool firstBox, out bool success, out Box startBox)
		{
			startBox = null;
			success = true;
			// Without a metrics provider nothing is split: null is returned, startBox is null and
			// success is true.
			if (context == null || context.TextMetricsProvider == null)
				return null;

			// Inside an inline container, the right margin (index 1; the BoxInfo arrays go top,
			// right, bottom, left) is taken from the available width.
			if (Container is Box containerBox && containerBox.Type == BoxType.Inline)
				width -= _boxInfo.MarginWidths[1];

			// The text is reprocessed with the firstBox flag rather than taken from the
			// _preparedText cache.
			string leftText = GetTextToSplit(firstBox);
			string rightText = string.Empty;
			int index;
			int charLength;
			switch (_whiteSpace)
			{
				case WhiteSpace.Pre:
					index = TextHelper.NextLineBreakChar(0, leftText);
					if (index < 0 || index > leftText.Length)
					{
						// A non-negative index past the end cuts nothing. With no break and no
						// line feed, the whole text becomes startBox and null is returned.
						if (index >= 0)
							break;
						index = TextHelper.NextLineFeedChar(0, leftText);
						if (index < 0)
							break;

						if (leftText.Length > index + 1)
							rightText = leftText.Substring(index + 1);
						leftText = leftText.Substring(0, index);
						if (index == 0)
							leftText = " ";
						break;
					}

					// A line break char consumes two characters here and a line feed one. In "ab"
					// + break + "cd" with the break at 2, left is "ab" and right starts at 4.
					if (leftText.Length > index + 2)
						rightText = leftText.Substring(index + 2);
					leftText = leftText.Substring(0, index);
					if (index == 0)
						leftText = " ";
					break;
				case WhiteSpace.PreWrap:
					// charLength is how many characters the forced break occupies, so the right
					// text starts after it.
					charLength = 2;
					index = TextHelper.NextLineBreakChar(0, leftText);
					if (index < 0)
					{
						index = TextHelper.NextLineFeedChar(0, leftText);
						charLength = 1;
					}

					bool intersectsFirstChar;
					// Finds where the text must be cut to fit the width; intersectsFirstChar is an
					// out flag used below.
					var firstSplitIndex = TextHelper.DetermineSplitIndex(leftText,
						width, Container.MaxSize, context, font, out intersectsFirstChar);

					var splitByBreakChar = true;
					if (index != -1)
					{
						// if there is intersection inside the first break char and we are not sure 
						// that first break char is what we are looking for then we skip this part
						if (intersectsFirstChar && firstSplitIndex + 1 < index)
							splitByBreakChar = false;
					}
					else
						splitByBreakChar = false;

					if (splitByBreakChar)
					{
						if (index >= 0 && index <= leftText.Length)
						{
							if (leftText.Length > index + charLength)
								rightText = leftText.Substring(index + charLength);
							if (index == 0)
							{
								leftText = " ";
								break;
							}

							leftText = leftText.Substring(0, index);
							break;
						}

						break;
					}

					// A width split keeps the split character on the left. A split at 2 gives the
					// first 3 characters on the left and the rest from index 3 on the right.
					if (firstSplitIndex >= 0 && firstSplitIndex < leftText.Length)
					{
						if (leftText.Length > firstSplitIndex + 1)
							rightText = leftText.Substring(firstSplitIndex + 1);
						if (firstSplitIndex == 0)
						{
							leftText = " ";
							break;
						}

						leftText = leftText.Substring(0, firstSplitIndex + 1);
						break;
					}

					// An index at or past the end means everything fits, so nothing is cut.
					if (firstSplitIndex >= 0)
						break;

					// Nothing fits. A later box on the line reports failure, so the caller can
					// move it; the first box keeps its whole text with success true.
					if (!firstBox)
					{
						success = false;
						break;
					}

					success = true;
					break;
				// No-wrap and pre-line text is not cut here: the whole text goes to startBox and
				// Split returns null.
				case WhiteSpace.NoWrap:
					break;
				case WhiteSpace.PreLine:
					break;
				case WhiteSpace.Normal:
				default:
					bool intersectsFirstChar1;
					var firstSplitIndex1 = TextHelper.DetermineSplitIndex(leftText,
						width, Container.MaxSize, context,
						font, out intersectsFirstChar1);
					if (firstSplitIndex1 >= 0 && firstSplitIndex1 < leftText.Length)
					{
						int extraChars;
						// The empty-bodied loop counts the split character plus any following
						// break characters, so the right text skips the whole run. For "ab   cd"
						// split at 2, extraChars ends at 3, left is "ab " and right is "cd".
						for (extraChars = 1; firstSplitIndex1 + extraChars < leftText.Length &&
						TextHelper.IsBreakChar(leftText[firstSplitIndex1 + extraChars]); extraChars++) ;

						if (leftText.Length > firstSplitIndex1 + extraChars)
							rightText = leftText.Substring(firstSplitIndex1 + extraChars);
						if (firstSplitIndex1 == 0)
							leftText = " ";
						else
							leftText = leftText.Substring(0, firstSplitIndex1 + 1);
						break;
					}

					// The split falls inside the first character, so nothing is cut and the whole
					// text stays in startBox with success true.
					if (intersectsFirstChar1)
						break;

					if (!firstBox)
					{
						success = false;
						break;
					}

					// The first box on a line is forced to take at least its first word even if it
					// overflows, and the right text is trimmed at its start. For "longword rest"
					// with the split at 8, left is "longword" and right is "rest". The flag
					// variable is reused here as breakCharFound.
					firstSplitIndex1 = TextHelper.DetermineFirstSplitIndex(leftText, out intersectsFirstChar1);
					if (intersectsFirstChar1)
					{
						if (leftText.Length > firstSplitIndex1)
						{
							rightText = leftText.Substring(firstSplitIndex1).TrimStart();
							if (firstSplitIndex1 > 0)
								leftText = leftText.Substring(0, firstSplitIndex1);
						}

						if (firstSplitIndex1 == 0)
							leftText = " ";
					}

					success = true;
					break;
			}

			if (!string.IsNullOrEmpty(leftText))
			{
				var textRange = new UnboundTextContentRange(leftText, 0, leftText.Length, Content.Element);
				startBox = Create(textRange, Container);

				// CopyProperties would copy everything that was set in the source. However, TextBox only has a few 
				// properties and we know that all of them will be calculated by the preceding calls.
				TextHelper.CopyProperties(startBox as TextBox, this);
				(startBox as TextBox).PrepareText(context, font);
			}

			// Only the remainder is returned; the left piece goes out through startBox.
			if (!string.IsNullOrEmpty(rightText))
			{
				var textRange = new UnboundTextContentRange(rightText, 0, rightText.Length, Content.Element);
				var newTextBox = Create(textRange, Container);
				// CopyProperties would copy everything that was set in the source. However, TextBox only has a few 
				// properties and we know that all of them will be calculated by the preceding calls.
				TextHelper.CopyProperties(newTextBox as TextBox, this);
				(newTextBox as TextBox).PrepareText(context, font);
				return newTextBox;
			}

			return null;
		}

		/// <summary>
		/// Runs the raw, transformed Text through the white-space processing for the current mode
		/// with the firstBox flag. PrepareText always passes false.
		/// </summary>
		private string GetTextToSplit(bool firstBox)
		{
			string rightText = string.Empty;
			switch (_whiteSpace)
			{
				case WhiteSpace.Pre:
					rightText = TextHelper.ProcessPreWhiteSpace(Text, firstBox);
					break;
				case WhiteSpace.NoWrap:
					rightText = TextHelper.ProcessNoWrapWhiteSpace(Text, firstBox);
					break;
				case WhiteSpace.PreWrap:
					rightText = TextHelper.ProcessPreWrapWhiteSpace(Text, firstBox);
					break;
				case WhiteSpace.PreLine:
					rightText = TextHelper.ProcessPreLineWhiteSpace(Text, firstBox);
					break;
				case WhiteSpace.Normal:
				default:
					rightText = TextHelper.ProcessNormalWhiteSpace(Text, firstBox);
					break;
			}

			return rightText;
		}

		protected override SizeF OnMeasure(FormattedTextContext context, SizeF maxSize)
		{
			var contentSize = SizeF.Empty;
			var style = ComputedStyle();

			// The font depends on the pseudo selectors, so link states from HyperLinkBox can
			// change the measured size.
			var font = ResourceProvider.GetFontForStyle(style, Content.Element, PseudoSelectors);
			// In pre mode PrepareText returns only the first line, so the size covers that line.
			var text = PrepareText(context, font);
			contentSize = TextHelper.CalcStringSize(context, text, font).ToSize();

			var topLeftOffset = ContainingBlock.CalculateTopLeftOffset(_boxInfo);
			var rightBottomOffset = ContainingBlock.CalculateRightBottomOffset(_boxInfo);
			Baseline = TextHelper.CalcBaseline(font);

			// increase width taking into account that the first box of an inline element may have non zero left offset 
			// while the last box may have non zero right offset
			if (Type == BoxType.Inline && Container is Box containerBox && containerBox.Type == BoxType.Inline)
			{
				// Example: a first box with a 4-wide left offset grows by 4; a box that is both
				// first and last also adds the right offset.
				if (IsFirstBoxOfInlineElement)
					contentSize.Width += topLeftOffset.Width;
				if (IsLastBoxOfInlineElement)
					contentSize.Width += rightBottomOffset.Width;
			}

			SetSize(contentSize);
			return Size;
		}

		/// <summary>
		/// Converts to ColorEx keeping alpha and channels unchanged.
		/// </summary>
		private static ColorEx ToColorEx(Color color) => ColorEx.FromArgb(color.A, color.R, color.G, color.B);

		public override void Draw(IGraphicsRenderContext context, FormattedTextContentRange content)
		{
			// Split must already have separated lines, so a drawn box should hold no linefeed.
			DiagContext.FormattedText.Assert(!TextHelper.StringContains(Text, "\n"), "Text contains a linefeed");

			var style = ComputedStyle();
			var outerArea = new RectangleF(Location, Size);
			DiagContext.FormattedText.TraceInformation("Drawing TextBox: " + ToString() + " in area " + outerArea.ToString());
			// Nothing at all is drawn when the style is null.
			if (style != null)
			{
				var property = style.GetPropertyCssValue("background-color");
				Color backgroundColor = Color.Transparent;
				Color color = SystemColors.ControlText;
				if (property != null)
					backgroundColor = ContainingBlock.ColorFromCss(property);
				property = style.GetPropertyCssValue("color");
				if (property != null)
				{
					// Color can be empty, copy color from up the DOM tree
					color = ContainingBlock.ColorFromCss(property);
					if (color.IsEmpty && Content != null && Content.Element != null)
					{
						// Walks up styled ancestors, resolving each one's style without pseudo
						// selectors, until a colour is found or the tree ends.
						var currentNode = Content.Element;
						while (currentNode != null && color.IsEmpty)
						{
							var node = StyleManager.DetermineStyledElement(currentNode);
							if (node == null)
								break;

							var parentNode = node.ParentNode;
							if (parentNode == null)
								break;

							var parentStyle = StyleManager.ResolveStyle(parentNode, PseudoSelectors.None);
							property = parentStyle.GetPropertyCssValue("color");
							color = ContainingBlock.ColorFromCss(property);
							currentNode = parentNode;
						}
					}

					// A fully transparent or still empty colour falls back to ControlText.
					if (color.A == Color.Transparent.A || color.IsEmpty)
						color = SystemColors.ControlText;
				}

				var fontInfo = ResourceProvider.GetFontInfoForStyle(style, Content.Element, PseudoSelectors);
				float topCorrection = 0;
				float lineHeight = LineBox.DetermineLineHeight(style, Content.Element, PseudoSelectors);
				// Centres text vertically in a taller line: line height 20 and box height 14 give
				// topCorrection 3.
				if (lineHeight > Size.Height)
					topCorrection = (lineHeight - Size.Height) / 2;

				var area = new RectangleF(Location.X, Location.Y + topCorrection, Size.Width, Size.Height);
				if (Container is Box containerBox && containerBox.Type == BoxType.Inline) // expand box horizontally but keep baselines aligned
				{
					// The leading box (first in left-to-right, last in right-to-left) shifts right
					// by the left border plus margin, and the trailing box loses the right ones.
					// The top border moves the text down, and height loses both vertical borders.
					if (LeftToRight && IsFirstBoxOfInlineElement || !LeftToRight && IsLastBoxOfInlineElement)
						area.X += _boxInfo.BorderWidths[3] + _boxInfo.MarginWidths[3];
					area.Y += _boxInfo.BorderWidths[0];
					if (LeftToRight && IsFirstBoxOfInlineElement || !LeftToRight && IsLastBoxOfInlineElement)
						area.Width -= _boxInfo.BorderWidths[3] + _boxInfo.MarginWidths[3];
					if (!LeftToRight && IsFirstBoxOfInlineElement || LeftToRight && IsLastBoxOfInlineElement)
						area.Width -= _boxInfo.BorderWidths[1] + _boxInfo.MarginWidths[1];
					area.Height -= _boxInfo.BorderWidths[2] + _boxInfo.BorderWidths[0];
				}

				// Actual rendering
				if (backgroundColor.A != Color.Transparent.A)
				{
					using (var brush = context.Canvas.CreateSolidBrush(ToColorEx(backgroundColor)))
						context.Canvas.FillRectangle(brush, ToRectangleFEx(area));
				}

				var location = area.Location;

				if (Type == BoxType.Inline && Container is Box containerBox2 && containerBox2.Type == BoxType.Inline)
				{
					PointF fromLocation = PointF.Empty, toLocation = PointF.Empty;

					float width = _boxInfo.BorderWidths[0];
					if (width > 0)
					{
						fromLocation.X = area.X;
						// The top border is drawn above the area by its own width, and the bottom
						// border below it.
						fromLocation.Y = area.Y - (width);
						toLocation.X = area.Right;
						toLocation.Y = area.Y - (width);
						DrawingHelper.DrawTopBorder(fromLocation, toLocation, width,
							_boxInfo.BorderColors[0], _boxInfo.BorderStyles[0], context.Canvas, true);
					}

					width = _boxInfo.BorderWidths[2];
					if (width > 0)
					{
						fromLocation.X = area.X;
						fromLocation.Y = area.Bottom + width;
						toLocation.X = area.Right;
						toLocation.Y = area.Bottom + width;
						DrawingHelper.DrawBottomBorder(fromLocation, toLocation, width,
							_boxInfo.BorderColors[2], _boxInfo.BorderStyles[2], context.Canvas, true);
					}

					if (LeftToRight && IsFirstBoxOfInlineElement || !LeftToRight && IsLastBoxOfInlineElement)
					{
						width = _boxInfo.BorderWidths[3];
						if (width > 0)
						{
							fromLocation.X = area.X;
							fromLocation.Y = area.Y;
							toLocation.X = area.X;
							toLocation.Y = area.Bottom;
							DrawingHelper.DrawLeftBorder(fromLocation, toLocation, width,
								_boxInfo.BorderColors[3], _boxInfo.BorderStyles[3], context.Canvas, true);
							// Only the left border pushes the text start; the right border does
							// not.
							location.X += width;
						}
					}

					if (!LeftToRight && IsFirstBoxOfInlineElement || LeftToRight && IsLastBoxOfInlineElement)
					{
						width = _boxInfo.BorderWidths[1];
						if (width > 0)
						{
							fromLocation.X = area.Right;
							fromLocation.Y = area.Y;
							toLocation.X = area.Right;
							toLocation.Y = area.Bottom;
							DrawingHelper.DrawRightBorder(fromLocation, toLocation, width,
								_boxInfo.BorderColors[1], _boxInfo.BorderStyles[1], context.Canvas, true);
						}
					}
				}

				DiagContext.FormattedText.TraceInformation("Drawing Text '" + Text + "' at " + location.ToString());

				var renderText = Text;
				var textMetricsProvider = content.FormattedText.FormattedTextContext.TextMetricsProvider;
				// Glyph drawing is skipped when there is no metrics provider or the text is empty.
				if (textMetricsProvider != null && !string.IsNullOrEmpty(renderText))
				{
					// Shaping runs before reversal; right-to-left text is reversed character by
					// character.
					renderText = ArabicLigaturizer.DoArabicShapping(renderText);
					if (!LeftToRight)
					{
						// flip the string if direction is RTL
						var charArray = renderText.ToCharArray();
						Array.Reverse(charArray);
						renderText = new string(charArray);
					}

					// Each segment from SplitEudcChars is drawn as its own glyph run, and location
					// advances by that run's widths.
					var splitEudcChars = EudcHelper.SplitEudcChars(renderText);
					foreach (var data in splitEudcChars)
					{
						var glyphWidths = new float[data.Length];
						var glyphs = new short[data.Length];
						for (int i = 0; i < data.Length; i++)
						{
							var currentCharacter = data[i];
							var currentGlyphIndex = textMetricsProvider.GetGlyphIndex(fontInfo, currentCharacter);
							// A missing glyph is traced and drawn with glyph index 0.
							if (currentGlyphIndex == -1)
							{
								DiagContext.FormattedText.TraceInformation("Unable to locate glyph for character '{0}'.", currentCharacter);
								currentGlyphIndex = 0;
							}

							glyphs[i] = currentGlyphIndex;

							var glyphWidth = textMetricsProvider.GetGlyphWidth(fontInfo, currentGlyphIndex);
							// Widths are rounded to whole units, so 6.4 advances by 6; the next
							// segment starts at the sum of these.
							glyphWidths[i] = (float)Math.Round(glyphWidth);
						}

						var nonFormatCharacters = data.ToCharArray();

						// A canvas font is created for each segment and disposed once its run is
						// drawn.
						using (var font = context.Canvas.CreateFont(fontInfo))
							context.Canvas.DrawGlyphRun(
								new GlyphRun(font, glyphs, glyphWidths, nonFormatCharacters), ToColorEx(color),
								new PointFEx(location.X, location.Y));

						location.X = location.X + glyphWidths.Sum();
					}
				}
			}
		}

		internal override bool IsEmpty(bool firstBox)
		{
			// The box counts as empty when the transformed text is empty or when white-space
			// processing with firstBox leaves nothing.
			var text = Text;
			if (string.IsNullOrEmpty(text))
				return true;
			var str = GetTextToSplit(firstBox);
			if (string.IsNullOrEmpty(str))
				return true;
			return false;
		}
	}

	/// <summary>
	/// Text Box that corresponds an entity characters.
	/// </summary>
	internal class EntityBox : TextBox
	{
		private string _entity;
		/// <summary>
		/// The box text is the entity's InnerText, with the range bound to the entity node; Entity
		/// keeps its LocalName.
		/// </summary>
		public EntityBox(System.Xml.XmlEntityReference entity, IContainer container)
			: base(new UnboundTextContentRange(entity.InnerText, 0, entity.InnerText.Length, entity), container)
		{
			_entity = entity.LocalName;
		}

		/// <summary>
		/// The name of specific entity that occupies the box's text.
		/// </summary>
		internal string Entity => _entity;
	}
}
