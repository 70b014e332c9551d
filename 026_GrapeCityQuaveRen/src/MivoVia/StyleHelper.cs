/*
 * Converts style settings between CSSValue objects (a unit plus an int, float, string or color
 * payload) and the dd-prefixed enums, GDI+ colors, fonts and units used by style rules. Most
 * members come in pairs. A CSSValueFrom... writer builds a CSSValue from an enum, and the matching
 * ...FromCSSValue reader switches on the value's Unit before it reads the payload. Readers fall
 * back to an Inherit, Auto, None, Point or Transparent result for units they do not handle, but
 * FontSizeFromCSSValue throws instead. SetFontDelta copies only the differences between two GDI+
 * fonts onto an IStyleSheetRule.
 */
namespace MivoVia
{
  using System;
  using System.Drawing;
  using GrapeCity.QuaveRen;

  /// <summary>
  /// Holds only static conversion methods and keeps no state, so its calls can come in any order.
  /// </summary>
  internal class StyleHelper
  {
    /// <summary>
    /// Reads a CSS color for use as a background. A value whose unit is a color yields that color,
    /// and anything else, enumerated keywords included, yields Color.Transparent.
    /// </summary>
    public static Color BackColorFromCSSValue(CSSValue cssColor)
    {
      if (cssColor.IsColorUnit())
        return cssColor.GetColorValue();

      if (eCSSUnit.Enumerated == cssColor.Unit)
      {
        int nValue = cssColor.GetIntValue();
        return Color.Transparent;
      }
      return Color.Transparent;
    }

    /// <summary>
    /// Returns the first name of a font-family list, or the library's default family name when the
    /// value carries no string.
    /// </summary>
    public static string FontFamilyFromCSSValue(CSSValue cssFamily)
    {
      string val = cssFamily.GetStringValue();
      if (val == null)
        return  GrapeCity.QuaveRen.CSS.CSSResources.Default_FontFamily;
      // Only a comma triggers the split. For example, "Arial, sans-serif" is cut at the comma to
      // "Arial", while "A|B" has no comma and is returned whole, even though '|' is also a
      // separator in the Split call.
      if (val.IndexOf(",") != -1)
      {
        char[] c = {',', '|'};
        // A count of 2 stops the split after the first ',' or '|', and only index 0 is kept.
        // Spaces before the first name are not trimmed.
        return val.Split(c, 2)[0];
      }
      return val;
    }

    /// <summary>
    /// Resolves a font size to a float. Absolute lengths pass through, relative ones scale the
    /// parent's size, enumerated keywords use a fixed table, and anything else throws
    /// ApplicationException.
    /// </summary>
    public static float FontSizeFromCSSValue(CSSValue cssFontSize, IStyleSheetRule parentStyle)
    {
      switch (cssFontSize.Unit)
      {
      // EM needs a parent rule. For example, a parent FontSize of 10 and a value of 1.5 give 15.
      // With no parent the size cannot be resolved, so an exception is thrown.
      case eCSSUnit.EM:
        if (parentStyle != null)
        {
          return parentStyle.FontSize * cssFontSize.GetFloatValue();
        }
        throw new ApplicationException(Resources.CSSException5);

      // Enumerated sizes come from a table indexed by the integer payload. For example, 3 gives
      // 13.5 and 6 gives 36, while indexes outside 0 to 8 throw.
      case eCSSUnit.Enumerated:
        switch (cssFontSize.GetIntValue())
        {
        case 0:
          return 7.5f;

        case 1:
          return 10f;

        case 2:
          return 12f;

        case 3:
          return 13.5f;

        case 4:
          return 18f;

        case 5:
          return 24f;

        case 6:
          return 36f;

        case 7:
          return 12f;

        case 8:
          return 10f;
        default:
          throw new ApplicationException(Resources.CSSException6);
        }

      // x-height units are never resolved and always throw.
      case eCSSUnit.XHeight:
        throw new ApplicationException(Resources.CSSException7);

      // These units return the number unchanged. FontUnitFromCSSValue keeps the same four units,
      // so the two results together describe the size.
      case eCSSUnit.Inch:
      case eCSSUnit.Millimeter:
      case eCSSUnit.Point:
      case eCSSUnit.Pixel:
        return cssFontSize.GetFloatValue();

      // Centimeters are not kept as a unit. The value goes through twips via UnitConverter and
      // comes back as a plain number, and FontUnitFromCSSValue reports Point for this unit.
      case eCSSUnit.Centimeter:
        return MivoVia.UnitConverter.TwipsToUnits (MivoVia.UnitConverter.CentimetersToTwips (cssFontSize.GetFloatValue()), 1);

      // Percent multiplies the parent size by the payload as stored, the same way as EM, and it
      // also throws when no parent is given.
      case eCSSUnit.Percent:
        if (parentStyle != null)
        {
          return parentStyle.FontSize * cssFontSize.GetFloatValue();
        }
        throw new ApplicationException(Resources.CSSException8);

      default:
        throw new ApplicationException(Resources.CSSException9);
      }
   }

