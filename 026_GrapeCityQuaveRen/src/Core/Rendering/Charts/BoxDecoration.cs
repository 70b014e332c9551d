/*
 * Resolves an element's CSS box properties into per-side arrays of margins, paddings, border
 * widths, border styles and border colours that chart rendering can read directly. The CSS
 * constructor reads each side from a CssStyle. It converts percentage margins and paddings against
 * the width of the box's container, clamps negative paddings and border widths to zero, and zeroes
 * any width whose style draws nothing. ParseBorderStyle turns a style keyword into a BorderStyle
 * for that step. All five arrays share one side order. The parameterless constructor, used by the
 * shared Empty instance, leaves every array null, so IsEmpty is true and ToString gives an empty
 * string.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  using System;
  using System.Drawing;
  using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
  using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom;
  using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
  using GrapeCity.QuaveRen.FormattedText.Layout;

  /// <summary>
  /// A BoxDecoration built from CSS has all five arrays, each with four entries; one built with the
  /// parameterless constructor has none of them.
  /// </summary>
  internal class BoxDecoration
    {
      /// <summary>
      /// Every side array uses index 0 for top, 1 for right, 2 for bottom and 3 for left, the order
      /// of the CSS shorthand properties.
      /// </summary>
      internal float[] Margins;
      /// <summary>
      /// Never negative when set by the CSS constructor.
      /// </summary>
      internal float[] Paddings;
      /// <summary>
      /// Never negative, and zero on any side whose style is None or Hidden.
      /// </summary>
      internal float[] BorderWidths;
      internal Color[] BorderColors; // color of border
      /// <summary>
      /// Unrecognised style keywords are stored as None.
      /// </summary>
      internal BorderStyle[] BorderStyles;
      /// <summary>
      /// Tests only BorderColors. The CSS constructor always sets four colours, so only an instance
      /// from the parameterless constructor, such as Empty, reports empty.
      /// </summary>
      internal bool IsEmpty
      {
        get { return BorderColors == null || BorderColors.Length == 0; }
      }

      /// <summary>
      /// Leaves every array null; this is the form used for Empty.
      /// </summary>
      internal BoxDecoration()
        {
        }

      /// <summary>
      /// Reads margins, paddings, border widths and styles, then colours, from style. box is used
      /// only to reach box.Container.MaxSize.Width when a margin or padding is a percentage.
      /// </summary>
      internal BoxDecoration(CssStyle style, LayoutBox box)
        {
          // These four locals are reused for margins, paddings and border widths in turn. They are
          // reset before the paddings and before the border widths, so a side whose property is
          // missing or not a primitive value is zero.
          float value = 0;
          float value2 = 0;
          float value3 = 0;
          float value4 = 0;
          CssValue cssvalue = style.GetPropertyCssValue("margin-top");
          // Only primitive values are read; a missing property or any other value type leaves this
          // side at zero.
          if (cssvalue != null && cssvalue.CssValueType == CssValueType.PrimitiveValue)
            {
              if (((CssPrimitiveValue)cssvalue).PrimitiveType == CssPrimitiveType.Percentage)
                {
                  // Percentages are taken of the container's maximum width for top and bottom as
                  // well as for left and right: a width of 400 with margin-top 10% gives 400 * 10
                  // / 100 = 40.
                  value = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)cssvalue).GetFloatValue(CssPrimitiveType.Percentage));
                  value /= 100;
                }
              else
                {
                  // Any non-percentage primitive is taken from vfo() as it stands, with no further
                  // conversion in this method.
                  value = ((CssPrimitiveValue)cssvalue).vfo();
                }
            }
          cssvalue = style.GetPropertyCssValue("margin-left");
          if (cssvalue != null && cssvalue.CssValueType == CssValueType.PrimitiveValue)
            {
              if (((CssPrimitiveValue)cssvalue).PrimitiveType == CssPrimitiveType.Percentage)
                {
                  value2 = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)cssvalue).GetFloatValue(CssPrimitiveType.Percentage));
                  value2 /= 100;
                }
              else
                {
                  value2 = ((CssPrimitiveValue)cssvalue).vfo();
                }
            }
          cssvalue = style.GetPropertyCssValue("margin-bottom");
          if (cssvalue != null && cssvalue.CssValueType == CssValueType.PrimitiveValue)
            {
              if (((CssPrimitiveValue)cssvalue).PrimitiveType == CssPrimitiveType.Percentage)
                {
                  value3 = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)cssvalue).GetFloatValue(CssPrimitiveType.Percentage));
                  value3 /= 100;
                }
              else
                {
                  value3 = ((CssPrimitiveValue)cssvalue).vfo();
                }
            }
          cssvalue = style.GetPropertyCssValue("margin-right");
          if (cssvalue != null && cssvalue.CssValueType == CssValueType.PrimitiveValue)
            {
              if (((CssPrimitiveValue)cssvalue).PrimitiveType == CssPrimitiveType.Percentage)
                {
                  value4 = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)cssvalue).GetFloatValue(CssPrimitiveType.Percentage));
                  value4 /= 100;
                }
              else
                {
                  value4 = ((CssPrimitiveValue)cssvalue).vfo();
                }
            }
          // The sides were read top, left, bottom, right, so the locals are reordered here into
          // top, right, bottom, left; unlike paddings, margins keep negative values.
          Margins = new[] { value, value4, value3, value2 };

          value = value2 = value3 = value4 = 0;
          cssvalue = style.GetPropertyCssValue("padding-top");
          if (cssvalue != null && cssvalue.CssValueType == CssValueType.PrimitiveValue)
            {
              if (((CssPrimitiveValue)cssvalue).PrimitiveType == CssPrimitiveType.Percentage)
                {
                  value = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)cssvalue).GetFloatValue(CssPrimitiveType.Percentage));
                  value /= 100;
                }
              else
                {
                  value = ((CssPrimitiveValue)cssvalue).vfo();
                }
              // Negative paddings are clamped to zero.
              if (value < 0)
                {
                  value = 0; // negative padding doesn't supported
                }
            }

          cssvalue = style.GetPropertyCssValue("padding-left");
          if (cssvalue != null && cssvalue.CssValueType == CssValueType.PrimitiveValue)
            {
              if (((CssPrimitiveValue)cssvalue).PrimitiveType == CssPrimitiveType.Percentage)
                {
                  value2 = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)cssvalue).GetFloatValue(CssPrimitiveType.Percentage));
                  value2 /= 100;
                }
              else
                {
                  value2 = ((CssPrimitiveValue)cssvalue).vfo();
                }
              if (value2 < 0)
                {
                  value2 = 0; // negative padding doesn't supported
                }
            }



          cssvalue = style.GetPropertyCssValue("padding-bottom");
          if (cssvalue != null && cssvalue.CssValueType == CssValueType.PrimitiveValue)
            {
              if (((CssPrimitiveValue)cssvalue).PrimitiveType == CssPrimitiveType.Percentage)
                {
                  value3 = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)cssvalue).GetFloatValue(CssPrimitiveType.Percentage));
                  value3 /= 100;
                }
              else
                {
                  value3 = ((CssPrimitiveValue)cssvalue).vfo();
                }
              if (value3 < 0)
                {
                  value3 = 0; // negative padding doesn't supported
                }
            }

          cssvalue = style.GetPropertyCssValue("padding-right");
          if (cssvalue != null && cssvalue.CssValueType == CssValueType.PrimitiveValue)
            {
              if (((CssPrimitiveValue)cssvalue).PrimitiveType == CssPrimitiveType.Percentage)
                {
                  value4 = (float)(box.Container.MaxSize.Width * ((CssPrimitiveValue)cssvalue).GetFloatValue(CssPrimitiveType.Percentage));
                  value4 /= 100;
                }
              else
                {
                  value4 = ((CssPrimitiveValue)cssvalue).vfo();
                }

              if (value4 < 0)
                {
                  value4 = 0; // negative padding doesn't supported
                }
            }
          Paddings = new[] { value, value4, value3, value2 };
          value = value2 = value3 = value4 = 0;

          // Each style is written straight to its side's index, so reading in the order top, left,
          // bottom, right needs no reordering.
          BorderStyles = new BorderStyle[4];
          string strstyle = style.GetPropertyValue("border-top-style");
          BorderStyles[0] = ParseBorderStyle(strstyle);
          // A none or hidden style, or any unrecognised keyword, forces a zero width even when a
          // width property is set; for example, hidden with a width of 3 gives 0.
          if (BorderStyles[0] != BorderStyle.None && BorderStyles[0] != BorderStyle.Hidden)
            {
              cssvalue = style.GetPropertyCssValue("border-top-width");
              if (cssvalue != null && cssvalue.CssValueType == CssValueType.PrimitiveValue)
                {
                  // Unlike margins and paddings, border widths have no percentage branch, so any
                  // primitive type goes through vfo(). If the style draws but the width is
                  // missing, the width keeps the zero from the reset above.
                  value = ((CssPrimitiveValue)cssvalue).vfo();
                  if (value < 0)
                    {
                      value = 0; // negative width doesn't supported
                    }
                }
            }
          else
            {
              value = 0; // set width to zero if no border
            }

          strstyle = style.GetPropertyValue("border-left-style");
          BorderStyles[3] = ParseBorderStyle(strstyle);
          if (BorderStyles[3] != BorderStyle.None && BorderStyles[3] != BorderStyle.Hidden)
            {
              cssvalue = style.GetPropertyCssValue("border-left-width");
              if (cssvalue != null && cssvalue.CssValueType == CssValueType.PrimitiveValue)
                {
                  value2 = ((CssPrimitiveValue)cssvalue).vfo();

                  if (value2 < 0)
                    {
                      value2 = 0; // negative width doesn't supported
                    }
                }
            }
          else
            {
              value2 = 0; // set width to zero if no border
            }

          strstyle = style.GetPropertyValue("border-bottom-style");

          BorderStyles[2] = ParseBorderStyle(strstyle);
          if (BorderStyles[2] != BorderStyle.None && BorderStyles[2] != BorderStyle.Hidden)
            {
              cssvalue = style.GetPropertyCssValue("border-bottom-width");
              if (cssvalue != null && cssvalue.CssValueType == CssValueType.PrimitiveValue)
                {
                  value3 = ((CssPrimitiveValue)cssvalue).vfo();

                  if (value3 < 0)
                    {
                      value3 = 0; // negative width doesn't supported
                    }
                }
            }
          else
            {
              value3 = 0; // set width to zero if no border
            }

          strstyle = style.GetPropertyValue("border-right-style");
          BorderStyles[1] = ParseBorderStyle(strstyle);
          if (BorderStyles[1] != BorderStyle.None && BorderStyles[1] != BorderStyle.Hidden)
            {
              cssvalue = style.GetPropertyCssValue("border-right-width");
              if (cssvalue != null && cssvalue.CssValueType == CssValueType.PrimitiveValue)
                {
                  value4 = ((CssPrimitiveValue)cssvalue).vfo();

                  if (value4 < 0)
                    {
                      value4 = 0; // negative width doesn't supported
                    }
                }
            }
          else
            {
              value4 = 0; // set width to zero if no border
            }
          // Same top, right, bottom, left order as Margins and Paddings.
          BorderWidths = new[] { value, value4, value3, value2 };

          // The local named black starts transparent and becomes the element's color value when
          // one is set; it is the fallback for every border side.
          var black = Color.Transparent;
          cssvalue = style.GetPropertyCssValue("color");
          if (cssvalue != null && cssvalue.CssValueType == CssValueType.PrimitiveValue)
            {
              // LayoutBox2.ParseBackgroundColor parses this text colour as well as the border
              // colours below.
              black = LayoutBox2.ParseBackgroundColor(cssvalue);
            }
          Color topborder = black;
          Color leftborder = black;
          Color bottomborder = black;
          Color rightborder = black;
          cssvalue = style.GetPropertyCssValue("border-top-color");
          if (cssvalue != null && cssvalue.CssValueType == CssValueType.PrimitiveValue)
            {
              topborder = LayoutBox2.ParseBackgroundColor(cssvalue);
              // Only the alpha channel is compared, so any fully transparent border colour falls
              // back to the color value. For example, a transparent border-top-color with color
              // red gives a red top border; if color is also unset, the side stays transparent.
              if (topborder.A == Color.Transparent.A)
                {
                  topborder = black;
                }
            }
          cssvalue = style.GetPropertyCssValue("border-left-color");
          if (cssvalue != null && cssvalue.CssValueType == CssValueType.PrimitiveValue)
            {
              leftborder = LayoutBox2.ParseBackgroundColor(cssvalue);
              if (leftborder.A == Color.Transparent.A)
                {
                  leftborder = black;
                }
            }
          cssvalue = style.GetPropertyCssValue("border-bottom-color");
          if (cssvalue != null && cssvalue.CssValueType == CssValueType.PrimitiveValue)
            {
              bottomborder = LayoutBox2.ParseBackgroundColor(cssvalue);
              if (bottomborder.A == Color.Transparent.A)
                {
                  bottomborder = black;
                }
            }
          cssvalue = style.GetPropertyCssValue("border-right-color");
          if (cssvalue != null && cssvalue.CssValueType == CssValueType.PrimitiveValue)
            {
              rightborder = LayoutBox2.ParseBackgroundColor(cssvalue);
              if (rightborder.A == Color.Transparent.A)
                {
                  rightborder = black;
                }
            }
          // Colours are stored as top, right, bottom, left, like the other arrays.
          BorderColors = new[] { topborder, rightborder, bottomborder, leftborder };
        }

      /// <summary>
      /// Matches case-insensitively through ToLower. Any keyword outside the ten listed, such as
      /// "wavy", yields None, which the constructor then treats as no border with zero width.
      /// </summary>
      private static BorderStyle ParseBorderStyle(string style)
        {
          switch (style.ToLower())
            {
              case "none":
                return BorderStyle.None;
              case "hidden":
                return BorderStyle.Hidden;
              case "dotted":
                return BorderStyle.Dotted;
              case "dashed":
                return BorderStyle.Dashed;
              case "solid":
                return BorderStyle.Solid;
              case "double":
                return BorderStyle.Double;
              case "groove":
                return BorderStyle.Groove;
              case "ridge":
                return BorderStyle.Ridge;
              case "inset":
                return BorderStyle.Inset;
              case "outset":
                return BorderStyle.Outset;
              default:
                return BorderStyle.None;
            }
        }

      /// <summary>
      /// Gives an empty string unless the widths, paddings and colours are all set.
      /// </summary>
      public override string ToString()
        {
          var s = "";
          // The check leaves out Margins and BorderStyles; the CSS constructor sets all five
          // arrays together, so its instances have all of them.
          if (BorderWidths != null && Paddings != null && BorderColors != null)
            {
              // Sides are written top, bottom, left, right, reading indices 0, 2, 3, 1 from each
              // array.
              s = "Top border width:" + BorderWidths[0] + " style:" + BorderStyles[0] + " color:" + BorderColors[0] + " margin:" + Margins[0] + " padding:" + Paddings[0] +
                  ";Bottom border width:" + BorderWidths[2] + " style:" + BorderStyles[2] + " color:" + BorderColors[2] + " margin:" + Margins[2] + " padding:" + Paddings[2] +
                  ";Left border width:" + BorderWidths[3] + " style:" + BorderStyles[3] + " color:" + BorderColors[3] + " margin:" + Margins[3] + " padding:" + Paddings[3] +
                  ";Right border width:" + BorderWidths[1] + " style:" + BorderStyles[1] + " color:" + BorderColors[1] + " margin:" + Margins[1] + " padding:" + Paddings[1];
            }
          return s;
        }

      /// <summary>
      /// Shared by reference and its fields are writable, so assigning any of its arrays would
      /// change it for every holder.
      /// </summary>
      public static readonly BoxDecoration Empty = new BoxDecoration();
    }
}
