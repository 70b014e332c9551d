/*
 * Translates style values in both directions between CSSValue objects, each a unit tag plus an
 * integer, float, string or color payload, and the style enums, colors, font sizes and graphics
 * units that a style rule exposes. Readers switch on the value's Unit first and only then read the
 * payload, so a payload is never read under a unit it does not belong to. Writers encode each enum
 * member as a small integer under the Enumerated or Integer unit, or as a bare Normal or Inherit
 * unit. The matching reader decodes those integers, so most enum values survive a write followed
 * by a read. SetFontDelta works at the rule level: it compares two fonts and writes only the
 * properties that differ into the rule.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Document.Drawing;
using MivoVia;
using Color = System.Drawing.Color;
using Font = GrapeCity.QuaveRen.Document.Drawing.Font;
using GraphicsUnit = GrapeCity.QuaveRen.Document.Drawing.GraphicsUnit;

namespace GrapeCity.QuaveRen.Internal
{
    /// <summary>
    /// Holds only static methods and no fields, so no state is shared between calls and they can be
    /// made in any order.
    /// </summary>
    internal class CssValueConverter
	{
		/// <summary>
		/// Any value whose unit is not a color unit, such as inherit or a length, yields
		/// Color.Transparent rather than an exception.
		/// </summary>
		public static Color BackColorFromCSSValue(CSSValue cssColor)
		{
			if(cssColor.IsColorUnit())
				return cssColor.GetColorValue();
			return Color.Transparent;
		}

		/// <summary>
		/// Keeps only the first family of a comma list, e.g. "Arial,Verdana" gives "Arial". The
		/// split runs only when a comma is present, so "A|B" with no comma comes back whole.
		/// Surrounding spaces are not trimmed, so "Arial , Verdana" gives "Arial ". A null string
		/// value yields the default family from the CSS resources.
		/// </summary>
		public static string FontFamilyFromCSSValue(CSSValue cssFamily)
		{
            string cssVal = cssFamily.GetStringValue();
            if (cssVal == null)
                return GrapeCity.QuaveRen.AR.CSS.CSSResources.Default_FontFamily;
            if(cssVal.IndexOf(",") != -1)
			    return cssVal.Split(new char[] {',' , '|'} , 2)[0];
            return cssVal;
		}

		/// <summary>
		/// Absolute units return the stored number unchanged, so the caller must take the unit from
		/// FontUnitFromCSSValue. Relative units scale the parent's FontSize, and any unit not
		/// listed throws.
		/// </summary>
		public static float FontSizeFromCSSValue(CSSValue cssFontSize, IStyleSheetRule parentStyle)
		{
			switch(cssFontSize.Unit)
			{
				case eCSSUnit.Millimeter :
				case eCSSUnit.Inch :
				case eCSSUnit.Point :
				case eCSSUnit.Pixel :
					return cssFontSize.GetFloatValue();
				// Enumerated sizes are indexes 0 to 8 into a fixed table of sizes. For example,
				// index 3 gives 13.5 and index 6 gives 36. Any other index throws.
				case eCSSUnit.Enumerated :
				{
					int nVal = cssFontSize.GetIntValue();
					switch(nVal)
					{
						case 0 :
							return 7.5f;
						case 1 :
							return 10;
						case 2 :
							return 12;
						case 3 :
							return 13.5f;
						case 4 :
							return 18;
						case 5 :
							return 24;
						case 6 :
							return 36;
						case 7 :
							return 12;
						case 8 :
							return 10;
						default :
							throw new ApplicationException(Resources.CSSException6);
					}
				}
				// An EM size of 1.5 under a parent of size 10 gives 15. Without a parent there is
				// nothing to scale, so it throws.
				case eCSSUnit.EM :
				{
					if(parentStyle != null)
					{
						return parentStyle.FontSize * cssFontSize.GetFloatValue();
					}
					throw new ApplicationException(Resources.CSSException5);
				}
				case eCSSUnit.XHeight :
					throw new ApplicationException(Resources.CSSException7);
				// Computed the same way as EM: the stored float is multiplied directly by the
				// parent's FontSize. A null parent throws.
				case eCSSUnit.Percent :
				{
					if(parentStyle != null)
					{
						return parentStyle.FontSize * cssFontSize.GetFloatValue();
					}
					throw new ApplicationException(Resources.CSSException8);
				}
				case eCSSUnit.Centimeter :
					// Centimeters are converted in two steps through twips by CssHelper, rather
					// than returned as stored.
					return CssHelper.TwipsToUnits(CssHelper.CentimetersToTwips(cssFontSize.GetFloatValue()), 1);
			}
			throw new ApplicationException(Resources.CSSException9);
		}

		/// <summary>
		/// Reports the four absolute units (point, millimeter, inch, pixel) as they are. Every
		/// other unit, including EM, Percent and Centimeter, reports Point.
		/// </summary>
		public static eCSSUnit FontUnitFromCSSValue(CSSValue cssFontSize, IStyleSheetRule parentStyle)
		{
			switch(cssFontSize.Unit)
			{
				case eCSSUnit.Point :
				case eCSSUnit.Millimeter :
				case eCSSUnit.Inch :
				case eCSSUnit.Pixel :
					return cssFontSize.Unit;
			}
			return eCSSUnit.Point;
		}

		/// <summary>
		/// Italic and Oblique are written as Enumerated 1 and 2, and Normal as a bare Normal unit.
		/// Any other member, Inherit included, becomes an Inherit unit.
		/// </summary>
		public static CSSValue CSSValueFromFontStyle(ddFontStyleTypes fsValue)
		{
			switch(fsValue)
			{
				case ddFontStyleTypes.Italic :
					return new CSSValue(1 , eCSSUnit.Enumerated);
				case ddFontStyleTypes.Normal :
					return new CSSValue(eCSSUnit.Normal);
				case ddFontStyleTypes.Oblique :
					return new CSSValue(2,eCSSUnit.Enumerated);
			}
			return new CSSValue(eCSSUnit.Inherit);
		}

		/// <summary>
		/// Accepts both a Normal unit and Enumerated 0 as Normal. Unknown integers break out of the
		/// switch and fall through to Inherit, as do all other units.
		/// </summary>
		public static ddFontStyleTypes FontStyleFromCSSValue(CSSValue cssVal)
		{
			switch(cssVal.Unit)
			{
				case eCSSUnit.Normal :
					return ddFontStyleTypes.Normal;
				case eCSSUnit.Enumerated :
				{
					int nVal = cssVal.GetIntValue();
					switch(nVal)
					{
						case 1 :
							return ddFontStyleTypes.Italic;
						case 0  :
							return ddFontStyleTypes.Normal;
						case 2 :
							return ddFontStyleTypes.Oblique;
					}
					break;
				}
			}
			return ddFontStyleTypes.Inherit;
		}

		/// <summary>
		/// Numeric weights 100 to 900 are written under the Integer unit. The keywords are written
		/// under Enumerated: Bold as 700, Bolder as 1 and Lighter as -1. FontWeightFromCSSValue
		/// decodes each of these back to the same member.
		/// </summary>
		public static CSSValue CSSValueFromFontWeight(ddFontWeightTypes fwValue)
		{
			switch(fwValue)
			{
				case ddFontWeightTypes.dd100 :
					return new CSSValue(100,eCSSUnit.Integer);
				case ddFontWeightTypes.dd200 :
					return new CSSValue(200,eCSSUnit.Integer);
				case ddFontWeightTypes.dd300 :
					return new CSSValue(300,eCSSUnit.Integer);
				case ddFontWeightTypes.dd400 :
					return new CSSValue(400,eCSSUnit.Integer);
				case ddFontWeightTypes.dd500 :
					return new CSSValue(500,eCSSUnit.Integer);
				case ddFontWeightTypes.dd600 :
					return new CSSValue(600,eCSSUnit.Integer);
				case ddFontWeightTypes.dd700 :
					return new CSSValue(700,eCSSUnit.Integer);
				case ddFontWeightTypes.dd800 :
					return new CSSValue(800,eCSSUnit.Integer);
				case ddFontWeightTypes.dd900 :
					return new CSSValue(900,eCSSUnit.Integer);
				case ddFontWeightTypes.Bold :
					return new CSSValue(700,eCSSUnit.Enumerated);
				case ddFontWeightTypes.Bolder :
					return new CSSValue(1,eCSSUnit.Enumerated);
				case ddFontWeightTypes.Lighter :
					return new CSSValue(-1,eCSSUnit.Enumerated);
				case ddFontWeightTypes.Normal :
					return new CSSValue(eCSSUnit.Normal);
			}
			return  new CSSValue(eCSSUnit.Inherit);
		}

		/// <summary>
		/// Enumerated and Integer carry different codes. Under Enumerated, 700 or 2 means Bold and
		/// 400 means Normal. Under Integer, 700 means dd700. Integers that are not a multiple of
		/// 100 from 100 to 900, such as 450, give Inherit.
		/// </summary>
		public static ddFontWeightTypes FontWeightFromCSSValue(CSSValue cssVal)
		{
			switch(cssVal.Unit)
			{
				case eCSSUnit.Normal :
					return ddFontWeightTypes.Normal;
				case eCSSUnit.Enumerated :
				{
					int nVal = cssVal.GetIntValue();
					switch(nVal)
					{
						case 1 :
							return ddFontWeightTypes.Bolder;
						case 2:
							return ddFontWeightTypes.Bold;
						case -1 :
							return ddFontWeightTypes.Lighter;
						case 400 :
							return ddFontWeightTypes.Normal;
						case 700 :
							return ddFontWeightTypes.Bold;
					}
					break;
				}
				case eCSSUnit.Integer :
				{
					int nVal = cssVal.GetIntValue();
					// The split at 400 only divides the lookup into two smaller switches. Every
					// value from 100 to 900 still maps to its own member.
					if(nVal <= 400)
					{
						switch(nVal)
						{
							case 100 :
								return ddFontWeightTypes.dd100;
							case 200 :
								return ddFontWeightTypes.dd200;
							case 300 :
								return ddFontWeightTypes.dd300;
							case 400 :
								return ddFontWeightTypes.dd400;
						}
					}
					else
					{
						switch(nVal)
						{
							case 500 :
								return ddFontWeightTypes.dd500;
							case 600 :
								return ddFontWeightTypes.dd600;
							case 700 :
								return ddFontWeightTypes.dd700;
							case 800 :
								return ddFontWeightTypes.dd800;
							case 900 :
								return ddFontWeightTypes.dd900;
						}
					}
					break;
				}
			}
			return ddFontWeightTypes.Inherit;
		}

		/// <summary>
		/// Same rule as BackColorFromCSSValue: a value that is not a color unit gives Transparent.
		/// </summary>
		public static Color ForeColorFromCSSValue(CSSValue cssColor)
		{
			if(cssColor.IsColorUnit())
				return cssColor.GetColorValue();
			return Color.Transparent;
		}

		/// <summary>
		/// Besides the codes 1 to 4 that CSSValueFromTextAlign writes, 7 is also read as Right and
		/// 6 as Center. Non-enumerated units give Inherit.
		/// </summary>
		public static ddTextAlignTypes TextAlignFromCSSValue(CSSValue cssAlign)
		{
			if(eCSSUnit.Enumerated == cssAlign.Unit)
			{
				int nVal = cssAlign.GetIntValue();
				switch(nVal)
				{
					case 1 :
						return ddTextAlignTypes.Left;
					case 2 :
					case 7 :
						return ddTextAlignTypes.Right;
					case 3 :
					case 6 :
						return ddTextAlignTypes.Center;
					case 4 :
						return ddTextAlignTypes.Justify;
					default :
						break;
				}
			}
			return ddTextAlignTypes.Inherit;
		}

		/// <summary>
		/// Inherit and None are both written as Enumerated 0, so a written Inherit reads back as
		/// None through FontVerticalFromCSSValue.
		/// </summary>
		public static CSSValue CSSValueFromFontVertical(ddVerticalFontStyles cssVerticalText)
		{
			switch(cssVerticalText)
			{
				case ddVerticalFontStyles.Inherit :
				case ddVerticalFontStyles.None :
					return new CSSValue(0 , eCSSUnit.Enumerated);
				case ddVerticalFontStyles.True :
					return new CSSValue(1, eCSSUnit.Enumerated);
			}
			return new CSSValue(0, eCSSUnit.Enumerated);
		}

		/// <summary>
		/// None and Inherit are handled before the bit test, because the flag checks below would
		/// write them as 0. Each remaining flag sets its own bit, e.g. Underline plus Linethrough
		/// gives 1 | 4 = 5.
		/// </summary>
		public static CSSValue CSSValueFromTextDecoration(ddTextDecorationTypes tdValue)
		{
			switch(tdValue)
			{
				case ddTextDecorationTypes.None :
                    return new CSSValue(0, eCSSUnit.Enumerated);
				case ddTextDecorationTypes.Inherit :
					return new CSSValue(eCSSUnit.Inherit);
			}
			int val =0;
			if((tdValue & ddTextDecorationTypes.Blink) != 0)
				val |= 8;
			if((tdValue & ddTextDecorationTypes.Linethrough) != 0)
				val |= 4;
			if((tdValue & ddTextDecorationTypes.Overline) != 0)
				val |= 2;
			if((tdValue & ddTextDecorationTypes.Underline) != 0)
				val |= 1;
			return new CSSValue(val , eCSSUnit.Enumerated);
		}

		/// <summary>
		/// Only the None unit is special-cased. Any other value's integer is cast directly to the
		/// enum, with no translation of the bits written by CSSValueFromTextDecoration.
		/// </summary>
		public static ddTextDecorationTypes TextDecorationFromCSSValue(CSSValue cssTD)
		{
			if(eCSSUnit.None == cssTD.Unit)
				return ddTextDecorationTypes.None;
			return (ddTextDecorationTypes)cssTD.GetIntValue();
		}

		/// <summary>
		/// The None unit gives None. Otherwise the integer payload is cast straight to the enum,
		/// with no range check.
		/// </summary>
		public static ddShrinkToFitTypes ShrinkToFitFromCSSValue(CSSValue cssSTF)
		{
			if(eCSSUnit.None == cssSTF.Unit)
				return ddShrinkToFitTypes.None;
			return (ddShrinkToFitTypes)cssSTF.GetIntValue();
		}

        /// <summary>
        /// The None unit gives Auto rather than None. Any other integer is cast directly.
        /// </summary>
        public static ddKinsokuTypes KinsokuFromCSSValue(CSSValue cssSTF)
        {
            if (eCSSUnit.None == cssSTF.Unit)
                return ddKinsokuTypes.Auto;
            return (ddKinsokuTypes)cssSTF.GetIntValue();
        }

		/// <summary>
		/// The codes written here are the ones TextAlignFromCSSValue decodes, so every member
		/// round-trips.
		/// </summary>
		public static CSSValue CSSValueFromTextAlign(ddTextAlignTypes taValue)
		{
			switch(taValue)
			{
				case ddTextAlignTypes.Center :
					return new CSSValue(3 , eCSSUnit.Enumerated);
				case ddTextAlignTypes.Inherit :
					return new CSSValue(eCSSUnit.Inherit);
				case ddTextAlignTypes.Justify :
					return new CSSValue(4, eCSSUnit.Enumerated);
				case ddTextAlignTypes.Left :
					return new CSSValue(1, eCSSUnit.Enumerated);
				case ddTextAlignTypes.Right :
					return new CSSValue(2, eCSSUnit.Enumerated);
			}
			return new CSSValue(eCSSUnit.Inherit);
		}

		/// <summary>
		/// Codes 0 to 5 match TextJustifyFromCSSValue. A member outside the switch is written as an
		/// Inherit unit.
		/// </summary>
		public static CSSValue CSSValueFromTextJustify(ddTextJustifyTypes value)
		{
			switch(value)
            {
                case ddTextJustifyTypes.Auto:
                    return new CSSValue(0, eCSSUnit.Enumerated);
                case ddTextJustifyTypes.Distribute:
                    return new CSSValue(3, eCSSUnit.Enumerated);
                case ddTextJustifyTypes.Distribute_all_lines:
                    return new CSSValue(4, eCSSUnit.Enumerated);
                case ddTextJustifyTypes.Inter_ideograph:
                    return new CSSValue(2, eCSSUnit.Enumerated);
                case ddTextJustifyTypes.Inter_word:
                    return new CSSValue(1, eCSSUnit.Enumerated);
                case ddTextJustifyTypes.Newspaper:
                    return new CSSValue(5, eCSSUnit.Enumerated);
            }
			return new CSSValue(eCSSUnit.Inherit);
		}

		/// <summary>
		/// Vertical alignment uses codes 10 to 17, except that 15 is Middle and 16 and 17 are
		/// TextBottom and Bottom. VerticalAlignFromCSSValue decodes the same table.
		/// </summary>
		public static CSSValue CSSValueFromVerticalAlign(ddVerticalAlignTypes vaValue)
		{
			switch(vaValue)
			{
				case ddVerticalAlignTypes.BaseLine :
					return new CSSValue(10 , eCSSUnit.Enumerated);
				case ddVerticalAlignTypes.Bottom :
					return new CSSValue(17, eCSSUnit.Enumerated);
				case ddVerticalAlignTypes.Inherit :
					return new CSSValue(eCSSUnit.Inherit);
				case ddVerticalAlignTypes.Middle :
					return new CSSValue(15, eCSSUnit.Enumerated);
				case ddVerticalAlignTypes.Sub :
					return new CSSValue(11, eCSSUnit.Enumerated);
				case ddVerticalAlignTypes.Super :
					return new CSSValue(12, eCSSUnit.Enumerated);
				case ddVerticalAlignTypes.TextBottom :
					return new CSSValue(16, eCSSUnit.Enumerated);
				case ddVerticalAlignTypes.TextTop :
					return new CSSValue(14, eCSSUnit.Enumerated);
				case ddVerticalAlignTypes.Top :
					return new CSSValue(13, eCSSUnit.Enumerated);
			}
			return new CSSValue(eCSSUnit.Inherit);
		}

		/// <summary>
		/// An unknown code or a non-enumerated unit falls through to Inherit.
		/// </summary>
		public static ddVerticalAlignTypes VerticalAlignFromCSSValue(CSSValue cssVAlign)
		{
			if(eCSSUnit.Enumerated == cssVAlign.Unit)
			{
				int nVal = cssVAlign.GetIntValue();
				switch(nVal)
				{
					case 10 :
						return ddVerticalAlignTypes.BaseLine;
					case 11 :
						return ddVerticalAlignTypes.Sub;
					case 12 :
						return ddVerticalAlignTypes.Super;
					case 13 :
						return ddVerticalAlignTypes.Top;
					case 14 :
						return ddVerticalAlignTypes.TextTop;
					case 15 :
						return ddVerticalAlignTypes.Middle;
					case 17 :
						return ddVerticalAlignTypes.Bottom;
					case 16 :
						return ddVerticalAlignTypes.TextBottom;
				}
			}
			return ddVerticalAlignTypes.Inherit;
		}

		/// <summary>
		/// WordWrap is code 0, CharWrap 1 and NoWrap 2. WrapModeFromCSSValue reads these back.
		/// </summary>
		public static CSSValue CSSValueFromWrapMode(ddWrapModeTypes wsValue)
		{
			switch(wsValue)
			{
				case ddWrapModeTypes.Inherit :
					return new CSSValue(eCSSUnit.Inherit);
				case ddWrapModeTypes.CharWrap :
					return new CSSValue(1 , eCSSUnit.Enumerated);
				case ddWrapModeTypes.WordWrap :
					return new CSSValue(0 , eCSSUnit.Enumerated);
				case ddWrapModeTypes.NoWrap :
					return new CSSValue(2 , eCSSUnit.Enumerated);
			}
			return new CSSValue(eCSSUnit.Inherit);
		}

		/// <summary>
		/// NoWrap shares code 2 with the wrap-mode encoding. Normal is a bare Normal unit rather
		/// than an enumerated code.
		/// </summary>
		public static CSSValue CSSValueFromWhiteSpace(ddWhiteSpaceTypes wsValue)
		{
			switch(wsValue)
			{
				case ddWhiteSpaceTypes.Inherit :
					return new CSSValue(eCSSUnit.Inherit);
				case ddWhiteSpaceTypes.Normal :
					return new CSSValue(eCSSUnit.Normal);
				case ddWhiteSpaceTypes.NoWrap :
					return new CSSValue(2 , eCSSUnit.Enumerated);
				case ddWhiteSpaceTypes.Pre :
					return new CSSValue(1 , eCSSUnit.Enumerated);
			}
			return new CSSValue(eCSSUnit.Inherit);
		}

		/// <summary>
		/// Each property is written only when the two fonts differ, so rule values for unchanged
		/// properties are left untouched. Turning bold off writes Lighter, not Normal.
		/// </summary>
		public static void SetFontDelta(IStyleSheetRule rule,Font oldFont, Font newFont)
		{
			if (oldFont.Bold != newFont.Bold)
			{
				if(newFont.Bold)
				{
					rule.FontWeight = ddFontWeightTypes.Bold;
				}
				else
				{
					rule.FontWeight = ddFontWeightTypes.Lighter;
				}
			}
			if (oldFont.Italic != newFont.Italic)
			{
				if(newFont.Italic)
				{
					rule.FontStyle = ddFontStyleTypes.Italic;
				}
				else
				{
					rule.FontStyle = ddFontStyleTypes.Normal;
				}
			}
			if (oldFont.Unit != newFont.Unit)
			{
				rule.FontUnit = newFont.Unit;
			}
			if (oldFont.Size != newFont.Size)
			{
					rule.FontSize = newFont.Size;
			}
			if (oldFont.Strikeout != newFont.Strikeout)
			{
				if(newFont.Strikeout)
				{
					// The flag is set or cleared with a bit mask so that other decoration flags
					// already in the rule are kept.
					rule.TextDecoration |= ddTextDecorationTypes.Linethrough;
				}
				else
				{
					rule.TextDecoration &= ~ddTextDecorationTypes.Linethrough;
				}
			}
			if (oldFont.Underline != newFont.Underline)
			{
				if(newFont.Underline)
				{
					rule.TextDecoration |= ddTextDecorationTypes.Underline;
				}
				else
				{
					rule.TextDecoration &= ~ddTextDecorationTypes.Underline;
				}
			}
			if (oldFont.Name != newFont.Name)
				rule.FontFamily = newFont.Name;
			if (oldFont.GdiCharSet != newFont.GdiCharSet)
				rule.DdCharset = newFont.GdiCharSet.ToString();
		}

        /// <summary>
        /// Decodes the codes written by CSSValueFromWrapMode. Anything else gives Inherit.
        /// </summary>
        public static ddWrapModeTypes WrapModeFromCSSValue(CSSValue cssWhiteSpace)
        {
            if (eCSSUnit.Enumerated == cssWhiteSpace.Unit)
            {
                int nVal = cssWhiteSpace.GetIntValue();
                switch (nVal)
                {
                    case 1:
                        return ddWrapModeTypes.CharWrap;
                    case 0:
                        return ddWrapModeTypes.WordWrap;
                    case 2:
                        return ddWrapModeTypes.NoWrap;
                }
            }
            return ddWrapModeTypes.Inherit;
        }
		/// <summary>
		/// Enumerated 0 is not matched here and falls to Inherit. Only the bare Normal unit gives
		/// Normal.
		/// </summary>
		public static ddWhiteSpaceTypes WhiteSpaceFromCSSValue(CSSValue cssWhiteSpace)
		{
			if(eCSSUnit.Enumerated == cssWhiteSpace.Unit)
			{
				int nVal = cssWhiteSpace.GetIntValue();
				switch(nVal)
				{
					case 2 :
						return ddWhiteSpaceTypes.NoWrap;
					case 1 :
						return ddWhiteSpaceTypes.Pre;
				}
			}
			else if(eCSSUnit.Normal == cssWhiteSpace.Unit)
				return ddWhiteSpaceTypes.Normal;
            return ddWhiteSpaceTypes.Inherit;
		}

        /// <summary>
        /// Every miss gives Auto, including an Inherit unit written by CSSValueFromTextJustify.
        /// </summary>
        public static ddTextJustifyTypes TextJustifyFromCSSValue(CSSValue cssAlign)
        {
            if (eCSSUnit.Enumerated == cssAlign.Unit)
            {
                int nVal = cssAlign.GetIntValue();
                switch (nVal)
                {
                    case 0:
                        return ddTextJustifyTypes.Auto;
                    case 3:
                        return ddTextJustifyTypes.Distribute;
                    case 4:
                        return ddTextJustifyTypes.Distribute_all_lines;
                    case 2:
                        return ddTextJustifyTypes.Inter_ideograph;
                    case 1:
                        return ddTextJustifyTypes.Inter_word;
                    case 5:
                        return ddTextJustifyTypes.Newspaper;
                    default:
                        return ddTextJustifyTypes.Auto;
                }
            }
            return ddTextJustifyTypes.Auto;
        }

		/// <summary>
		/// The Inherit unit is checked first because it is the only way to get Inherit back. An
		/// unknown code or any other unit gives None.
		/// </summary>
		public static ddVerticalFontStyles FontVerticalFromCSSValue(CSSValue cssVertical)
		{
			if(eCSSUnit.Inherit == cssVertical.Unit)
				return ddVerticalFontStyles.Inherit;
			if(eCSSUnit.Enumerated == cssVertical.Unit)
			{
				int nVal = cssVertical.GetIntValue();
				switch(nVal)
				{
					case 0:
						return ddVerticalFontStyles.None;
					case 1 :
						return ddVerticalFontStyles.True;
				}
			}
			return ddVerticalFontStyles.None;
		}

		/// <summary>
		/// Inch, millimeter and pixel map one-to-one in both directions. Every other unit becomes
		/// Point.
		/// </summary>
		public static eCSSUnit GetCssUnit(GraphicsUnit gUnit)
		{
			switch(gUnit)
			{
				case GraphicsUnit.Inch :
					return eCSSUnit.Inch;
				case GraphicsUnit.Millimeter :
					return eCSSUnit.Millimeter;
				case GraphicsUnit.Pixel :
					return eCSSUnit.Pixel;
			}
			return eCSSUnit.Point;
		}

		/// <summary>
		/// The reverse of GetCssUnit for the same three units. Any other CSS unit, relative ones
		/// included, maps to Point.
		/// </summary>
		public static GraphicsUnit GetGraphicsUnit(eCSSUnit cssUnit)
		{
			switch(cssUnit)
			{
				case eCSSUnit.Inch :
					return GraphicsUnit.Inch;
				case eCSSUnit.Millimeter :
					return GraphicsUnit.Millimeter;
				case eCSSUnit.Pixel :
					return GraphicsUnit.Pixel;
			}
			return GraphicsUnit.Point;
		}
    }
}