    /// <summary>
    /// Chooses the unit that goes with the number from FontSizeFromCSSValue. The four pass-through
    /// units are kept, and every other unit, relative or enumerated, becomes Point.
    /// </summary>
    public static eCSSUnit FontUnitFromCSSValue(CSSValue cssFontSize, IStyleSheetRule parentStyle)
    {
      switch (cssFontSize.Unit)
      {
        case eCSSUnit.Inch:
        case eCSSUnit.Millimeter:
        case eCSSUnit.Point:
        case eCSSUnit.Pixel:
          return cssFontSize.Unit;
        default:
          return eCSSUnit.Point;
      }
   }

    /// <summary>
    /// Writes a font style. Italic and Oblique become enumerated payloads, Normal and Inherit
    /// become unit-only values, and unknown inputs become Inherit.
    /// </summary>
    public static CSSValue CSSValueFromFontStyle(ddFontStyleTypes fsValue)
    {
      switch(fsValue)
      {
        case ddFontStyleTypes.Inherit:
          return new CSSValue (eCSSUnit.Inherit);
        case ddFontStyleTypes.Italic:
          return new CSSValue ((int) eCSSFontStyle.Italic, eCSSUnit.Enumerated);
        case ddFontStyleTypes.Normal:
          return new CSSValue (eCSSUnit.Normal);
        case ddFontStyleTypes.Oblique:
          return new CSSValue ((int) eCSSFontStyle.Oblique, eCSSUnit.Enumerated);

        default:
          return new CSSValue (eCSSUnit.Inherit);
      }
   }

    /// <summary>
    /// Reads a font style. Normal can arrive either as the Normal unit or as the enumerated Normal
    /// payload, and both map to Normal. Any other unit or payload yields Inherit.
    /// </summary>
    public static ddFontStyleTypes FontStyleFromCSSValue(CSSValue cssVal)
    {
      switch (cssVal.Unit)
      {
      case eCSSUnit.Normal :
        return ddFontStyleTypes.Normal;

      case eCSSUnit.Enumerated :
        switch (cssVal.GetIntValue())
        {
          case (int) eCSSFontStyle.Italic:
            return ddFontStyleTypes.Italic;
          case (int) eCSSFontStyle.Normal:
            return ddFontStyleTypes.Normal;
          case (int) eCSSFontStyle.Oblique:
            return ddFontStyleTypes.Oblique;
          default :
            return ddFontStyleTypes.Inherit;
        }

    default:
        return ddFontStyleTypes.Inherit;
        }
    }

