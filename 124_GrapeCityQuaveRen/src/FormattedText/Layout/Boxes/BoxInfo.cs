/*
 * Turns a CSS computed style into per-side margin, padding, border width, border style and border
 * color arrays for a layout box. The style constructor reads each side in turn. It resolves
 * percentages against the width of the box's container and converts other primitive values through
 * ToTwips. It then stores the four results of each kind in top, right, bottom, left order. Padding
 * and border widths are clamped to be non-negative, while margins are kept as read.
 * StyleFromString maps border style keywords, and IsEmpty tells the shared Empty instance and
 * default-constructed objects apart from ones built from a style.
 */
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using System.Drawing;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
    internal class BoxInfo
	{
		/// <summary>
		/// Shared instance whose arrays are all null, so its IsEmpty is true.
		/// </summary>
		public static readonly BoxInfo Empty = new BoxInfo();

		#region Members declaration
		// 0 -> Top, 1 -> Right, 2 -> Bottom, 3 -> Left
		internal float[] MarginWidths = null;
		internal float[] PaddingWidths = null;
		/// <summary>
		/// A side whose style is None or Hidden gets a width of 0 here, whatever its width property
		/// says.
		/// </summary>
		internal float[] BorderWidths = null;
		/// <summary>
		/// Each side falls back to the element's computed 'color' value when its own border color
		/// is missing, not primitive or fully transparent.
		/// </summary>
		internal Color[] BorderColors = null;
		/// <summary>
		/// Indexed like the width arrays, even though the constructor reads the sides in a
		/// different order.
		/// </summary>
		internal BorderStyle[] BorderStyles = null;
		#endregion

		#region Constructors
		/// <summary>
		/// Leaves every array null, which makes IsEmpty true and makes ToString return an empty
		/// string.
		/// </summary>
		internal BoxInfo()
		{ }

		/// <summary>
		/// Determines border, padding and margin widths of given css element
		/// </summary>
		/// <param name="style">Css computed style</param>
		internal BoxInfo(ICssStyleDeclaration style, Box box)
		{
			// Each side keeps a margin of 0 when its property is missing or is not a primitive
			// value, such as a value list.
			float margin_top = 0f;
			float margin_left = 0f;
			float margin_bottom = 0f;
			float margin_right = 0f;
			ICssValue cssValue;
			cssValue = style.GetPropertyCssValue("margin-top");
			if (cssValue != null && cssValue.CssValueType == CssValueType.PrimitiveValue)
			{
				// Percentages resolve against the container's MaxSize.Width, even for top and
				// bottom: 10% in a container 2000 wide gives 2000 * 10 / 100 = 200.
				if (((CssPrimitiveValue)cssValue).PrimitiveType == CssPrimitiveType.Percentage)
				{
					margin_top = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Percentage));
					margin_top = margin_top / 100.0F;
				}
				else
					margin_top = ((CssPrimitiveValue)cssValue).ToTwips();
			}
			cssValue = style.GetPropertyCssValue("margin-left");
			if (cssValue != null && cssValue.CssValueType == CssValueType.PrimitiveValue)
			{
				if (((CssPrimitiveValue)cssValue).PrimitiveType == CssPrimitiveType.Percentage)
				{
					margin_left = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Percentage));
					margin_left = margin_left / 100.0F;
				}
				else
					margin_left = ((CssPrimitiveValue)cssValue).ToTwips();
			}
			cssValue = style.GetPropertyCssValue("margin-bottom");
			if (cssValue != null && cssValue.CssValueType == CssValueType.PrimitiveValue)
			{
				if (((CssPrimitiveValue)cssValue).PrimitiveType == CssPrimitiveType.Percentage)
				{
					margin_bottom = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Percentage));
					margin_bottom = margin_bottom / 100.0F;
				}
				else
					margin_bottom = ((CssPrimitiveValue)cssValue).ToTwips();
			}
			cssValue = style.GetPropertyCssValue("margin-right");
			if (cssValue != null && cssValue.CssValueType == CssValueType.PrimitiveValue)
			{
				if (((CssPrimitiveValue)cssValue).PrimitiveType == CssPrimitiveType.Percentage)
				{
					margin_right = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Percentage));
					margin_right = margin_right / 100.0F;
				}
				else
					margin_right = ((CssPrimitiveValue)cssValue).ToTwips();
			}
			// The sides were read top, left, bottom, right but are stored top, right, bottom,
			// left; margins are not clamped, so a negative margin is stored as read.
			MarginWidths = new float[] { margin_top, margin_right, margin_bottom, margin_left };

			// Padding starts from 0, so a side with no usable padding value gets 0.
			float padding_top = 0f;
			float padding_left = 0f;
			float padding_bottom = 0f;
			float padding_right = 0f;
			cssValue = style.GetPropertyCssValue("padding-top");
			if (cssValue != null && cssValue.CssValueType == CssValueType.PrimitiveValue)
			{
				if (((CssPrimitiveValue)cssValue).PrimitiveType == CssPrimitiveType.Percentage)
				{
					padding_top = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Percentage));
					padding_top = padding_top / 100.0F;
				}
				else
					padding_top = ((CssPrimitiveValue)cssValue).ToTwips();
				// Negative padding is clamped, so a resolved -5 becomes 0; a side with no usable
				// value already holds 0.
				if (padding_top < 0)
					padding_top = 0;
			}
			cssValue = style.GetPropertyCssValue("padding-left");
			if (cssValue != null && cssValue.CssValueType == CssValueType.PrimitiveValue)
			{
				if (((CssPrimitiveValue)cssValue).PrimitiveType == CssPrimitiveType.Percentage)
				{
					padding_left = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Percentage));
					padding_left = padding_left / 100.0F;
				}
				else
					padding_left = ((CssPrimitiveValue)cssValue).ToTwips();
				if (padding_left < 0)
					padding_left = 0;
			}
			cssValue = style.GetPropertyCssValue("padding-bottom");
			if (cssValue != null && cssValue.CssValueType == CssValueType.PrimitiveValue)
			{
				if (((CssPrimitiveValue)cssValue).PrimitiveType == CssPrimitiveType.Percentage)
				{
					padding_bottom = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Percentage));
					padding_bottom = padding_bottom / 100.0F;
				}
				else
					padding_bottom = ((CssPrimitiveValue)cssValue).ToTwips();
				if (padding_bottom < 0)
					padding_bottom = 0;
			}
			cssValue = style.GetPropertyCssValue("padding-right");
			if (cssValue != null && cssValue.CssValueType == CssValueType.PrimitiveValue)
			{
				if (((CssPrimitiveValue)cssValue).PrimitiveType == CssPrimitiveType.Percentage)
				{
					padding_right = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Percentage));
					padding_right = padding_right / 100.0F;
				}
				else
					padding_right = ((CssPrimitiveValue)cssValue).ToTwips();
				if (padding_right < 0)
					padding_right = 0;
			}
			PaddingWidths = new float[] { padding_top, padding_right, padding_bottom, padding_left };
			// The padding locals are reset and reused to hold the border widths below, so a side
			// that reads no width stays 0 rather than keeping its padding value.
			padding_top = padding_right = padding_bottom = padding_left = 0f;

			// Each side's style is stored at its array index before its width is read, because
			// whether a width is read at all depends on that style.
			BorderStyles = new BorderStyle[4];
			string style_top = style.GetPropertyValue("border-top-style");
			BorderStyles[0] = StyleFromString(style_top);
			// Only a visible style reads a width; with no usable width value the side's border
			// width is zero.
			if (BorderStyles[0] != Boxes.BorderStyle.None && BorderStyles[0] != Boxes.BorderStyle.Hidden)
			{
				// Border widths have no percentage branch; the value goes straight through
				// ToTwips, and a negative result becomes 0.
				cssValue = style.GetPropertyCssValue("border-top-width");
				if (cssValue != null && cssValue.CssValueType == CssValueType.PrimitiveValue)
				{
					padding_top = ((CssPrimitiveValue)cssValue).ToTwips();
					if (padding_top < 0)
						padding_top = 0;
				}
			}
			else padding_top = 0;
			string style_left = style.GetPropertyValue("border-left-style");
			BorderStyles[3] = StyleFromString(style_left);
			if (BorderStyles[3] != Boxes.BorderStyle.None && BorderStyles[3] != Boxes.BorderStyle.Hidden)
			{
				cssValue = style.GetPropertyCssValue("border-left-width");
				if (cssValue != null && cssValue.CssValueType == CssValueType.PrimitiveValue)
				{
					padding_left = ((CssPrimitiveValue)cssValue).ToTwips();
					if (padding_left < 0)
						padding_left = 0;
				}
			}
			else padding_left = 0;
			string style_bottom = style.GetPropertyValue("border-bottom-style");
			BorderStyles[2] = StyleFromString(style_bottom);
			if (BorderStyles[2] != Boxes.BorderStyle.None && BorderStyles[2] != Boxes.BorderStyle.Hidden)
			{
				cssValue = style.GetPropertyCssValue("border-bottom-width");
				if (cssValue != null && cssValue.CssValueType == CssValueType.PrimitiveValue)
				{
					padding_bottom = ((CssPrimitiveValue)cssValue).ToTwips();
					if (padding_bottom < 0)
						padding_bottom = 0;
				}
			}
			else padding_bottom = 0;
			string style_right = style.GetPropertyValue("border-right-style");
			BorderStyles[1] = StyleFromString(style_right);
			if (BorderStyles[1] != Boxes.BorderStyle.None && BorderStyles[1] != Boxes.BorderStyle.Hidden)
			{
				cssValue = style.GetPropertyCssValue("border-right-width");
				if (cssValue != null && cssValue.CssValueType == CssValueType.PrimitiveValue)
				{
					padding_right = ((CssPrimitiveValue)cssValue).ToTwips();
					if (padding_right < 0)
						padding_right = 0;
				}
			}
			else padding_right = 0;
			// Same top, right, bottom, left order as BorderStyles, so index i of both arrays
			// describes one side.
			BorderWidths = new float[] { padding_top, padding_right, padding_bottom, padding_left };

			// Color
			Color fromCss = Color.Transparent;
			// The element's 'color' value is the default for all four sides; if it is missing or
			// not primitive, the default stays Color.Transparent.
			cssValue = style.GetPropertyCssValue("color");
			if (cssValue != null && cssValue.CssValueType == CssValueType.PrimitiveValue)
				fromCss = ContainingBlock.ColorFromCss(cssValue);
			Color topColor = fromCss;
			Color rightColor = fromCss;
			Color bottomColor = fromCss;
			Color leftColor = fromCss;
			cssValue = style.GetPropertyCssValue("border-top-color");
			if (cssValue != null && cssValue.CssValueType == CssValueType.PrimitiveValue)
			{
				topColor = ContainingBlock.ColorFromCss(cssValue);
				// Any color whose alpha is 0, the alpha of Color.Transparent, falls back to the
				// 'color' value, so a fully transparent border color is replaced rather than kept.
				if (topColor.A == Color.Transparent.A)
					topColor = fromCss;
			}
			cssValue = style.GetPropertyCssValue("border-left-color");
			if (cssValue != null && cssValue.CssValueType == CssValueType.PrimitiveValue)
			{
				leftColor = ContainingBlock.ColorFromCss(cssValue);
				if (leftColor.A == Color.Transparent.A)
					leftColor = fromCss;
			}
			cssValue = style.GetPropertyCssValue("border-bottom-color");
			if (cssValue != null && cssValue.CssValueType == CssValueType.PrimitiveValue)
			{
				bottomColor = ContainingBlock.ColorFromCss(cssValue);
				if (bottomColor.A == Color.Transparent.A)
					bottomColor = fromCss;
			}
			cssValue = style.GetPropertyCssValue("border-right-color");
			if (cssValue != null && cssValue.CssValueType == CssValueType.PrimitiveValue)
			{
				rightColor = ContainingBlock.ColorFromCss(cssValue);
				if (rightColor.A == Color.Transparent.A)
					rightColor = fromCss;
			}
			// Built in top, right, bottom, left order, like the other arrays, although the sides
			// were read top, left, bottom, right.
			BorderColors = new Color[] { topColor, rightColor, bottomColor, leftColor };
		}
		#endregion

		/// <summary>
		/// Maps a border-style keyword to BorderStyle without regard to case, since the input is
		/// lowered first; 'none' and any keyword not listed give None.
		/// </summary>
		static BorderStyle StyleFromString(string style)
		{
			BorderStyle result = BorderStyle.None;
			switch (style.ToLower())
			{
				case "hidden":
					result = BorderStyle.Hidden;
					break;
				case "dotted":
					result = BorderStyle.Dotted;
					break;
				case "solid":
					result = BorderStyle.Solid;
					break;
				case "dashed":
					result = BorderStyle.Dashed;
					break;
				case "double":
					result = BorderStyle.Double;
					break;
				case "groove":
					result = BorderStyle.Groove;
					break;
				case "ridge":
					result = BorderStyle.Ridge;
					break;
				case "inset":
					result = BorderStyle.Inset;
					break;
				case "outset":
					result = BorderStyle.Outset;
					break;
				case "none":
				default:
					result = BorderStyle.None;
					break;
			}
			return result;
		}

		#region properties

		/// <summary>
		/// Only the style constructor fills BorderColors, and it always gives it four entries, so
		/// this is true just for Empty and for objects from the parameterless constructor.
		/// </summary>
		internal bool IsEmpty
		{
			get
			{
				return BorderColors == null || BorderColors.Length == 0;
			}
		}

		#endregion
		#region ToString
		/// <summary>
		/// Used for debug purpose.
		/// </summary>
		public override string ToString()
		{
			string result = "";
			// Output is built only when the width, padding and color arrays are all set; otherwise
			// the empty string is returned.
			if (BorderWidths != null && PaddingWidths != null && BorderColors != null)
			{
				// Sides are written top, bottom, left, right, which reads the arrays at indices 0,
				// 2, 3 and 1.
				result += "Top border width:" + BorderWidths[0].ToString() + " style:" + BorderStyles[0].ToString() + " color:" + BorderColors[0].ToString() +
						  " margin:" + MarginWidths[0].ToString() +
						   " padding:" + PaddingWidths[0].ToString();
				result += ";Bottom border width:" + BorderWidths[2].ToString() + " style:" + BorderStyles[2].ToString() + " color:" + BorderColors[2].ToString() +
						   " margin:" + MarginWidths[2].ToString() +
						   " padding:" + PaddingWidths[2].ToString();
				result += ";Left border width:" + BorderWidths[3].ToString() + " style:" + BorderStyles[3].ToString() + " color:" + BorderColors[3].ToString() +
						   " margin:" + MarginWidths[3].ToString() +
						   " padding:" + PaddingWidths[3].ToString();
				result += ";Right border width:" + BorderWidths[1].ToString() + " style:" + BorderStyles[1].ToString() + " color:" + BorderColors[1].ToString() +
						  " margin:" + MarginWidths[1].ToString() +
						   " padding:" + PaddingWidths[1].ToString();
			}

			return result;
		}

		#endregion

	}
}
