using System;
using System.Drawing;
using System.Drawing.Design;
using GrapeCity.QuaveRen.CSS;
using Resources = GrapeCity.QuaveRen.Resources;
namespace MivoVia
{
	/// <summary>
	/// Helper class for style-related functions
	/// </summary>
	internal class StyleHelper
	{
		/// <summary>
		/// This will return back a .NET Framework color class based on a passed CSSValue's color unit value
		/// </summary>
		/// <param name="cssColor"></param>
		/// <returns>.NET Framework color class</returns>
		public static Color BackColorFromCSSValue(CSSValue cssColor)
		{
			// Any unit other than a colour unit yields Transparent, so an unset or unrecognised
			// background renders as no fill rather than failing.
			if(cssColor.IsColorUnit())
				return cssColor.GetColorValue();
			else if( eCSSUnit.Enumerated == cssColor.Unit)
			{
				// An enumerated value is read as a KnownColor; whether or not it matches
				// Transparent, the result is still Transparent.
				int color =	cssColor.GetIntValue();
				if( System.Drawing.KnownColor.Transparent == (KnownColor)color )
					return Color.Transparent;
				return Color.Transparent;
			}
			return Color.Transparent;
		}
		/// <summary>
		/// This will return a font family name based on the passed CSSValue's font family value.  Note this will only return the first value
		/// and any dummy value fed after the first are ignored
		/// </summary>
		/// <param name="cssFamily"></param>
		/// <returns>.NET Framework font family name as a string</returns>
		public static string FontFamilyFromCSSValue(CSSValue cssFamily)
		{
			// A null family name falls back to the resource default, but an empty string is passed
			// through unchanged.
			string rtnFamilyName = cssFamily.GetStringValue();
			if(null == rtnFamilyName)
				return CSSResources.Default_FontFamily;
			else
			{
				// Apparently if multiple font names are included, the others are
				// just dummies.  In this case we'll just use the first name and IGNORE
				// anything else since an exception will be thrown if we search for a "blank"
				// font name..
				if(-1 != rtnFamilyName.IndexOf(","))
				{
					// Splitting into at most two parts keeps only the text before the first comma
					// or bar, so "Arial, Helvetica" becomes "Arial". Any surrounding spaces or
					// quotes in that first name are kept.
					char[] separators = new char[]{',','|'};
					string [] names = rtnFamilyName.Split(separators, 2);
					return names[0];
				}
				else
					return rtnFamilyName;
			}
		}
		/// <summary>
		/// This will return a float representing the font size in OUR system (Generally in points) based on the passed CSSValue's
		/// size and unit
		/// </summary>
		/// <param name="cssFontSize"></param>
		/// <param name="parentStyle"></param>
		/// <returns></returns>
		public static float FontSizeFromCSSValue(CSSValue cssFontSize, IStyleSheetRule parentStyle)
		{
			// The result is a bare number, and its unit is reported separately by
			// FontUnitFromCSSValue. The two methods must agree on which units pass through
			// unchanged.
			switch(cssFontSize.Unit)
			{
				case eCSSUnit.Enumerated:
					// Enumerated sizes 0 to 6 map to fixed point sizes from 7.5 up to 36. The
					// relative keywords 7 and 8 do not look at the parent and return the fixed
					// values 12 and 10.
					switch(cssFontSize.GetIntValue())  // Absolute-size, Run under Heading 2 style in MSWORD for size specs.
					{
						case 0: // Small BUT probably not right
							return 7.5F;
						case 1: // Small
							return 10F;
						case 2: // Medium
							return 12F;
						case 3: // Large
							return 13.5F;
						case 4:
							return 18F;
						case 5:
							return 24F;
						case 6:
							return 36F;
						case 7: // Larger
							return 12F;
						case 8: // Smaller
							return 10F;
						default:
							// Any enumerated value outside 0 to 8 throws rather than guessing a
							// size.
							throw new ApplicationException(Resources.CSSException6);
					}
				case eCSSUnit.Inch:
				case eCSSUnit.Millimeter:
				case eCSSUnit.Point:
				case eCSSUnit.Pixel:
					// Inch, millimetre, point and pixel values are returned in their own unit with
					// no conversion. For example, 2 inches comes back as 2, not as 144 points.
					return cssFontSize.GetFloatValue();
				case eCSSUnit.Centimeter:
				{
					// Centimetres have no matching GraphicsUnit, so the value is converted through
					// twips. FontUnitFromCSSValue then reports this result as Point.
					float twips = UnitConverter.CentimetersToTwips(cssFontSize.GetFloatValue());
					return UnitConverter.TwipsToUnits(twips, 1F);
				}
				case eCSSUnit.XHeight:
					throw new ApplicationException(Resources.CSSException7);
				// Percent and EM both multiply the parent size by the raw value. For example, with
				// a 10pt parent, 1.5 gives 15, so a percent value must already be a fraction
				// rather than 150.
				case eCSSUnit.Percent:
					if(null != parentStyle)
						return parentStyle.FontSize*cssFontSize.GetFloatValue();
					else
						throw new ApplicationException(Resources.CSSException8);
				case eCSSUnit.EM:
					if(null != parentStyle)
						return parentStyle.FontSize*cssFontSize.GetFloatValue();
					else
						throw new ApplicationException(Resources.CSSException5);
				// XHeight and any unit not listed throw, so callers must be ready for an
				// ApplicationException on unsupported input.
				default:
					throw new ApplicationException(Resources.CSSException9);
			}
		}
		/// <summary>
		/// This will return a CSS unit based on the passed GraphicsUnit
		/// </summary>
		/// <param name="gUnit">The graphics unit to convert to a css unit.  This function will default to point</param>
		/// <returns>CSS unit representing the graphics unit parameter</returns>
		public static eCSSUnit GetCssUnit(GraphicsUnit gUnit)
		{
			// Only point, pixel, inch and millimetre have a matching CSS unit. Display, Document,
			// World and the rest silently become Point.
			switch(gUnit)
			{
				case GraphicsUnit.Point:
					return eCSSUnit.Point;
				case GraphicsUnit.Pixel:
					return eCSSUnit.Pixel;
				case GraphicsUnit.Inch:
					return eCSSUnit.Inch;
				case GraphicsUnit.Millimeter:
					return eCSSUnit.Millimeter;
			}
			return eCSSUnit.Point;
		}
		/// <summary>
		/// This gets the GraphicsUnit associated with the passed CSS unit
		/// </summary>
		/// <param name="cssUnit">The css unit to convert to a graphics unit.  This function will default to point</param>
		/// <returns>GraphicsUnit representing the css unit parameter</returns>
		public static GraphicsUnit GetGraphicsUnit(eCSSUnit cssUnit)
		{
			// Any CSS unit other than the four listed, including Centimeter, Percent and EM, maps
			// to Point.
			switch(cssUnit)
			{
				case eCSSUnit.Point:
					return GraphicsUnit.Point;
				case eCSSUnit.Pixel:
					return GraphicsUnit.Pixel;
				case eCSSUnit.Inch:
					return GraphicsUnit.Inch;
				case eCSSUnit.Millimeter:
					return GraphicsUnit.Millimeter;
			}
			return GraphicsUnit.Point;
		}
		/// <summary>
		/// This will return a font unit based on a font size passed as a CSSValue and any parent font size information
		/// </summary>
		/// <param name="cssFontSize"></param>
		/// <param name="parentStyle"></param>
		/// <returns></returns>
		public static eCSSUnit FontUnitFromCSSValue(CSSValue cssFontSize, IStyleSheetRule parentStyle)
		{
			// Must stay in step with FontSizeFromCSSValue. The four pass-through units keep their
			// unit, and everything else is reported as Point. The parent style is not used.
			switch(cssFontSize.Unit)
			{
				case eCSSUnit.Inch:
					return eCSSUnit.Inch;
				case eCSSUnit.Millimeter:
					return eCSSUnit.Millimeter;
				case eCSSUnit.Point:
					return eCSSUnit.Point;
				case eCSSUnit.Pixel:
					return eCSSUnit.Pixel;
				default:
					return eCSSUnit.Point;
			}
		}
		/// <summary>
		/// This gets the CSSValue associated with the passed font style
		/// </summary>
		/// <param name="fsValue"></param>
		/// <returns></returns>
		public static CSSValue CSSValueFromFontStyle(ddFontStyleTypes fsValue)
		{
			// The enumerated codes here, 1 for italic and 2 for oblique, must match the ones
			// FontStyleFromCSSValue reads back.
			switch(fsValue)
			{
				case ddFontStyleTypes.Inherit:
					return new CSSValue(eCSSUnit.Inherit);
				case ddFontStyleTypes.Italic:
					return new CSSValue(1, eCSSUnit.Enumerated);
				case ddFontStyleTypes.Normal:
					return new CSSValue(eCSSUnit.Normal);
				case ddFontStyleTypes.Oblique:
					return new CSSValue(2, eCSSUnit.Enumerated);
				default:
					return new CSSValue(eCSSUnit.Inherit);
			}
		}
		/// <summary>
		/// This gets the font style type associated with the passed CSS value
		/// </summary>
		/// <param name="cssVal"></param>
		/// <returns></returns>
		public static ddFontStyleTypes FontStyleFromCSSValue(CSSValue cssVal)
		{
			// Enumerated 0 is also accepted as Normal, although CSSValueFromFontStyle writes
			// Normal as its own unit. Unknown codes fall back to Inherit.
			switch(cssVal.Unit)
			{
				case eCSSUnit.Normal:
					return ddFontStyleTypes.Normal;
				case eCSSUnit.Enumerated:
					switch(cssVal.GetIntValue())
					{
						case 1:
							return ddFontStyleTypes.Italic;
						case 0:
							return ddFontStyleTypes.Normal;
						case 2:
							return ddFontStyleTypes.Oblique;
						default:
							return ddFontStyleTypes.Inherit;
					}
				default:
					return ddFontStyleTypes.Inherit;
			}
		}
		/// <summary>
		/// This gets a CSSValue that is associated with the passed font weight
		/// </summary>
		/// <param name="fwValue"></param>
		/// <returns></returns>
		public static CSSValue CSSValueFromFontWeight(ddFontWeightTypes fwValue)
		{
			// Bold writes 700 enumerated while the numeric weights use the Integer unit. Bolder
			// and Lighter are written as the relative codes 1 and -1.
			switch(fwValue)
			{
				case ddFontWeightTypes.Bold:
					return new CSSValue(700, eCSSUnit.Enumerated);
				case ddFontWeightTypes.Bolder:
					return new CSSValue(1, eCSSUnit.Enumerated);
				case ddFontWeightTypes.Inherit:
					return new CSSValue(eCSSUnit.Inherit);
				case ddFontWeightTypes.Lighter:
					return new CSSValue(-1, eCSSUnit.Enumerated);
				case ddFontWeightTypes.Normal:
					return new CSSValue(eCSSUnit.Normal);
				case ddFontWeightTypes.dd100:
					return new CSSValue(100, eCSSUnit.Integer);
				case ddFontWeightTypes.dd200:
					return new CSSValue(200, eCSSUnit.Integer);
				case ddFontWeightTypes.dd300:
					return new CSSValue(300, eCSSUnit.Integer);
				case ddFontWeightTypes.dd400:
					return new CSSValue(400, eCSSUnit.Integer);
				case ddFontWeightTypes.dd500:
					return new CSSValue(500, eCSSUnit.Integer);
				case ddFontWeightTypes.dd600:
					return new CSSValue(600, eCSSUnit.Integer);
				case ddFontWeightTypes.dd700:
					return new CSSValue(700, eCSSUnit.Integer);
				case ddFontWeightTypes.dd800:
					return new CSSValue(800, eCSSUnit.Integer);
				case ddFontWeightTypes.dd900:
					return new CSSValue(900, eCSSUnit.Integer);
				default:
					return new CSSValue(eCSSUnit.Inherit);
			}
		}
		/// <summary>
		/// This gets the ddFontWeightTypes value based on a passed CSSValue
		/// </summary>
		/// <param name="cssVal"></param>
		/// <returns></returns>
		public static ddFontWeightTypes FontWeightFromCSSValue(CSSValue cssVal)
		{
			switch(cssVal.Unit)
			{
				// The enumerated branch accepts both 2 and 700 as Bold and reads 400 as Normal.
				// Unmatched codes become Inherit, so 700 enumerated round-trips to Bold but not to
				// dd700.
				case eCSSUnit.Enumerated:
					switch(cssVal.GetIntValue())
					{
						case 2:
							return ddFontWeightTypes.Bold;
						case 1:
							return ddFontWeightTypes.Bolder;
						case -1:
							return ddFontWeightTypes.Lighter;
						case 0:
							return ddFontWeightTypes.Inherit;
						case 400:
							return ddFontWeightTypes.Normal;
						case 700:
							return ddFontWeightTypes.Bold;
					}
					return ddFontWeightTypes.Inherit;
				case eCSSUnit.Integer:
					// Only exact multiples of 100 from 100 to 900 are recognised. A value such as
					// 450 becomes Inherit.
					switch(cssVal.GetIntValue())
					{
						case 100:
							return ddFontWeightTypes.dd100;
						case 200:
							return ddFontWeightTypes.dd200;
						case 300:
							return ddFontWeightTypes.dd300;
						case 400:
							return ddFontWeightTypes.dd400;
						case 500:
							return ddFontWeightTypes.dd500;
						case 600:
							return ddFontWeightTypes.dd600;
						case 700:
							return ddFontWeightTypes.dd700;
						case 800:
							return ddFontWeightTypes.dd800;
						case 900:
							return ddFontWeightTypes.dd900;
						default:
							return ddFontWeightTypes.Inherit;
					}
				case eCSSUnit.Normal:
					return ddFontWeightTypes.Normal;
				default:
					return ddFontWeightTypes.Inherit;
			}
		}
		/// <summary>
		/// This gets the foreground .net framework color based on a CSSValue that has a color unit associated
		/// </summary>
		/// <param name="cssColor"></param>
		/// <returns></returns>
		public static Color ForeColorFromCSSValue(CSSValue cssColor)
		{
			// Unlike the background version, enumerated values are not inspected; every non-colour
			// unit yields Transparent.
			if(cssColor.IsColorUnit())
				return cssColor.GetColorValue();
			return Color.Transparent;
		}
		/// <summary>
		/// This gets the ddTextAlignTypes value associated with the passed CSS value
		/// </summary>
		/// <param name="cssAlign"></param>
		/// <returns></returns>
		public static ddTextAlignTypes TextAlignFromCSSValue(CSSValue cssAlign)
		{
			if(cssAlign.Unit == eCSSUnit.Inherit)
				return ddTextAlignTypes.Inherit;
			// Codes 6 and 7 are accepted as extra spellings of Center and Right. The writer only
			// ever emits 1 to 4, so these values do not survive a round trip unchanged.
			if(eCSSUnit.Enumerated == cssAlign.Unit)
				switch(cssAlign.GetIntValue())
			{
				case 1:
					return ddTextAlignTypes.Left;
				case 2:
					return ddTextAlignTypes.Right;
				case 3:
					return ddTextAlignTypes.Center;
				case 4:
					return ddTextAlignTypes.Justify;
				case 6:
					return ddTextAlignTypes.Center;
				case 7:
					return ddTextAlignTypes.Right;
				default:
					return ddTextAlignTypes.Inherit;
			}
			return ddTextAlignTypes.Inherit;
		}
		/// <summary>
		/// This gets the CSS value associated with the passed vertical font style
		/// </summary>
		/// <param name="cssVerticalText"></param>
		/// <returns></returns>
		public static CSSValue CSSValueFromFontVertical(ddVerticalFontStyles cssVerticalText)
		{
			switch(cssVerticalText)
			{
				case ddVerticalFontStyles.None:
				case ddVerticalFontStyles.Inherit:
					// Inherit is written as enumerated 0, the same as None, so it reads back as
					// None rather than Inherit.
					return new CSSValue(0, eCSSUnit.Enumerated);
				case ddVerticalFontStyles.True:
					return new CSSValue(1, eCSSUnit.Enumerated);
			}
			return new CSSValue(0, eCSSUnit.Enumerated);
		}
		/// <summary>
		/// This gets a CSSValue associated with a passed text-decoration type
		/// </summary>
		/// <param name="tdValue"></param>
		/// <returns></returns>
		public static CSSValue CSSValueFromTextDecoration(ddTextDecorationTypes tdValue)
		{
			// The flag codes written here are Underline=1, Overline=2, Linethrough=4 and Blink=8.
			// TextDecorationFromCSSValue casts the integer straight back, so those codes must
			// equal the enum's own flag values for a round trip to hold.
			if(0 == (int)tdValue)
				return new CSSValue(0, eCSSUnit.Enumerated);
			else if(ddTextDecorationTypes.Inherit == tdValue)
				return new CSSValue(eCSSUnit.Inherit);
			// Flags combine bitwise. For example, Underline together with Linethrough gives 1|4 =
			// 5.
			int val = 0;
			if(0 != (tdValue & ddTextDecorationTypes.Blink))
				val |= 8;
			if(0 != (tdValue & ddTextDecorationTypes.Linethrough))
				val |= 4;
			if(0 != (tdValue & ddTextDecorationTypes.Overline))
				val |= 2;
			if(0 != (tdValue & ddTextDecorationTypes.Underline))
				val |= 1;
			return new CSSValue(val, eCSSUnit.Enumerated);
		}
		/// <summary>
		/// This gets the text-decoration type based on a CSSValue
		/// </summary>
		/// <param name="cssTD"></param>
		/// <returns></returns>
		public static ddTextDecorationTypes TextDecorationFromCSSValue(CSSValue cssTD)
		{
			if(eCSSUnit.None == cssTD.Unit)
				return ddTextDecorationTypes.None;
			// There is no range check here, so any integer is cast to the enum as-is. An Inherit
			// unit is cast from whatever GetIntValue returns for it.
			return (ddTextDecorationTypes)cssTD.GetIntValue();
		}
		/// <summary>
		/// This gets the text-Shrink type based on a CSSValue
		/// </summary>
		/// <param name="cssSTF"></param>
		/// <returns></returns>
		public static ddShrinkToFitTypes ShrinkToFitFromCSSValue(CSSValue cssSTF)
		{
			if(eCSSUnit.None == cssSTF.Unit)
				return ddShrinkToFitTypes.None;
			// The integer is cast directly to the enum with no range check.
			return (ddShrinkToFitTypes)cssSTF.GetIntValue();
		}
		/// <summary>
		/// This gets the text-Kinsoku type based on a CSSValue
		/// </summary>
		/// <param name="cssSTF"></param>
		/// <returns></returns>
		public static ddKinsokuTypes KinsokuFromCSSValue(CSSValue cssSTF)
		{
			// A None unit means Auto here, not None.
			if(eCSSUnit.None == cssSTF.Unit)
				return ddKinsokuTypes.Auto;
			// The integer is cast directly to the enum with no range check.
			return (ddKinsokuTypes)cssSTF.GetIntValue();
		}
		/// <summary>
		/// This gets a CSSValue based on the passed ddTextAlignType
		/// </summary>
		/// <param name="taValue"></param>
		/// <returns></returns>
		public static CSSValue CSSValueFromTextAlign(ddTextAlignTypes taValue)
		{
			switch(taValue)
			{
				case ddTextAlignTypes.Center:
					return new CSSValue(3, eCSSUnit.Enumerated);
				case ddTextAlignTypes.Inherit:
					return new CSSValue(eCSSUnit.Inherit);
				case ddTextAlignTypes.Justify:
					return new CSSValue(4, eCSSUnit.Enumerated);
				case ddTextAlignTypes.Left:
					return new CSSValue(1, eCSSUnit.Enumerated);
				case ddTextAlignTypes.Right:
					return new CSSValue(2, eCSSUnit.Enumerated);
				default:
					return new CSSValue(eCSSUnit.Inherit);
			}
		}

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
				default:
					return new CSSValue(eCSSUnit.Inherit);
			}
		}
		/// <summary>
		/// This gets a CSSValue based on the passed ddVerticalAlignTypes
		/// </summary>
		/// <param name="vaValue"></param>
		/// <returns></returns>
		public static CSSValue CSSValueFromVerticalAlign(ddVerticalAlignTypes vaValue)
		{
			switch(vaValue)
			{
				case ddVerticalAlignTypes.BaseLine:
					// The vertical-align codes 10 to 17 must match those in
					// VerticalAlignFromCSSValue. Bottom is 17 and TextBottom is 16.
					return new CSSValue(10, eCSSUnit.Enumerated);
				case ddVerticalAlignTypes.Bottom:
					return new CSSValue(17, eCSSUnit.Enumerated);
				case ddVerticalAlignTypes.Inherit:
					return new CSSValue(eCSSUnit.Inherit);
				case ddVerticalAlignTypes.Middle:
					return new CSSValue(15, eCSSUnit.Enumerated);
				case ddVerticalAlignTypes.Sub:
					return new CSSValue(11, eCSSUnit.Enumerated);
				case ddVerticalAlignTypes.Super:
					return new CSSValue(12, eCSSUnit.Enumerated);
				case ddVerticalAlignTypes.TextBottom:
					return new CSSValue(16, eCSSUnit.Enumerated);
				case ddVerticalAlignTypes.TextTop:
					return new CSSValue(14, eCSSUnit.Enumerated);
				case ddVerticalAlignTypes.Top:
					return new CSSValue(13, eCSSUnit.Enumerated);
				default:
					return new CSSValue(eCSSUnit.Inherit);
			}
		}
		/// <summary>
		/// This gets the ddVerticalAlignTypes value associated with the passed CSS value
		/// </summary>
		/// <param name="cssVAlign"></param>
		/// <returns></returns>
		public static ddVerticalAlignTypes VerticalAlignFromCSSValue(CSSValue cssVAlign)
		{
			// Any non-enumerated unit, or any code outside 10 to 17, reads as Inherit.
			if(eCSSUnit.Enumerated == cssVAlign.Unit)
				switch(cssVAlign.GetIntValue())
			{
				case 10:
					return ddVerticalAlignTypes.BaseLine;
				case 11:
					return ddVerticalAlignTypes.Sub;
				case 12:
					return ddVerticalAlignTypes.Super;
				case 13:
					return ddVerticalAlignTypes.Top;
				case 14:
					return ddVerticalAlignTypes.TextTop;
				case 15:
					return ddVerticalAlignTypes.Middle;
				case 17:
					return ddVerticalAlignTypes.Bottom;
				case 16:
					return ddVerticalAlignTypes.TextBottom;
			}
			return ddVerticalAlignTypes.Inherit;
		}
		/// <summary>
		/// This gets the CSS Value associated with the passed wrap mode type
		/// </summary>
		/// <param name="wsValue"></param>
		/// <returns></returns>
		public static CSSValue CSSValueFromWrapMode(ddWrapModeTypes wsValue)
		{
			switch(wsValue)
			{
				case ddWrapModeTypes.Inherit:
					return new CSSValue(eCSSUnit.Inherit);
				case ddWrapModeTypes.CharWrap:
					return new CSSValue(1, eCSSUnit.Enumerated);
				case ddWrapModeTypes.WordWrap:
					// Word wrap is code 0 and char wrap is code 1. WrapModeFromCSSValue uses the
					// same numbering.
					return new CSSValue(0, eCSSUnit.Enumerated);
				case ddWrapModeTypes.NoWrap:
					return new CSSValue(2, eCSSUnit.Enumerated);
				default:
					return new CSSValue(eCSSUnit.Inherit);
			}
		}
		public static CSSValue CSSValueFromWhiteSpace(ddWhiteSpaceTypes wsValue)
		{
			switch(wsValue)
			{
				case ddWhiteSpaceTypes.Inherit:
					return new CSSValue(eCSSUnit.Inherit);
				case ddWhiteSpaceTypes.Normal:
					return new CSSValue(eCSSUnit.Normal);
				case ddWhiteSpaceTypes.NoWrap:
					// NoWrap shares code 2 with the wrap-mode NoWrap. Normal is written as its own
					// unit rather than as a code.
					return new CSSValue(2, eCSSUnit.Enumerated);
				case ddWhiteSpaceTypes.Pre:
					return new CSSValue(1, eCSSUnit.Enumerated);
				default:
					return new CSSValue(eCSSUnit.Inherit);
			}
		}
		/// <summary>
		/// This will set any difference in style to a style rule based on an old font and a new font
		/// </summary>
		/// <param name="rule"></param>
		/// <param name="oldFont"></param>
		/// <param name="newFont"></param>
		public static void SetFontDelta(IStyleSheetRule rule, System.Drawing.Font oldFont, System.Drawing.Font newFont)
		{
			// Need to get delta and set to cell's fontstyle
			if(oldFont.Bold != newFont.Bold)
			{
				// Only properties that differ between the two fonts are written, so values the
				// rule inherits stay untouched unless the user changed them.
				if(newFont.Bold)
					rule.FontWeight = ddFontWeightTypes.Bold;
				else
					rule.FontWeight = ddFontWeightTypes.Normal;
			}
			if(oldFont.Italic != newFont.Italic)
			{
				if(newFont.Italic)
					rule.FontStyle = ddFontStyleTypes.Italic;
				else
					rule.FontStyle = ddFontStyleTypes.Normal;
			}
			if(oldFont.Unit != newFont.Unit)
				rule.FontUnit = newFont.Unit;
			if(oldFont.Size != newFont.Size)
				rule.FontSize = newFont.Size;
			if(oldFont.Strikeout != newFont.Strikeout)
			{
				// Clearing masks the flag out, and an inherited value is replaced by the new font's
				// remaining decoration.
				if(newFont.Strikeout)
					rule.TextDecoration |= ddTextDecorationTypes.Linethrough;
				else if(ddTextDecorationTypes.Inherit == rule.TextDecoration)
					rule.TextDecoration = newFont.Underline ? ddTextDecorationTypes.Underline : ddTextDecorationTypes.None;
				else
					rule.TextDecoration = rule.TextDecoration & ~ddTextDecorationTypes.Linethrough;
			}
			if(oldFont.Underline != newFont.Underline)
			{
				// Underline is cleared the same way.
				if(newFont.Underline)
					rule.TextDecoration |= ddTextDecorationTypes.Underline;
				else if(ddTextDecorationTypes.Inherit == rule.TextDecoration)
					rule.TextDecoration = newFont.Strikeout ? ddTextDecorationTypes.Linethrough : ddTextDecorationTypes.None;
				else
					rule.TextDecoration = rule.TextDecoration & ~ddTextDecorationTypes.Underline;
			}
			if(oldFont.FontFamily.Name != newFont.FontFamily.Name)
				rule.FontFamily = newFont.FontFamily.Name;
			// The charset is stored as its decimal text form. For example, a GdiCharSet of 1 is
			// stored as "1".
			if(oldFont.GdiCharSet != newFont.GdiCharSet)
				rule.DdCharset = newFont.GdiCharSet.ToString();
		}

		public static ddWrapModeTypes WrapModeFromCSSValue(CSSValue cssWhiteSpace)
		{
			// Only codes 0 to 2 map to a wrap mode; everything else, including an Inherit unit,
			// reads as Inherit.
			if (eCSSUnit.Enumerated == cssWhiteSpace.Unit)
				switch (cssWhiteSpace.GetIntValue())
				{
					case 1:
						return ddWrapModeTypes.CharWrap;
					case 0:
						return ddWrapModeTypes.WordWrap;
					case 2:
						return ddWrapModeTypes.NoWrap;
				}
			return ddWrapModeTypes.Inherit;
		}

		public static ddWhiteSpaceTypes WhiteSpaceFromCSSValue(CSSValue cssWhiteSpace)
		{
			// The enumerated codes 2 and 1 are checked first. A Normal unit is handled afterwards,
			// and any other enumerated code falls through to Inherit.
			if (eCSSUnit.Enumerated == cssWhiteSpace.Unit)
				switch (cssWhiteSpace.GetIntValue())
				{
					case 2:
						return ddWhiteSpaceTypes.NoWrap;
					case 1:
						return ddWhiteSpaceTypes.Pre;
				}
			if (eCSSUnit.Normal == cssWhiteSpace.Unit)
				return ddWhiteSpaceTypes.Normal;
			return ddWhiteSpaceTypes.Inherit;
		}

		public static ddTextJustifyTypes TextJustifyFromCSSValue(CSSValue cssAlign)
		{
			// Inherit is read as Auto, whereas the writer emits Inherit for unknown types, so
			// Inherit does not round-trip.
			if (cssAlign.Unit == eCSSUnit.Inherit)
				return ddTextJustifyTypes.Auto;
			if (eCSSUnit.Enumerated == cssAlign.Unit)
				switch (cssAlign.GetIntValue())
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
			return ddTextJustifyTypes.Auto;
		}

		public static ddVerticalFontStyles FontVerticalFromCSSValue(CSSValue cssVertical)
		{
			// An enumerated code other than 0 or 1, and any other unit, reads as None.
			if (cssVertical.Unit == eCSSUnit.Inherit)
				return ddVerticalFontStyles.Inherit;
			if (eCSSUnit.Enumerated == cssVertical.Unit)
				switch (cssVertical.GetIntValue())
				{
					case 0:
						return ddVerticalFontStyles.None;
					case 1:
						return ddVerticalFontStyles.True;
				}
			return ddVerticalFontStyles.None;
		}
	}
}