    /// <summary>
    /// Writes a font weight. Named weights other than Bold use eCSSFontWeight payloads, and numeric
    /// weights use the Integer unit so they stay distinct from the enumerated keywords.
    /// </summary>
    public static CSSValue CSSValueFromFontWeight(ddFontWeightTypes fwValue)
    {
    switch(fwValue)
    {
      case ddFontWeightTypes.Bold:
        // Bold is written as the number 700 under the Enumerated unit. FontWeightFromCSSValue
        // accepts enumerated 700 as Bold in its default branch, so Bold reads back as Bold.
        return new CSSValue (700, eCSSUnit.Enumerated);
      case ddFontWeightTypes.Bolder:
        return new CSSValue ((int) eCSSFontWeight.Bolder, eCSSUnit.Enumerated);
      case ddFontWeightTypes.Inherit:
        return new CSSValue (eCSSUnit.Inherit);
      case ddFontWeightTypes.Lighter:
        return new CSSValue ((int) eCSSFontWeight.Lighter, eCSSUnit.Enumerated);
      case ddFontWeightTypes.Normal:
        return new CSSValue (eCSSUnit.Normal);
      case ddFontWeightTypes.Weight100:
        return new CSSValue (100, eCSSUnit.Integer);
      case ddFontWeightTypes.Weight200:
        return new CSSValue (200, eCSSUnit.Integer);
      case ddFontWeightTypes.Weight300:
        return new CSSValue (300, eCSSUnit.Integer);
      case ddFontWeightTypes.Weight400:
        return new CSSValue (400, eCSSUnit.Integer);
      case ddFontWeightTypes.Weight500:
        return new CSSValue (500, eCSSUnit.Integer);
      case ddFontWeightTypes.Weight600:
        return new CSSValue (600, eCSSUnit.Integer);
      case ddFontWeightTypes.Weight700:
        return new CSSValue (700, eCSSUnit.Integer);
      case ddFontWeightTypes.Weight800:
        return new CSSValue (800, eCSSUnit.Integer);
      case ddFontWeightTypes.Weight900:
        return new CSSValue (900, eCSSUnit.Integer);

      default:
        return new CSSValue (eCSSUnit.Inherit);
      }
   }

    /// <summary>
    /// Reads a font weight. An Integer value must be an exact hundred from 100 to 900, so 450, for
    /// example, yields Inherit rather than the nearest weight.
    /// </summary>
    public static ddFontWeightTypes FontWeightFromCSSValue(CSSValue cssVal)
    {
      int nVal;

      switch (cssVal.Unit)
      {
      case eCSSUnit.Integer :
        nVal = cssVal.GetIntValue();
        switch (nVal)
        {
          case 100:
            return ddFontWeightTypes.Weight100;
          case 200:
            return ddFontWeightTypes.Weight200;
          case 300:
            return ddFontWeightTypes.Weight300;
          case 400:
            return ddFontWeightTypes.Weight400;
          case 500:
            return ddFontWeightTypes.Weight500;
          case 600:
            return ddFontWeightTypes.Weight600;
          case 700:
            return ddFontWeightTypes.Weight700;
          case 800:
            return ddFontWeightTypes.Weight800;
          case 900:
            return ddFontWeightTypes.Weight900;
          default:
            return ddFontWeightTypes.Inherit;
        }

      case eCSSUnit.Normal :
        return ddFontWeightTypes.Normal;

      // Enumerated payloads are compared against eCSSFontWeight first. Only when none matches is
      // the number 700 checked, which catches the Bold form written by CSSValueFromFontWeight.
      case eCSSUnit.Enumerated :
        nVal = cssVal.GetIntValue ();
        switch (nVal)
        {
          case (int) eCSSFontWeight.Bold:
            return ddFontWeightTypes.Bold;
          case (int) eCSSFontWeight.Bolder:
            return ddFontWeightTypes.Bolder;
          case (int) eCSSFontWeight.Lighter:
            return ddFontWeightTypes.Lighter;
          case (int) eCSSFontWeight.Normal:
            return ddFontWeightTypes.Normal;
          default :
            if (nVal == 700)
              return ddFontWeightTypes.Bold;
            else
              return ddFontWeightTypes.Inherit;
        }
      default:
        return ddFontWeightTypes.Inherit;
      }
   }

    /// <summary>
    /// Reads a foreground color. It has no enumerated branch, but any non-color unit still gives
    /// Color.Transparent.
    /// </summary>
    public static Color ForeColorFromCSSValue(CSSValue cssColor)
    {
      if (cssColor.IsColorUnit())
      {
        return cssColor.GetColorValue();
      }
      return Color.Transparent;
    }

