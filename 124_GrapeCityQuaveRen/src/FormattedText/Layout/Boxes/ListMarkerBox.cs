/*
 * Builds, measures and draws the marker of a list item, such as a bullet, number, letter or roman
 * numeral. The constructor turns the list style, item index and item count into fixed marker text
 * before the base box is created. ConvertToListStyleType maps a CSS list-style-type keyword to the
 * enum. OnMeasure and ContentSize each measure once and cache the result. Draw shifts left by the
 * size cached by ContentSize, so that shift is zero until ContentSize has been called.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;
using System.Drawing;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
	internal sealed class ListMarkerBox : Box
	{
		/// <summary>
		/// Margins read in px are multiplied by this factor, so a 2px margin-top moves the marker
		/// down 30 units.
		/// </summary>
		private const float TwipsPerPx = 15f;
		private ListStyleType _listStyleType;
		/// <summary>
		/// Empty means not yet measured, so a marker that measures to an empty size is measured
		/// again on every call.
		/// </summary>
		private SizeF _size = SizeF.Empty;
		/// <summary>
		/// Only ContentSize fills this.
		/// </summary>
		private SizeF _contentSize = SizeF.Empty; //for measure content size only and needed position reference.

		/// <summary>
		/// Converts a number to roman numerals by greedy subtraction over the table below.
		/// </summary>
		internal class RomanNumeralConverter
		{
			/// <summary>
			/// Each pass appends the largest symbol not above the remainder: 1994 gives M, CM, XC,
			/// IV, which is "MCMXCIV". Zero or a negative number gives an empty string, and values
			/// of 4000 and over repeat M, so 4000 is "MMMM".
			/// </summary>
			internal static string RomanNumeral(int number)
			{
				StringBuilder sb = new StringBuilder();
				int i = 0;
				while (number > 0)
				{
					int val = numbers[i].Value;
					if (val <= number)
					{
						number -= val;
						sb.Append(numbers[i].Rep);
					}
					else
					{
						// The index advances only when the current value is too large. The last
						// entry is 1, so any positive remainder reaches zero before the index
						// leaves the table.
						i++;
					}
				}
				return sb.ToString();
			}

			private struct Number
			{
				private int _value;
				private string _rep;
				internal Number(int value, string rep)
				{
					_value = value;
					_rep = rep;
				}

				public int Value
				{
					get { return _value; }
				}

				public string Rep
				{
					get { return _rep; }
				}
			}

			/// <summary>
			/// Must stay in descending order, with the subtractive pairs included, for the greedy
			/// walk to produce the canonical form.
			/// </summary>
			private static Number[] numbers = new Number[13]
			{
				new Number(1000, "M"),
				new Number(900, "CM"),
				new Number(500, "D"),
				new Number(400, "CD"),
				new Number(100, "C"),
				new Number(90, "XC"),
				new Number(50, "L"),
				new Number(40, "XL"),
				new Number(10, "X"),
				new Number(9, "IX"),
				new Number(5, "V"),
				new Number(4, "IV"),
				new Number(1, "I")
			};
		}

		/// <summary>
		/// The marker text is fixed here from index and count and is not rebuilt later.
		/// </summary>
		public ListMarkerBox(IContainer container, ListStyleType listStyleType, int index, int count, XmlNode element, CreateBoxContext context) : base(CreateMarkerContentRange(listStyleType, index, count, element), container, BoxType.Inline, context)
		{
			_listStyleType = listStyleType;
		}

		protected override SizeF OnMeasure(SizeF maxSize)
		{
			if (_size.IsEmpty)
			{
				FontInfo fontInfo = Context.Resources.GetFontForStyle(ComputedStyle(), Content.Element, PseudoSelectors.None, Context.MetricsProvider, Context.DefaultFont);
				float width = 0;
				// When the parent list item reports a positive marker width, it replaces the
				// measured text width, so the markers line up while the height stays the text
				// height.
				width = ListItemBox.ListItemMarkerWidth(Container.Parent);

				var textRange = Content as TextContentRange;
				SizeF area = SizeF.Empty;
				if (textRange != null)
				{
					// Baseline is set only for text content, so for style None the size stays
					// empty.
					area = TextHelper.CalcStringSize(Context.MetricsProvider, textRange.Text, fontInfo).ToSize();
					Baseline = Context.MetricsProvider.GetFontMetrics(fontInfo).BaseLine;
				}
				if (width > 0)
				{
					area.Width = width;
				}

				_size = area;
			}
			return _size;
		}

		public override void Draw(GraphicsRenderContext context, IBoxStatusContext content)
		{
			// Falls back to black when no color is set, and also when the color's alpha equals the
			// alpha of Transparent, which keeps the marker visible.
			Color colour = Color.Black;
			//The RTL property of ListItemBox(Parent) is not correct for list which nested the embedded text with different language.
			//So, we need to get the direction from the computed style directly to specify the layout format for StringFormat.
			string direction = string.Empty;
			ICssStyleDeclaration style = ComputedStyle();
			if (style != null)
			{
				ICssValue cssValue = style.GetPropertyCssValue("color");
				if (cssValue != null)
				{
					colour = ContainingBlock.ColorFromCss(cssValue);
					if (colour.A == Color.Transparent.A)
					{
						colour = Color.Black;
					}
				}
				direction = style.GetPropertyValue("direction");
			}
			FontInfo fontInfo = Context.Resources.GetFontForStyle(ComputedStyle(), Content.Element, PseudoSelectors.None, Context.MetricsProvider, Context.DefaultFont);
			if (_listStyleType != ListStyleType.None)
			{
				var textRange = Content as TextContentRange;
				if (textRange != null)
				{
					float leftOffset = 0;
					// Centers the marker vertically in the line: with a line height of 20 and a
					// marker height of 14, the marker moves down 3.
					float lineHeight = LineBox.DetermineLineHeight(style, Content.Element, PseudoSelectors);
					if (lineHeight > Size.Height)
					{
						leftOffset = (lineHeight - Size.Height) / 2;
					}
					RectangleF destRect = new RectangleF(Location.X, Location.Y + leftOffset, Size.Width, Size.Height);
					var div = ((this.Container as ContainingBlock));
					var divStyle = div != null ? div.ComputedStyle() : null;
					if (divStyle != null)
					{
						// Adds the container's top margin, read in px and scaled by TwipsPerPx.
						destRect.Y += (float)((ICssPrimitiveValue)divStyle.GetPropertyCssValue("margin-top")).GetFloatValue(CssPrimitiveType.Px) * TwipsPerPx;
					}

					// In left-to-right text, the container's left margin is added and the marker
					// is then pulled left by its own text width, so it sits before the item's
					// start. In right-to-left text, X is left unchanged.
					if (LeftToRight)
					{
						if (divStyle != null)
						{
							destRect.X += (float)((ICssPrimitiveValue)divStyle.GetPropertyCssValue("margin-left")).GetFloatValue(CssPrimitiveType.Px) * TwipsPerPx;
						}
						destRect.X -= _contentSize.Width;
					}

					var markerText = textRange.Text;
					if (Context.MetricsProvider != null && !string.IsNullOrEmpty(markerText))
					{
						var format = StringFormatEx.GetGenericTypographic;
						// Right-to-left drawing depends only on the computed direction, compared
						// without regard to case.
						format.IsRightToLeft = direction.Equals("RTL", System.StringComparison.InvariantCultureIgnoreCase);
						using (var brush = context.Canvas.CreateSolidBrush(colour))
						{
							context.Canvas.DrawString(markerText, fontInfo, brush, destRect, format);
						}
					}
				}
			}
		}

		/// <summary>
		/// Alphabetic styles offset from the first letter by index minus one and clamp the index.
		/// Armenian and lower Greek clamp at 25 and Georgian and Latin at 26, so later items repeat
		/// the last letter. For example, lower-latin index 3 gives "c.".
		/// </summary>
		private static ContentRange CreateMarkerContentRange(ListStyleType listStyleType, int index, int count, XmlNode element)
		{
			switch (listStyleType)
			{
				case ListStyleType.Armenian:	// after hyphen
					if (index > 25)
						index = 25;
					var b = (char)('ա' + (char)(index - 1));
					var text1 = b.ToString() + ".";
					return new UnboundTextContentRange(text1, 0, text1.Length, element);
				case ListStyleType.Georgian:	// after hyphen
					if (index > 26)
						index = 26;
					var c = (char)('ა' + (char)(index - 1));
					var text0 = c.ToString() + ".";
					return new UnboundTextContentRange(text0, 0, text0.Length, element);
				case ListStyleType.Decimal:
					var text = index.ToString() + ".";
					return new UnboundTextContentRange(text, 0, text.Length, element);
				case ListStyleType.DecimalLeadingZero:
					// Pads to the number of digits in count: with count 120 and index 7 the marker
					// is "007.".
					var digits = count.ToString().Length;
					var pad1 = index.ToString("D" + digits.ToString()) + ".";
					return new UnboundTextContentRange(pad1, 0, pad1.Length, element);
				case ListStyleType.LowerRoman:
					var rl = RomanNumeralConverter.RomanNumeral(index).ToLower() + ".";
					return new UnboundTextContentRange(rl, 0, rl.Length, element);
				case ListStyleType.UpperRoman:
					var ru = RomanNumeralConverter.RomanNumeral(index).ToUpper() + ".";
					return new UnboundTextContentRange(ru, 0, ru.Length, element);
				case ListStyleType.LowerGreek:
					if (index > 25)
						index = 25;
					var d = (char)('α' + (char)(index - 1));
					var text2 = d.ToString() + ".";
					return new UnboundTextContentRange(text2, 0, text2.Length, element);
				case ListStyleType.LowerLatin: // same as lower-alpha
					if (index > 26)
						index = 26;
					var e = (char)('a' + (char)(index - 1));
					var text3 = e.ToString() + ".";
					return new UnboundTextContentRange(text3, 0, text3.Length, element);
				case ListStyleType.UpperLatin: // same as upper-alpha
					if (index > 26)
						index = 26;
					var f = (char)('A' + (char)(index - 1));
					var text4 = f.ToString() + ".";
					return new UnboundTextContentRange(text4, 0, text4.Length, element);
				// Symbol markers get no trailing period.
				case ListStyleType.Circle:
					var c1 = '◦';
					var textC1 = c1.ToString();
					return new UnboundTextContentRange(textC1, 0, textC1.Length, element);
				case ListStyleType.Square:
					var c2 = '▪';
					var textC2 = c2.ToString();
					return new UnboundTextContentRange(textC2, 0, textC2.Length, element);
				case ListStyleType.Disc:
				// Disc also catches any style not listed.
				default:
					var c3 = '•';
					var textC = c3.ToString();
					return new UnboundTextContentRange(textC, 0, textC.Length, element);
				// Returns content that is not text, so neither measuring nor drawing produces any
				// marker.
				case ListStyleType.None:
					return new ContentRange(element);
			}
		}

		/// <summary>
		/// Matching is exact and case-sensitive. Any unknown keyword, or null, becomes Disc, and
		/// the alpha names share the Latin values.
		/// </summary>
		internal static ListStyleType ConvertToListStyleType(string listStyleType)
		{
			switch (listStyleType)
			{
				case "decimal":
					return ListStyleType.Decimal;
				case "decimal-leading-zero":
					return ListStyleType.DecimalLeadingZero;
				case "lower-roman":
					return ListStyleType.LowerRoman;
				case "upper-roman":
					return ListStyleType.UpperRoman;
				case "lower-greek":
					return ListStyleType.LowerGreek;
				case "lower-latin":
				case "lower-alpha":
					return ListStyleType.LowerLatin;
				case "upper-latin":
				case "upper-alpha":
					return ListStyleType.UpperLatin;
				case "armenian":
					return ListStyleType.Armenian;
				case "georgian":
					return ListStyleType.Georgian;
				case "circle":
					return ListStyleType.Circle;
				case "square":
					return ListStyleType.Square;
				case "none":
					return ListStyleType.None;
				case "disc":
				default:
					return ListStyleType.Disc;
			}
		}

		/// <summary>
		/// Measures the marker text without the marker-width override and caches it for the left
		/// shift in Draw.
		/// </summary>
		internal SizeF ContentSize()
		{
			if (_contentSize.IsEmpty)
			{
				FontInfo fontInfo = Context.Resources.GetFontForStyle(this.ComputedStyle(), Content.Element, PseudoSelectors.None, Context.MetricsProvider, Context.DefaultFont);
				var textRange = Content as TextContentRange;
				if (textRange != null)
				{
					_contentSize = TextHelper.CalcStringSize(Context.MetricsProvider, textRange.Text, fontInfo);
				}
			}
			return _contentSize;
		}
	}
}
