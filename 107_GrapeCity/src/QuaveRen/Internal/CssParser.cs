/*
 * Parses CSS declaration text into a CSSDeclaration, one property at a time. The public
 * ParseDeclarationBlock loads the string into a CssScanner and loops over declarations.
 * ParseDeclaration reads `name: value [!important];` and sends known properties through
 * ParseProperty, either to a shorthand parser or to ParseSingleValueProperty; for unknown names it
 * stores the raw value text. Every value parser reads through GetToken and shares a one-token
 * pushback (m_tCurrentToken plus m_bHavePushBack), so a failed attempt can hand its token to the
 * next alternative. ParseVariant matches a token against a bit mask of allowed value kinds and a
 * keyword table, and shorthands expand into longhand values written through AppendValue.
 */
using MivoVia;
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Text;
namespace GrapeCity.QuaveRen.Internal
{
  /// <summary>
  /// Each instance keeps its scanner position and a one-token buffer in fields, and
  /// ParseDeclarationBlock re-initialises the scanner on every call, so one instance can run only
  /// one parse at a time.
  /// </summary>
  internal class CssParser
  {
    /// <summary>
    /// Holds the last token read. UngetToken does not copy it; it only flags it for replay, so the
    /// next GetToken after an unget returns this same token.
    /// </summary>
    private CssToken m_tCurrentToken;
    /// <summary>
    /// True while m_tCurrentToken is pushed back and not yet consumed; GetToken and GetURLToken
    /// clear it when they replay the token. There is only one level of pushback, so a second
    /// UngetToken before a read adds nothing.
    /// </summary>
    private bool m_bHavePushBack;
    /// <summary>
    /// Turns on lenient number handling in ParseVariant and in the Font_size case: a unitless
    /// number becomes pixels where a length is allowed, and any token may be tried as a colour. The
    /// constructor sets it false and no member of this class sets it otherwise.
    /// </summary>
    private bool m_bNavQuirkMode;
    /// <summary>
    /// Tokenizer over the current input; the public ParseDeclarationBlock calls Init on it with
    /// each new string.
    /// </summary>
    private CssScanner m_theScanner = new CssScanner();
    /// <summary>
    /// Longhand IDs for the four sides in top, right, bottom, left order. ParseBoxProperties
    /// depends on this order when it copies missing sides, and ParseBorder indexes the style, width
    /// and color arrays in parallel.
    /// </summary>
    private static eCSSProperty[] kBorderStyleIDs;
    private static eCSSProperty[] kBorderWidthIDs;
    private static eCSSProperty[] kBorderColorIDs;
    /// <summary>
    /// Width, style and color triples for one side, used by ParseBorderSide. The slot order must
    /// match the defaults there: slot 0 is width, slot 1 style, slot 2 color.
    /// </summary>
    private static eCSSProperty[] kBorderTopIDs;
    private static eCSSProperty[] kBorderRightIDs;
    private static eCSSProperty[] kBorderBottomIDs;
    private static eCSSProperty[] kBorderLeftIDs;
    /// <summary>
    /// Corner IDs in topLeft, topRight, bottomRight, bottomLeft order. Under ParseBoxProperties,
    /// two values therefore give the diagonal pairs equal values: topLeft and bottomRight take the
    /// first value, topRight and bottomLeft the second.
    /// </summary>
    private static eCSSProperty[] kBorderRadiusIDs;
    private static eCSSProperty[] kOutlineRadiusIDs;
    /// <summary>
    /// Position bit flags. kBackgroundXYPositionKTable maps position keywords to these values, and
    /// ParseBackground tests combinations of them. For example, 25 = CENTER|LEFT|RIGHT (1+8+16)
    /// marks a keyword that can be horizontal, and 6 = TOP|BOTTOM.
    /// </summary>
    private const int BG_CENTER = 1;
    private const int BG_TOP = 2;
    private const int BG_BOTTOM = 4;
    private const int BG_LEFT = 8;
    private const int BG_RIGHT = 16;
    private const int BG_CENTER1 = 32;
    private const int BG_CENTER2 = 64;
    /// <summary>
    /// Keyword table in the layout SearchKeywordTable expects: a keyword ID, then its mapped value,
    /// repeated in pairs and ended by a negative entry. The mapped values are the BG_ flags 1, 2,
    /// 4, 8 and 16.
    /// </summary>
    private static int[] kBackgroundXYPositionKTable = new int[11]
    {
      42,
      1,
      274,
      2,
      32,
      4,
      147,
      8,
      213,
      16,
      -1
    };
    /// <summary>
    /// Error code that a value parser writes to nErrorCode to ask that the whole declaration be
    /// dropped. The Display case writes the number 60001 directly instead of using this name.
    /// </summary>
    private const int NS_CSS_PARSER_DROP_DECLARATION = 60001;
    /// <summary>
    /// Bit flags for ParseVariant's aVariantMask. Callers pass the sums as numeric literals, so
    /// read a mask by splitting it into these flags; for example, 131081 = INHERIT 131072 + COLOR 8
    /// + KEYWORD 1.
    /// </summary>
    private const int VARIANT_KEYWORD = 1;
    private const int VARIANT_LENGTH = 2;
    private const int VARIANT_PERCENT = 4;
    private const int VARIANT_COLOR = 8;
    private const int VARIANT_URL = 16;
    private const int VARIANT_NUMBER = 32;
    private const int VARIANT_INTEGER = 64;
    private const int VARIANT_ANGLE = 128;
    private const int VARIANT_FREQUENCY = 256;
    private const int VARIANT_TIME = 512;
    private const int VARIANT_STRING = 1024;
    private const int VARIANT_COUNTER = 2048;
    private const int VARIANT_ATTR = 4096;
    private const int VARIANT_pIdentIFIER = 8192;
    private const int VARIANT_AUTO = 65536;
    private const int VARIANT_INHERIT = 131072;
    private const int VARIANT_NONE = 262144;
    private const int VARIANT_NORMAL = 524288;
    /// <summary>
    /// Each combined mask is the OR of single flags. For example, VARIANT_AHLP = AUTO 65536 +
    /// INHERIT 131072 + LENGTH 2 + PERCENT 4 = 196614, the literal passed for margins and for Top,
    /// Left, Right and Bottom.
    /// </summary>
    private const int VARIANT_AL = 65538;
    private const int VARIANT_LP = 6;
    private const int VARIANT_AH = 196608;
    private const int VARIANT_AHLP = 196614;
    private const int VARIANT_AHI = 196672;
    private const int VARIANT_AHK = 196609;
    private const int VARIANT_AHUK = 196625;
    private const int VARIANT_AHL = 196610;
    private const int VARIANT_AHKL = 196611;
    private const int VARIANT_HK = 131073;
    private const int VARIANT_HKF = 131329;
    private const int VARIANT_HKL = 131075;
    private const int VARIANT_HKLP = 131079;
    private const int VARIANT_HL = 131074;
    private const int VARIANT_HI = 131136;
    private const int VARIANT_HLP = 131078;
    private const int VARIANT_HLPN = 131110;
    private const int VARIANT_HLPO = 393222;
    private const int VARIANT_HTP = 131588;
    private const int VARIANT_HMK = 655361;
    private const int VARIANT_HMKI = 655425;
    private const int VARIANT_HC = 131080;
    private const int VARIANT_HCK = 131081;
    private const int VARIANT_HUO = 393232;
    private const int VARIANT_AHUO = 458768;
    private const int VARIANT_HPN = 131108;
    private const int VARIANT_HOK = 393217;
    private const int VARIANT_HN = 131104;
    private const int VARIANT_HON = 393248;
    private const int VARIANT_HOS = 394240;
    /// <summary>
    /// VARIANT_CONTENT = KEYWORD 1 + URL 16 + STRING 1024 + COUNTER 2048 + ATTR 4096 = 7185.
    /// </summary>
    private const int VARIANT_CONTENT = 7185;
    /// <summary>
    /// Fills the static property-ID arrays once, before any instance is used. The style, width and
    /// color arrays are built in locals and assigned to their fields at the end.
    /// </summary>
    static CssParser()
    {
      eCSSProperty[] styleIDs = new eCSSProperty[4]
      {
        eCSSProperty.Border_top_style,
        eCSSProperty.Border_right_style,
        eCSSProperty.Border_bottom_style,
        eCSSProperty.Border_left_style
      };
      eCSSProperty[] widthIDs = new eCSSProperty[4]
      {
        eCSSProperty.Border_top_width,
        eCSSProperty.Border_right_width,
        eCSSProperty.Border_bottom_width,
        eCSSProperty.Border_left_width
      };
      eCSSProperty[] colorIDs = new eCSSProperty[4]
      {
        eCSSProperty.Border_top_color,
        eCSSProperty.Border_right_color,
        eCSSProperty.Border_bottom_color,
        eCSSProperty.Border_left_color
      };
      CssParser.kBorderTopIDs = new eCSSProperty[3]
      {
        eCSSProperty.Border_top_width,
        eCSSProperty.Border_top_style,
        eCSSProperty.Border_top_color
      };
      CssParser.kBorderRightIDs = new eCSSProperty[3]
      {
        eCSSProperty.Border_right_width,
        eCSSProperty.Border_right_style,
        eCSSProperty.Border_right_color
      };
      CssParser.kBorderBottomIDs = new eCSSProperty[3]
      {
        eCSSProperty.Border_bottom_width,
        eCSSProperty.Border_bottom_style,
        eCSSProperty.Border_bottom_color
      };
      CssParser.kBorderLeftIDs = new eCSSProperty[3]
      {
        eCSSProperty.Border_left_width,
        eCSSProperty.Border_left_style,
        eCSSProperty.Border_left_color
      };
      CssParser.kBorderColorIDs = colorIDs;
      CssParser.kBorderRadiusIDs = new eCSSProperty[4]
      {
        eCSSProperty.border_radius_topLeft,
        eCSSProperty.border_radius_topRight,
        eCSSProperty.border_radius_bottomRight,
        eCSSProperty.border_radius_bottomLeft
      };
      CssParser.kBorderWidthIDs = widthIDs;
      CssParser.kOutlineRadiusIDs = new eCSSProperty[4]
      {
        eCSSProperty.outline_radius_topLeft,
        eCSSProperty.outline_radius_topRight,
        eCSSProperty.outline_radius_bottomRight,
        eCSSProperty.outline_radius_bottomLeft
      };
      CssParser.kBorderStyleIDs = styleIDs;
    }
    /// <summary>
    /// Starts with no pushed-back token, so the first GetToken reads from the scanner, and with
    /// quirk mode off.
    /// </summary>
    public CssParser() => this.m_bNavQuirkMode = this.m_bHavePushBack = false;