    /// <summary>
    /// Reads text alignment from the Inherit unit or an enumerated payload. Unmatched payloads and
    /// all other units give Inherit.
    /// </summary>
    public static ddTextAlignTypes TextAlignFromCSSValue(CSSValue cssAlign)
    {
      if (cssAlign.Unit == eCSSUnit.Inherit)
        return ddTextAlignTypes.Inherit;

      if (eCSSUnit.Enumerated == cssAlign.Unit)
      {
        switch ((eCSSTextAlign)cssAlign.GetIntValue())
        {
          case eCSSTextAlign.Left:
            return ddTextAlignTypes.Left;

          case eCSSTextAlign.Right:
            return ddTextAlignTypes.Right;

          case eCSSTextAlign.Center:
            return ddTextAlignTypes.Center;

          case eCSSTextAlign.Justify:
            return ddTextAlignTypes.Justify;

          case eCSSTextAlign.MatchParent:
            return ddTextAlignTypes.Center;

          case eCSSTextAlign.Start:
            return ddTextAlignTypes.Right;

          default:
            return ddTextAlignTypes.Inherit;
        }
      }
      return ddTextAlignTypes.Inherit;
    }

    /// <summary>
    /// Writes vertical text. True becomes Upright, while None, Inherit and unknown inputs all
    /// become Mixed, so FontVerticalFromCSSValue reads an Inherit written here back as None.
    /// </summary>
    public static CSSValue CSSValueFromFontVertical(ddVerticalFontStyles cssVerticalText)
   {
      switch (cssVerticalText)
      {
        case ddVerticalFontStyles.None:
        case ddVerticalFontStyles.Inherit:
          return new CSSValue ((int) eCSSTextOrientation.Mixed, eCSSUnit.Enumerated);
        case ddVerticalFontStyles.True:
          return new CSSValue ((int) eCSSTextOrientation.Upright, eCSSUnit.Enumerated);
        default:
          return new CSSValue ((int) eCSSTextOrientation.Mixed, eCSSUnit.Enumerated);
      }
   }

  /// <summary>
  /// Packs the decoration flags into one enumerated integer with its own bit layout. For example,
  /// Underline combined with Linethrough gives 0x01 | 0x04 = 5.
  /// </summary>
  public static CSSValue CSSValueFromTextDecoration(ddTextDecorationTypes tdValue)
  {
    // The empty flag set is checked before Inherit and is written as enumerated 0. Any flags other
    // than the four tested below are dropped.
    if (tdValue == 0)
      return new CSSValue (0, eCSSUnit.Enumerated);

    if (tdValue == ddTextDecorationTypes.Inherit)
      return new CSSValue (eCSSUnit.Inherit);

    int nVal = 0;
    if ((tdValue & ddTextDecorationTypes.Blink) != 0)
      nVal |= 0x08; //blink
    if ((tdValue & ddTextDecorationTypes.Linethrough) != 0)
      nVal |= 0x04; //+linethrough
    if ((tdValue & ddTextDecorationTypes.Overline) != 0)
      nVal |= 0x02; //+overline
    if ((tdValue & ddTextDecorationTypes.Underline) != 0)
      nVal |= 0x01; //+underline


    return new CSSValue (nVal, eCSSUnit.Enumerated);
  }

    /// <summary>
    /// Casts the stored integer straight to the enum, with no remapping from the bit layout built
    /// by CSSValueFromTextDecoration. Only the None unit is handled separately.
    /// </summary>
    public static ddTextDecorationTypes TextDecorationFromCSSValue(CSSValue cssTD)
    {
      if (eCSSUnit.None == cssTD.Unit)
        return ddTextDecorationTypes.None;
      return (ddTextDecorationTypes)cssTD.GetIntValue();
    }

   /// <summary>
   /// A None unit gives None. Any other value is cast unchecked from its integer payload, so an
   /// out-of-range number comes through as an undefined enum value.
   /// </summary>
   public static ddShrinkToFitTypes ShrinkToFitFromCSSValue(CSSValue cssSTF)
    {
      if (eCSSUnit.None == cssSTF.Unit)
        return ddShrinkToFitTypes.None;
      return (ddShrinkToFitTypes)cssSTF.GetIntValue();
    }

