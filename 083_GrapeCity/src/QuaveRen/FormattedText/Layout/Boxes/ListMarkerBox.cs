/*
 * Builds, measures and paints the marker for one list item. The constructor turns the style, the
 * 1-based index and the item count into a content range: text such as "3." or "iv." for numbered
 * styles, or a bare element range for bullets and none. ContentSize and OnMeasure each compute
 * their size once and cache it, and OnMeasure also sets the Baseline that ListItemBox uses for
 * alignment. Draw paints text glyph by glyph through the context's text metrics provider, or draws
 * a disc, circle or square in the style's color.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Xml;
using System.Text;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
// ReSharper disable PossibleLossOfFraction
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Rendering.Text;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
	internal sealed class ListMarkerBox : Box
	{
		/// <summary>
		/// Bullet sizes use the same units as ListItemBox.ListItemMargin.
		/// </summary>
		private static readonly float DiscWidthHeight = 75f;
		private static readonly float CircleWidthHeight = 90f;
		private static readonly float SquareWidthHeight = 75f;
		private ListStyleType _listStyleType;
		/// <summary>
		/// Both caches treat SizeF.Empty as "not computed yet", so a size that measures as zero is
		/// recomputed on every call.
		/// </summary>
		private SizeF _size = SizeF.Empty;
		private SizeF _contentSize = SizeF.Empty;

		public ListMarkerBox(IContainer container, ListStyleType listStyleType, int index, int count, XmlNode element)
			: base(CreateMarkerContentRange(listStyleType, index, count, element), container, BoxType.Inline)
		{
			_listStyleType = listStyleType;
		}

		protected override SizeF OnMeasure(FormattedTextContext context, SizeF maxSize)
		{
			if (_size.IsEmpty)
			{
				switch (_listStyleType)
				{
					case ListStyleType.Decimal:
					case ListStyleType.DecimalLeadingZero:
					case ListStyleType.UpperLatin:
					case ListStyleType.LowerLatin:
					case ListStyleType.LowerGreek:
					case ListStyleType.Armenian:
					case ListStyleType.Georgian:
					case ListStyleType.UpperRoman:
					case ListStyleType.LowerRoman:
						float markerWidth = 0;
						// The shared width is taken from the list item's container, so a positive
						// width replaces each item's own text width and lines markers up. The
						// measured size is truncated to whole units by ToSize.
						markerWidth = ListItemBox.ListItemMarkerWidth(this.Container.Parent);

						TextContentRange content = Content as TextContentRange;
						SizeF size = SizeF.Empty;
						if(content != null)
						{
							Font font = ResourceProvider.GetFontForStyle(ComputedStyle(), this.Content.Element, PseudoSelectors.None);
							size = TextHelper.CalcStringSize(context, content.Text, font).ToSize();
							this.Baseline = TextHelper.CalcBaseline(font);
						}
						if (markerWidth > 0)
							size.Width = markerWidth;
						_size = size;
						break;
					case ListStyleType.Disc:
					case ListStyleType.Circle:
					case ListStyleType.Square:
					default:
						// Bullets report ListItemMargin as their width. _contentSize stays empty
						// until ContentSize runs, so measuring first gives a height and Baseline
						// of 0.
						_size = new SizeF(ListItemBox.ListItemMargin, _contentSize.Height);
						this.Baseline = _contentSize.Height;
						break;
				}
			}
			return _size;
		}

		public override void Draw(IGraphicsRenderContext context, FormattedTextContentRange content)
		{
			// Falls back to ControlText when there is no style or no color, or when the color's
			// alpha equals Transparent's.
			Color color = SystemColors.ControlText;
			ICssStyleDeclaration cssStyleDeclaration = ComputedStyle();
			if (cssStyleDeclaration != null)
			{
				ICssValue cssValue = cssStyleDeclaration.GetPropertyCssValue("color");

				if (cssValue != null)
				{
					color = ContainingBlock.ColorFromCss(cssValue);
					// this is guard for cases where in report html tag is printed sometimes
					if (color.A == Color.Transparent.A)
						color = SystemColors.ControlText;
				}
			}

			switch (_listStyleType)
			{
				case ListStyleType.Decimal:
				case ListStyleType.DecimalLeadingZero:
				case ListStyleType.UpperLatin:
				case ListStyleType.LowerLatin:
				case ListStyleType.LowerGreek:
				case ListStyleType.Armenian:
				case ListStyleType.Georgian:
				case ListStyleType.UpperRoman:
				case ListStyleType.LowerRoman:

					TextContentRange textContent = this.Content as TextContentRange;
					if (textContent == null)
						break;
					string text = textContent.Text;
					RectangleF textBounds = new RectangleF(Location, Size);
					IFontInfo font = ResourceProvider.GetFontInfoForStyle(ComputedStyle(), this.Content.Element, PseudoSelectors.None);
					// Left-to-right text is first right-aligned inside the shared marker width,
					// then shifted by half the remaining box width. Marker width 400, content 300
					// and Size.Width 500 give X + 100 + 50.
					if (this.LeftToRight)
					{
						textBounds.X = textBounds.X + (ListItemBox.ListItemMarkerWidth(Container.Parent) - this._contentSize.Width);
						textBounds.X = textBounds.X + (this.Size.Width - ListItemBox.ListItemMarkerWidth(Container.Parent)) / 2.0f;
					}
					var ftContext = content.FormattedText.FormattedTextContext;
					if (ftContext.TextMetricsProvider == null || string.IsNullOrEmpty(text))
						break;

					
					// Shaping runs before the right-to-left reversal, so the reversed characters
					// can be drawn in left-to-right order.
					text = ArabicLigaturizer.DoArabicShapping(text);

					if (!this.LeftToRight)
					{
						char[] chars = text.ToCharArray();
						Array.Reverse(chars);
						text = new string(chars);
					}

					var curOffset = textBounds.Location;
					// Each segment becomes its own glyph run. The pen advances by the sum of its
					// rounded advances, so the next segment starts where this one ends.
					foreach (var segment in EudcHelper.SplitEudcChars(text))
					{
						float[] glyphAdvances = new float[segment.Length];
						var glyphIndices = new short[segment.Length];
						for (var i = 0; i < segment.Length; i++)
						{
							char character = segment[i];
							short glyphIndex = ftContext.TextMetricsProvider.GetGlyphIndex(font, character);
							// A missing glyph is traced and drawn with glyph index 0 instead.
							if (glyphIndex == -1)
							{
								DiagContext.FormattedText.TraceInformation("Unable to locate glyph for character '{0}'.", character);
								glyphIndex = 0;
							}
							glyphIndices[i] = glyphIndex;
							float width = ftContext.TextMetricsProvider.GetGlyphWidth(font, glyphIndex);
							glyphAdvances[i] = (float)Math.Round(width);
						}
						var charsArray = segment.ToCharArray();
						using (var fontEx = context.Canvas.CreateFont(font))
						{
							context.Canvas.DrawGlyphRun(new GlyphRun(fontEx, glyphIndices, glyphAdvances, charsArray), ToColorEx(color), new PointFEx(curOffset.X,curOffset.Y));
						}
						curOffset.X += glyphAdvances.Sum();
					}
					break;

				case ListStyleType.Circle:
					using (var pen = context.Canvas.CreatePen(Box.ToColorEx(color)))
					{
						// The bullet is drawn from Location at its top-left corner, at a fixed
						// size and not centred in the measured box.
						var markerBounds = new RectangleF(Location, new SizeF(CircleWidthHeight, CircleWidthHeight));
						context.Canvas.DrawEllipse(pen, Box.ToRectangleFEx(markerBounds));
					}
					break;

				case ListStyleType.Square:
					using (var brush = context.Canvas.CreateSolidBrush(Box.ToColorEx(color)))
					{
						var markerBounds = new RectangleF(Location, new SizeF(SquareWidthHeight, SquareWidthHeight));
						context.Canvas.FillRectangle(brush, Box.ToRectangleFEx(markerBounds));
					}
					break;

				// default acts like disc, as in the html spec.
				default:
					using (var brush = context.Canvas.CreateSolidBrush(Box.ToColorEx(color)))
					{
						var markerBounds = new RectangleF(Location, new SizeF(DiscWidthHeight, DiscWidthHeight));
						context.Canvas.FillEllipse(brush, Box.ToRectangleFEx(markerBounds));
					}
					break;

				// Draws nothing for None.
				case ListStyleType.None:
					break;
			}
		}

		/// <summary>
		/// Returns the marker's natural size, cached after the first call. Text is measured with
		/// the style's font; bullets use their fixed sizes, and None also falls into the disc size.
		/// </summary>
		internal SizeF ContentSize(FormattedTextContext context)
		{
			if (_contentSize.IsEmpty)
			{
				switch (_listStyleType)
				{
					case ListStyleType.Square:
						_contentSize = new SizeF(SquareWidthHeight, SquareWidthHeight);
						break;
					case ListStyleType.Circle:
						_contentSize = new SizeF(CircleWidthHeight, CircleWidthHeight);
						break;
					case ListStyleType.Decimal:
					case ListStyleType.DecimalLeadingZero:
					case ListStyleType.UpperLatin:
					case ListStyleType.LowerLatin:
					case ListStyleType.LowerGreek:
					case ListStyleType.Armenian:
					case ListStyleType.Georgian:
					case ListStyleType.UpperRoman:
					case ListStyleType.LowerRoman:
						Font font = ResourceProvider.GetFontForStyle(ComputedStyle(), this.Content.Element, PseudoSelectors.None);
						if (Content is TextContentRange content)
						{
							_contentSize = TextHelper.CalcStringSize(context, content.Text, font).ToSize();
						}
						break;
					default:
						_contentSize = new SizeF(DiscWidthHeight, DiscWidthHeight);
						break;
				}
			}
			return _contentSize;
		}

		/// <summary>
		/// Converts a positive integer to Roman numerals with a greedy method over the table below.
		/// </summary>
		internal class RomanNumeralConverter
		{
			// number/representation pairs
			private struct Number
			{
				private int _value;
				private string _rep;

				internal Number(int value, string rep)
				{
					_value = value;
					_rep = rep;
				}

				public int Value { get { return _value; } }
				public string Rep { get { return _rep; } }
			}

			/// <summary>
			/// The order must stay descending, including the subtractive pairs, for the greedy loop
			/// to give standard forms.
			/// </summary>
			private static Number[] numbers = {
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
				new Number(1, "I"),
			};

			/// <summary>
			/// Repeatedly takes the largest value that fits: 14 gives X, leaving 4, which gives IV,
			/// so the result is "XIV". Zero or a negative number gives an empty string. The index
			/// cannot run past the table, because 1 always fits.
			/// </summary>
			internal static string RomanNumeral(int number)
			{
				StringBuilder s = new StringBuilder();
				int index = 0;
				while (number > 0)
				{
					int value = numbers[index].Value;
					if (value <= number)
					{
						number -= value;
						s.Append(numbers[index].Rep);
					}
					else
						index++;
				}
				return s.ToString();
			}
		}

		/// <summary>
		/// Letter styles add index - 1 to the first letter of their alphabet: LowerLatin with index
		/// 3 gives 'a' + 2, so "c.". Index is capped at 26 for Latin and Georgian and at 25 for
		/// Greek and Armenian, with no lower cap. Bullets reach the default branch.
		/// </summary>
		private static ContentRange CreateMarkerContentRange(ListStyleType listStyleType, int index, int count, XmlNode element)
		{
			switch (listStyleType)
			{
				case ListStyleType.Armenian:
					if (index > 25)
						index = 25;
					char achar = (char)('\u0561' + (char)(index - 1));
					string atext = achar + ".";
					return new UnboundTextContentRange(atext, 0, atext.Length, element);

				case ListStyleType.Georgian:
					if (index > 26)
						index = 26;
					char gchar = (char)('\u10D0' + (char)(index - 1));
					string gtext = gchar + ".";
					return new UnboundTextContentRange(gtext, 0, gtext.Length, element);

				case ListStyleType.Decimal:
					string dtext = index + ".";
					return new UnboundTextContentRange(dtext, 0, dtext.Length, element);

				case ListStyleType.DecimalLeadingZero:
					// Pads the number to the digit count of count: count 12 and index 3 give
					// "03.".
					int countLen = count.ToString().Length;
					string dltext = index.ToString("D" + countLen) + ".";
					return new UnboundTextContentRange(dltext, 0, dltext.Length, element);
				
				case ListStyleType.LowerRoman:
					// For example, index 4 gives "iv." here and "IV." below.
					string lrtext = ListMarkerBox.RomanNumeralConverter.RomanNumeral(index).ToLower() + ".";
					return new UnboundTextContentRange(lrtext, 0, lrtext.Length, element);

				case ListStyleType.UpperRoman:
					string rtext = ListMarkerBox.RomanNumeralConverter.RomanNumeral(index).ToUpper() + ".";
					return new UnboundTextContentRange(rtext, 0, rtext.Length, element);

				case ListStyleType.LowerGreek:
					if (index > 25)
						index = 25;
					char gkchar = (char)('α' + (char)(index - 1));
					string gktext = gkchar + ".";
					return new UnboundTextContentRange(gktext, 0, gktext.Length, element);

				case ListStyleType.LowerLatin:
					if (index > 26)
						index = 26;
					char llchar = (char)('a' + (char)(index - 1));
					string lltext = llchar + ".";
					return new UnboundTextContentRange(lltext, 0, lltext.Length, element);

				case ListStyleType.UpperLatin:
					if (index > 26)
						index = 26;
					char ulchar = (char)('A' + (char)(index - 1));
					string ultext = ulchar + ".";
					return new UnboundTextContentRange(ultext, 0, ultext.Length, element);

				case ListStyleType.None:
				default:
					// outside Text content range
					return new ContentRange(element);
			}
		}

		/// <summary>
		/// Matching is exact and case-sensitive, and "lower-alpha" and "upper-alpha" are accepted
		/// as aliases. Any unmatched value, including null, becomes Disc.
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
	}
}