    /// <summary>
    /// Puts the next token in m_tCurrentToken, replaying a pushed-back token first. With bSkipWS,
    /// whitespace tokens are discarded, including a pushed-back one. Returns false only when
    /// neither a pushed-back token nor a new scanner token is available; nErrorCode is handed
    /// through to the scanner.
    /// </summary>
    private bool GetToken(ref int nErrorCode, bool bSkipWS)
    {
      while (this.m_bHavePushBack || this.m_theScanner.Next(ref nErrorCode, ref this.m_tCurrentToken))
      {
        this.m_bHavePushBack = false;
        if (!bSkipWS)
          return true;
        if (eCSSToken.WhiteSpace != this.m_tCurrentToken.m_ttType)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Marks m_tCurrentToken for replay. This only works for the token just read, because any read
    /// between the failed match and this call replaces m_tCurrentToken.
    /// </summary>
    private void UngetToken() => this.m_bHavePushBack = true;

    /// <summary>
    /// Returns the text of the next non-whitespace token if it is an identifier. Otherwise it
    /// returns an empty string; a non-identifier token is pushed back first, and at end of input
    /// there is nothing to push back.
    /// </summary>
    private string NextIdent(ref int nErrorCode)
    {
      if (!this.GetToken(ref nErrorCode, true))
        return string.Empty;
      if (this.m_tCurrentToken.m_ttType != eCSSToken.Ident)
      {
        this.UngetToken();
        return string.Empty;
      }
      return this.m_tCurrentToken.m_sIdent;
    }

    /// <summary>
    /// Consumes tokens up to and including aStopSymbol. Opening braces, brackets and parentheses
    /// met on the way are skipped recursively, so when skipping to '}' over `{ x } }`, the inner
    /// call eats `x }` and the outer call stops at the second '}'. End of input ends the skip
    /// silently.
    /// </summary>
    private void SkipUntil(ref int nErrorCode, char aStopSymbol)
    {
      while (this.GetToken(ref nErrorCode, true))
      {
        if (eCSSToken.Symbol != this.m_tCurrentToken.m_ttType)
          continue;
        char symbol = this.m_tCurrentToken.m_cSymbol;
        if (aStopSymbol == symbol)
          break;
        if ('{' == symbol)
          this.SkipUntil(ref nErrorCode, '}');
        else if ('[' == symbol)
          this.SkipUntil(ref nErrorCode, ']');
        else if ('(' == symbol)
          this.SkipUntil(ref nErrorCode, ')');
      }
    }

    /// <summary>
    /// Discards the rest of a bad declaration. Returns true after consuming ';', or, when
    /// bCheckForBraces is set, on a '}' that it pushes back so the block loop can see the end of
    /// the block. Bracketed groups are skipped whole, so a ';' inside `(a;b)` does not stop the
    /// skip. Returns false at end of input.
    /// </summary>
    private bool SkipDeclaration(ref int nErrorCode, bool bCheckForBraces)
    {
      while (this.GetToken(ref nErrorCode, true))
      {
        if (eCSSToken.Symbol != this.m_tCurrentToken.m_ttType)
          continue;
        char symbol = this.m_tCurrentToken.m_cSymbol;
        if (';' == symbol)
          return true;
        if (bCheckForBraces && '}' == symbol)
        {
          this.UngetToken();
          return true;
        }
        if ('{' == symbol)
          this.SkipUntil(ref nErrorCode, '}');
        else if ('(' == symbol)
          this.SkipUntil(ref nErrorCode, ')');
        else if ('[' == symbol)
          this.SkipUntil(ref nErrorCode, ']');
      }
      return false;
    }

    /// <summary>
    /// Consumes the next token only if it is aSymbol. Otherwise the token is pushed back and false
    /// is returned, leaving the input position unchanged; false is also returned at end of input.
    /// </summary>
    private bool ExpectSymbol(ref int nErrorCode, char aSymbol, bool bSkipWS)
    {
      if (this.GetToken(ref nErrorCode, bSkipWS))
      {
        if (this.m_tCurrentToken.IsSymbol(aSymbol))
          return true;
        this.UngetToken();
      }
      return false;
    }

    /// <summary>
    /// Checks, without consuming anything, that a value is complete: end of input, ';', '!' (the
    /// start of !important) and '}' all count as an end. A token that was read is always pushed
    /// back, so ParseDeclaration still reads the terminator itself.
    /// </summary>
    private bool ExpectEndProperty(ref int nErrorCode, bool bSkipWS)
    {
      if (!this.GetToken(ref nErrorCode, bSkipWS))
        return true;
      if (eCSSToken.Symbol == this.m_tCurrentToken.m_ttType && (';' == this.m_tCurrentToken.m_cSymbol || '!' == this.m_tCurrentToken.m_cSymbol || '}' == this.m_tCurrentToken.m_cSymbol))
      {
        this.UngetToken();
        return true;
      }
      this.UngetToken();
      return false;
    }

    /// <summary>
    /// Turns a number plus unit into a typed value when the unit's category (length, angle,
    /// frequency or time) is allowed by aVariantMask. For example, `12px` under mask 131075 gives
    /// Pixel 12, while `5deg` under the same mask fails because bit 128 is not set.
    /// </summary>
    private bool TranslateDimension(
      ref CSSValue aValue,
      int aVariantMask,
      float aNumber,
      string sUnit)
    {
      eCSSUnit unit;
      int variant;
      // A dimension with empty unit text takes the first allowed category in the order length,
      // angle, frequency, time, using points, degrees, hertz or seconds as its unit.
      if (sUnit.Length == 0)
      {
        if ((2 & aVariantMask) != 0)
        {
          unit = eCSSUnit.Point;
          variant = 2;
        }
        else if ((128 & aVariantMask) != 0)
        {
          unit = eCSSUnit.Degree;
          variant = 128;
        }
        else if ((256 & aVariantMask) != 0)
        {
          unit = eCSSUnit.Hertz;
          variant = 256;
        }
        else if ((512 & aVariantMask) != 0)
        {
          unit = eCSSUnit.Seconds;
          variant = 512;
        }
        else
          return false;
      }
      else
      {
        // Unit names are matched through the keyword lookup; a unit missing from this switch fails
        // the value.
        switch (KeywordLookup.LookupKeyword(sUnit))
        {
          case eCSSKeyword.Em:
            unit = eCSSUnit.EM;
            variant = 2;
            break;
          case eCSSKeyword.Ex:
            unit = eCSSUnit.XHeight;
            variant = 2;
            break;
          case eCSSKeyword.Ch:
            unit = eCSSUnit.Char;
            variant = 2;
            break;
          case eCSSKeyword.Px:
            unit = eCSSUnit.Pixel;
            variant = 2;
            break;
          case eCSSKeyword.In:
            unit = eCSSUnit.Inch;
            variant = 2;
            break;
          case eCSSKeyword.Cm:
            unit = eCSSUnit.Centimeter;
            variant = 2;
            break;
          case eCSSKeyword.Mm:
            unit = eCSSUnit.Millimeter;
            variant = 2;
            break;
          case eCSSKeyword.Pt:
            unit = eCSSUnit.Point;
            variant = 2;
            break;
          case eCSSKeyword.Pc:
            unit = eCSSUnit.Pica;
            variant = 2;
            break;
          case eCSSKeyword.Deg:
            unit = eCSSUnit.Degree;
            variant = 128;
            break;
          case eCSSKeyword.Grad:
            unit = eCSSUnit.Grad;
            variant = 128;
            break;
          case eCSSKeyword.Rad:
            unit = eCSSUnit.Radian;
            variant = 128;
            break;
          case eCSSKeyword.Hz:
            unit = eCSSUnit.Hertz;
            variant = 256;
            break;
          case eCSSKeyword.Khz:
            unit = eCSSUnit.Kilohertz;
            variant = 256;
            break;
          case eCSSKeyword.S:
            unit = eCSSUnit.Seconds;
            variant = 512;
            break;
          case eCSSKeyword.Ms:
            unit = eCSSUnit.Milliseconds;
            variant = 512;
            break;
          default:
            return false;
        }
      }
      // The switch picks a unit without looking at the mask, so the unit's category is checked
      // against the caller's mask only here.
      if ((variant & aVariantMask) != 0)
      {
        aValue.SetFloatValue(aNumber, unit);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Same as GetToken, but new tokens come from the scanner's NextURL, so the contents of url( )
    /// arrive as one token. A pushed-back token is replayed as it stands, not rescanned in URL
    /// mode.
    /// </summary>
    private bool GetURLToken(ref int nErrorCode, bool bSkipWS)
    {
      while (this.m_bHavePushBack || this.m_theScanner.NextURL(ref nErrorCode, ref this.m_tCurrentToken))
      {
        this.m_bHavePushBack = false;
        if (!bSkipWS)
          return true;
        if (eCSSToken.WhiteSpace != this.m_tCurrentToken.m_ttType)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Runs after the `url` function token. It expects '(' immediately (no whitespace skip), then a
    /// string or URL token, then ')'. The token's m_sIdent is stored with unit URL.
    /// </summary>
    private bool ParseURL(ref int nErrorCode, ref CSSValue aValue)
    {
      if (!this.ExpectSymbol(ref nErrorCode, '(', false))
        return false;
      if (!this.GetURLToken(ref nErrorCode, true))
        return false;
      if (eCSSToken.String != this.m_tCurrentToken.m_ttType && eCSSToken.URL != this.m_tCurrentToken.m_ttType)
        return false;
      string sIdent = this.m_tCurrentToken.m_sIdent;
      if (!this.ExpectSymbol(ref nErrorCode, ')', true))
        return false;
      aValue.SetStringValue(sIdent, eCSSUnit.URL);
      return true;
    }

    /// <summary>
    /// Reads one rgb() channel and the aStop symbol after it. A number is used as it stands; a
    /// percentage's m_fNumber is multiplied by 255. The result is clamped to 0..255 and then
    /// truncated, so 300 gives 255, -5 gives 0, and a percentage fraction of 0.5 gives 127.5,
    /// truncated to 127.
    /// </summary>
    private bool ParseColorComponent(ref int nErrorCode, ref int aComponent, char aStop)
    {
      if (!this.GetToken(ref nErrorCode, true))
        return false;
      float component;
      switch (this.m_tCurrentToken.m_ttType)
      {
        case eCSSToken.Number:
          component = this.m_tCurrentToken.m_fNumber;
          break;
        case eCSSToken.Percentage:
          component = this.m_tCurrentToken.m_fNumber * 255f;
          break;
        default:
          this.UngetToken();
          return false;
      }
      if (!this.ExpectSymbol(ref nErrorCode, aStop, true))
        return false;
      if (component < 0.0f)
        component = 0.0f;
      if (component > 255f)
        component = 255f;
      aComponent = (int) component;
      return true;
    }

    /// <summary>
    /// Accepts three colour forms: an ID token read as hex `#...`, an identifier read as a colour
    /// name or system-colour keyword, or rgb(r, g, b). Each form is stored with a unit that names
    /// the form, together with its source text.
    /// </summary>
    private bool ParseColor(ref int nErrorCode, ref CSSValue aValue)
    {
      if (!this.GetToken(ref nErrorCode, true))
        return false;
      Color color = Color.Transparent;
      switch (this.m_tCurrentToken.m_ttType)
      {
        case eCSSToken.ID:
          bool bHexFailed = false;
          // ToColor reports bad input by throwing, so the catch turns the exception into the parse
          // result for the hex form.
          try
          {
            color = GrapeCity.QuaveRen.Rendering.Tools.ColorExtension.ToColor("#" + this.m_tCurrentToken.m_sIdent);
          }
          catch (Exception)
          {
            bHexFailed = true;
          }
          if (!bHexFailed)
          {
            aValue.SetColorValue(eCSSUnit.Color_Hex, color, "#" + this.m_tCurrentToken.m_sIdent);
            return true;
          }
          return false;
        case eCSSToken.Ident:
          bool bNameFailed = false;
          try
          {
            color = GrapeCity.QuaveRen.Rendering.Tools.ColorExtension.ToColor(this.m_tCurrentToken.m_sIdent);
          }
          catch (Exception)
          {
            bNameFailed = true;
          }
          if (!bNameFailed)
          {
            aValue.SetColorValue(eCSSUnit.Color_Name, color, this.m_tCurrentToken.m_sIdent);
            return true;
          }
          // Names that ToColor rejects are tried as system-colour keywords. kColorKTable maps the
          // keyword to a KnownColor number, which ColorHelper converts to ARGB.
          eCSSKeyword aKeyword = KeywordLookup.LookupKeyword(this.m_tCurrentToken.m_sIdent);
          if (-1 < (int) aKeyword)
          {
            int tableIndex = CssParser.SearchKeywordTable(aKeyword, CssTables.kColorKTable);
            if (tableIndex > 0)
            {
              int knownColor = CssTables.kColorKTable[tableIndex];
              aValue.SetColorValue(eCSSUnit.Color_System, Color.FromArgb((int) ColorHelper.KnownColorToArgb((KnownColor) knownColor)), this.m_tCurrentToken.m_sIdent);
              return true;
            }
          }
          break;
        case eCSSToken.Function:
          if (string.Compare(this.m_tCurrentToken.m_sIdent, "rgb", true, CultureInfo.InvariantCulture) != 0)
            break;
          int red = 0;
          int green = 0;
          int blue = 0;
          // Red and green must each be followed by ',', and blue by ')'. Any failure returns false
          // at once.
          if (!this.ExpectSymbol(ref nErrorCode, '(', false) || !this.ParseColorComponent(ref nErrorCode, ref red, ',') || !this.ParseColorComponent(ref nErrorCode, ref green, ',') || !this.ParseColorComponent(ref nErrorCode, ref blue, ')'))
            return false;
          color = Color.FromArgb(red, green, blue);
          // The stored text is rebuilt from the clamped integers, so rgb(300, 0, 50%) is stored as
          // `rgb(255,0,127)`.
          aValue.SetColorValue(eCSSUnit.Color_RGBFunc, color, "rgb(" + red.ToString() + "," + green.ToString() + "," + blue.ToString() + ")");
          return true;
      }
      // Other token kinds, functions other than rgb, and identifiers that are neither a colour
      // name nor a system colour are pushed back for the caller.
      this.UngetToken();
      return false;
    }

    /// <summary>
    /// Always returns false, so ParseVariant never accepts attr() through the ATTR bit.
    /// </summary>
    private bool ParseAttr(ref int nErrorCode, ref CSSValue aValue) => false;

    /// <summary>
    /// Scans a table of keyword/value pairs ended by a negative entry, and returns the index of the
    /// value that follows the matching keyword, or -1. With the table {k1, v1, k2, v2, -1} and
    /// input k2 it returns 3. A match is never at index 0, which is why callers test for an index
    /// above 0. The table must contain the negative end marker.
    /// </summary>
    internal static int SearchKeywordTable(
      eCSSKeyword aKeyword,
      int[] aKeywordTable)
    {
      int index;
      for (index = 0; 0 <= aKeywordTable[index]; ++index)
      {
        if (aKeyword == (eCSSKeyword) aKeywordTable[index++])
          return index;
      }
      return -1;
    }

    /// <summary>
    /// Reads one token and accepts it as the first kind in aVariantMask that it matches, in this
    /// fixed priority: auto/inherit/none/normal, table keyword, dimension, percent, number,
    /// integer, URL, colour, string, identifier. Because NUMBER is tested before INTEGER, a mask
    /// with both yields a float. On failure the token is pushed back, so the caller can try
    /// something else with it.
    /// </summary>
    private bool ParseVariant(
      ref int nErrorCode,
      ref CSSValue aValue,
      int aVariantMask,
      int[] aKeywordTable)
    {
      if (!this.GetToken(ref nErrorCode, true))
        return false;
      // 983041 = AUTO|INHERIT|NONE|NORMAL|KEYWORD. An identifier is looked up as a keyword only
      // when one of these bits is set.
      if ((aVariantMask & 983041) != 0 && eCSSToken.Ident == this.m_tCurrentToken.m_ttType)
      {
        eCSSKeyword eCssKeyword = KeywordLookup.LookupKeyword(this.m_tCurrentToken.m_sIdent);
        if (-1 < (int) eCssKeyword)
        {
          if ((aVariantMask & 65536) != 0 && eCSSKeyword.Auto == eCssKeyword)
          {
            aValue.SetAutoValue();
            return true;
          }
          if ((aVariantMask & 131072) != 0 && eCSSKeyword.Inherit == eCssKeyword)
          {
            aValue.SetInheritValue();
            return true;
          }
          if ((aVariantMask & 262144) != 0 && eCSSKeyword.None == eCssKeyword)
          {
            aValue.SetNoneValue();
            return true;
          }
          if ((aVariantMask & 524288) != 0 && eCSSKeyword.Normal == eCssKeyword)
          {
            aValue.SetNormalValue();
            return true;
          }
          // A keyword found in the table is stored as the table's mapped value with unit
          // Enumerated, not as its keyword ID.
          if ((aVariantMask & 1) != 0)
          {
            int tableIndex = CssParser.SearchKeywordTable(eCssKeyword, aKeywordTable);
            if (0 < tableIndex)
            {
              aValue.SetIntValue(aKeywordTable[tableIndex], eCSSUnit.Enumerated);
              return true;
            }
          }
        }
      }
      // 898 = LENGTH|ANGLE|FREQUENCY|TIME. A dimension token is decided entirely by
      // TranslateDimension, and no later branch sees it.
      if ((aVariantMask & 898) != 0 && this.m_tCurrentToken.IsDimension())
        return this.TranslateDimension(ref aValue, aVariantMask, this.m_tCurrentToken.m_fNumber, this.m_tCurrentToken.m_sIdent);
      if ((aVariantMask & 4) != 0 && eCSSToken.Percentage == this.m_tCurrentToken.m_ttType)
      {
        aValue.SetPercentValue(this.m_tCurrentToken.m_fNumber);
        return true;
      }
      if ((aVariantMask & 32) != 0 && eCSSToken.Number == this.m_tCurrentToken.m_ttType)
      {
        aValue.SetFloatValue(this.m_tCurrentToken.m_fNumber, eCSSUnit.Number);
        return true;
      }
      // Reached only when NUMBER is not in the mask. A number token matches only if the scanner
      // marked its integer form as valid.
      if ((aVariantMask & 64) != 0 && eCSSToken.Number == this.m_tCurrentToken.m_ttType && this.m_tCurrentToken.m_bIntegerValid)
      {
        aValue.SetIntValue(this.m_tCurrentToken.m_nInteger, eCSSUnit.Integer);
        return true;
      }
      // In quirk mode a unitless number stands for pixels wherever a length is allowed, so `10`
      // becomes 10px.
      if (this.m_bNavQuirkMode && (aVariantMask & 2) != 0 && eCSSToken.Number == this.m_tCurrentToken.m_ttType)
      {
        aValue.SetFloatValue(this.m_tCurrentToken.m_fNumber, eCSSUnit.Pixel);
        return true;
      }
      if ((aVariantMask & 16) != 0 && eCSSToken.Function == this.m_tCurrentToken.m_ttType && this.m_tCurrentToken.m_sIdent == "url")
        return this.ParseURL(ref nErrorCode, ref aValue);
      // The colour branch pushes the token back and lets ParseColor read it again. In quirk mode
      // every token is offered to ParseColor.
      if ((aVariantMask & 8) != 0 && (this.m_bNavQuirkMode || eCSSToken.ID == this.m_tCurrentToken.m_ttType || eCSSToken.Ident == this.m_tCurrentToken.m_ttType || eCSSToken.Function == this.m_tCurrentToken.m_ttType && string.Compare(this.m_tCurrentToken.m_sIdent, "rgb", true, CultureInfo.InvariantCulture) == 0))
      {
        this.UngetToken();
        return this.ParseColor(ref nErrorCode, ref aValue);
      }
      // A quoted string is stored with its own quote character around it; a plain number is stored
      // as its float text.
      if ((aVariantMask & 1024) != 0)
      {
        if (eCSSToken.String == this.m_tCurrentToken.m_ttType)
        {
          StringBuilder stringBuilder = new StringBuilder(20);
          stringBuilder.Append(this.m_tCurrentToken.m_cSymbol);
          stringBuilder.Append(this.m_tCurrentToken.m_sIdent);
          stringBuilder.Append(this.m_tCurrentToken.m_cSymbol);
          aValue.SetStringValue(stringBuilder.ToString(), eCSSUnit.String);
          return true;
        }
        if (eCSSToken.Number == this.m_tCurrentToken.m_ttType)
        {
          aValue.SetStringValue(this.m_tCurrentToken.m_fNumber.ToString(), eCSSUnit.String);
          return true;
        }
      }
      if ((aVariantMask & 8192) != 0 && eCSSToken.Ident == this.m_tCurrentToken.m_ttType)
      {
        aValue.SetStringValue(this.m_tCurrentToken.m_sIdent, eCSSUnit.String);
        return true;
      }
      if ((aVariantMask & 2048) != 0 && eCSSToken.Function == this.m_tCurrentToken.m_ttType && (this.m_tCurrentToken.m_sIdent == "counter" || this.m_tCurrentToken.m_sIdent == "counters"))
        return false;
      if ((aVariantMask & 4096) != 0 && eCSSToken.Function == this.m_tCurrentToken.m_ttType && this.m_tCurrentToken.m_sIdent == "attr" && this.ParseAttr(ref nErrorCode, ref aValue))
        return true;
      // Nothing matched, so the token goes back to the caller.
      this.UngetToken();
      return false;
    }

    /// <summary>
    /// Builds a comma-separated font family list. Words within one family are joined by a single
    /// space, quoted names keep their quotes, and at-keywords get a leading '@'; for example,
    /// `Times  New Roman, 'A B', serif` gives `Times New Roman,'A B',serif`. inherit is special
    /// only as the first item. Parsing stops at the first token that is none of these, which is
    /// pushed back, and the call fails if nothing was collected.
    /// </summary>
    private bool ParseFamily(ref int nErrorCode, ref CSSValue aValue)
    {
      StringBuilder sbResult = new StringBuilder(20);
      bool bFirst = true;
      while (true)
      {
        // The scanner flag is set only for the read that starts an item; the continuation reads
        // below use normal scanning.
        this.m_theScanner.bReadingStrValue = true;
        bool bHaveToken = this.GetToken(ref nErrorCode, true);
        this.m_theScanner.bReadingStrValue = false;
        if (!bHaveToken)
          break;
        if (eCSSToken.Ident == this.m_tCurrentToken.m_ttType)
        {
          if (bFirst)
          {
            if (this.m_tCurrentToken.m_sIdent == "inherit")
            {
              aValue.SetInheritValue();
              return true;
            }
          }
          else
            sbResult.Append(',');
          sbResult.Append(this.m_tCurrentToken.m_sIdent);
          // Reads without skipping whitespace so the gaps between words can be seen. On whitespace
          // it peeks at the next non-whitespace token. If that token is an identifier, one space
          // is appended and the loop reads the identifier again from the pushback; otherwise the
          // peeked token stays pushed back and the family ends.
          while (this.GetToken(ref nErrorCode, false))
          {
            // Identifiers with no whitespace between them are joined directly, with nothing added.
            if (this.m_tCurrentToken.m_ttType == eCSSToken.Ident)
            {
              sbResult.Append(this.m_tCurrentToken.m_sIdent);
              continue;
            }
            if (eCSSToken.WhiteSpace != this.m_tCurrentToken.m_ttType)
            {
              this.UngetToken();
              break;
            }
            if (!this.GetToken(ref nErrorCode, true))
              break;
            this.UngetToken();
            if (this.m_tCurrentToken.m_ttType != eCSSToken.Ident)
              break;
            sbResult.Append(' ');
          }
          bFirst = false;
        }
        else if (eCSSToken.String == this.m_tCurrentToken.m_ttType)
        {
          if (!bFirst)
            sbResult.Append(',');
          sbResult.Append(this.m_tCurrentToken.m_cSymbol);
          sbResult.Append(this.m_tCurrentToken.m_sIdent);
          sbResult.Append(this.m_tCurrentToken.m_cSymbol);
          bFirst = false;
        }
        else if (eCSSToken.Symbol == this.m_tCurrentToken.m_ttType)
        {
          // A comma only separates items; the comma itself is written before the next item. Any
          // other symbol ends the list.
          if (',' != this.m_tCurrentToken.m_cSymbol)
          {
            this.UngetToken();
            break;
          }
        }
        else if (eCSSToken.AtKeyword == this.m_tCurrentToken.m_ttType)
        {
          if (!bFirst)
            sbResult.Append(',');
          sbResult.Append('@');
          sbResult.Append(this.m_tCurrentToken.m_sIdent);
          bFirst = false;
        }
        else
        {
          this.UngetToken();
          break;
        }
      }
      if (sbResult.Length == 0)
        return false;
      aValue.SetStringValue(sbResult.ToString(), eCSSUnit.String);
      return true;
    }

    /// <summary>
    /// Reads one identifier and accepts it only if it is in aKeywordTable, storing the mapped value
    /// as Enumerated. An identifier that does not match is pushed back here; a non-identifier is
    /// already pushed back by NextIdent.
    /// </summary>
    private bool ParseEnum(ref int nErrorCode, ref CSSValue aValue, int[] aKeywordTable)
    {
      string ident = this.NextIdent(ref nErrorCode);
      if (ident.Length != 0)
      {
        eCSSKeyword eCssKeyword = KeywordLookup.LookupKeyword(ident);
        if (-1 < (int) eCssKeyword)
        {
          int tableIndex = CssParser.SearchKeywordTable(eCssKeyword, aKeywordTable);
          if (0 < tableIndex)
          {
            aValue.SetIntValue(aKeywordTable[tableIndex], eCSSUnit.Enumerated);
            return true;
          }
        }
        this.UngetToken();
      }
      return false;
    }

    /// <summary>
    /// Mask 655425 = NORMAL|INHERIT|INTEGER|KEYWORD. Integers are accepted only from 100 to 900 in
    /// steps of 100, so 700 passes while 450 and 1000 fail.
    /// </summary>
    private bool ParseFontWeight(ref int nErrorCode, ref CSSValue aValue)
    {
      if (this.ParseVariant(ref nErrorCode, ref aValue, 655425, CssTables.kFontWeightKTable))
      {
        if (eCSSUnit.Integer == aValue.Unit)
        {
          int intValue = aValue.GetIntValue();
          if (100 <= intValue && intValue <= 900)
            return intValue % 100 == 0;
        }
        else
          return true;
      }
      return false;
    }

    /// <summary>
    /// Mask 393217 = INHERIT|NONE|KEYWORD. A keyword may be followed by up to three more keywords
    /// from the same table, and all their mapped values are combined with bitwise OR into one
    /// Enumerated value.
    /// </summary>
    private bool ParseTextDecoration(ref int nErrorCode, ref CSSValue aValue)
    {
      if (this.ParseVariant(ref nErrorCode, ref aValue, 393217, CssTables.kTextDecorationKTable))
      {
        if (eCSSUnit.Enumerated == aValue.Unit)
        {
          int decoration = aValue.GetIntValue();
          CSSValue nextValue = new CSSValue();
          for (int index = 0; index < 3; ++index)
          {
            if (this.ParseEnum(ref nErrorCode, ref nextValue, CssTables.kTextDecorationKTable))
              decoration = decoration | nextValue.GetIntValue();
            else
              break;
          }
          aValue.SetIntValue(decoration, eCSSUnit.Enumerated);
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Works like ParseVariant, but a negative number, length or percentage is rejected after
    /// parsing. Other kinds, such as keywords, auto and inherit, pass unchanged.
    /// </summary>
    private bool ParsePositiveVariant(
      ref int nErrorCode,
      ref CSSValue aValue,
      int aVariantMask,
      int[] aKeywordTable)
    {
      if (this.ParseVariant(ref nErrorCode, ref aValue, aVariantMask, aKeywordTable))
      {
        if (eCSSUnit.Number == aValue.Unit || aValue.IsLengthUnit())
        {
          if (aValue.GetFloatValue() < 0.0f)
            return false;
        }
        else if (eCSSUnit.Percent == aValue.Unit)
        {
          if (aValue.GetPercentValue() < 0.0f)
            return false;
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Public entry point that parses the string as a bare declaration list with no surrounding
    /// braces. A null or empty string succeeds without touching pDeclaration; otherwise a null
    /// pDeclaration throws ArgumentNullException. Each declaration that parses is appended to
    /// pDeclaration.
    /// </summary>
    public bool ParseDeclarationBlock(
      string sCSSDeclarationBlock,
      CSSDeclaration pDeclaration)
    {
      int nErrorCode = 0;
      if (sCSSDeclarationBlock == null || sCSSDeclarationBlock.Length == 0)
        return true;
      this.m_theScanner.Init(sCSSDeclarationBlock);
      while (this.GetToken(ref nErrorCode, true))
      {
        // HTML comment tokens between declarations are skipped; any other token is pushed back for
        // the declaration loop.
        if (eCSSToken.HTMLComment == this.m_tCurrentToken.m_ttType)
          continue;
        this.UngetToken();
        if (!this.ParseDeclarationBlock(ref nErrorCode, false, pDeclaration))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Parses declarations until input ends or, with bCheckForBraces, until the closing '}'. A
    /// declaration that fails is skipped up to its ';', so one bad declaration does not stop the
    /// rest, and values already appended stay in pDeclaration.
    /// </summary>
    private bool ParseDeclarationBlock(
      ref int nErrorCode,
      bool bCheckForBraces,
      CSSDeclaration pDeclaration)
    {
      if (bCheckForBraces && !this.ExpectSymbol(ref nErrorCode, '{', true))
        return false;
      if (pDeclaration == null)
        throw new ArgumentNullException(Resources.pDeclaration_null_Exception);
      while (true)
      {
        int nChangeHint = 0;
        if (this.ParseDeclaration(ref nErrorCode, pDeclaration, bCheckForBraces, ref nChangeHint))
          continue;
        // SkipDeclaration returns false only at end of input, and that ends the block with
        // success.
        if (!this.SkipDeclaration(ref nErrorCode, bCheckForBraces))
          return true;
        // In brace mode a '}' pushed back by SkipDeclaration is consumed here and closes the
        // block.
        if (bCheckForBraces && this.ExpectSymbol(ref nErrorCode, '}', true))
          return true;
      }
    }

    /// <summary>
    /// Parses one `name: value [!important]` declaration; stray ';' tokens before the name are
    /// skipped. Returns true when the value was stored and properly ended by ';', by a '}' pushed
    /// back in brace mode, or by end of input outside brace mode. False leaves the cleanup to
    /// SkipDeclaration.
    /// </summary>
    private bool ParseDeclaration(
      ref int nErrorCode,
      CSSDeclaration pDeclaration,
      bool bCheckForBraces,
      ref int nChangeHint)
    {
      string sIdent;
      while (true)
      {
        if (!this.GetToken(ref nErrorCode, true))
          return false;
        if (eCSSToken.Ident == this.m_tCurrentToken.m_ttType)
        {
          sIdent = this.m_tCurrentToken.m_sIdent;
          break;
        }
        if (!this.m_tCurrentToken.IsSymbol(';'))
        {
          this.UngetToken();
          return false;
        }
      }
      // The property name is resolved only after the ':' is seen. An unrecognised name keeps its
      // raw value text through ParseUnknownPropertyValue and always counts as success.
      if (!this.ExpectSymbol(ref nErrorCode, ':', true))
        return false;
      eCSSProperty eCssProperty = CssTables.LookupProperty(sIdent);
      if (eCSSProperty.Unknown == eCssProperty)
      {
        this.ParseUnknownPropertyValue(ref nErrorCode, pDeclaration, sIdent);
        return true;
      }
      // ParseProperty has already appended the values when it returns, so a later failure here (a
      // bad !important or terminator) leaves them stored.
      if (!this.ParseProperty(ref nErrorCode, pDeclaration, eCssProperty, ref nChangeHint))
        return false;
      bool aImportant = false;
      if (!this.GetToken(ref nErrorCode, true))
        return !bCheckForBraces;
      // Only '!' followed by the identifier `important` is accepted; `! foo` fails the
      // declaration.
      if (eCSSToken.Symbol == this.m_tCurrentToken.m_ttType)
      {
        if ('!' == this.m_tCurrentToken.m_cSymbol)
        {
          if (!this.GetToken(ref nErrorCode, true))
            return false;
          if (this.m_tCurrentToken.m_ttType != eCSSToken.Ident || !(this.m_tCurrentToken.m_sIdent == "important"))
          {
            this.UngetToken();
            return false;
          }
          aImportant = true;
        }
        else
          this.UngetToken();
      }
      else
        this.UngetToken();
      // The important flag is set for the property ID that was parsed, and only after its values
      // are stored; the longhand IDs a shorthand expanded into do not get their own call.
      if (aImportant)
        pDeclaration.SetValueImportant(eCssProperty);
      if (!this.GetToken(ref nErrorCode, true))
        return !bCheckForBraces;
      // After the value only ';' may follow, or '}' in brace mode; any other token fails the
      // declaration.
      if (eCSSToken.Symbol != this.m_tCurrentToken.m_ttType)
        return false;
      if (';' == this.m_tCurrentToken.m_cSymbol)
        return true;
      if (bCheckForBraces && '}' == this.m_tCurrentToken.m_cSymbol)
      {
        this.UngetToken();
        return true;
      }
      return false;
    }

    /// <summary>
    /// Sends shorthands and multi-part properties to their own parsers, which expand into longhand
    /// values. Every other ID goes to ParseSingleValueProperty and must be followed by an end of
    /// property.
    /// </summary>
    private bool ParseProperty(
      ref int nErrorCode,
      CSSDeclaration pDeclaration,
      eCSSProperty aPropID,
      ref int nChangeHint)
    {
      switch (aPropID)
      {
        case eCSSProperty.Background:
          return this.ParseBackground(ref nErrorCode, pDeclaration, ref nChangeHint);
        case eCSSProperty.Background_position:
          return this.ParseBackgroundPosition(ref nErrorCode, pDeclaration, ref nChangeHint);
        case eCSSProperty.Border:
          return this.ParseBorder(ref nErrorCode, pDeclaration, ref nChangeHint);
        case eCSSProperty.Border_color:
          return this.ParseBorderColor(ref nErrorCode, pDeclaration, ref nChangeHint);
        case eCSSProperty.Border_spacing:
          return this.ParseBorderSpacing(ref nErrorCode, pDeclaration, ref nChangeHint);
        case eCSSProperty.Border_style:
          return this.ParseBorderStyle(ref nErrorCode, pDeclaration, ref nChangeHint);
        case eCSSProperty.Border_bottom:
          return this.ParseBorderSide(ref nErrorCode, pDeclaration, CssParser.kBorderBottomIDs, ref nChangeHint);
        case eCSSProperty.Border_left:
          return this.ParseBorderSide(ref nErrorCode, pDeclaration, CssParser.kBorderLeftIDs, ref nChangeHint);
        case eCSSProperty.Border_right:
          return this.ParseBorderSide(ref nErrorCode, pDeclaration, CssParser.kBorderRightIDs, ref nChangeHint);
        case eCSSProperty.Border_top:
          return this.ParseBorderSide(ref nErrorCode, pDeclaration, CssParser.kBorderTopIDs, ref nChangeHint);
        case eCSSProperty.Border_width:
          return this.ParseBorderWidth(ref nErrorCode, pDeclaration, ref nChangeHint);
        case eCSSProperty.outline_radius:
          return this.ParseOutlineRadius(ref nErrorCode, pDeclaration, ref nChangeHint);
        case eCSSProperty.Clip:
          return this.ParseClip(ref nErrorCode, pDeclaration, ref nChangeHint);
        case eCSSProperty.Content:
          return this.ParseContent(ref nErrorCode, pDeclaration, ref nChangeHint);
        case eCSSProperty.Counter_increment:
        case eCSSProperty.Counter_reset:
          return this.ParseCounterData(ref nErrorCode, pDeclaration, aPropID, ref nChangeHint);
        case eCSSProperty.Cue:
          return this.ParseCue(ref nErrorCode, pDeclaration, ref nChangeHint);
        // These are the parts that shorthands fill in; naming one of them directly in a
        // declaration fails it.
        case eCSSProperty.Background_x_position:
        case eCSSProperty.Background_y_position:
        case eCSSProperty.Border_x_spacing:
        case eCSSProperty.Border_y_spacing:
        case eCSSProperty.Clip_bottom:
        case eCSSProperty.Clip_left:
        case eCSSProperty.Clip_right:
        case eCSSProperty.Clip_top:
          return false;
        case eCSSProperty.Cursor:
          return this.ParseCursor(ref nErrorCode, pDeclaration, ref nChangeHint);
        case eCSSProperty.Font:
          return this.ParseFont(ref nErrorCode, pDeclaration, ref nChangeHint);
        case eCSSProperty.List_style:
          return this.ParseListStyle(ref nErrorCode, pDeclaration, ref nChangeHint);
        case eCSSProperty.Margin:
          return this.ParseMargin(ref nErrorCode, pDeclaration, ref nChangeHint);
        case eCSSProperty.Outline:
          return this.ParseOutline(ref nErrorCode, pDeclaration, ref nChangeHint);
        case eCSSProperty.Padding:
          return this.ParsePadding(ref nErrorCode, pDeclaration, ref nChangeHint);
        case eCSSProperty.Pause:
          return this.ParsePause(ref nErrorCode, pDeclaration, ref nChangeHint);
        case eCSSProperty.Play_during:
          return this.ParsePlayDuring(ref nErrorCode, pDeclaration, ref nChangeHint);
        case eCSSProperty.Play_during_flags:
        case eCSSProperty.Quotes_close:
        case eCSSProperty.Quotes_open:
          return false;
        case eCSSProperty.Quotes:
          return this.ParseQuotes(ref nErrorCode, pDeclaration, ref nChangeHint);
        case eCSSProperty.Size:
          return this.ParseSize(ref nErrorCode, pDeclaration, ref nChangeHint);
        case eCSSProperty.Size_height:
        case eCSSProperty.Size_width:
        case eCSSProperty.Text_shadow_color:
        case eCSSProperty.Text_shadow_radius:
        case eCSSProperty.Text_shadow_x:
        case eCSSProperty.Text_shadow_y:
          return false;
        case eCSSProperty.Text_shadow:
          return this.ParseTextShadow(ref nErrorCode, pDeclaration, ref nChangeHint);
        case eCSSProperty.border_radius:
          return this.ParseBorderRadius(ref nErrorCode, pDeclaration, ref nChangeHint);
        // The single value must be followed by ';', '!', '}' or end of input, so a value with
        // extra tokens, such as `width: 1px 2px`, fails the declaration.
        default:
          CSSValue aValue = new CSSValue();
          if (this.ParseSingleValueProperty(ref nErrorCode, ref aValue, aPropID) && this.ExpectEndProperty(ref nErrorCode, true))
          {
            this.AppendValue(pDeclaration, aPropID, aValue, ref nChangeHint);
            return true;
          }
          return false;
      }
    }

    /// <summary>
    /// Parses one longhand value into aValue, mostly through ParseVariant with a mask and a keyword
    /// table. Every empty table (new int[0]) is passed with a mask that lacks the KEYWORD bit, so
    /// it is never searched. Returns false for IDs this switch does not handle.
    /// </summary>
    private bool ParseSingleValueProperty(
      ref int nErrorCode,
      ref CSSValue aValue,
      eCSSProperty aPropID)
    {
      switch (aPropID)
      {
        case eCSSProperty.Azimuth:
          return this.ParseAzimuth(ref nErrorCode, ref aValue);
        case eCSSProperty.Background_attachment:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131073, CssTables.kBackgroundAttachmentKTable);
        case eCSSProperty.Background_color:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131081, CssTables.kBackgroundColorKTable);
        case eCSSProperty.Background_image:
          // 393232 = NONE|INHERIT|URL.
          return this.ParseVariant(ref nErrorCode, ref aValue, 393232, new int[0]);
        case eCSSProperty.Background_repeat:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131073, CssTables.kBackgroundRepeatKTable);
        case eCSSProperty.Background_x_position:
        case eCSSProperty.Background_y_position:
          // 131079 = INHERIT|PERCENT|LENGTH|KEYWORD; keywords map to the BG_ flags through
          // kBackgroundXYPositionKTable.
          return this.ParseVariant(ref nErrorCode, ref aValue, 131079, CssParser.kBackgroundXYPositionKTable);
        case eCSSProperty.Behavior:
          return this.ParseVariant(ref nErrorCode, ref aValue, 393232, new int[0]);
        case eCSSProperty.Border_collapse:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131073, CssTables.kBorderCollapseKTable);
        case eCSSProperty.Ddo_char_set:
          // 394240 = INHERIT|NONE|STRING; a quoted string is stored with its quotes.
          return this.ParseVariant(ref nErrorCode, ref aValue, 394240, new int[0]);
        case eCSSProperty.Border_bottom_color:
        case eCSSProperty.Border_left_color:
        case eCSSProperty.Border_right_color:
        case eCSSProperty.Border_top_color:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131081, CssTables.kBorderColorKTable);
        case eCSSProperty.Border_bottom_style:
        case eCSSProperty.Border_left_style:
        case eCSSProperty.Border_right_style:
        case eCSSProperty.Border_top_style:
          return this.ParseVariant(ref nErrorCode, ref aValue, 393217, CssTables.kBorderStyleKTable);
        case eCSSProperty.Border_bottom_width:
        case eCSSProperty.Border_left_width:
        case eCSSProperty.Border_right_width:
        case eCSSProperty.Border_top_width:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131075, CssTables.kBorderWidthKTable);
        case eCSSProperty.border_radius_topLeft:
        case eCSSProperty.border_radius_topRight:
        case eCSSProperty.border_radius_bottomLeft:
        case eCSSProperty.border_radius_bottomRight:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131078, new int[0]);
        case eCSSProperty.outline_radius_topLeft:
        case eCSSProperty.outline_radius_topRight:
        case eCSSProperty.outline_radius_bottomLeft:
        case eCSSProperty.outline_radius_bottomRight:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131078, new int[0]);
        case eCSSProperty.Bottom:
        case eCSSProperty.Left:
        case eCSSProperty.Right:
        case eCSSProperty.Top:
          // 196614 = AUTO|INHERIT|LENGTH|PERCENT, the value of VARIANT_AHLP; negative offsets are
          // allowed.
          return this.ParseVariant(ref nErrorCode, ref aValue, 196614, new int[0]);
        case eCSSProperty.Box_sizing:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131073, CssTables.kBoxSizingKTable);
        case eCSSProperty.Height:
        case eCSSProperty.Width:
          // Same mask as the offsets above, but negative values are refused.
          return this.ParsePositiveVariant(ref nErrorCode, ref aValue, 196614, new int[0]);
        case eCSSProperty.Caption_side:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131073, CssTables.kCaptionSideKTable);
        case eCSSProperty.Clear:
          return this.ParseVariant(ref nErrorCode, ref aValue, 393217, CssTables.kClearKTable);
        case eCSSProperty.Color:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131080, new int[0]);
        case eCSSProperty.Cue_after:
        case eCSSProperty.Cue_before:
          return this.ParseVariant(ref nErrorCode, ref aValue, 393232, new int[0]);
        case eCSSProperty.Direction:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131073, CssTables.kDirectionKTable);
        case eCSSProperty.Display:
          // The enumerated display values 5, 6, 7 and 9 are refused, and nErrorCode is set to the
          // drop-declaration code.
          if (this.ParseVariant(ref nErrorCode, ref aValue, 393217, CssTables.kDisplayKTable))
          {
            if (eCSSUnit.Enumerated == aValue.Unit)
            {
              switch (aValue.GetIntValue())
              {
                case 5:
                case 6:
                case 7:
                case 9:
                  nErrorCode = 60001;
                  return false;
              }
            }
            return true;
          }
          return false;
        case eCSSProperty.Elevation:
          // 131201 = INHERIT|ANGLE|KEYWORD.
          return this.ParseVariant(ref nErrorCode, ref aValue, 131201, CssTables.kElevationKTable);
        case eCSSProperty.Empty_cells:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131073, CssTables.kEmptyCellsKTable);
        case eCSSProperty.Float:
          return this.ParseVariant(ref nErrorCode, ref aValue, 393217, CssTables.kFloatKTable);
        case eCSSProperty.Float_edge:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131073, CssTables.kFloatEdgeKTable);
        case eCSSProperty.Font_family:
          return this.ParseFamily(ref nErrorCode, ref aValue);
        case eCSSProperty.Font_size:
          // 131175 = INHERIT|INTEGER|NUMBER|PERCENT|LENGTH|KEYWORD, with negatives refused. A
          // unitless number is rewritten as points, so `12` becomes 12pt; in quirk mode a bare
          // number is refused instead. The quirk test reads m_tCurrentToken, which still holds the
          // token just parsed.
          bool bParsed = this.ParsePositiveVariant(ref nErrorCode, ref aValue, 131175, CssTables.kFontSizeKTable);
          if (bParsed && this.m_bNavQuirkMode && this.m_tCurrentToken.m_ttType == eCSSToken.Number)
            return false;
          if (eCSSUnit.Number == aValue.Unit)
            aValue.SetFloatValue(aValue.GetFloatValue(), eCSSUnit.Point);
          return bParsed;
        case eCSSProperty.Font_size_adjust:
          // 393248 = NONE|INHERIT|NUMBER.
          return this.ParseVariant(ref nErrorCode, ref aValue, 393248, new int[0]);
        case eCSSProperty.Font_stretch:
          return this.ParseVariant(ref nErrorCode, ref aValue, 655361, CssTables.kFontStretchKTable);
        case eCSSProperty.Font_style:
          return this.ParseVariant(ref nErrorCode, ref aValue, 655361, CssTables.kFontStyleKTable);
        case eCSSProperty.Font_variant:
          return this.ParseVariant(ref nErrorCode, ref aValue, 655361, CssTables.kFontVariantKTable);
        case eCSSProperty.Ddo_font_vertical:
          return this.ParseVariant(ref nErrorCode, ref aValue, 655361, CssTables.kVerticalFontKTable);
        case eCSSProperty.Font_weight:
          return this.ParseFontWeight(ref nErrorCode, ref aValue);
        case eCSSProperty.Key_equivalent:
          return this.ParseVariant(ref nErrorCode, ref aValue, 393217, CssTables.kKeyEquivalentKTable);
        case eCSSProperty.Letter_spacing:
        case eCSSProperty.Word_spacing:
          // 655362 = NORMAL|INHERIT|LENGTH; negative spacing is allowed.
          return this.ParseVariant(ref nErrorCode, ref aValue, 655362, new int[0]);
        case eCSSProperty.Line_height:
          // 655398 = NORMAL|INHERIT|NUMBER|PERCENT|LENGTH, with negatives refused. Because NUMBER
          // is tested before INTEGER, both `1.5` and `2` become Number.
          return this.ParsePositiveVariant(ref nErrorCode, ref aValue, 655398, new int[0]);
        case eCSSProperty.List_style_image:
          return this.ParseVariant(ref nErrorCode, ref aValue, 393232, new int[0]);
        case eCSSProperty.List_style_position:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131073, CssTables.kListStylePositionKTable);
        case eCSSProperty.List_style_type:
          return this.ParseVariant(ref nErrorCode, ref aValue, 393217, CssTables.kListStyleKTable);
        case eCSSProperty.Margin_bottom:
        case eCSSProperty.Margin_left:
        case eCSSProperty.Margin_right:
        case eCSSProperty.Margin_top:
          return this.ParseVariant(ref nErrorCode, ref aValue, 196614, new int[0]);
        case eCSSProperty.Marker_offset:
          return this.ParseVariant(ref nErrorCode, ref aValue, 196610, new int[0]);
        case eCSSProperty.Marks:
          return this.ParseMarks(ref nErrorCode, ref aValue);
        case eCSSProperty.Max_height:
        case eCSSProperty.Max_width:
          // 393222 = NONE|INHERIT|LENGTH|PERCENT.
          return this.ParseVariant(ref nErrorCode, ref aValue, 393222, new int[0]);
        case eCSSProperty.Min_height:
        case eCSSProperty.Min_width:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131078, new int[0]);
        case eCSSProperty.Opacity:
          // 131108 = INHERIT|NUMBER|PERCENT.
          return this.ParseVariant(ref nErrorCode, ref aValue, 131108, new int[0]);
        case eCSSProperty.Orphans:
        case eCSSProperty.Widows:
          // 131136 = INHERIT|INTEGER, so only a number with a valid integer form is accepted.
          return this.ParseVariant(ref nErrorCode, ref aValue, 131136, new int[0]);
        case eCSSProperty.Outline_color:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131081, CssTables.kOutlineColorKTable);
        case eCSSProperty.Outline_style:
          return this.ParseVariant(ref nErrorCode, ref aValue, 393217, CssTables.kBorderStyleKTable);
        case eCSSProperty.Outline_width:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131075, CssTables.kBorderWidthKTable);
        case eCSSProperty.Overflow:
          // 196609 = AUTO|INHERIT|KEYWORD.
          return this.ParseVariant(ref nErrorCode, ref aValue, 196609, CssTables.kOverflowKTable);
        case eCSSProperty.Padding_bottom:
        case eCSSProperty.Padding_left:
        case eCSSProperty.Padding_right:
        case eCSSProperty.Padding_top:
          // Padding sides refuse negative lengths and percentages.
          return this.ParsePositiveVariant(ref nErrorCode, ref aValue, 131078, new int[0]);
        case eCSSProperty.Page:
          // 73728 = AUTO|IDENTIFIER; any other identifier is kept as a plain string.
          return this.ParseVariant(ref nErrorCode, ref aValue, 73728, new int[0]);
        case eCSSProperty.Page_break_after:
        case eCSSProperty.Page_break_before:
          return this.ParseVariant(ref nErrorCode, ref aValue, 196609, CssTables.kPageBreakKTable);
        case eCSSProperty.Page_break_inside:
          return this.ParseVariant(ref nErrorCode, ref aValue, 196609, CssTables.kPageBreakInsideKTable);
        case eCSSProperty.Pause_after:
        case eCSSProperty.Pause_before:
          // 131588 = INHERIT|TIME|PERCENT.
          return this.ParseVariant(ref nErrorCode, ref aValue, 131588, new int[0]);
        case eCSSProperty.Pitch:
          // 131329 = INHERIT|FREQUENCY|KEYWORD.
          return this.ParseVariant(ref nErrorCode, ref aValue, 131329, CssTables.kPitchKTable);
        case eCSSProperty.Pitch_range:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131104, new int[0]);
        case eCSSProperty.Position:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131073, CssTables.kPositionKTable);
        case eCSSProperty.Resizer:
          // 458753 = AUTO|INHERIT|NONE|KEYWORD.
          return this.ParseVariant(ref nErrorCode, ref aValue, 458753, CssTables.kResizerKTable);
        case eCSSProperty.Richness:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131104, new int[0]);
        case eCSSProperty.Speak:
          // 917505 = NORMAL|NONE|INHERIT|KEYWORD.
          return this.ParseVariant(ref nErrorCode, ref aValue, 917505, CssTables.kSpeakKTable);
        case eCSSProperty.Speak_header:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131073, CssTables.kSpeakHeaderKTable);
        case eCSSProperty.Speak_numeral:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131073, CssTables.kSpeakNumeralKTable);
        case eCSSProperty.Speak_punctuation:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131073, CssTables.kSpeakPunctuationKTable);
        case eCSSProperty.Speech_rate:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131105, CssTables.kSpeechRateKTable);
        case eCSSProperty.Stress:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131104, new int[0]);
        case eCSSProperty.Table_layout:
          return this.ParseVariant(ref nErrorCode, ref aValue, 196609, CssTables.kTableLayoutKTable);
        case eCSSProperty.Text_enable_kinsoku:
          // 65537 = AUTO|KEYWORD; inherit is not accepted here.
          return this.ParseVariant(ref nErrorCode, ref aValue, 65537, CssTables.kKinsokuKTable);
        case eCSSProperty.Text_align:
          // 132097 = INHERIT|STRING|KEYWORD, so a quoted string is also accepted and stored with
          // its quotes.
          return this.ParseVariant(ref nErrorCode, ref aValue, 132097, CssTables.kTextAlignKTable);
        case eCSSProperty.Text_justify:
          return this.ParseVariant(ref nErrorCode, ref aValue, 132097, CssTables.kTextJustifyKTable);
        case eCSSProperty.Text_decoration:
          return this.ParseTextDecoration(ref nErrorCode, ref aValue);
        case eCSSProperty.Text_indent:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131078, new int[0]);
        case eCSSProperty.Text_shrink_to_fit:
          return this.ParseVariant(ref nErrorCode, ref aValue, 1, CssTables.kShrinkToFitKTable);
        case eCSSProperty.Text_transform:
          return this.ParseVariant(ref nErrorCode, ref aValue, 393217, CssTables.kTextTransformKTable);
        case eCSSProperty.Unicode_bidi:
          return this.ParseVariant(ref nErrorCode, ref aValue, 655361, CssTables.kUnicodeBidiKTable);
        case eCSSProperty.User_focus:
          return this.ParseVariant(ref nErrorCode, ref aValue, 917505, CssTables.kUserFocusKTable);
        case eCSSProperty.User_input:
          return this.ParseVariant(ref nErrorCode, ref aValue, 458753, CssTables.kUserInputKTable);
        case eCSSProperty.User_modify:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131073, CssTables.kUserModifyKTable);
        case eCSSProperty.User_select:
          return this.ParseVariant(ref nErrorCode, ref aValue, 393217, CssTables.kUserSelectKTable);
        case eCSSProperty.Vertical_align:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131079, CssTables.kVerticalAlignKTable);
        case eCSSProperty.Visibility:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131073, CssTables.kVisibilityKTable);
        case eCSSProperty.Voice_family:
          return this.ParseFamily(ref nErrorCode, ref aValue);
        case eCSSProperty.Volume:
          // 131109 = INHERIT|NUMBER|PERCENT|KEYWORD.
          return this.ParseVariant(ref nErrorCode, ref aValue, 131109, CssTables.kVolumeKTable);
        case eCSSProperty.White_space:
          return this.ParseVariant(ref nErrorCode, ref aValue, 655361, CssTables.kWhitespaceKTable);
        case eCSSProperty.Text_wrap_mode:
          return this.ParseVariant(ref nErrorCode, ref aValue, 131073, CssTables.kWrapModeKTable);
        case eCSSProperty.Z_index:
          // 196672 = AUTO|INHERIT|INTEGER, so a number without a valid integer form is refused.
          return this.ParseVariant(ref nErrorCode, ref aValue, 196672, new int[0]);
        default:
          return false;
      }
    }

    /// <summary>
    /// Parses one to four values for a top/right/bottom/left or four-corner shorthand and expands
    /// them: one value sets all four, two set slots 0/2 and 1/3, and three copy slot 1 into slot 3.
    /// For example, `1px 2px 3px` gives top 1px, right 2px, bottom 3px, left 2px. inherit is
    /// accepted only as the sole value.
    /// </summary>
    private bool ParseBoxProperties(
      ref int nErrorCode,
      CSSDeclaration pDeclaration,
      eCSSProperty[] aPropIDs,
      ref int nChangeHint)
    {
      CSSValue[] values = new CSSValue[4];
      int count = 0;
      // Each slot is parsed with its own longhand ID, so that side's mask and table apply. Parsing
      // stops at the first value that does not match.
      for (int index = 0; index < 4 && this.ParseSingleValueProperty(ref nErrorCode, ref values[index], aPropIDs[index]); ++index)
      {
        ++count;
      }
      if (count != 0 && this.ExpectEndProperty(ref nErrorCode, true))
      {
        if (1 < count)
        {
          for (int index = 0; index < 4; ++index)
          {
            if (eCSSUnit.Inherit == values[index].Unit)
              return false;
          }
        }
        // The fill order matters: slot 3 copies slot 1, which for a single value has just been set
        // from slot 0.
        if (count < 2)
          values[1] = values[0];
        if (count < 3)
          values[2] = values[0];
        if (count < 4)
          values[3] = values[1];
        // All four longhands are always written, including the copied ones.
        for (int index = 0; index < 4; ++index)
          this.AppendValue(pDeclaration, aPropIDs[index], values[index], ref nChangeHint);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Always returns false, so a cue declaration is skipped by SkipDeclaration; the other one-line
    /// false returns below work the same way for their properties.
    /// </summary>
    private bool ParseCue(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint) => false;

    private bool ParseCursor(
      ref int nErrorCode,
      CSSDeclaration pDeclaration,
      ref int nChangeHint)
    {
      return false;
    }

    private bool ParseListStyle(
      ref int nErrorCode,
      CSSDeclaration pDeclaration,
      ref int nChangeHint)
    {
      return false;
    }

    private bool ParsePlayDuring(
      ref int nErrorCode,
      CSSDeclaration pDeclaration,
      ref int nChangeHint)
    {
      return false;
    }

    private bool ParseQuotes(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint) => false;

    private bool ParseSize(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint) => false;

    private bool ParseTextShadow(
      ref int nErrorCode,
      CSSDeclaration pDeclaration,
      ref int nChangeHint)
    {
      return false;
    }

    /// <summary>
    /// Always returns false, so an azimuth value never parses.
    /// </summary>
    private bool ParseAzimuth(ref int nErrorCode, ref CSSValue aValue) => false;

    private bool ParseContent(
      ref int nErrorCode,
      CSSDeclaration pDeclaration,
      ref int nChangeHint)
    {
      return false;
    }

    private bool ParsePause(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint) => false;

    /// <summary>
    /// Parses up to aNumIDs values in any order, each matching a different property. Each pass
    /// tries every property not yet found against the next tokens, and passes repeat until one adds
    /// nothing. Returns a bit mask of the filled slots (bit i for aPropIDs[i]), 0 if none matched,
    /// or -1 when inherit is not the lone value of slot 0.
    /// </summary>
    private int ParseChoice(
      ref int nErrorCode,
      ref CSSValue[] aValues,
      eCSSProperty[] aPropIDs,
      int aNumIDs)
    {
      // Example for border `red 1px` with width, style and color: pass 1 fails width and style on
      // `red` and matches color (mask 4); pass 2 matches width on `1px` (mask 5); pass 3 finds
      // nothing new and stops.
      int found = 0;
      for (int loop = 0; loop < aNumIDs; ++loop)
      {
        int previousFound = found;
        for (int index = 0; index < aNumIDs; ++index)
        {
          int bit = 1 << index;
          if ((found & bit) == 0 && this.ParseSingleValueProperty(ref nErrorCode, ref aValues[index], aPropIDs[index]))
            found |= bit;
        }
        if (found == previousFound)
          break;
      }
      if (0 < found)
      {
        // A lone inherit in slot 0 spreads to every slot and sets all bits. If inherit was found
        // in any other slot, alone or alongside other values, the result is -1.
        if (1 == found)
        {
          if (eCSSUnit.Inherit == aValues[0].Unit)
          {
            for (int index = 1; index < aNumIDs; ++index)
              aValues[index].SetInheritValue();
            found = (1 << aNumIDs) - 1;
          }
        }
        else
        {
          for (int index = 0; index < aNumIDs; ++index)
          {
            if (eCSSUnit.Inherit == aValues[index].Unit)
            {
              found = -1;
              break;
            }
          }
        }
      }
      return found;
    }

    private bool ParseBorderColor(
      ref int nErrorCode,
      CSSDeclaration pDeclaration,
      ref int nChangeHint)
    {
      return this.ParseBoxProperties(ref nErrorCode, pDeclaration, CssParser.kBorderColorIDs, ref nChangeHint);
    }

    /// <summary>
    /// Accepts inherit or one or two lengths (mask 131074 = INHERIT|LENGTH). Two lengths give x,
    /// then y; one value is used for both, so `3px` sets both spacings to 3px. A second value is
    /// looked for only after a length, so `inherit 2px` fails at the end check.
    /// </summary>
    private bool ParseBorderSpacing(
      ref int nErrorCode,
      CSSDeclaration pDeclaration,
      ref int nChangeHint)
    {
      CSSValue xValue = new CSSValue();
      if (!this.ParseVariant(ref nErrorCode, ref xValue, 131074, new int[0]))
        return false;
      if (xValue.IsLengthUnit())
      {
        CSSValue yValue = new CSSValue();
        if (this.ParseVariant(ref nErrorCode, ref yValue, 2, new int[0]))
        {
          if (this.ExpectEndProperty(ref nErrorCode, true))
          {
            this.AppendValue(pDeclaration, eCSSProperty.Border_x_spacing, xValue, ref nChangeHint);
            this.AppendValue(pDeclaration, eCSSProperty.Border_y_spacing, yValue, ref nChangeHint);
            return true;
          }
          return false;
        }
      }
      if (this.ExpectEndProperty(ref nErrorCode, true))
      {
        this.AppendValue(pDeclaration, eCSSProperty.Border_x_spacing, xValue, ref nChangeHint);
        this.AppendValue(pDeclaration, eCSSProperty.Border_y_spacing, xValue, ref nChangeHint);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Parses width, style and color for one side, in any order. Missing parts get defaults: width
    /// Enumerated 1, style none, color reset to an empty value. All three longhands are then
    /// written, so a side shorthand always replaces all three.
    /// </summary>
    private bool ParseBorderSide(
      ref int nErrorCode,
      CSSDeclaration pDeclaration,
      eCSSProperty[] aPropIDs,
      ref int nChangeHint)
    {
      CSSValue[] values = new CSSValue[3];
      int choice = this.ParseChoice(ref nErrorCode, ref values, aPropIDs, 3);
      if (choice >= 1 && this.ExpectEndProperty(ref nErrorCode, true))
      {
        if ((choice & 1) == 0)
          values[0].SetIntValue(1, eCSSUnit.Enumerated);
        if ((choice & 2) == 0)
          values[1].SetNoneValue();
        if ((choice & 4) == 0)
          values[2].Reset();
        for (int index = 0; index < 3; ++index)
          this.AppendValue(pDeclaration, aPropIDs[index], values[index], ref nChangeHint);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Accepts auto, inherit, or rect(top, right, bottom, left), where each edge is auto or a
    /// length (mask 65538). For auto and inherit the same value goes to all four clip longhands.
    /// </summary>
    private bool ParseClip(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
    {
      eCSSProperty[] clipIDs = new eCSSProperty[4]
      {
        eCSSProperty.Clip_top,
        eCSSProperty.Clip_right,
        eCSSProperty.Clip_bottom,
        eCSSProperty.Clip_left
      };
      if (!this.GetToken(ref nErrorCode, true))
        return false;
      if (eCSSToken.Ident == this.m_tCurrentToken.m_ttType && this.m_tCurrentToken.m_sIdent == "auto")
      {
        if (!this.ExpectEndProperty(ref nErrorCode, true))
          return false;
        CSSValue autoValue = new CSSValue(eCSSUnit.Auto);
        for (int index = 0; index < 4; ++index)
          this.AppendValue(pDeclaration, clipIDs[index], autoValue, ref nChangeHint);
        return true;
      }
      if (eCSSToken.Ident == this.m_tCurrentToken.m_ttType && this.m_tCurrentToken.m_sIdent == "inherit")
      {
        if (!this.ExpectEndProperty(ref nErrorCode, true))
          return false;
        CSSValue inheritValue = new CSSValue(eCSSUnit.Inherit);
        for (int index = 0; index < 4; ++index)
          this.AppendValue(pDeclaration, clipIDs[index], inheritValue, ref nChangeHint);
        return true;
      }
      if (eCSSToken.Function != this.m_tCurrentToken.m_ttType || !(this.m_tCurrentToken.m_sIdent == "rect"))
      {
        this.UngetToken();
        return false;
      }
      if (!this.ExpectSymbol(ref nErrorCode, '(', true))
        return true;
      CSSValue[] values = new CSSValue[4];
      for (int index = 0; index < 4; ++index)
      {
        if (!this.ParseVariant(ref nErrorCode, ref values[index], 65538, new int[0]))
          return false;
        // The commas between edges are optional because the result of this ExpectSymbol is not
        // checked.
        if (3 != index)
          this.ExpectSymbol(ref nErrorCode, ',', true);
      }
      if (!this.ExpectSymbol(ref nErrorCode, ')', true) || !this.ExpectEndProperty(ref nErrorCode, true))
        return false;
      for (int index = 0; index < 4; ++index)
        this.AppendValue(pDeclaration, clipIDs[index], values[index], ref nChangeHint);
      return true;
    }

    /// <summary>
    /// Parses the background shorthand: image, color, repeat, attachment and x/y position in any
    /// order via ParseChoice. Position keywords are then turned into Enumerated 0, 50 or 100, unset
    /// parts get defaults, and all six longhands are written.
    /// </summary>
    private bool ParseBackground(
      ref int nErrorCode,
      CSSDeclaration pDeclaration,
      ref int nChangeHint)
    {
      eCSSProperty[] aPropIDs = new eCSSProperty[6]
      {
        eCSSProperty.Background_image,
        eCSSProperty.Background_color,
        eCSSProperty.Background_repeat,
        eCSSProperty.Background_attachment,
        eCSSProperty.Background_x_position,
        eCSSProperty.Background_y_position
      };
      CSSValue[] values = new CSSValue[6];
      int choice = this.ParseChoice(ref nErrorCode, ref values, aPropIDs, 6);
      if (choice < 1 || !this.ExpectEndProperty(ref nErrorCode, true))
        return false;
      // 48 covers bits 4 and 5, the x and y position slots. Both slots use the same mask and
      // table, so a single position always lands in x and y has to be derived from it.
      if ((choice & 48) != 0)
      {
        if ((choice & 32) == 0)
        {
          // One keyword sets both axes: center gives 50/50, top 50/0, bottom 50/100, left 0/50 and
          // right 100/50, going by the BG_ flag values 1, 2, 4, 8 and 16.
          if (eCSSUnit.Enumerated == values[4].Unit)
          {
            switch (values[4].GetIntValue())
            {
              case 1:
                values[4].SetIntValue(50, eCSSUnit.Enumerated);
                values[5].SetIntValue(50, eCSSUnit.Enumerated);
                break;
              case 2:
                values[4].SetIntValue(50, eCSSUnit.Enumerated);
                values[5].SetIntValue(0, eCSSUnit.Enumerated);
                break;
              case 3:
                break;
              case 4:
                values[4].SetIntValue(50, eCSSUnit.Enumerated);
                values[5].SetIntValue(100, eCSSUnit.Enumerated);
                break;
              case 8:
                values[4].SetIntValue(0, eCSSUnit.Enumerated);
                values[5].SetIntValue(50, eCSSUnit.Enumerated);
                break;
              case 16:
                values[4].SetIntValue(100, eCSSUnit.Enumerated);
                values[5].SetIntValue(50, eCSSUnit.Enumerated);
                break;
            }
          }
          else if (eCSSUnit.Inherit == values[4].Unit)
            values[5].SetInheritValue();
          else
            values[5].SetPercentValue(0.5f);
        }
        else
        {
          // With two values, a keyword must pair with a keyword. If x is not center, left or right
          // (mask 25), it must be top or bottom; then y must not be top or bottom (mask 6), and
          // the two are swapped. For `top left`, 2&25 is 0 and 8&6 is 0, and the swap gives x 0, y
          // 0. `left right` fails because 16&24 is nonzero.
          eCSSUnit xUnit = values[4].Unit;
          eCSSUnit yUnit = values[5].Unit;
          if (eCSSUnit.Enumerated == xUnit)
          {
            if (eCSSUnit.Enumerated != yUnit)
              return false;
            int horizontal = values[4].GetIntValue();
            int vertical = values[5].GetIntValue();
            if ((horizontal & 25) != 0)
            {
              if ((vertical & 24) != 0)
                return false;
            }
            else
            {
              if ((vertical & 6) != 0)
                return false;
              int swap = horizontal;
              horizontal = vertical;
              vertical = swap;
            }
            switch (horizontal)
            {
              case 1:
                values[4].SetIntValue(50, eCSSUnit.Enumerated);
                break;
              case 8:
                values[4].SetIntValue(0, eCSSUnit.Enumerated);
                break;
              case 16:
                values[4].SetIntValue(100, eCSSUnit.Enumerated);
                break;
            }
            switch (vertical)
            {
              case 1:
                values[5].SetIntValue(50, eCSSUnit.Enumerated);
                break;
              case 2:
                values[5].SetIntValue(0, eCSSUnit.Enumerated);
                break;
              case 4:
                values[5].SetIntValue(100, eCSSUnit.Enumerated);
                break;
            }
          }
          else if (eCSSUnit.Enumerated == yUnit)
            return false;
        }
      }
      // Defaults for unset parts: image none, color Enumerated 1, repeat Enumerated 3, attachment
      // Enumerated 0, and position 0%/0% when neither axis was given.
      if ((choice & 1) == 0)
        values[0].SetNoneValue();
      if ((choice & 2) == 0)
        values[1].SetIntValue(1, eCSSUnit.Enumerated);
      if ((choice & 4) == 0)
        values[2].SetIntValue(3, eCSSUnit.Enumerated);
      if ((choice & 8) == 0)
        values[3].SetIntValue(0, eCSSUnit.Enumerated);
      if ((choice & 48) == 0)
      {
        values[4].SetPercentValue(0.0f);
        values[5].SetPercentValue(0.0f);
      }
      for (int index = 0; index < 6; ++index)
        this.AppendValue(pDeclaration, aPropIDs[index], values[index], ref nChangeHint);
      return true;
    }

    /// <summary>
    /// Writes one longhand into pDeclaration, but skips the write when the value pDeclaration
    /// already returns for aPropID compares equal with ==.
    /// </summary>
    private void AppendValue(
      CSSDeclaration pDeclaration,
      eCSSProperty aPropID,
      CSSValue aValue,
      ref int nChangeHint)
    {
      CSSValue cssValue = pDeclaration.GetValue(aPropID);
      if (aValue == cssValue)
        return;
      pDeclaration.AppendValue(aPropID, aValue);
    }

    /// <summary>
    /// Accepts inherit, none, or one or two keywords from kPageMarksKTable; two keywords are ORed
    /// into one Enumerated value. A second token that is not a marks keyword fails the value.
    /// </summary>
    private bool ParseMarks(ref int nErrorCode, ref CSSValue aValue)
    {
      if (!this.ParseVariant(ref nErrorCode, ref aValue, 393217, CssTables.kPageMarksKTable))
        return false;
      if (eCSSUnit.Enumerated != aValue.Unit)
        return true;
      if (this.ExpectEndProperty(ref nErrorCode, true))
        return true;
      CSSValue nextValue = new CSSValue();
      if (!this.ParseEnum(ref nErrorCode, ref nextValue, CssTables.kPageMarksKTable))
        return false;
      aValue.SetIntValue(aValue.GetIntValue() | nextValue.GetIntValue(), eCSSUnit.Enumerated);
      return true;
    }

    /// <summary>
    /// Parses one width/style/color set, using the top-side IDs only to choose parsers, and applies
    /// the same defaults as ParseBorderSide. The three values are then written to all four sides
    /// through the per-side ID arrays.
    /// </summary>
    private bool ParseBorder(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
    {
      eCSSProperty[] aPropIDs = new eCSSProperty[3]
      {
        eCSSProperty.Border_top_width,
        eCSSProperty.Border_top_style,
        eCSSProperty.Border_top_color
      };
      CSSValue[] values = new CSSValue[3];
      int choice = this.ParseChoice(ref nErrorCode, ref values, aPropIDs, 3);
      if (choice >= 1 && this.ExpectEndProperty(ref nErrorCode, true))
      {
        if ((choice & 1) == 0)
          values[0].SetIntValue(1, eCSSUnit.Enumerated);
        if ((choice & 2) == 0)
          values[1].SetNoneValue();
        if ((choice & 4) == 0)
          values[2].Reset();
        for (int index = 0; index < 4; ++index)
        {
          this.AppendValue(pDeclaration, CssParser.kBorderWidthIDs[index], values[0], ref nChangeHint);
          this.AppendValue(pDeclaration, CssParser.kBorderStyleIDs[index], values[1], ref nChangeHint);
          this.AppendValue(pDeclaration, CssParser.kBorderColorIDs[index], values[2], ref nChangeHint);
        }
        return true;
      }
      return false;
    }

    private bool ParseBorderStyle(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
    {
      return this.ParseBoxProperties(ref nErrorCode, pDeclaration, CssParser.kBorderStyleIDs, ref nChangeHint);
    }

    private bool ParseBorderWidth(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
    {
      return this.ParseBoxProperties(ref nErrorCode, pDeclaration, CssParser.kBorderWidthIDs, ref nChangeHint);
    }

    /// <summary>
    /// Uses the same box expansion over the corner IDs; see kBorderRadiusIDs for how two values
    /// pair diagonally.
    /// </summary>
    private bool ParseBorderRadius(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
    {
      return this.ParseBoxProperties(ref nErrorCode, pDeclaration, CssParser.kBorderRadiusIDs, ref nChangeHint);
    }

    private bool ParseOutlineRadius(
      ref int nErrorCode,
      CSSDeclaration pDeclaration,
      ref int nChangeHint)
    {
      return this.ParseBoxProperties(ref nErrorCode, pDeclaration, CssParser.kOutlineRadiusIDs, ref nChangeHint);
    }

    /// <summary>
    /// Stores the raw text of an unknown property's value under its original name, reading up to a
    /// ';' or '}', which is consumed but not included.
    /// </summary>
    private void ParseUnknownPropertyValue(
      ref int nErrorCode,
      CSSDeclaration pDeclaration,
      string sPropName)
    {
      StringBuilder sbResult = new StringBuilder(20);
      char[] stopSymbols = new char[2]{ ';', '}' };
      this.GatherAllUntil(ref nErrorCode, ref sbResult, stopSymbols);
      pDeclaration.AppendUnknownValue(sPropName, sbResult.ToString());
    }

    /// <summary>
    /// Rebuilds source text from tokens, starting with the token already in m_tCurrentToken and
    /// reading on without skipping whitespace, so spacing is kept. Numbers use float.ToString,
    /// percentages are multiplied by 100 and get '%', strings get their quotes back, and functions
    /// get '('. Stops after consuming a stop symbol or at end of input, and returns true in both
    /// cases.
    /// </summary>
    private bool GatherAllUntil(
      ref int nErrorCode,
      ref StringBuilder sbResult,
      char[] caStopSymbols)
    {
      bool bHaveToken = true;
      ArrayList stopSymbols = new ArrayList((ICollection) caStopSymbols);
      while (bHaveToken)
      {
        switch (this.m_tCurrentToken.m_ttType)
        {
          case eCSSToken.Dimension:
            sbResult.Append(this.m_tCurrentToken.m_fNumber.ToString());
            sbResult.Append(this.m_tCurrentToken.m_sIdent);
            break;
          case eCSSToken.Function:
            sbResult.Append(this.m_tCurrentToken.m_sIdent);
            sbResult.Append("(");
            break;
          case eCSSToken.ID:
            sbResult.Append('#');
            sbResult.Append(this.m_tCurrentToken.m_sIdent);
            break;
          case eCSSToken.Ident:
            sbResult.Append(this.m_tCurrentToken.m_sIdent);
            break;
          case eCSSToken.Number:
            sbResult.Append(this.m_tCurrentToken.m_fNumber.ToString());
            break;
          case eCSSToken.Percentage:
            sbResult.Append(this.m_tCurrentToken.m_fNumber * 100f);
            sbResult.Append('%');
            break;
          case eCSSToken.String:
            sbResult.Append(this.m_tCurrentToken.m_cSymbol);
            sbResult.Append(this.m_tCurrentToken.m_sIdent);
            sbResult.Append(this.m_tCurrentToken.m_cSymbol);
            break;
          case eCSSToken.Symbol:
            if (stopSymbols.Contains(this.m_tCurrentToken.m_cSymbol))
              return true;
            sbResult.Append(this.m_tCurrentToken.m_cSymbol);
            break;
          case eCSSToken.URL:
            sbResult.Append(this.m_tCurrentToken.m_sIdent);
            break;
          case eCSSToken.WhiteSpace:
            sbResult.Append(this.m_tCurrentToken.m_sIdent);
            break;
        }
        bHaveToken = this.GetToken(ref nErrorCode, false);
      }
      return true;
    }

    /// <summary>
    /// Parses the font shorthand. A lone inherit or keyword from kFontKTable sets every font
    /// longhand: inherit is copied to all nine, while a keyword goes to Font_family and the others
    /// get empty values. Otherwise the form is `[style|variant|weight|vertical]* size
    /// [/line-height] family`, and parts not given become normal.
    /// </summary>
    private bool ParseFont(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
    {
      CSSValue aValue = new CSSValue();
      if (this.ParseVariant(ref nErrorCode, ref aValue, 131073, CssTables.kFontKTable))
      {
        if (!this.ExpectEndProperty(ref nErrorCode, true))
          return false;
        if (eCSSUnit.Inherit == aValue.Unit)
        {
          this.AppendValue(pDeclaration, eCSSProperty.Font_family, aValue, ref nChangeHint);
          this.AppendValue(pDeclaration, eCSSProperty.Font_style, aValue, ref nChangeHint);
          this.AppendValue(pDeclaration, eCSSProperty.Font_variant, aValue, ref nChangeHint);
          this.AppendValue(pDeclaration, eCSSProperty.Font_weight, aValue, ref nChangeHint);
          this.AppendValue(pDeclaration, eCSSProperty.Font_size, aValue, ref nChangeHint);
          this.AppendValue(pDeclaration, eCSSProperty.Line_height, aValue, ref nChangeHint);
          this.AppendValue(pDeclaration, eCSSProperty.Font_stretch, aValue, ref nChangeHint);
          this.AppendValue(pDeclaration, eCSSProperty.Font_size_adjust, aValue, ref nChangeHint);
          this.AppendValue(pDeclaration, eCSSProperty.Ddo_font_vertical, aValue, ref nChangeHint);
        }
        else
        {
          this.AppendValue(pDeclaration, eCSSProperty.Font_family, aValue, ref nChangeHint);
          CSSValue emptyValue = new CSSValue();
          this.AppendValue(pDeclaration, eCSSProperty.Font_style, emptyValue, ref nChangeHint);
          this.AppendValue(pDeclaration, eCSSProperty.Font_variant, emptyValue, ref nChangeHint);
          this.AppendValue(pDeclaration, eCSSProperty.Font_weight, emptyValue, ref nChangeHint);
          this.AppendValue(pDeclaration, eCSSProperty.Font_size, emptyValue, ref nChangeHint);
          this.AppendValue(pDeclaration, eCSSProperty.Line_height, emptyValue, ref nChangeHint);
          this.AppendValue(pDeclaration, eCSSProperty.Font_stretch, emptyValue, ref nChangeHint);
          this.AppendValue(pDeclaration, eCSSProperty.Font_size_adjust, emptyValue, ref nChangeHint);
          this.AppendValue(pDeclaration, eCSSProperty.Ddo_font_vertical, emptyValue, ref nChangeHint);
        }
        return true;
      }
      eCSSProperty[] aPropIDs = new eCSSProperty[4]
      {
        eCSSProperty.Font_style,
        eCSSProperty.Font_variant,
        eCSSProperty.Font_weight,
        eCSSProperty.Ddo_font_vertical
      };
      int length = aPropIDs.Length;
      CSSValue[] aValues = new CSSValue[length];
      int choice = this.ParseChoice(ref nErrorCode, ref aValues, aPropIDs, length);
      // A negative choice means inherit was not alone in slot 0; inherit in slot 0 is refused as
      // well, because the keyword path above already handles a lone inherit.
      if (choice < 0 || eCSSUnit.Inherit == aValues[0].Unit)
        return false;
      for (int index = 0; index < length; ++index)
      {
        if ((choice & 1 << index) == 0)
          aValues[index].SetNormalValue();
      }
      CSSValue sizeValue = new CSSValue();
      // Size is required, with mask 7 = KEYWORD|LENGTH|PERCENT. Unlike the Font_size longhand,
      // bare numbers and inherit are not accepted here.
      if (!this.ParseVariant(ref nErrorCode, ref sizeValue, 7, CssTables.kFontSizeKTable))
        return false;
      CSSValue lineHeightValue = new CSSValue();
      if (this.ExpectSymbol(ref nErrorCode, '/', true))
      {
        // 524326 = NORMAL|NUMBER|PERCENT|LENGTH; without '/', line-height is normal. For example,
        // `12pt/1.5 Arial` gives size 12pt, line-height Number 1.5, family Arial, and normal for
        // style, variant, weight and vertical.
        if (!this.ParseVariant(ref nErrorCode, ref lineHeightValue, 524326, new int[0]))
          return false;
      }
      else
        lineHeightValue.SetNormalValue();
      // The family must come last and may not be inherit. Font_stretch and Font_size_adjust are
      // then reset to normal and none, because this form has no slot for them.
      if (!this.ParseFamily(ref nErrorCode, ref aValue) || eCSSUnit.Inherit == aValue.Unit || !this.ExpectEndProperty(ref nErrorCode, true))
        return false;
      this.AppendValue(pDeclaration, eCSSProperty.Font_family, aValue, ref nChangeHint);
      this.AppendValue(pDeclaration, eCSSProperty.Font_style, aValues[0], ref nChangeHint);
      this.AppendValue(pDeclaration, eCSSProperty.Font_variant, aValues[1], ref nChangeHint);
      this.AppendValue(pDeclaration, eCSSProperty.Font_weight, aValues[2], ref nChangeHint);
      this.AppendValue(pDeclaration, eCSSProperty.Ddo_font_vertical, aValues[3], ref nChangeHint);
      this.AppendValue(pDeclaration, eCSSProperty.Font_size, sizeValue, ref nChangeHint);
      this.AppendValue(pDeclaration, eCSSProperty.Line_height, lineHeightValue, ref nChangeHint);
      this.AppendValue(pDeclaration, eCSSProperty.Font_stretch, new CSSValue(eCSSUnit.Normal), ref nChangeHint);
      this.AppendValue(pDeclaration, eCSSProperty.Font_size_adjust, new CSSValue(eCSSUnit.None), ref nChangeHint);
      return true;
    }

    private bool ParseMargin(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
    {
      eCSSProperty[] aPropIDs = new eCSSProperty[4]
      {
        eCSSProperty.Margin_top,
        eCSSProperty.Margin_right,
        eCSSProperty.Margin_bottom,
        eCSSProperty.Margin_left
      };
      // Margin sides go through plain ParseVariant, so negative margins are allowed, unlike
      // padding.
      return this.ParseBoxProperties(ref nErrorCode, pDeclaration, aPropIDs, ref nChangeHint);
    }

    /// <summary>
    /// Parses outline color, style and width in any order. Missing parts get defaults: color
    /// Enumerated 1, style none, width Enumerated 1. All three longhands are always written.
    /// </summary>
    private bool ParseOutline(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
    {
      eCSSProperty[] aPropIDs = new eCSSProperty[3]
      {
        eCSSProperty.Outline_color,
        eCSSProperty.Outline_style,
        eCSSProperty.Outline_width
      };
      CSSValue[] values = new CSSValue[3];
      int choice = this.ParseChoice(ref nErrorCode, ref values, aPropIDs, 3);
      if (choice >= 1 && this.ExpectEndProperty(ref nErrorCode, true))
      {
        if ((choice & 1) == 0)
          values[0].SetIntValue(1, eCSSUnit.Enumerated);
        if ((choice & 2) == 0)
          values[1].SetNoneValue();
        if ((choice & 4) == 0)
          values[2].SetIntValue(1, eCSSUnit.Enumerated);
        for (int index = 0; index < 3; ++index)
          this.AppendValue(pDeclaration, aPropIDs[index], values[index], ref nChangeHint);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Always returns false, so a background-position declaration is dropped; positions are set
    /// only through the background shorthand.
    /// </summary>
    private bool ParseBackgroundPosition(
      ref int nErrorCode,
      CSSDeclaration pDeclaration,
      ref int nChangeHint)
    {
      return false;
    }

    private bool ParsePadding(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
    {
      eCSSProperty[] aPropIDs = new eCSSProperty[4]
      {
        eCSSProperty.Padding_top,
        eCSSProperty.Padding_right,
        eCSSProperty.Padding_bottom,
        eCSSProperty.Padding_left
      };
      // Padding sides go through ParsePositiveVariant, so one negative side fails the whole
      // shorthand.
      return this.ParseBoxProperties(ref nErrorCode, pDeclaration, aPropIDs, ref nChangeHint);
    }

    /// <summary>
    /// Always returns false, so counter-increment and counter-reset declarations are dropped.
    /// </summary>
    private bool ParseCounterData(
      ref int nErrorCode,
      CSSDeclaration pDeclaration,
      eCSSProperty aPropID,
      ref int nChangeHint)
    {
      return false;
    }
  }
}