    /// <summary>
    /// Follows the same pattern as the shrink-to-fit reader, except that a None unit means Auto.
    /// </summary>
    public static ddKinsokuTypes KinsokuFromCSSValue(CSSValue cssSTF)
    {
      if (eCSSUnit.None == cssSTF.Unit)
        return ddKinsokuTypes.Auto;
      return (ddKinsokuTypes)cssSTF.GetIntValue();
    }

  /// <summary>
  /// Writes text alignment for the five named values, and anything else becomes the Inherit unit.
  /// </summary>
  public static CSSValue CSSValueFromTextAlign(ddTextAlignTypes taValue)
    {
      switch(taValue)
      {
        case ddTextAlignTypes.Center:
          return new CSSValue ((int) eCSSTextAlign.Center, eCSSUnit.Enumerated);
        case ddTextAlignTypes.Inherit:
          return new CSSValue (eCSSUnit.Inherit);
        case ddTextAlignTypes.Justify:
          return new CSSValue ((int) eCSSTextAlign.Justify, eCSSUnit.Enumerated);
        case ddTextAlignTypes.Left:
          return new CSSValue ((int) eCSSTextAlign.Left, eCSSUnit.Enumerated);
        case ddTextAlignTypes.Right:
          return new CSSValue ((int) eCSSTextAlign.Right, eCSSUnit.Enumerated);

        default:
          return new CSSValue (eCSSUnit.Inherit);
      }
   }

    /// <summary>
    /// Writes text justification by casting between enums with the same member names. Unknown
    /// inputs give Inherit, which TextJustifyFromCSSValue reads back as Auto.
    /// </summary>
    public static CSSValue CSSValueFromTextJustify(ddTextJustifyTypes value)
    {
        switch (value)
        {
          case ddTextJustifyTypes.Auto:
          return new CSSValue((int)TextJustifyTypes.Auto, eCSSUnit.Enumerated);
          case ddTextJustifyTypes.Distribute:
          return new CSSValue((int)TextJustifyTypes.Distribute, eCSSUnit.Enumerated);
          case ddTextJustifyTypes.Distribute_all_lines:
          return new CSSValue((int)TextJustifyTypes.Distribute_all_lines, eCSSUnit.Enumerated);
          case ddTextJustifyTypes.Inter_ideograph:
          return new CSSValue((int)TextJustifyTypes.Inter_ideograph, eCSSUnit.Enumerated);
          case ddTextJustifyTypes.Inter_word:
          return new CSSValue((int)TextJustifyTypes.Inter_word, eCSSUnit.Enumerated);
          case ddTextJustifyTypes.Newspaper:
          return new CSSValue((int)TextJustifyTypes.Newspaper, eCSSUnit.Enumerated);

          default:
            return new CSSValue (eCSSUnit.Inherit);
        }
    }

    /// <summary>
    /// Writes vertical alignment as enumerated payloads. Only Inherit and unknown inputs use the
    /// Inherit unit.
    /// </summary>
    public static CSSValue CSSValueFromVerticalAlign(ddVerticalAlignTypes vaValue)
    {
      switch(vaValue)
      {
        case ddVerticalAlignTypes.BaseLine:
          return new CSSValue ((int) eCSSVerticalAlign.BaseLine, eCSSUnit.Enumerated);
        case ddVerticalAlignTypes.Bottom:
          return new CSSValue ((int) eCSSVerticalAlign.Bottom, eCSSUnit.Enumerated);
        case ddVerticalAlignTypes.Inherit:
          return new CSSValue (eCSSUnit.Inherit);
        case ddVerticalAlignTypes.Middle:
          return new CSSValue ((int) eCSSVerticalAlign.Middle, eCSSUnit.Enumerated);
        case ddVerticalAlignTypes.Sub:
          return new CSSValue ((int) eCSSVerticalAlign.Sub, eCSSUnit.Enumerated);
        case ddVerticalAlignTypes.Super:
          return new CSSValue ((int) eCSSVerticalAlign.Super, eCSSUnit.Enumerated);
        case ddVerticalAlignTypes.TextBottom:
          return new CSSValue ((int) eCSSVerticalAlign.TextBottom, eCSSUnit.Enumerated);
        case ddVerticalAlignTypes.TextTop:
          return new CSSValue ((int) eCSSVerticalAlign.TextTop, eCSSUnit.Enumerated);
        case ddVerticalAlignTypes.Top:
          return new CSSValue ((int) eCSSVerticalAlign.Top, eCSSUnit.Enumerated);

        default:
          return new CSSValue (eCSSUnit.Inherit);
      }
   }

