/*
 * Builds a per-side box model (margins, padding, border widths, styles and colors) from a CSS
 * style declaration for one layout box. Every per-side array is indexed 0 = top, 1 = right, 2 =
 * bottom, 3 = left. Percentage margins and padding are resolved against the containing box's
 * maximum width, and other lengths go through ToTwips. Border widths count only when the side's
 * style is visible. Border colors fall back to the element's text color.
 */
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
	internal class BoxInfo
	{
		/// <summary>
		/// Shared instance built by the parameterless constructor, so all of its arrays are null
		/// and IsEmpty is true.
		/// </summary>
		public static readonly BoxInfo Empty = new BoxInfo();

		/// <summary>
		/// All five arrays are four long after the styled constructor and follow the top, right,
		/// bottom, left index order.
		/// </summary>
		internal float[] MarginWidths;
		internal float[] PaddingWidths;
		internal float[] BorderWidths;
		internal Color[] BorderColors;
		internal BorderStyle[] BorderStyles;

		/// <summary>
		/// Only instances whose BorderColors is null or zero-length count as empty; the styled
		/// constructor always fills four colors, so this is true in practice only for Empty-style
		/// instances.
		/// </summary>
		internal bool IsEmpty => BorderColors != null ? BorderColors.Length == 0 : true;

		internal BoxInfo() { }

		/// <summary>
		/// Reads each side's property separately rather than shorthands; a side whose value is
		/// missing or not a primitive value keeps zero. Percentage values dereference
		/// box.Container, so it must be set whenever one appears.
		/// </summary>
		internal BoxInfo(ICssStyleDeclaration style, Box box)
		{
			float topWidth = 0f;
			float leftWidth = 0f;
			float bottomWidth = 0f;
			float rightWidth = 0f;
			var value = style.GetPropertyCssValue("margin-top");
			if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
			{
				if (((CssPrimitiveValue)value).PrimitiveType == CssPrimitiveType.Percentage)
				{
					// A percentage is taken of the container's MaxSize.Width and then scaled down
					// by 100, e.g. 10% with a width of 7200 gives 7200 * 10 / 100 = 720.
					topWidth = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)value).GetFloatValue(CssPrimitiveType.Percentage));
					topWidth /= 100;

				}
				else
				{
					topWidth = ((CssPrimitiveValue)value).ToTwips();
				}
			}
			value = style.GetPropertyCssValue("margin-left");
			if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
			{
				if (((CssPrimitiveValue)value).PrimitiveType == CssPrimitiveType.Percentage)
				{
					leftWidth = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)value).GetFloatValue(CssPrimitiveType.Percentage));
					leftWidth /= 100;

				}
				else
				{
					leftWidth = ((CssPrimitiveValue)value).ToTwips();
				}
			}
			value = style.GetPropertyCssValue("margin-bottom");
			if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
			{
				if (((CssPrimitiveValue)value).PrimitiveType == CssPrimitiveType.Percentage)
				{
					bottomWidth = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)value).GetFloatValue(CssPrimitiveType.Percentage));
					bottomWidth /= 100;

				}
				else
				{
					bottomWidth = ((CssPrimitiveValue)value).ToTwips();
				}
			}
			value = style.GetPropertyCssValue("margin-right");
			if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
			{
				if (((CssPrimitiveValue)value).PrimitiveType == CssPrimitiveType.Percentage)
				{
					rightWidth = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)value).GetFloatValue(CssPrimitiveType.Percentage));
					rightWidth /= 100;

				}
				else
				{
					rightWidth = ((CssPrimitiveValue)value).ToTwips();
				}
			}
			// Margins are stored without clamping, so a negative margin is kept as is, unlike
			// padding and border widths below.
			MarginWidths = new float[] { topWidth, rightWidth, bottomWidth, leftWidth };

			// Padding reuses the margin locals after resetting them, so an unset or
			// non-primitive padding side gets zero.
			topWidth = 0f;
			leftWidth = 0f;
			bottomWidth = 0f;
			rightWidth = 0f;
			value = style.GetPropertyCssValue("padding-top");
			if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
			{
				if (((CssPrimitiveValue)value).PrimitiveType == CssPrimitiveType.Percentage)
				{
					topWidth = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)value).GetFloatValue(CssPrimitiveType.Percentage));
					topWidth /= 100;

				}
				else
				{
					topWidth = ((CssPrimitiveValue)value).ToTwips();
				}
				// Negative padding, whether from a length or a negative percentage, is forced to
				// zero.
				if (topWidth < 0)
					topWidth = 0;
			}
			value = style.GetPropertyCssValue("padding-left");
			if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
			{
				if (((CssPrimitiveValue)value).PrimitiveType == CssPrimitiveType.Percentage)
				{
					leftWidth = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)value).GetFloatValue(CssPrimitiveType.Percentage));
					leftWidth /= 100;

				}
				else
				{
					leftWidth = ((CssPrimitiveValue)value).ToTwips();
				}
				if (leftWidth < 0)
					leftWidth = 0;
			}
			value = style.GetPropertyCssValue("padding-bottom");
			if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
			{
				if (((CssPrimitiveValue)value).PrimitiveType == CssPrimitiveType.Percentage)
				{
					bottomWidth = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)value).GetFloatValue(CssPrimitiveType.Percentage));
					bottomWidth /= 100;

				}
				else
				{
					bottomWidth = ((CssPrimitiveValue)value).ToTwips();
				}
				if (bottomWidth < 0)
					bottomWidth = 0;
			}
			value = style.GetPropertyCssValue("padding-right");
			if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
			{
				if (((CssPrimitiveValue)value).PrimitiveType == CssPrimitiveType.Percentage)
				{
					rightWidth = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)value).GetFloatValue(CssPrimitiveType.Percentage));
					rightWidth /= 100;

				}
				else
				{
					rightWidth = ((CssPrimitiveValue)value).ToTwips();
				}
				if (rightWidth < 0)
					rightWidth = 0;
			}
			PaddingWidths = new float[] { topWidth, rightWidth, bottomWidth, leftWidth };
			// Clears the locals so a border side that is skipped or has no usable width stays at
			// zero instead of inheriting a padding value.
			topWidth = rightWidth = bottomWidth = leftWidth = 0f;

			// Sides are read in the order top, left, bottom, right, but each result is written to
			// its fixed index, so left goes to 3 and right to 1.
			BorderStyles = new BorderStyle[4];
			var borderStyle = style.GetPropertyValue("border-top-style");
			BorderStyles[0] = StyleFromString(borderStyle);
			// A "none" or "hidden" style zeroes the width even when a border width is declared for
			// that side.
			if (BorderStyles[0] != BorderStyle.None && BorderStyles[0] != BorderStyle.Hidden)
			{
				// If the width value is missing or not primitive, the side's width is zero.
				value = style.GetPropertyCssValue("border-top-width");
				if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
				{
					// Border widths go straight through ToTwips with no percentage branch, so they
					// are never scaled by the container width.
					topWidth = ((CssPrimitiveValue)value).ToTwips();
					if (topWidth < 0)
						topWidth = 0;
				}
			}
			else
				topWidth = 0f;

			borderStyle = style.GetPropertyValue("border-left-style");
			BorderStyles[3] = StyleFromString(borderStyle);
			if (BorderStyles[3] != BorderStyle.None && BorderStyles[3] != BorderStyle.Hidden)
			{
				value = style.GetPropertyCssValue("border-left-width");
				if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
				{
					leftWidth = ((CssPrimitiveValue)value).ToTwips();
					if (leftWidth < 0)
						leftWidth = 0;
				}
			}
			else
				leftWidth = 0f;

			borderStyle = style.GetPropertyValue("border-bottom-style");
			BorderStyles[2] = StyleFromString(borderStyle);
			if (BorderStyles[2] != BorderStyle.None && BorderStyles[2] != BorderStyle.Hidden)
			{
				value = style.GetPropertyCssValue("border-bottom-width");
				if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
				{
					bottomWidth = ((CssPrimitiveValue)value).ToTwips();
					if (bottomWidth < 0)
						bottomWidth = 0;
				}
			}
			else
				bottomWidth = 0f;


			borderStyle = style.GetPropertyValue("border-right-style");
			BorderStyles[1] = StyleFromString(borderStyle);
			if (BorderStyles[1] != BorderStyle.None && BorderStyles[1] != BorderStyle.Hidden)
			{
				value = style.GetPropertyCssValue("border-right-width");
				if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
				{
					rightWidth = ((CssPrimitiveValue)value).ToTwips();
					if (rightWidth < 0)
						rightWidth = 0;
				}
			}
			else
				rightWidth = 0f;

			BorderWidths = new float[] { topWidth, rightWidth, bottomWidth, leftWidth };

			// The element's "color" value is the default for every border side; with no usable
			// color it stays Transparent.
			var curColor = Color.Transparent;
			value = style.GetPropertyCssValue("color");
			if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
				curColor = ContainingBlock.ColorFromCss(value);

			var topColor = curColor;
			var leftColor = curColor;
			var bottomColor = curColor;
			var rightColor = curColor;

			value = style.GetPropertyCssValue("border-top-color");
			if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
			{
				topColor = ContainingBlock.ColorFromCss(value);
				// Only the alpha channel is compared with Transparent's alpha of zero, so any
				// fully transparent border color is replaced by the text color.
				if (topColor.A == Color.Transparent.A)
					topColor = curColor;
			}

			value = style.GetPropertyCssValue("border-left-color");
			if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
			{
				leftColor = ContainingBlock.ColorFromCss(value);
				if (leftColor.A == Color.Transparent.A)
					leftColor = curColor;
			}

			value = style.GetPropertyCssValue("border-bottom-color");
			if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
			{
				bottomColor = ContainingBlock.ColorFromCss(value);
				if (bottomColor.A == Color.Transparent.A)
					bottomColor = curColor;
			}

			value = style.GetPropertyCssValue("border-right-color");
			if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
			{
				rightColor = ContainingBlock.ColorFromCss(value);
				if (rightColor.A == Color.Transparent.A)
					rightColor = curColor;
			}
			// Stored in the same top, right, bottom, left order as the width arrays.
			BorderColors = new[] { topColor, rightColor, bottomColor, leftColor };
		}

		/// <summary>
		/// Maps a CSS border-style keyword to the enum, ignoring case; "none", unknown keywords and
		/// any other text all yield BorderStyle.None.
		/// </summary>
		private static BorderStyle StyleFromString(string style)
		{
			var border = BorderStyle.None;
			switch (style.ToLower())
			{
				case "hidden":
					border = BorderStyle.Hidden;
					break;
				case "dotted":
					border = BorderStyle.Dotted;
					break;
				case "solid":
					border = BorderStyle.Solid;
					break;
				case "dashed":
					border = BorderStyle.Dashed;
					break;
				case "double":
					border = BorderStyle.Double;
					break;
				case "groove":
					border = BorderStyle.Groove;
					break;
				case "ridge":
					border = BorderStyle.Ridge;
					break;
				case "inset":
					border = BorderStyle.Inset;
					break;
				case "outset":
					border = BorderStyle.Outset;
					break;
				default:
					border = BorderStyle.None;
					break;
			}
			return border;
		}

		/// <summary>
		/// Returns an empty string when BorderWidths, PaddingWidths or BorderColors is null, as for
		/// Empty. Otherwise it lists the sides as top, bottom, left, right, separated by
		/// semicolons, reading each side's values from its fixed array index.
		/// </summary>
		public override string ToString()
		{
			string result = "";
			if (BorderWidths != null && PaddingWidths != null && BorderColors != null)
			{
				result = $"{result}Top border width:{BorderWidths[0]} style:{BorderStyles[0]} color:{BorderColors[0]} margin:{MarginWidths[0]} padding:{PaddingWidths[0]}";
				result = $"{result};Bottom border width:{BorderWidths[2]} style:{BorderStyles[2]} color:{BorderColors[2]} margin:{MarginWidths[2]} padding:{PaddingWidths[2]}";
				result = $"{result};Left border width:{BorderWidths[3]} style:{BorderStyles[3]} color:{BorderColors[3]} margin:{MarginWidths[3]} padding:{PaddingWidths[3]}";
				result = $"{result};Right border width:{BorderWidths[1]} style:{BorderStyles[1]} color:{BorderColors[1]} margin:{MarginWidths[1]} padding:{PaddingWidths[1]}";
			}

			return result;
		}
	}
}