    /// <summary>
    /// Reads vertical alignment. The switch has no default, so unmatched payloads fall out to the
    /// final Inherit, along with every non-enumerated unit.
    /// </summary>
    public static ddVerticalAlignTypes VerticalAlignFromCSSValue(CSSValue cssVAlign)
    {
      if (eCSSUnit.Enumerated == cssVAlign.Unit)
      {
        switch ((eCSSVerticalAlign)cssVAlign.GetIntValue())
        {
          case eCSSVerticalAlign.BaseLine:
            return ddVerticalAlignTypes.BaseLine;
          case eCSSVerticalAlign.Sub:
            return ddVerticalAlignTypes.Sub;
          case eCSSVerticalAlign.Super:
            return ddVerticalAlignTypes.Super;
          case eCSSVerticalAlign.Top:
            return ddVerticalAlignTypes.Top;
          case eCSSVerticalAlign.TextTop:
            return ddVerticalAlignTypes.TextTop;
          case eCSSVerticalAlign.Middle:
            return ddVerticalAlignTypes.Middle;
          case eCSSVerticalAlign.Bottom:
            return ddVerticalAlignTypes.Bottom;
          case eCSSVerticalAlign.TextBottom:
            return ddVerticalAlignTypes.TextBottom;
        }
      }
      return ddVerticalAlignTypes.Inherit;
    }

    /// <summary>
    /// Writes wrap mode as a word-break value: CharWrap becomes BreakAll, WordWrap becomes Normal,
    /// and NoWrap becomes KeepAll.
    /// </summary>
    public static CSSValue CSSValueFromWrapMode(ddWrapModeTypes wsValue)
    {
      switch (wsValue)
      {
        case ddWrapModeTypes.Inherit:
          return new CSSValue(eCSSUnit.Inherit);
        case ddWrapModeTypes.CharWrap:
          return new CSSValue((int)eCSSWordBreak.BreakAll, eCSSUnit.Enumerated);
        case ddWrapModeTypes.WordWrap:
          return new CSSValue((int)eCSSWordBreak.Normal, eCSSUnit.Enumerated);
        case ddWrapModeTypes.NoWrap:
          return new CSSValue((int)eCSSWordBreak.KeepAll, eCSSUnit.Enumerated);

        default:
          return new CSSValue(eCSSUnit.Inherit);
      }
    }
    
    /// <summary>
    /// Writes white space. Normal is a unit-only value, while NoWrap and Pre are enumerated
    /// payloads.
    /// </summary>
    public static CSSValue CSSValueFromWhiteSpace(ddWhiteSpaceTypes wsValue)
   {
     switch(wsValue)
      {
        case ddWhiteSpaceTypes.Inherit:
          return new CSSValue (eCSSUnit.Inherit);
        case ddWhiteSpaceTypes.Normal:
          return new CSSValue (eCSSUnit.Normal);
        case ddWhiteSpaceTypes.NoWrap:
          return new CSSValue ((int) eCSSWhiteSpace.NoWrap, eCSSUnit.Enumerated);
        case ddWhiteSpaceTypes.Pre:
          return new CSSValue ((int) eCSSWhiteSpace.Pre, eCSSUnit.Enumerated);

        default:
          return new CSSValue (eCSSUnit.Inherit);
      }
    }

    /// <summary>
    /// Copies to the rule only what differs between the two fonts, so properties that match keep
    /// their current rule values, Inherit included. All three arguments are dereferenced and must
    /// be non-null.
    /// </summary>
    public static void SetFontDelta(IStyleSheetRule rule, Font oldFont, Font newFont)
    {
      if (oldFont.Bold != newFont.Bold)
      {
        if (newFont.Bold)
        {
          rule.FontWeight = ddFontWeightTypes.Bold;
        }
        else
        {
          rule.FontWeight = ddFontWeightTypes.Normal;
        }
      }

      if (oldFont.Italic != newFont.Italic)
      {
        if (newFont.Italic)
        {
          rule.FontStyle = ddFontStyleTypes.Italic;
        }
        else
        {
          rule.FontStyle = ddFontStyleTypes.Normal;
        }
      }

      if (oldFont.Unit != newFont.Unit)
        rule.FontUnit = newFont.Unit;

      if (oldFont.Size != newFont.Size)
        rule.FontSize = newFont.Size;

      // Line-through is toggled as a flag bit, so other decorations on the rule survive. When the
      // rule's decoration is Inherit, no masking is done; the value is rebuilt from the new font's
      // underline instead.
      if (oldFont.Strikeout != newFont.Strikeout)
      {
        if (newFont.Strikeout)
        {
          rule.TextDecoration = rule.TextDecoration | ddTextDecorationTypes.Linethrough;
        }
        else if (ddTextDecorationTypes.Inherit == rule.TextDecoration)
        {
          rule.TextDecoration = newFont.Underline ? ddTextDecorationTypes.Underline : ddTextDecorationTypes.None;
        }
        else
        {
          rule.TextDecoration = rule.TextDecoration & ~ddTextDecorationTypes.Linethrough;
        }
      }

      // Runs after the line-through step and sees its result. For example, turning both on over
      // None gives Linethrough first, then Linethrough|Underline.
      if (oldFont.Underline != newFont.Underline)
      {
        if (newFont.Underline)
        {
          rule.TextDecoration = rule.TextDecoration | ddTextDecorationTypes.Underline;
        }
        else if (ddTextDecorationTypes.Inherit == rule.TextDecoration)
        {
          // Mirrors the Inherit branch of the line-through step, rebuilding the value from the new
          // font's strikeout.
          rule.TextDecoration = newFont.Strikeout ? ddTextDecorationTypes.Linethrough : ddTextDecorationTypes.None;
        }
        else
        {
          rule.TextDecoration = rule.TextDecoration & ~ddTextDecorationTypes.Underline;
        }
      }

      if (oldFont.FontFamily.Name != newFont.FontFamily.Name)
        rule.FontFamily = newFont.FontFamily.Name;

      // The character set is stored as the decimal text of its byte value; for example, 1 becomes
      // "1".
      if (oldFont.GdiCharSet != newFont.GdiCharSet)
        rule.DdCharset = newFont.GdiCharSet.ToString();

    }

    /// <summary>
    /// Reads wrap mode from a word-break value. Unmatched payloads and other units give Inherit.
    /// </summary>
    public static ddWrapModeTypes WrapModeFromCSSValue(CSSValue cssWhiteSpace)
    {
      if (eCSSUnit.Enumerated == cssWhiteSpace.Unit)
      {
        switch ((eCSSWordBreak)cssWhiteSpace.GetIntValue())
        {
          case eCSSWordBreak.BreakAll:
            return ddWrapModeTypes.CharWrap;
          case eCSSWordBreak.Normal:
            return ddWrapModeTypes.WordWrap;
          case eCSSWordBreak.KeepAll:
            return ddWrapModeTypes.NoWrap;
        }
      }
      return ddWrapModeTypes.Inherit;
    }

    /// <summary>
    /// Reads white space. An enumerated payload other than Pre or NoWrap falls past the switch and
    /// then fails the Normal unit check, so it ends as Inherit.
    /// </summary>
    public static ddWhiteSpaceTypes WhiteSpaceFromCSSValue(CSSValue cssWhiteSpace)
    {
      if (eCSSUnit.Enumerated == cssWhiteSpace.Unit)
      {
        switch ((eCSSWhiteSpace)cssWhiteSpace.GetIntValue())
        {
          case eCSSWhiteSpace.Pre:
            return ddWhiteSpaceTypes.Pre;
          case eCSSWhiteSpace.NoWrap:
            return ddWhiteSpaceTypes.NoWrap;
        }
      }
      if (eCSSUnit.Normal == cssWhiteSpace.Unit)
        return ddWhiteSpaceTypes.Normal;

      return ddWhiteSpaceTypes.Inherit;
    }
    /// <summary>
    /// Reads text justification. Inherit, unknown payloads and other units all give Auto, so this
    /// reader never returns an inherit value.
    /// </summary>
    public static ddTextJustifyTypes TextJustifyFromCSSValue(CSSValue cssAlign)
    {
      if (cssAlign.Unit == eCSSUnit.Inherit)
        return ddTextJustifyTypes.Auto;

      if (eCSSUnit.Enumerated == cssAlign.Unit)
      {
        switch ((TextJustifyTypes)cssAlign.GetIntValue())
        {
          case TextJustifyTypes.Auto:
            return ddTextJustifyTypes.Auto;

          case TextJustifyTypes.Distribute:
            return ddTextJustifyTypes.Distribute;

          case TextJustifyTypes.Distribute_all_lines:
            return ddTextJustifyTypes.Distribute_all_lines;

          case TextJustifyTypes.Inter_ideograph:
            return ddTextJustifyTypes.Inter_ideograph;

          case TextJustifyTypes.Inter_word:
            return ddTextJustifyTypes.Inter_word;

          case TextJustifyTypes.Newspaper:
            return ddTextJustifyTypes.Newspaper;

          default:
            return ddTextJustifyTypes.Auto;
        }
      }

      return ddTextJustifyTypes.Auto;
    }

    /// <summary>
    /// Reads vertical text. The Inherit unit is kept, while unknown payloads and other units give
    /// None.
    /// </summary>
    public static ddVerticalFontStyles FontVerticalFromCSSValue(CSSValue cssVertical)
    {
      if (cssVertical.Unit == eCSSUnit.Inherit)
        return ddVerticalFontStyles.Inherit;

      if (eCSSUnit.Enumerated == cssVertical.Unit)
      {
        switch ((eCSSTextOrientation)cssVertical.GetIntValue())
        {
          case eCSSTextOrientation.Mixed :
            return ddVerticalFontStyles.None;

          case eCSSTextOrientation.Upright :
            return ddVerticalFontStyles.True;

          default:
            return ddVerticalFontStyles.None;
        }
      }

      return ddVerticalFontStyles.None;
    }
    /// <summary>
    /// Maps GDI+ units to CSS units. GraphicsUnit values without a case here, such as Display,
    /// Document or World, become Point.
    /// </summary>
    public static eCSSUnit GetCssUnit(GraphicsUnit gUnit)
    {
      switch (gUnit)
      {
        case GraphicsUnit.Point:
          return eCSSUnit.Point;
        case GraphicsUnit.Pixel:
          return eCSSUnit.Pixel;
        case GraphicsUnit.Inch:
          return eCSSUnit.Inch;
        case GraphicsUnit.Millimeter:
          return eCSSUnit.Millimeter;
        default:
          return eCSSUnit.Point;
      }
   }

    /// <summary>
    /// Reverses GetCssUnit for the same four units. Every other CSS unit, relative ones included,
    /// maps to Point, so a round trip through these two methods can change the unit.
    /// </summary>
    public static GraphicsUnit GetGraphicsUnit(eCSSUnit cssUnit)
    {
      switch (cssUnit)
      {
        case eCSSUnit.Point:
          return GraphicsUnit.Point;
        case eCSSUnit.Pixel:
          return GraphicsUnit.Pixel;
        case eCSSUnit.Inch:
          return GraphicsUnit.Inch;
        case eCSSUnit.Millimeter:
          return GraphicsUnit.Millimeter;
        default:
          return GraphicsUnit.Point;
      }
   }
    }
}
