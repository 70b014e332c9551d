/*
 * Parses CSS declaration text into a CSSDeclaration, one property at a time. ParseDeclarationBlock
 * feeds the scanner, and each declaration goes through ParseDeclaration, which reads the name,
 * sends the property ID to a shorthand parser or to ParseSingleValueProperty, handles !important
 * and checks the terminator. Most values go through ParseVariant, which matches the current token
 * against a bit mask of allowed value kinds and a keyword table. All methods share one current
 * token and a one-token pushback flag, so a failed attempt usually ungets its token for the next
 * alternative. Shorthands expand into component properties, which are written through AppendValue.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Text;

namespace MivoVia
{
	/// <summary>
	/// All parsing state lives in instance fields (the scanner, the current token and the pushback
	/// flag), so calls on one instance share that state and cannot interleave.
	/// </summary>
	internal class CSSParser
	{
		/// <summary>
		/// The most recently read token. After UngetToken, the next GetToken or GetURLToken returns
		/// it again instead of reading a new one.
		/// </summary>
		private CSSToken m_tCurrentToken;
		/// <summary>
		/// Set by UngetToken. Because it is a single flag, only the latest token can be replayed,
		/// and a second UngetToken before the next read has no extra effect.
		/// </summary>
		private bool m_bHavePushBack;
		/// <summary>
		/// When set, ParseVariant accepts a bare number as a pixel length and hands any token to
		/// ParseColor when color is allowed, while font-size refuses bare numbers.
		/// </summary>
		private bool m_bNavQuirkMode;

		/// <summary>
		/// Flag values for background position keywords. They are the values stored in
		/// kBackgroundXYPositionKTable, and ParseBackground later rewrites them to 0, 50 or 100.
		/// </summary>
		private const int BG_CENTER = 1;
		private const int BG_TOP = 2;
		private const int BG_BOTTOM = 4;
		private const int BG_LEFT = 8;
		private const int BG_RIGHT = 16;
		private const int BG_CENTER1 = 32;
		private const int BG_CENTER2 = 64;

		/// <summary>
		/// Error code written into nErrorCode when a display value is recognized but the
		/// declaration must be dropped.
		/// </summary>
		private const int NS_CSS_PARSER_DROP_DECLARATION = 60001;

		/// <summary>
		/// Single bits of a variant mask passed to ParseVariant; each bit allows one kind of value
		/// token.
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
		/// Composite masks are sums of the single bits. For example, VARIANT_AL 65538 = AUTO 65536
		/// + LENGTH 2, and VARIANT_HCK 131081 = INHERIT 131072 + COLOR 8 + KEYWORD 1.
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
		/// <summary>
		/// 393222 = NONE 262144 + INHERIT 131072 + PERCENT 4 + LENGTH 2.
		/// </summary>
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
		/// 7185 = ATTR 4096 + COUNTER 2048 + STRING 1024 + URL 16 + KEYWORD 1.
		/// </summary>
		private const int VARIANT_CONTENT = 7185;

		/// <summary>
		/// Tokenizer over the text given to Init; the public entry point re-initializes it for
		/// every call.
		/// </summary>
		private CSSScanner m_theScanner = new CSSScanner();

		public CSSParser()
		{
			m_bNavQuirkMode = m_bHavePushBack = false;
		}

		/// <summary>
		/// Returns the pushed-back token if there is one, otherwise asks the scanner for the next
		/// token; with bSkipWS it keeps reading past WhiteSpace tokens. It returns false when the
		/// scanner's Next returns false, and the token read is always left in m_tCurrentToken.
		/// </summary>
		private bool GetToken(ref int nErrorCode, bool bSkipWS)
		{
			do
			{
				if (!m_bHavePushBack && !m_theScanner.Next(ref nErrorCode, ref m_tCurrentToken))
				{
					return false;
				}
				// The flag is cleared before the whitespace test, so a pushed-back WhiteSpace
				// token is dropped when bSkipWS is set, and the loop reads on.
				m_bHavePushBack = false;
			}
			while (bSkipWS && eCSSToken.WhiteSpace == m_tCurrentToken.m_ttType);
			return true;
		}

		/// <summary>
		/// Does not move the scanner; it only marks m_tCurrentToken to be handed out again.
		/// </summary>
		private void UngetToken()
		{
			m_bHavePushBack = true;
		}

		/// <summary>
		/// Returns the identifier text, or an empty string at end of input or when the next
		/// non-space token is not an identifier. In the second case the token is pushed back so the
		/// caller can try something else.
		/// </summary>
		private string NextIdent(ref int nErrorCode)
		{
			if (!GetToken(ref nErrorCode, true))
			{
				return string.Empty;
			}
			if (eCSSToken.Ident != m_tCurrentToken.m_ttType)
			{
				UngetToken();
				return string.Empty;
			}
			return m_tCurrentToken.m_sIdent;
		}

		/// <summary>
		/// Consumes tokens up to and including aStopSymbol, recursing for nested {}, [] and () so
		/// that a stop symbol inside a nested group does not end the skip. Example: skipping to ';'
		/// over a(b;c); stops at the second ';'. It ends silently at end of input.
		/// </summary>
		private void SkipUntil(ref int nErrorCode, char aStopSymbol)
		{
			while (GetToken(ref nErrorCode, true))
			{
				if (eCSSToken.Symbol == m_tCurrentToken.m_ttType)
				{
					char symbol = m_tCurrentToken.m_cSymbol;
					if (symbol == aStopSymbol)
					{
						break;
					}
					if ('{' == symbol)
					{
						SkipUntil(ref nErrorCode, '}');
					}
					else if ('[' == symbol)
					{
						SkipUntil(ref nErrorCode, ']');
					}
					else if ('(' == symbol)
					{
						SkipUntil(ref nErrorCode, ')');
					}
				}
			}
		}

		/// <summary>
		/// Discards the rest of a broken declaration. It consumes through the next ';' and skips
		/// nested groups; in brace mode it stops before a '}' and pushes it back so the block loop
		/// can see the closing brace. Returns false only when input runs out first.
		/// </summary>
		private bool SkipDeclaration(ref int nErrorCode, bool bCheckForBraces)
		{
			while (true)
			{
				if (!GetToken(ref nErrorCode, true))
				{
					return false;
				}
				if (eCSSToken.Symbol == m_tCurrentToken.m_ttType)
				{
					char symbol = m_tCurrentToken.m_cSymbol;
					if (';' == symbol)
					{
						break;
					}
					if (bCheckForBraces && '}' == symbol)
					{
						UngetToken();
						break;
					}
					if ('{' == symbol)
					{
						SkipUntil(ref nErrorCode, '}');
					}
					else if ('(' == symbol)
					{
						SkipUntil(ref nErrorCode, ')');
					}
					else if ('[' == symbol)
					{
						SkipUntil(ref nErrorCode, ']');
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Reads one token, skipping whitespace only if asked, and consumes it if it is aSymbol.
		/// Otherwise it pushes the token back and returns false; at end of input it returns false
		/// with nothing to push back.
		/// </summary>
		private bool ExpectSymbol(ref int nErrorCode, char aSymbol, bool bSkipWS)
		{
			if (!GetToken(ref nErrorCode, bSkipWS))
			{
				return false;
			}
			if (m_tCurrentToken.IsSymbol(aSymbol))
			{
				return true;
			}
			UngetToken();
			return false;
		}

		/// <summary>
		/// Checks that a value is complete without consuming anything. End of input, ';', '!' (the
		/// start of !important) and '}' count as the end and are pushed back; any other token is
		/// pushed back and fails the property.
		/// </summary>
		private bool ExpectEndProperty(ref int nErrorCode, bool bSkipWS)
		{
			if (!GetToken(ref nErrorCode, bSkipWS))
			{
				return true;
			}
			if (eCSSToken.Symbol == m_tCurrentToken.m_ttType)
			{
				if (';' == m_tCurrentToken.m_cSymbol || '!' == m_tCurrentToken.m_cSymbol || '}' == m_tCurrentToken.m_cSymbol)
				{
					UngetToken();
					return true;
				}
			}
			UngetToken();
			return false;
		}

		/// <summary>
		/// Maps a unit name to an eCSSUnit and to the variant bit it belongs to, then accepts the
		/// value only if that bit is in aVariantMask. Example: 12deg against VARIANT_HLP gives
		/// Degree with ANGLE, which that mask lacks, so the result is false. Unknown unit names
		/// return false straight from the switch.
		/// </summary>
		private bool TranslateDimension(ref CSSValue aValue, int aVariantMask, float aNumber, string sUnit)
		{
			eCSSUnit unit = eCSSUnit.Null;
			int variant = 0;
			if (sUnit.Length != 0)
			{
				switch (CSSKeywords.LookupKeyword(sUnit))
				{
					case eCSSKeyword.Em:
						unit = eCSSUnit.EM;
						variant = VARIANT_LENGTH;
						break;
					case eCSSKeyword.Ex:
						unit = eCSSUnit.XHeight;
						variant = VARIANT_LENGTH;
						break;
					case eCSSKeyword.Ch:
						unit = eCSSUnit.Char;
						variant = VARIANT_LENGTH;
						break;
					case eCSSKeyword.Px:
						unit = eCSSUnit.Pixel;
						variant = VARIANT_LENGTH;
						break;
					case eCSSKeyword.In:
						unit = eCSSUnit.Inch;
						variant = VARIANT_LENGTH;
						break;
					case eCSSKeyword.Cm:
						unit = eCSSUnit.Centimeter;
						variant = VARIANT_LENGTH;
						break;
					case eCSSKeyword.Mm:
						unit = eCSSUnit.Millimeter;
						variant = VARIANT_LENGTH;
						break;
					case eCSSKeyword.Pt:
						unit = eCSSUnit.Point;
						variant = VARIANT_LENGTH;
						break;
					case eCSSKeyword.Pc:
						unit = eCSSUnit.Pica;
						variant = VARIANT_LENGTH;
						break;
					case eCSSKeyword.Deg:
						unit = eCSSUnit.Degree;
						variant = VARIANT_ANGLE;
						break;
					case eCSSKeyword.Grad:
						unit = eCSSUnit.Grad;
						variant = VARIANT_ANGLE;
						break;
					case eCSSKeyword.Rad:
						unit = eCSSUnit.Radian;
						variant = VARIANT_ANGLE;
						break;
					case eCSSKeyword.Hz:
						unit = eCSSUnit.Hertz;
						variant = VARIANT_FREQUENCY;
						break;
					case eCSSKeyword.Khz:
						unit = eCSSUnit.Kilohertz;
						variant = VARIANT_FREQUENCY;
						break;
					case eCSSKeyword.S:
						unit = eCSSUnit.Seconds;
						variant = VARIANT_TIME;
						break;
					case eCSSKeyword.Ms:
						unit = eCSSUnit.Milliseconds;
						variant = VARIANT_TIME;
						break;
					default:
						return false;
				}
			}
			else if ((VARIANT_LENGTH & aVariantMask) != 0)
			{
				unit = eCSSUnit.Point;
				variant = VARIANT_LENGTH;
			}
			else if ((VARIANT_ANGLE & aVariantMask) != 0)
			{
				unit = eCSSUnit.Degree;
				variant = VARIANT_ANGLE;
			}
			else if ((VARIANT_FREQUENCY & aVariantMask) != 0)
			{
				unit = eCSSUnit.Hertz;
				variant = VARIANT_FREQUENCY;
			}
			else if ((VARIANT_TIME & aVariantMask) != 0)
			{
				unit = eCSSUnit.Seconds;
				variant = VARIANT_TIME;
			}

			// If the mask allows none of these kinds, variant stays 0 and the value is rejected.
			if ((variant & aVariantMask) != 0)
			{
				aValue.SetFloatValue(aNumber, unit);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same pushback and whitespace handling as GetToken, but it reads with the scanner's URL
		/// mode. A pushed-back token is returned as it was scanned and is not rescanned as a URL.
		/// </summary>
		private bool GetURLToken(ref int nErrorCode, bool bSkipWS)
		{
			do
			{
				if (!m_bHavePushBack && !m_theScanner.NextURL(ref nErrorCode, ref m_tCurrentToken))
				{
					return false;
				}
				m_bHavePushBack = false;
			}
			while (bSkipWS && eCSSToken.WhiteSpace == m_tCurrentToken.m_ttType);
			return true;
		}

		/// <summary>
		/// Called after a Function token named url. The '(' must follow with no whitespace, then a
		/// String or URL token, then ')' (whitespace is allowed before it). The text is stored with
		/// unit URL; any other shape returns false.
		/// </summary>
		private bool ParseURL(ref int nErrorCode, ref CSSValue aValue)
		{
			if (ExpectSymbol(ref nErrorCode, '(', false))
			{
				if (!GetURLToken(ref nErrorCode, true))
				{
					return false;
				}
				if (eCSSToken.String == m_tCurrentToken.m_ttType || eCSSToken.URL == m_tCurrentToken.m_ttType)
				{
					string url = m_tCurrentToken.m_sIdent;
					if (ExpectSymbol(ref nErrorCode, ')', true))
					{
						aValue.SetStringValue(url, eCSSUnit.URL);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Reads one rgb() channel followed by aStop. Numbers are used as they are, and percentages
		/// are multiplied by 255, so the scanner's fraction 0.5 for 50% gives 127.5. The result is
		/// clamped to 0..255 and truncated: 300 gives 255 and 127.5 gives 127.
		/// </summary>
		private bool ParseColorComponent(ref int nErrorCode, ref int aComponent, char aStop)
		{
			if (!GetToken(ref nErrorCode, true))
			{
				return false;
			}
			float component;
			switch (m_tCurrentToken.m_ttType)
			{
				case eCSSToken.Number:
					component = m_tCurrentToken.m_fNumber;
					break;
				case eCSSToken.Percentage:
					component = m_tCurrentToken.m_fNumber * 255f;
					break;
				default:
					UngetToken();
					return false;
			}
			// The separator is required; without it the channel fails even if the number was
			// valid.
			if (ExpectSymbol(ref nErrorCode, aStop, true))
			{
				if (component < 0f)
				{
					component = 0f;
				}
				if (component > 255f)
				{
					component = 255f;
				}
				aComponent = (int)component;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Accepts three color forms: a hash token read as #hex by ColorTranslator.FromHtml, an
		/// identifier that is either a color name FromHtml knows or a keyword in
		/// CSSProps.kColorKTable, and rgb(r, g, b). The stored value keeps the matching source text
		/// alongside the Color.
		/// </summary>
		private bool ParseColor(ref int nErrorCode, ref CSSValue aValue)
		{
			if (!GetToken(ref nErrorCode, true))
			{
				return false;
			}
			Color color = Color.Transparent;
			switch (m_tCurrentToken.m_ttType)
			{
				case eCSSToken.ID:
					{
						bool failed = false;
						// FromHtml throws on text it cannot read; the exception is turned into a
						// failed parse.
						try
						{
							color = ColorTranslator.FromHtml("#" + m_tCurrentToken.m_sIdent);
						}
						catch (Exception)
						{
							failed = true;
						}
						if (!failed)
						{
							aValue.SetColorValue(eCSSUnit.Color_Hex, color, "#" + m_tCurrentToken.m_sIdent);
							return true;
						}
						return false;
					}
				case eCSSToken.Ident:
					{
						bool failed = false;
						try
						{
							color = ColorTranslator.FromHtml(m_tCurrentToken.m_sIdent);
						}
						catch (Exception)
						{
							failed = true;
						}
						if (!failed)
						{
							aValue.SetColorValue(eCSSUnit.Color_Name, color, m_tCurrentToken.m_sIdent);
							return true;
						}
						// Identifiers that FromHtml rejects get a second chance as system color
						// keywords, and the table value is cast directly to KnownColor.
						eCSSKeyword keyword = CSSKeywords.LookupKeyword(m_tCurrentToken.m_sIdent);
						if ((int)keyword >= 0)
						{
							int index = SearchKeywordTable(keyword, CSSProps.kColorKTable);
							if (index > 0)
							{
								aValue.SetColorValue(eCSSUnit.Color_System, Color.FromKnownColor((KnownColor)CSSProps.kColorKTable[index]), m_tCurrentToken.m_sIdent);
								return true;
							}
						}
						break;
					}
				case eCSSToken.Function:
					if (string.Compare(m_tCurrentToken.m_sIdent, "rgb", true, CultureInfo.InvariantCulture) == 0)
					{
						int red = 0;
						int green = 0;
						int blue = 0;
						// Each channel must end with its own separator, and the last one with ')'.
						// The stored text is rebuilt in a fixed form, so rgb( 10 , 20 , 30 ) is
						// stored as rgb(10,20,30).
						if (ExpectSymbol(ref nErrorCode, '(', false)
							&& ParseColorComponent(ref nErrorCode, ref red, ',')
							&& ParseColorComponent(ref nErrorCode, ref green, ',')
							&& ParseColorComponent(ref nErrorCode, ref blue, ')'))
						{
							color = Color.FromArgb(red, green, blue);
							aValue.SetColorValue(eCSSUnit.Color_RGBFunc, color, "rgb(" + red.ToString() + "," + green.ToString() + "," + blue.ToString() + ")");
							return true;
						}
						return false;
					}
					break;
			}
			// Identifiers and functions that are not colors fall through to here and are pushed
			// back.
			UngetToken();
			return false;
		}

		private bool ParseAttr(ref int nErrorCode, ref CSSValue aValue)
		{
			return false;
		}

		/// <summary>
		/// Keyword tables are flat int arrays of keyword/value pairs, ended by a negative entry in
		/// a keyword position. The index++ inside the test moves to the value slot, and the loop's
		/// own increment then lands on the next keyword, so the walk steps by two. Returns the
		/// index of the value, which is always odd, or -1; callers test index &gt; 0 and read
		/// aKeywordTable[index]. Example: for {42, 1, 274, 2, -1}, keyword 274 returns 3.
		/// </summary>
		internal static int SearchKeywordTable(eCSSKeyword aKeyword, int[] aKeywordTable)
		{
			for (int index = 0; 0 <= aKeywordTable[index]; index++)
			{
				if ((int)aKeyword == aKeywordTable[index++])
				{
					return index;
				}
			}
			return -1;
		}

		/// <summary>
		/// Reads one token and tries the value kinds allowed by aVariantMask in a fixed order:
		/// auto, inherit, none and normal; then table keywords, dimensions, percent, number,
		/// integer, quirk-mode pixels, url(), colors, strings, identifiers and attr(). The first
		/// match sets aValue and wins. With no match, the token is pushed back and false is
		/// returned so the caller can try another property.
		/// </summary>
		private bool ParseVariant(ref int nErrorCode, ref CSSValue aValue, int aVariantMask, int[] aKeywordTable)
		{
			if (!GetToken(ref nErrorCode, true))
			{
				return false;
			}
			// Identifiers that match none of these keywords still fall through to the later
			// checks, for example as a color name or as a plain identifier string.
			if ((aVariantMask & (VARIANT_KEYWORD | VARIANT_AUTO | VARIANT_INHERIT | VARIANT_NONE | VARIANT_NORMAL)) != 0
				&& eCSSToken.Ident == m_tCurrentToken.m_ttType)
			{
				eCSSKeyword keyword = CSSKeywords.LookupKeyword(m_tCurrentToken.m_sIdent);
				if ((int)keyword >= 0)
				{
					if ((aVariantMask & VARIANT_AUTO) != 0 && eCSSKeyword.Auto == keyword)
					{
						aValue.SetAutoValue();
						return true;
					}
					if ((aVariantMask & VARIANT_INHERIT) != 0 && eCSSKeyword.Inherit == keyword)
					{
						aValue.SetInheritValue();
						return true;
					}
					if ((aVariantMask & VARIANT_NONE) != 0 && eCSSKeyword.None == keyword)
					{
						aValue.SetNoneValue();
						return true;
					}
					if ((aVariantMask & VARIANT_NORMAL) != 0 && eCSSKeyword.Normal == keyword)
					{
						aValue.SetNormalValue();
						return true;
					}
					if ((aVariantMask & VARIANT_KEYWORD) != 0)
					{
						// Table keywords are stored as Enumerated with the table's value, not with
						// the keyword ID.
						int index = SearchKeywordTable(keyword, aKeywordTable);
						if (index > 0)
						{
							aValue.SetIntValue(aKeywordTable[index], eCSSUnit.Enumerated);
							return true;
						}
					}
				}
			}
			// A dimension is handed entirely to TranslateDimension; if its unit is rejected, no
			// later value kind is tried.
			if ((aVariantMask & (VARIANT_LENGTH | VARIANT_ANGLE | VARIANT_FREQUENCY | VARIANT_TIME)) != 0 && m_tCurrentToken.IsDimension())
			{
				return TranslateDimension(ref aValue, aVariantMask, m_tCurrentToken.m_fNumber, m_tCurrentToken.m_sIdent);
			}
			if ((aVariantMask & VARIANT_PERCENT) != 0 && eCSSToken.Percentage == m_tCurrentToken.m_ttType)
			{
				aValue.SetPercentValue(m_tCurrentToken.m_fNumber);
				return true;
			}
			// NUMBER is tested before INTEGER, so with both bits set a whole number is stored as a
			// float Number. INTEGER also needs the scanner to have marked the value as a valid
			// integer.
			if ((aVariantMask & VARIANT_NUMBER) != 0 && eCSSToken.Number == m_tCurrentToken.m_ttType)
			{
				aValue.SetFloatValue(m_tCurrentToken.m_fNumber, eCSSUnit.Number);
				return true;
			}
			if ((aVariantMask & VARIANT_INTEGER) != 0 && eCSSToken.Number == m_tCurrentToken.m_ttType && m_tCurrentToken.m_bIntegerValid)
			{
				aValue.SetIntValue(m_tCurrentToken.m_nInteger, eCSSUnit.Integer);
				return true;
			}
			// Example: in quirk mode, width: 10 becomes 10 Pixel.
			if (m_bNavQuirkMode && (aVariantMask & VARIANT_LENGTH) != 0 && eCSSToken.Number == m_tCurrentToken.m_ttType)
			{
				aValue.SetFloatValue(m_tCurrentToken.m_fNumber, eCSSUnit.Pixel);
				return true;
			}
			if ((aVariantMask & VARIANT_URL) != 0 && eCSSToken.Function == m_tCurrentToken.m_ttType && m_tCurrentToken.m_sIdent == "url")
			{
				return ParseURL(ref nErrorCode, ref aValue);
			}
			// The token is pushed back so ParseColor can read it itself. In quirk mode every token
			// is handed over; otherwise only hash, identifier and rgb( tokens are.
			if ((aVariantMask & VARIANT_COLOR) != 0)
			{
				if (m_bNavQuirkMode
					|| eCSSToken.ID == m_tCurrentToken.m_ttType
					|| eCSSToken.Ident == m_tCurrentToken.m_ttType
					|| (eCSSToken.Function == m_tCurrentToken.m_ttType && string.Compare(m_tCurrentToken.m_sIdent, "rgb", true, CultureInfo.InvariantCulture) == 0))
				{
					UngetToken();
					return ParseColor(ref nErrorCode, ref aValue);
				}
			}
			if ((aVariantMask & VARIANT_STRING) != 0)
			{
				// Strings are stored with their original quote character around them, so 'abc'
				// stays 'abc'. A bare number is also accepted as a string, through
				// float.ToString().
				if (eCSSToken.String == m_tCurrentToken.m_ttType)
				{
					StringBuilder quoted = new StringBuilder(20);
					quoted.Append(m_tCurrentToken.m_cSymbol);
					quoted.Append(m_tCurrentToken.m_sIdent);
					quoted.Append(m_tCurrentToken.m_cSymbol);
					aValue.SetStringValue(quoted.ToString(), eCSSUnit.String);
					return true;
				}
				if (eCSSToken.Number == m_tCurrentToken.m_ttType)
				{
					aValue.SetStringValue(m_tCurrentToken.m_fNumber.ToString(), eCSSUnit.String);
					return true;
				}
			}
			if ((aVariantMask & VARIANT_pIdentIFIER) != 0 && eCSSToken.Ident == m_tCurrentToken.m_ttType)
			{
				aValue.SetStringValue(m_tCurrentToken.m_sIdent, eCSSUnit.String);
				return true;
			}
			// counter() and counters() are not parsed; such tokens are rejected here.
			if ((aVariantMask & VARIANT_COUNTER) != 0 && eCSSToken.Function == m_tCurrentToken.m_ttType)
			{
				if (m_tCurrentToken.m_sIdent == "counter" || m_tCurrentToken.m_sIdent == "counters")
				{
					return false;
				}
			}
			// ParseAttr returns false, so an attr() token reaches the pushback below.
			if ((aVariantMask & VARIANT_ATTR) != 0 && eCSSToken.Function == m_tCurrentToken.m_ttType && m_tCurrentToken.m_sIdent == "attr" && ParseAttr(ref nErrorCode, ref aValue))
			{
				return true;
			}
			UngetToken();
			return false;
		}

		/// <summary>
		/// Builds a comma-separated family list. Adjacent identifiers are joined with single spaces
		/// into one name, strings keep their quotes, and at-keywords get a leading '@'. Example:
		/// Times New Roman, "Arial" gives Times New Roman,"Arial". inherit is recognized only as
		/// the first item, and an empty result fails.
		/// </summary>
		private bool ParseFamily(ref int nErrorCode, ref CSSValue aValue)
		{
			StringBuilder family = new StringBuilder(20);
			bool firstOne = true;
			while (true)
			{
				// The flag is raised only while the scanner reads this token, and it is lowered on
				// both paths so later reads use normal scanning.
				m_theScanner.bReadingStrValue = true;
				if (!GetToken(ref nErrorCode, true))
				{
					m_theScanner.bReadingStrValue = false;
					break;
				}
				m_theScanner.bReadingStrValue = false;

				if (eCSSToken.Ident == m_tCurrentToken.m_ttType)
				{
					if (firstOne)
					{
						if (m_tCurrentToken.m_sIdent == "inherit")
						{
							aValue.SetInheritValue();
							return true;
						}
					}
					else
					{
						family.Append(',');
					}
					family.Append(m_tCurrentToken.m_sIdent);
					// Reads without skipping whitespace so that a multi-word name can be told
					// apart from the next item. After a space, the next non-space token is peeked
					// with GetToken plus UngetToken, and a space is appended only if it is another
					// identifier, which the next pass then reads back.
					while (GetToken(ref nErrorCode, false))
					{
						if (eCSSToken.Ident == m_tCurrentToken.m_ttType)
						{
							family.Append(m_tCurrentToken.m_sIdent);
							continue;
						}
						if (eCSSToken.WhiteSpace != m_tCurrentToken.m_ttType)
						{
							UngetToken();
							break;
						}
						if (!GetToken(ref nErrorCode, true))
						{
							break;
						}
						UngetToken();
						if (eCSSToken.Ident != m_tCurrentToken.m_ttType)
						{
							break;
						}
						family.Append(' ');
					}
					firstOne = false;
				}
				else if (eCSSToken.String == m_tCurrentToken.m_ttType)
				{
					if (!firstOne)
					{
						family.Append(',');
					}
					family.Append(m_tCurrentToken.m_cSymbol);
					family.Append(m_tCurrentToken.m_sIdent);
					family.Append(m_tCurrentToken.m_cSymbol);
					firstOne = false;
				}
				else if (eCSSToken.Symbol == m_tCurrentToken.m_ttType)
				{
					// Commas only separate items; the builder itself inserts ',' before each later
					// item.
					if (',' == m_tCurrentToken.m_cSymbol)
					{
						continue;
					}
					UngetToken();
					break;
				}
				else if (eCSSToken.AtKeyword == m_tCurrentToken.m_ttType)
				{
					if (!firstOne)
					{
						family.Append(',');
					}
					family.Append('@');
					family.Append(m_tCurrentToken.m_sIdent);
					firstOne = false;
				}
				else
				{
					UngetToken();
					break;
				}
			}
			if (family.Length == 0)
			{
				return false;
			}
			aValue.SetStringValue(family.ToString(), eCSSUnit.String);
			return true;
		}

		/// <summary>
		/// Accepts a single identifier that appears in aKeywordTable and stores its table value as
		/// Enumerated. A non-identifier is left pushed back by NextIdent, and an unknown identifier
		/// is pushed back here.
		/// </summary>
		private bool ParseEnum(ref int nErrorCode, ref CSSValue aValue, int[] aKeywordTable)
		{
			string ident = NextIdent(ref nErrorCode);
			if (ident.Length == 0)
			{
				return false;
			}
			eCSSKeyword keyword = CSSKeywords.LookupKeyword(ident);
			if ((int)keyword >= 0)
			{
				int index = SearchKeywordTable(keyword, aKeywordTable);
				if (index > 0)
				{
					aValue.SetIntValue(aKeywordTable[index], eCSSUnit.Enumerated);
					return true;
				}
			}
			UngetToken();
			return false;
		}

		/// <summary>
		/// Numeric weights must be integers from 100 through 900 in steps of 100: 700 passes, while
		/// 450 and 1000 fail. Keywords, normal and inherit pass unchecked.
		/// </summary>
		private bool ParseFontWeight(ref int nErrorCode, ref CSSValue aValue)
		{
			if (ParseVariant(ref nErrorCode, ref aValue, VARIANT_HMKI, CSSProps.kFontWeightKTable))
			{
				if (eCSSUnit.Integer == aValue.Unit)
				{
					int weight = aValue.GetIntValue();
					return 100 <= weight && weight <= 900 && weight % 100 == 0;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// After a first table keyword, up to three more keywords from the same table are read and
		/// OR-ed into one Enumerated value. none and inherit end the value at once.
		/// </summary>
		private bool ParseTextDecoration(ref int nErrorCode, ref CSSValue aValue)
		{
			if (ParseVariant(ref nErrorCode, ref aValue, VARIANT_HOK, CSSProps.kTextDecorationKTable))
			{
				if (eCSSUnit.Enumerated == aValue.Unit)
				{
					int decoration = aValue.GetIntValue();
					CSSValue keyword = default(CSSValue);
					for (int index = 0; index < 3; index++)
					{
						if (!ParseEnum(ref nErrorCode, ref keyword, CSSProps.kTextDecorationKTable))
						{
							break;
						}
						decoration |= keyword.GetIntValue();
					}
					aValue.SetIntValue(decoration, eCSSUnit.Enumerated);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same as ParseVariant, but a negative Number, length or percentage makes the parse fail,
		/// while other units pass unchecked. Example: width: -5px fails, and width: auto passes.
		/// </summary>
		private bool ParsePositiveVariant(ref int nErrorCode, ref CSSValue aValue, int aVariantMask, int[] aKeywordTable)
		{
			if (ParseVariant(ref nErrorCode, ref aValue, aVariantMask, aKeywordTable))
			{
				if (eCSSUnit.Number == aValue.Unit || aValue.IsLengthUnit())
				{
					if (aValue.GetFloatValue() < 0f)
					{
						return false;
					}
				}
				else if (eCSSUnit.Percent == aValue.Unit && aValue.GetPercentValue() < 0f)
				{
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Entry point for raw declaration text without braces. Null or empty text returns true and
		/// leaves pDeclaration untouched. HTMLComment tokens between declarations are skipped;
		/// everything else is pushed back for the brace-less block parser, which runs until input
		/// ends.
		/// </summary>
		public bool ParseDeclarationBlock(string sCSSDeclarationBlock, CSSDeclaration pDeclaration)
		{
			int errorCode = 0;
			if (sCSSDeclarationBlock == null)
			{
				return true;
			}
			if (sCSSDeclarationBlock.Length == 0)
			{
				return true;
			}
			m_theScanner.Init(sCSSDeclarationBlock);
			while (GetToken(ref errorCode, true))
			{
				if (eCSSToken.HTMLComment != m_tCurrentToken.m_ttType)
				{
					UngetToken();
					if (!ParseDeclarationBlock(ref errorCode, false, pDeclaration))
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Parses declarations until input ends or, in brace mode, until the closing '}'. Each
		/// failed declaration is skipped with SkipDeclaration and parsing resumes at the next one,
		/// so one bad declaration does not drop the rest. Returns false only when braces are
		/// required and '{' is missing; a null pDeclaration throws.
		/// </summary>
		private bool ParseDeclarationBlock(ref int nErrorCode, bool bCheckForBraces, CSSDeclaration pDeclaration)
		{
			if (bCheckForBraces && !ExpectSymbol(ref nErrorCode, '{', true))
			{
				return false;
			}
			if (pDeclaration == null)
			{
				throw new ArgumentNullException(GrapeCity.QuaveRen.Resources.pDeclaration_null_Exception);
			}
			// A successful ParseDeclaration loops straight on to the next one. The loop ends
			// through the failure path: either ParseDeclaration hits end of input and
			// SkipDeclaration finds no token either, or a '}' follows the skipped text in brace
			// mode.
			while (true)
			{
				int changeHint = 0;
				if (!ParseDeclaration(ref nErrorCode, pDeclaration, bCheckForBraces, ref changeHint))
				{
					if (!SkipDeclaration(ref nErrorCode, bCheckForBraces) || (bCheckForBraces && ExpectSymbol(ref nErrorCode, '}', true)))
					{
						break;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Reads name, ':', value, an optional !important and the terminator; leading ';' tokens
		/// are skipped, so empty declarations such as ;; are allowed. Returns true only when the
		/// declaration ends cleanly: at ';', before a '}' in brace mode, or at end of input without
		/// braces. ParseProperty writes the values before the terminator is checked.
		/// </summary>
		private bool ParseDeclaration(ref int nErrorCode, CSSDeclaration pDeclaration, bool bCheckForBraces, ref int nChangeHint)
		{
			string propertyName = string.Empty;
			while (true)
			{
				if (!GetToken(ref nErrorCode, true))
				{
					return false;
				}
				if (eCSSToken.Ident == m_tCurrentToken.m_ttType)
				{
					propertyName = m_tCurrentToken.m_sIdent;
					if (!ExpectSymbol(ref nErrorCode, ':', true))
					{
						return false;
					}
					break;
				}
				if (!m_tCurrentToken.IsSymbol(';'))
				{
					UngetToken();
					return false;
				}
			}

			// Unknown property names are not errors. Their raw text is kept through
			// ParseUnknownPropertyValue, which also consumes the ';' or '}' that ends it.
			eCSSProperty propID = CSSProps.LookupProperty(propertyName);
			if (eCSSProperty.Unknown == propID)
			{
				ParseUnknownPropertyValue(ref nErrorCode, pDeclaration, propertyName);
				return true;
			}
			if (!ParseProperty(ref nErrorCode, pDeclaration, propID, ref nChangeHint))
			{
				return false;
			}

			bool isImportant = false;
			if (!GetToken(ref nErrorCode, true))
			{
				return !bCheckForBraces;
			}
			// '!' must be followed by the identifier important, compared case-sensitively;
			// anything else fails the declaration.
			if (eCSSToken.Symbol == m_tCurrentToken.m_ttType && '!' == m_tCurrentToken.m_cSymbol)
			{
				if (!GetToken(ref nErrorCode, true))
				{
					return false;
				}
				if (eCSSToken.Ident != m_tCurrentToken.m_ttType || m_tCurrentToken.m_sIdent != "important")
				{
					UngetToken();
					return false;
				}
				isImportant = true;
			}
			else
			{
				UngetToken();
			}
			// The property is marked only after ParseProperty has put its values into
			// pDeclaration.
			if (isImportant)
			{
				pDeclaration.SetValueImportant(propID);
			}

			if (!GetToken(ref nErrorCode, true))
			{
				return !bCheckForBraces;
			}
			// Without braces, only ';' or end of input can end a declaration, so a '}' here fails
			// it.
			if (eCSSToken.Symbol == m_tCurrentToken.m_ttType)
			{
				if (';' == m_tCurrentToken.m_cSymbol)
				{
					return true;
				}
				if (!bCheckForBraces)
				{
					return false;
				}
				if ('}' == m_tCurrentToken.m_cSymbol)
				{
					UngetToken();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Routes shorthand properties to parsers that expand them into several components, and
		/// rejects component IDs that are set only through a shorthand. All other properties go
		/// through ParseSingleValueProperty, and the value is stored only if an end-of-property
		/// token follows it.
		/// </summary>
		private bool ParseProperty(ref int nErrorCode, CSSDeclaration pDeclaration, eCSSProperty aPropID, ref int nChangeHint)
		{
			switch (aPropID)
			{
				case eCSSProperty.Background:
					return ParseBackground(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Background_position:
					return ParseBackgroundPosition(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Border:
					return ParseBorder(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Border_color:
					return ParseBorderColor(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Border_spacing:
					return ParseBorderSpacing(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Border_style:
					return ParseBorderStyle(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Border_bottom:
					return ParseBorderSide(ref nErrorCode, pDeclaration, kBorderBottomIDs, ref nChangeHint);
				case eCSSProperty.Border_left:
					return ParseBorderSide(ref nErrorCode, pDeclaration, kBorderLeftIDs, ref nChangeHint);
				case eCSSProperty.Border_right:
					return ParseBorderSide(ref nErrorCode, pDeclaration, kBorderRightIDs, ref nChangeHint);
				case eCSSProperty.Border_top:
					return ParseBorderSide(ref nErrorCode, pDeclaration, kBorderTopIDs, ref nChangeHint);
				case eCSSProperty.Border_width:
					return ParseBorderWidth(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.border_radius:
					return ParseBorderRadius(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.outline_radius:
					return ParseOutlineRadius(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Clip:
					return ParseClip(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Content:
					return ParseContent(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Counter_increment:
				case eCSSProperty.Counter_reset:
					return ParseCounterData(ref nErrorCode, pDeclaration, aPropID, ref nChangeHint);
				case eCSSProperty.Cue:
					return ParseCue(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Cursor:
					return ParseCursor(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Font:
					return ParseFont(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.List_style:
					return ParseListStyle(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Margin:
					return ParseMargin(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Outline:
					return ParseOutline(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Padding:
					return ParsePadding(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Pause:
					return ParsePause(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Play_during:
					return ParsePlayDuring(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Quotes:
					return ParseQuotes(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Size:
					return ParseSize(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Text_shadow:
					return ParseTextShadow(ref nErrorCode, pDeclaration, ref nChangeHint);
				// These IDs are filled only by their shorthands; naming them directly in CSS is
				// rejected.
				case eCSSProperty.Background_x_position:
				case eCSSProperty.Background_y_position:
				case eCSSProperty.Border_x_spacing:
				case eCSSProperty.Border_y_spacing:
				case eCSSProperty.Clip_bottom:
				case eCSSProperty.Clip_left:
				case eCSSProperty.Clip_right:
				case eCSSProperty.Clip_top:
				case eCSSProperty.Play_during_flags:
				case eCSSProperty.Quotes_close:
				case eCSSProperty.Quotes_open:
				case eCSSProperty.Size_height:
				case eCSSProperty.Size_width:
				case eCSSProperty.Text_shadow_color:
				case eCSSProperty.Text_shadow_radius:
				case eCSSProperty.Text_shadow_x:
				case eCSSProperty.Text_shadow_y:
					return false;
				default:
					{
						CSSValue value = default(CSSValue);
						if (ParseSingleValueProperty(ref nErrorCode, ref value, aPropID) && ExpectEndProperty(ref nErrorCode, true))
						{
							AppendValue(pDeclaration, aPropID, value, ref nChangeHint);
							return true;
						}
						return false;
					}
			}
		}

		/// <summary>
		/// Returns one parsed value without storing it; shorthand and component IDs return false.
		/// Each case picks a variant mask and a keyword table, so the mask decides which value
		/// kinds the property accepts.
		/// </summary>
		private bool ParseSingleValueProperty(ref int nErrorCode, ref CSSValue aValue, eCSSProperty aPropID)
		{
			switch (aPropID)
			{
				case eCSSProperty.Unknown:
				case eCSSProperty.Background:
				case eCSSProperty.Background_position:
				case eCSSProperty.Border:
				case eCSSProperty.Border_bottom:
				case eCSSProperty.Border_color:
				case eCSSProperty.Border_left:
				case eCSSProperty.Border_right:
				case eCSSProperty.Border_spacing:
				case eCSSProperty.Border_style:
				case eCSSProperty.Border_top:
				case eCSSProperty.Border_width:
				case eCSSProperty.Clip:
				case eCSSProperty.Content:
				case eCSSProperty.Counter_increment:
				case eCSSProperty.Counter_reset:
				case eCSSProperty.Cue:
				case eCSSProperty.Cursor:
				case eCSSProperty.Font:
				case eCSSProperty.List_style:
				case eCSSProperty.Margin:
				case eCSSProperty.Outline:
				case eCSSProperty.Padding:
				case eCSSProperty.Pause:
				case eCSSProperty.Play_during:
				case eCSSProperty.Quotes:
				case eCSSProperty.Size:
				case eCSSProperty.Text_shadow:
				case eCSSProperty.Count:
					return false;
				case eCSSProperty.Border_x_spacing:
				case eCSSProperty.Border_y_spacing:
				case eCSSProperty.Clip_bottom:
				case eCSSProperty.Clip_left:
				case eCSSProperty.Clip_right:
				case eCSSProperty.Clip_top:
				case eCSSProperty.Play_during_flags:
				case eCSSProperty.Quotes_close:
				case eCSSProperty.Quotes_open:
				case eCSSProperty.Size_height:
				case eCSSProperty.Size_width:
				case eCSSProperty.Text_shadow_color:
				case eCSSProperty.Text_shadow_radius:
				case eCSSProperty.Text_shadow_x:
				case eCSSProperty.Text_shadow_y:
					return false;
				case eCSSProperty.Azimuth:
					return ParseAzimuth(ref nErrorCode, ref aValue);
				case eCSSProperty.Background_color:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HCK, CSSProps.kBackgroundColorKTable);
				case eCSSProperty.Background_image:
					// Every empty table in this file is paired with a mask that lacks
					// VARIANT_KEYWORD, so ParseVariant never searches it.
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HUO, new int[0]);
				case eCSSProperty.Background_repeat:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HK, CSSProps.kBackgroundRepeatKTable);
				case eCSSProperty.Background_attachment:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HK, CSSProps.kBackgroundAttachmentKTable);
				case eCSSProperty.Background_x_position:
				case eCSSProperty.Background_y_position:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HKLP, kBackgroundXYPositionKTable);
				case eCSSProperty.Behavior:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HUO, new int[0]);
				case eCSSProperty.Border_collapse:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HK, CSSProps.kBorderCollapseKTable);
				case eCSSProperty.Ddo_char_set:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HOS, new int[0]);
				case eCSSProperty.Border_bottom_color:
				case eCSSProperty.Border_left_color:
				case eCSSProperty.Border_right_color:
				case eCSSProperty.Border_top_color:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HCK, CSSProps.kBorderColorKTable);
				case eCSSProperty.Border_bottom_style:
				case eCSSProperty.Border_left_style:
				case eCSSProperty.Border_right_style:
				case eCSSProperty.Border_top_style:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HOK, CSSProps.kBorderStyleKTable);
				case eCSSProperty.Border_bottom_width:
				case eCSSProperty.Border_left_width:
				case eCSSProperty.Border_right_width:
				case eCSSProperty.Border_top_width:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HKL, CSSProps.kBorderWidthKTable);
				case eCSSProperty.border_radius_topLeft:
				case eCSSProperty.border_radius_topRight:
				case eCSSProperty.border_radius_bottomLeft:
				case eCSSProperty.border_radius_bottomRight:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HLP, new int[0]);
				case eCSSProperty.outline_radius_topLeft:
				case eCSSProperty.outline_radius_topRight:
				case eCSSProperty.outline_radius_bottomLeft:
				case eCSSProperty.outline_radius_bottomRight:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HLP, new int[0]);
				case eCSSProperty.Bottom:
				case eCSSProperty.Left:
				case eCSSProperty.Right:
				case eCSSProperty.Top:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_AHLP, new int[0]);
				case eCSSProperty.Box_sizing:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HK, CSSProps.kBoxSizingKTable);
				case eCSSProperty.Height:
				case eCSSProperty.Width:
					return ParsePositiveVariant(ref nErrorCode, ref aValue, VARIANT_AHLP, new int[0]);
				case eCSSProperty.Caption_side:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HK, CSSProps.kCaptionSideKTable);
				case eCSSProperty.Clear:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HOK, CSSProps.kClearKTable);
				case eCSSProperty.Color:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HC, new int[0]);
				case eCSSProperty.Cue_after:
				case eCSSProperty.Cue_before:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HUO, new int[0]);
				case eCSSProperty.Direction:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HK, CSSProps.kDirectionKTable);
				case eCSSProperty.Display:
					// The Enumerated display values 5, 6, 7 and 9 are recognized but refused:
					// nErrorCode is set to NS_CSS_PARSER_DROP_DECLARATION and the property fails.
					if (ParseVariant(ref nErrorCode, ref aValue, VARIANT_HOK, CSSProps.kDisplayKTable))
					{
						if (eCSSUnit.Enumerated == aValue.Unit)
						{
							int display = aValue.GetIntValue();
							if ((display >= 5 && display <= 7) || display == 9)
							{
								nErrorCode = NS_CSS_PARSER_DROP_DECLARATION;
								return false;
							}
						}
						return true;
					}
					return false;
				case eCSSProperty.Elevation:
					// 131201 = INHERIT + ANGLE 128 + KEYWORD.
					return ParseVariant(ref nErrorCode, ref aValue, 131201, CSSProps.kElevationKTable);
				case eCSSProperty.Empty_cells:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HK, CSSProps.kEmptyCellsKTable);
				case eCSSProperty.Float:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HOK, CSSProps.kFloatKTable);
				case eCSSProperty.Float_edge:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HK, CSSProps.kFloatEdgeKTable);
				case eCSSProperty.Font_family:
					return ParseFamily(ref nErrorCode, ref aValue);
				case eCSSProperty.Font_size:
					{
						// 131175 = INHERIT + INTEGER 64 + NUMBER 32 + PERCENT + LENGTH + KEYWORD.
						// m_tCurrentToken is still the last token read, so a bare number can be
						// refused in quirk mode. Otherwise a unitless number is turned into
						// points: font-size: 12 stores 12 Point.
						bool parsed = ParsePositiveVariant(ref nErrorCode, ref aValue, 131175, CSSProps.kFontSizeKTable);
						if (parsed && m_bNavQuirkMode && m_tCurrentToken.m_ttType == eCSSToken.Number)
						{
							return false;
						}
						if (eCSSUnit.Number == aValue.Unit)
						{
							aValue.SetFloatValue(aValue.GetFloatValue(), eCSSUnit.Point);
						}
						return parsed;
					}
				case eCSSProperty.Font_size_adjust:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HON, new int[0]);
				case eCSSProperty.Font_stretch:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HMK, CSSProps.kFontStretchKTable);
				case eCSSProperty.Font_style:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HMK, CSSProps.kFontStyleKTable);
				case eCSSProperty.Font_variant:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HMK, CSSProps.kFontVariantKTable);
				case eCSSProperty.Ddo_font_vertical:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HMK, CSSProps.kVerticalFontKTable);
				case eCSSProperty.Font_weight:
					return ParseFontWeight(ref nErrorCode, ref aValue);
				case eCSSProperty.Letter_spacing:
				case eCSSProperty.Word_spacing:
					// 655362 = NORMAL 524288 + INHERIT + LENGTH.
					return ParseVariant(ref nErrorCode, ref aValue, 655362, new int[0]);
				case eCSSProperty.Key_equivalent:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HOK, CSSProps.kKeyEquivalentKTable);
				case eCSSProperty.Line_height:
					// 655398 = NORMAL + INHERIT + NUMBER + PERCENT + LENGTH, and negative values
					// fail.
					return ParsePositiveVariant(ref nErrorCode, ref aValue, 655398, new int[0]);
				case eCSSProperty.List_style_image:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HUO, new int[0]);
				case eCSSProperty.List_style_position:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HK, CSSProps.kListStylePositionKTable);
				case eCSSProperty.List_style_type:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HOK, CSSProps.kListStyleKTable);
				case eCSSProperty.Margin_bottom:
				case eCSSProperty.Margin_left:
				case eCSSProperty.Margin_right:
				case eCSSProperty.Margin_top:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_AHLP, new int[0]);
				case eCSSProperty.Marker_offset:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_AHL, new int[0]);
				case eCSSProperty.Marks:
					return ParseMarks(ref nErrorCode, ref aValue);
				case eCSSProperty.Max_height:
				case eCSSProperty.Max_width:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HLPO, new int[0]);
				case eCSSProperty.Min_height:
				case eCSSProperty.Min_width:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HLP, new int[0]);
				case eCSSProperty.Opacity:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HPN, new int[0]);
				case eCSSProperty.Orphans:
				case eCSSProperty.Widows:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HI, new int[0]);
				case eCSSProperty.Outline_color:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HCK, CSSProps.kOutlineColorKTable);
				case eCSSProperty.Outline_style:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HOK, CSSProps.kBorderStyleKTable);
				case eCSSProperty.Outline_width:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HKL, CSSProps.kBorderWidthKTable);
				case eCSSProperty.Overflow:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_AHK, CSSProps.kOverflowKTable);
				case eCSSProperty.Padding_bottom:
				case eCSSProperty.Padding_left:
				case eCSSProperty.Padding_right:
				case eCSSProperty.Padding_top:
					return ParsePositiveVariant(ref nErrorCode, ref aValue, VARIANT_HLP, new int[0]);
				case eCSSProperty.Page:
					// 73728 = AUTO 65536 + IDENTIFIER 8192, so any other identifier is kept as a
					// string.
					return ParseVariant(ref nErrorCode, ref aValue, 73728, new int[0]);
				case eCSSProperty.Page_break_after:
				case eCSSProperty.Page_break_before:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_AHK, CSSProps.kPageBreakKTable);
				case eCSSProperty.Page_break_inside:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_AHK, CSSProps.kPageBreakInsideKTable);
				case eCSSProperty.Pause_after:
				case eCSSProperty.Pause_before:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HTP, new int[0]);
				case eCSSProperty.Pitch:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HKF, CSSProps.kPitchKTable);
				case eCSSProperty.Pitch_range:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HN, new int[0]);
				case eCSSProperty.Position:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HK, CSSProps.kPositionKTable);
				case eCSSProperty.Resizer:
					// 458753 = NONE + INHERIT + AUTO + KEYWORD.
					return ParseVariant(ref nErrorCode, ref aValue, 458753, CSSProps.kResizerKTable);
				case eCSSProperty.Richness:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HN, new int[0]);
				case eCSSProperty.Speak:
					// 917505 = NORMAL + NONE + INHERIT + KEYWORD.
					return ParseVariant(ref nErrorCode, ref aValue, 917505, CSSProps.kSpeakKTable);
				case eCSSProperty.Speak_header:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HK, CSSProps.kSpeakHeaderKTable);
				case eCSSProperty.Speak_numeral:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HK, CSSProps.kSpeakNumeralKTable);
				case eCSSProperty.Speak_punctuation:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HK, CSSProps.kSpeakPunctuationKTable);
				case eCSSProperty.Speech_rate:
					// 131105 = INHERIT + NUMBER + KEYWORD; the 131109 used for Volume adds
					// PERCENT.
					return ParseVariant(ref nErrorCode, ref aValue, 131105, CSSProps.kSpeechRateKTable);
				case eCSSProperty.Stress:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HN, new int[0]);
				case eCSSProperty.Table_layout:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_AHK, CSSProps.kTableLayoutKTable);
				case eCSSProperty.Text_align:
					// 132097 = INHERIT + STRING 1024 + KEYWORD.
					return ParseVariant(ref nErrorCode, ref aValue, 132097, CSSProps.kTextAlignKTable);
				case eCSSProperty.Text_justify:
					return ParseVariant(ref nErrorCode, ref aValue, 132097, CSSProps.kTextJustifyKTable);
				case eCSSProperty.Text_decoration:
					return ParseTextDecoration(ref nErrorCode, ref aValue);
				case eCSSProperty.Text_indent:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HLP, new int[0]);
				case eCSSProperty.Text_transform:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HOK, CSSProps.kTextTransformKTable);
				case eCSSProperty.Unicode_bidi:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HMK, CSSProps.kUnicodeBidiKTable);
				case eCSSProperty.User_focus:
					return ParseVariant(ref nErrorCode, ref aValue, 917505, CSSProps.kUserFocusKTable);
				case eCSSProperty.User_input:
					return ParseVariant(ref nErrorCode, ref aValue, 458753, CSSProps.kUserInputKTable);
				case eCSSProperty.User_modify:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HK, CSSProps.kUserModifyKTable);
				case eCSSProperty.User_select:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HOK, CSSProps.kUserSelectKTable);
				case eCSSProperty.Vertical_align:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HKLP, CSSProps.kVerticalAlignKTable);
				case eCSSProperty.Visibility:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HK, CSSProps.kVisibilityKTable);
				case eCSSProperty.Voice_family:
					return ParseFamily(ref nErrorCode, ref aValue);
				case eCSSProperty.Volume:
					return ParseVariant(ref nErrorCode, ref aValue, 131109, CSSProps.kVolumeKTable);
				case eCSSProperty.White_space:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HMK, CSSProps.kWhitespaceKTable);
				case eCSSProperty.Z_index:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_AHI, new int[0]);
				case eCSSProperty.Text_shrink_to_fit:
					// The mask is KEYWORD alone, so only entries of kShrinkToFitKTable match.
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_KEYWORD, CSSProps.kShrinkToFitKTable);
				case eCSSProperty.Text_wrap_mode:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HK, CSSProps.kWrapModeKTable);
				case eCSSProperty.Text_enable_kinsoku:
					// 65537 = AUTO + KEYWORD, without INHERIT.
					return ParseVariant(ref nErrorCode, ref aValue, 65537, CSSProps.kKinsokuKTable);
				default:
					return false;
			}
		}

		/// <summary>
		/// Reads one to four values for the sides in aPropIDs order and fills the missing sides:
		/// one value sets all four; two give top/bottom and right/left; three give top, right/left
		/// and bottom. Trace for 1px 2px: values[2] = values[0] = 1px and values[3] = values[1] =
		/// 2px.
		/// </summary>
		private bool ParseBoxProperties(ref int nErrorCode, CSSDeclaration pDeclaration, eCSSProperty[] aPropIDs, ref int nChangeHint)
		{
			CSSValue[] values = new CSSValue[4];
			int count = 0;
			for (int index = 0; index < 4; index++)
			{
				if (!ParseSingleValueProperty(ref nErrorCode, ref values[index], aPropIDs[index]))
				{
					break;
				}
				count++;
			}
			// Parsing stops at the first token that is not a valid value, and that token must end
			// the property, so a fifth value fails the whole shorthand.
			if (count == 0 || !ExpectEndProperty(ref nErrorCode, true))
			{
				return false;
			}
			if (count > 1)
			{
				// With more than one value, any inherit rejects the declaration; inherit is valid
				// only on its own.
				for (int index = 0; index < 4; index++)
				{
					if (eCSSUnit.Inherit == values[index].Unit)
					{
						return false;
					}
				}
			}
			if (count < 2)
			{
				values[1] = values[0];
			}
			if (count < 3)
			{
				values[2] = values[0];
			}
			if (count < 4)
			{
				values[3] = values[1];
			}
			for (int index = 0; index < 4; index++)
			{
				AppendValue(pDeclaration, aPropIDs[index], values[index], ref nChangeHint);
			}
			return true;
		}

		private bool ParseCue(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return false;
		}

		private bool ParseCursor(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return false;
		}

		private bool ParseListStyle(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return false;
		}

		private bool ParsePlayDuring(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return false;
		}

		private bool ParseQuotes(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return false;
		}

		private bool ParseSize(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return false;
		}

		private bool ParseTextShadow(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return false;
		}

		private bool ParseAzimuth(ref int nErrorCode, ref CSSValue aValue)
		{
			return false;
		}

		private bool ParseContent(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return false;
		}

		private bool ParsePause(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return false;
		}

		/// <summary>
		/// Parses up to aNumIDs values in any order. Each pass tries every still-missing property
		/// against the next token, and passes repeat until one adds nothing. A property that fails
		/// pushes its token back, so the next property can try the same token. Returns a bit mask
		/// of the parsed positions, for example 5 (binary 101) when the first and third were found.
		/// </summary>
		private int ParseChoice(ref int nErrorCode, ref CSSValue[] aValues, eCSSProperty[] aPropIDs, int aNumIDs)
		{
			int found = 0;
			for (int loop = 0; loop < aNumIDs; loop++)
			{
				int hadFound = found;
				for (int index = 0; index < aNumIDs; index++)
				{
					int bit = 1 << index;
					if ((found & bit) == 0 && ParseSingleValueProperty(ref nErrorCode, ref aValues[index], aPropIDs[index]))
					{
						found |= bit;
					}
				}
				if (found == hadFound)
				{
					break;
				}
			}
			if (found > 0)
			{
				// A lone inherit in position 0 is copied to every position, and inherit mixed with
				// other values turns the result into -1.
				if (found == 1)
				{
					if (eCSSUnit.Inherit == aValues[0].Unit)
					{
						for (int index = 1; index < aNumIDs; index++)
						{
							aValues[index].SetInheritValue();
						}
						// All bits set, for example 7 for three properties.
						found = (1 << aNumIDs) - 1;
					}
				}
				else
				{
					for (int index = 0; index < aNumIDs; index++)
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

		private bool ParseBorderColor(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return ParseBoxProperties(ref nErrorCode, pDeclaration, kBorderColorIDs, ref nChangeHint);
		}

		/// <summary>
		/// One value sets both spacings. A second length is tried only when the first value was a
		/// length, so inherit stands alone. Example: 2px 4px stores x = 2px and y = 4px, while 3px
		/// stores 3px for both.
		/// </summary>
		private bool ParseBorderSpacing(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			CSSValue xValue = default(CSSValue);
			if (ParseVariant(ref nErrorCode, ref xValue, VARIANT_HL, new int[0]))
			{
				if (xValue.IsLengthUnit())
				{
					CSSValue yValue = default(CSSValue);
					if (ParseVariant(ref nErrorCode, ref yValue, VARIANT_LENGTH, new int[0]))
					{
						if (ExpectEndProperty(ref nErrorCode, true))
						{
							AppendValue(pDeclaration, eCSSProperty.Border_x_spacing, xValue, ref nChangeHint);
							AppendValue(pDeclaration, eCSSProperty.Border_y_spacing, yValue, ref nChangeHint);
							return true;
						}
						return false;
					}
				}
				if (ExpectEndProperty(ref nErrorCode, true))
				{
					AppendValue(pDeclaration, eCSSProperty.Border_x_spacing, xValue, ref nChangeHint);
					AppendValue(pDeclaration, eCSSProperty.Border_y_spacing, xValue, ref nChangeHint);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Width, style and color may come in any order. Missing parts are reset: width to
		/// Enumerated 1, style to none, and color to a cleared value. All three are then passed to
		/// AppendValue, so the shorthand replaces earlier component values.
		/// </summary>
		private bool ParseBorderSide(ref int nErrorCode, CSSDeclaration pDeclaration, eCSSProperty[] aPropIDs, ref int nChangeHint)
		{
			CSSValue[] values = new CSSValue[3];
			int found = ParseChoice(ref nErrorCode, ref values, aPropIDs, 3);
			if (found < 1 || !ExpectEndProperty(ref nErrorCode, true))
			{
				return false;
			}
			if ((found & 1) == 0)
			{
				values[0].SetIntValue(1, eCSSUnit.Enumerated);
			}
			if ((found & 2) == 0)
			{
				values[1].SetNoneValue();
			}
			if ((found & 4) == 0)
			{
				values[2].Reset();
			}
			for (int index = 0; index < 3; index++)
			{
				AppendValue(pDeclaration, aPropIDs[index], values[index], ref nChangeHint);
			}
			return true;
		}

		/// <summary>
		/// Accepts auto, inherit or rect(top, right, bottom, left) and writes one shared value, or
		/// the four values, to Clip_top, Clip_right, Clip_bottom and Clip_left in that order.
		/// </summary>
		private bool ParseClip(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			eCSSProperty[] clipIDs = new eCSSProperty[] { eCSSProperty.Clip_top, eCSSProperty.Clip_right, eCSSProperty.Clip_bottom, eCSSProperty.Clip_left };
			if (!GetToken(ref nErrorCode, true))
			{
				return false;
			}
			if (eCSSToken.Ident == m_tCurrentToken.m_ttType && m_tCurrentToken.m_sIdent == "auto")
			{
				if (ExpectEndProperty(ref nErrorCode, true))
				{
					CSSValue autoValue = new CSSValue(eCSSUnit.Auto);
					for (int index = 0; index < 4; index++)
					{
						AppendValue(pDeclaration, clipIDs[index], autoValue, ref nChangeHint);
					}
					return true;
				}
			}
			else if (eCSSToken.Ident == m_tCurrentToken.m_ttType && m_tCurrentToken.m_sIdent == "inherit")
			{
				if (ExpectEndProperty(ref nErrorCode, true))
				{
					CSSValue inheritValue = new CSSValue(eCSSUnit.Inherit);
					for (int index = 0; index < 4; index++)
					{
						AppendValue(pDeclaration, clipIDs[index], inheritValue, ref nChangeHint);
					}
					return true;
				}
			}
			else if (eCSSToken.Function == m_tCurrentToken.m_ttType && m_tCurrentToken.m_sIdent == "rect")
			{
				if (!ExpectSymbol(ref nErrorCode, '(', true))
				{
					return true;
				}
				CSSValue[] values = new CSSValue[4];
				for (int index = 0; index < 4; index++)
				{
					// Each side is auto or a length; percentages are not accepted.
					if (!ParseVariant(ref nErrorCode, ref values[index], VARIANT_AL, new int[0]))
					{
						return false;
					}
					// The result of the comma check is ignored, so rect(1px 2px 3px 4px) is read
					// the same as the form with commas.
					if (index != 3)
					{
						ExpectSymbol(ref nErrorCode, ',', true);
					}
				}
				if (!ExpectSymbol(ref nErrorCode, ')', true))
				{
					return false;
				}
				if (ExpectEndProperty(ref nErrorCode, true))
				{
					for (int index = 0; index < 4; index++)
					{
						AppendValue(pDeclaration, clipIDs[index], values[index], ref nChangeHint);
					}
					return true;
				}
			}
			else
			{
				UngetToken();
			}
			return false;
		}

		/// <summary>
		/// Reads the image, color, repeat, attachment and position parts in any order with
		/// ParseChoice, normalizes the position, fills defaults for missing parts and writes all
		/// six properties. Bits 16 and 32 of found (48 together) are the x and y position slots,
		/// filled in the order the position tokens appear.
		/// </summary>
		private bool ParseBackground(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			eCSSProperty[] backgroundIDs = new eCSSProperty[] { eCSSProperty.Background_image, eCSSProperty.Background_color, eCSSProperty.Background_repeat, eCSSProperty.Background_attachment, eCSSProperty.Background_x_position, eCSSProperty.Background_y_position };
			CSSValue[] values = new CSSValue[6];
			int found = ParseChoice(ref nErrorCode, ref values, backgroundIDs, 6);
			if (found < 1 || !ExpectEndProperty(ref nErrorCode, true))
			{
				return false;
			}
			// Only x was found. A keyword flag becomes a pair of 0/50/100 values, so top gives x
			// 50 and y 0. inherit is copied to y, and a length or percentage keeps x and centers y
			// at 50%, stored as the fraction 0.5.
			if ((found & 48) != 0)
			{
				if ((found & 32) == 0)
				{
					if (eCSSUnit.Enumerated == values[4].Unit)
					{
						switch (values[4].GetIntValue())
						{
							case BG_CENTER:
								values[4].SetIntValue(50, eCSSUnit.Enumerated);
								values[5].SetIntValue(50, eCSSUnit.Enumerated);
								break;
							case BG_TOP:
								values[4].SetIntValue(50, eCSSUnit.Enumerated);
								values[5].SetIntValue(0, eCSSUnit.Enumerated);
								break;
							case BG_BOTTOM:
								values[4].SetIntValue(50, eCSSUnit.Enumerated);
								values[5].SetIntValue(100, eCSSUnit.Enumerated);
								break;
							case BG_LEFT:
								values[4].SetIntValue(0, eCSSUnit.Enumerated);
								values[5].SetIntValue(50, eCSSUnit.Enumerated);
								break;
							case BG_RIGHT:
								values[4].SetIntValue(100, eCSSUnit.Enumerated);
								values[5].SetIntValue(50, eCSSUnit.Enumerated);
								break;
						}
					}
					else if (eCSSUnit.Inherit == values[4].Unit)
					{
						values[5].SetInheritValue();
					}
					else
					{
						values[5].SetPercentValue(0.5f);
					}
				}
				else
				{
					// Both were found, and keywords cannot be mixed with other values. If the
					// first keyword is center, left or right, the second must not be left or
					// right. If the first is top or bottom, the second must not be top or bottom,
					// and the two are swapped. Example: top left gives x = left and y = top,
					// stored as 0 and 0.
					eCSSUnit xUnit = values[4].Unit;
					eCSSUnit yUnit = values[5].Unit;
					if (eCSSUnit.Enumerated == xUnit)
					{
						if (eCSSUnit.Enumerated != yUnit)
						{
							return false;
						}
						int xPosition = values[4].GetIntValue();
						int yPosition = values[5].GetIntValue();
						if ((xPosition & (BG_CENTER | BG_LEFT | BG_RIGHT)) != 0)
						{
							if ((yPosition & (BG_LEFT | BG_RIGHT)) != 0)
							{
								return false;
							}
						}
						else
						{
							if ((yPosition & (BG_TOP | BG_BOTTOM)) != 0)
							{
								return false;
							}
							int swap = xPosition;
							xPosition = yPosition;
							yPosition = swap;
						}
						switch (xPosition)
						{
							case BG_LEFT:
								values[4].SetIntValue(0, eCSSUnit.Enumerated);
								break;
							case BG_CENTER:
								values[4].SetIntValue(50, eCSSUnit.Enumerated);
								break;
							case BG_RIGHT:
								values[4].SetIntValue(100, eCSSUnit.Enumerated);
								break;
						}
						switch (yPosition)
						{
							case BG_TOP:
								values[5].SetIntValue(0, eCSSUnit.Enumerated);
								break;
							case BG_CENTER:
								values[5].SetIntValue(50, eCSSUnit.Enumerated);
								break;
							case BG_BOTTOM:
								values[5].SetIntValue(100, eCSSUnit.Enumerated);
								break;
						}
					}
					else if (eCSSUnit.Enumerated == yUnit)
					{
						return false;
					}
				}
			}
			// Defaults for missing parts: image none, color Enumerated 1, repeat Enumerated 3,
			// attachment Enumerated 0, and position 0% 0%.
			if ((found & 1) == 0)
			{
				values[0].SetNoneValue();
			}
			if ((found & 2) == 0)
			{
				values[1].SetIntValue(1, eCSSUnit.Enumerated);
			}
			if ((found & 4) == 0)
			{
				values[2].SetIntValue(3, eCSSUnit.Enumerated);
			}
			if ((found & 8) == 0)
			{
				values[3].SetIntValue(0, eCSSUnit.Enumerated);
			}
			if ((found & 48) == 0)
			{
				values[4].SetPercentValue(0f);
				values[5].SetPercentValue(0f);
			}
			for (int index = 0; index < 6; index++)
			{
				AppendValue(pDeclaration, backgroundIDs[index], values[index], ref nChangeHint);
			}
			return true;
		}

		/// <summary>
		/// Writes only when the new value differs from the one pDeclaration returns for the
		/// property, so repeating an equal value does not append again.
		/// </summary>
		private void AppendValue(CSSDeclaration pDeclaration, eCSSProperty aPropID, CSSValue aValue, ref int nChangeHint)
		{
			CSSValue oldValue = pDeclaration.GetValue(aPropID);
			if (aValue != oldValue)
			{
				pDeclaration.AppendValue(aPropID, aValue);
			}
		}

		/// <summary>
		/// Accepts one keyword, or two keywords OR-ed together. The second is read only if the
		/// first is not followed by an end-of-property token, and a non-keyword in that place
		/// fails.
		/// </summary>
		private bool ParseMarks(ref int nErrorCode, ref CSSValue aValue)
		{
			if (ParseVariant(ref nErrorCode, ref aValue, VARIANT_HOK, CSSProps.kPageMarksKTable))
			{
				if (eCSSUnit.Enumerated == aValue.Unit && !ExpectEndProperty(ref nErrorCode, true))
				{
					CSSValue second = default(CSSValue);
					if (ParseEnum(ref nErrorCode, ref second, CSSProps.kPageMarksKTable))
					{
						aValue.SetIntValue(aValue.GetIntValue() | second.GetIntValue(), eCSSUnit.Enumerated);
						return true;
					}
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Uses the same parsing and defaults as ParseBorderSide with the top-side IDs, but writes
		/// the result to all four sides through the static width, style and color ID arrays.
		/// </summary>
		private bool ParseBorder(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			eCSSProperty[] borderIDs = new eCSSProperty[] { eCSSProperty.Border_top_width, eCSSProperty.Border_top_style, eCSSProperty.Border_top_color };
			CSSValue[] values = new CSSValue[3];
			int found = ParseChoice(ref nErrorCode, ref values, borderIDs, 3);
			if (found < 1 || !ExpectEndProperty(ref nErrorCode, true))
			{
				return false;
			}
			if ((found & 1) == 0)
			{
				values[0].SetIntValue(1, eCSSUnit.Enumerated);
			}
			if ((found & 2) == 0)
			{
				values[1].SetNoneValue();
			}
			if ((found & 4) == 0)
			{
				values[2].Reset();
			}
			for (int index = 0; index < 4; index++)
			{
				AppendValue(pDeclaration, kBorderWidthIDs[index], values[0], ref nChangeHint);
				AppendValue(pDeclaration, kBorderStyleIDs[index], values[1], ref nChangeHint);
				AppendValue(pDeclaration, kBorderColorIDs[index], values[2], ref nChangeHint);
			}
			return true;
		}

		private bool ParseBorderStyle(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return ParseBoxProperties(ref nErrorCode, pDeclaration, kBorderStyleIDs, ref nChangeHint);
		}

		private bool ParseBorderWidth(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return ParseBoxProperties(ref nErrorCode, pDeclaration, kBorderWidthIDs, ref nChangeHint);
		}

		private bool ParseBorderRadius(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return ParseBoxProperties(ref nErrorCode, pDeclaration, kBorderRadiusIDs, ref nChangeHint);
		}

		private bool ParseOutlineRadius(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return ParseBoxProperties(ref nErrorCode, pDeclaration, kOutlineRadiusIDs, ref nChangeHint);
		}

		/// <summary>
		/// Keeps an unrecognized property as text: tokens are gathered until ';' or '}', then
		/// stored with the property name through AppendUnknownValue.
		/// </summary>
		private void ParseUnknownPropertyValue(ref int nErrorCode, CSSDeclaration pDeclaration, string sPropName)
		{
			StringBuilder value = new StringBuilder(20);
			char[] stopSymbols = new char[] { ';', '}' };
			GatherAllUntil(ref nErrorCode, ref value, stopSymbols);
			pDeclaration.AppendUnknownValue(sPropName, value.ToString());
		}

		/// <summary>
		/// Rebuilds text from tokens until a stop symbol, which is consumed but not appended, or
		/// until input ends. Only the first read skips whitespace, so inner spacing is kept as the
		/// WhiteSpace tokens supply it. Numbers are written with float.ToString(), which uses the
		/// current culture. Percentages are held as fractions, so 0.5 is written back as 50%. Token
		/// types not listed add nothing.
		/// </summary>
		private bool GatherAllUntil(ref int nErrorCode, ref StringBuilder sbResult, char[] caStopSymbols)
		{
			bool haveToken = GetToken(ref nErrorCode, true);
			ArrayList stopSymbols = new ArrayList(caStopSymbols);
			for (; haveToken; haveToken = GetToken(ref nErrorCode, false))
			{
				switch (m_tCurrentToken.m_ttType)
				{
					case eCSSToken.Dimension:
						sbResult.Append(m_tCurrentToken.m_fNumber.ToString());
						sbResult.Append(m_tCurrentToken.m_sIdent);
						break;
					case eCSSToken.Function:
						sbResult.Append(m_tCurrentToken.m_sIdent);
						sbResult.Append("(");
						break;
					case eCSSToken.ID:
						sbResult.Append('#');
						sbResult.Append(m_tCurrentToken.m_sIdent);
						break;
					case eCSSToken.Ident:
						sbResult.Append(m_tCurrentToken.m_sIdent);
						break;
					case eCSSToken.Number:
						sbResult.Append(m_tCurrentToken.m_fNumber.ToString());
						break;
					case eCSSToken.Percentage:
						sbResult.Append(m_tCurrentToken.m_fNumber * 100f);
						sbResult.Append('%');
						break;
					case eCSSToken.String:
						sbResult.Append(m_tCurrentToken.m_cSymbol);
						sbResult.Append(m_tCurrentToken.m_sIdent);
						sbResult.Append(m_tCurrentToken.m_cSymbol);
						break;
					case eCSSToken.Symbol:
						if (stopSymbols.Contains(m_tCurrentToken.m_cSymbol))
						{
							return true;
						}
						sbResult.Append(m_tCurrentToken.m_cSymbol);
						break;
					case eCSSToken.URL:
						sbResult.Append(m_tCurrentToken.m_sIdent);
						break;
					case eCSSToken.WhiteSpace:
						sbResult.Append(m_tCurrentToken.m_sIdent);
						break;
				}
			}
			return true;
		}

		/// <summary>
		/// First tries a lone system-font keyword or inherit. Otherwise it parses the full form:
		/// style, variant, weight and vertical in any order, all optional; then a required size, an
		/// optional /line-height and a required family list. Example: bold 12pt/14pt Arial sets
		/// weight bold, size 12pt, line-height 14pt and family Arial, with normal for style,
		/// variant and vertical.
		/// </summary>
		private bool ParseFont(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			CSSValue family = default(CSSValue);
			if (ParseVariant(ref nErrorCode, ref family, VARIANT_HK, CSSProps.kFontKTable))
			{
				if (ExpectEndProperty(ref nErrorCode, true))
				{
					// inherit is copied to every font sub-property. A system keyword goes into
					// Font_family, and the other sub-properties get a default, empty value.
					if (eCSSUnit.Inherit == family.Unit)
					{
						AppendValue(pDeclaration, eCSSProperty.Font_family, family, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Font_style, family, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Font_variant, family, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Font_weight, family, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Font_size, family, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Line_height, family, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Font_stretch, family, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Font_size_adjust, family, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Ddo_font_vertical, family, ref nChangeHint);
					}
					else
					{
						AppendValue(pDeclaration, eCSSProperty.Font_family, family, ref nChangeHint);
						CSSValue empty = default(CSSValue);
						AppendValue(pDeclaration, eCSSProperty.Font_style, empty, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Font_variant, empty, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Font_weight, empty, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Font_size, empty, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Line_height, empty, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Font_stretch, empty, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Font_size_adjust, empty, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Ddo_font_vertical, empty, ref nChangeHint);
					}
					return true;
				}
				return false;
			}

			eCSSProperty[] fontIDs = new eCSSProperty[] { eCSSProperty.Font_style, eCSSProperty.Font_variant, eCSSProperty.Font_weight, eCSSProperty.Ddo_font_vertical };
			int numProps = fontIDs.Length;
			CSSValue[] values = new CSSValue[numProps];
			int found = ParseChoice(ref nErrorCode, ref values, fontIDs, numProps);
			// inherit is valid only as the whole value, which was handled above. Here a lone
			// inherit (copied to all slots) and a mixed one (-1) both fail.
			if (found < 0 || eCSSUnit.Inherit == values[0].Unit)
			{
				return false;
			}
			for (int index = 0; index < numProps; index++)
			{
				if ((found & (1 << index)) == 0)
				{
					values[index].SetNormalValue();
				}
			}

			CSSValue size = default(CSSValue);
			// 7 = KEYWORD + LENGTH + PERCENT, so the size must be a keyword, length or percentage;
			// inherit is not accepted here.
			if (!ParseVariant(ref nErrorCode, ref size, 7, CSSProps.kFontSizeKTable))
			{
				return false;
			}

			CSSValue lineHeight = default(CSSValue);
			if (ExpectSymbol(ref nErrorCode, '/', true))
			{
				// 524326 = NORMAL + NUMBER + PERCENT + LENGTH.
				if (!ParseVariant(ref nErrorCode, ref lineHeight, 524326, new int[0]))
				{
					return false;
				}
			}
			else
			{
				lineHeight.SetNormalValue();
			}

			// The family must parse, must not be inherit and must end the value; otherwise nothing
			// is written, even though the earlier parts parsed.
			if (ParseFamily(ref nErrorCode, ref family) && eCSSUnit.Inherit != family.Unit && ExpectEndProperty(ref nErrorCode, true))
			{
				AppendValue(pDeclaration, eCSSProperty.Font_family, family, ref nChangeHint);
				AppendValue(pDeclaration, eCSSProperty.Font_style, values[0], ref nChangeHint);
				AppendValue(pDeclaration, eCSSProperty.Font_variant, values[1], ref nChangeHint);
				AppendValue(pDeclaration, eCSSProperty.Font_weight, values[2], ref nChangeHint);
				AppendValue(pDeclaration, eCSSProperty.Ddo_font_vertical, values[3], ref nChangeHint);
				AppendValue(pDeclaration, eCSSProperty.Font_size, size, ref nChangeHint);
				AppendValue(pDeclaration, eCSSProperty.Line_height, lineHeight, ref nChangeHint);
				// Parts the shorthand cannot set are reset: stretch to normal and size-adjust to
				// none.
				AppendValue(pDeclaration, eCSSProperty.Font_stretch, new CSSValue(eCSSUnit.Normal), ref nChangeHint);
				AppendValue(pDeclaration, eCSSProperty.Font_size_adjust, new CSSValue(eCSSUnit.None), ref nChangeHint);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Uses the four-side expansion over top, right, bottom and left. Margins may be negative,
		/// because their single-value case uses ParseVariant rather than ParsePositiveVariant.
		/// </summary>
		private bool ParseMargin(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			eCSSProperty[] marginIDs = new eCSSProperty[] { eCSSProperty.Margin_top, eCSSProperty.Margin_right, eCSSProperty.Margin_bottom, eCSSProperty.Margin_left };
			return ParseBoxProperties(ref nErrorCode, pDeclaration, marginIDs, ref nChangeHint);
		}

		/// <summary>
		/// Color, style and width may come in any order. A missing color or width gets Enumerated
		/// 1, and a missing style gets none.
		/// </summary>
		private bool ParseOutline(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			eCSSProperty[] outlineIDs = new eCSSProperty[] { eCSSProperty.Outline_color, eCSSProperty.Outline_style, eCSSProperty.Outline_width };
			CSSValue[] values = new CSSValue[3];
			int found = ParseChoice(ref nErrorCode, ref values, outlineIDs, 3);
			if (found < 1 || !ExpectEndProperty(ref nErrorCode, true))
			{
				return false;
			}
			if ((found & 1) == 0)
			{
				values[0].SetIntValue(1, eCSSUnit.Enumerated);
			}
			if ((found & 2) == 0)
			{
				values[1].SetNoneValue();
			}
			if ((found & 4) == 0)
			{
				values[2].SetIntValue(1, eCSSUnit.Enumerated);
			}
			for (int index = 0; index < 3; index++)
			{
				AppendValue(pDeclaration, outlineIDs[index], values[index], ref nChangeHint);
			}
			return true;
		}

		private bool ParseBackgroundPosition(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return false;
		}

		/// <summary>
		/// Padding sides go through ParsePositiveVariant, so one negative value fails the whole
		/// shorthand.
		/// </summary>
		private bool ParsePadding(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			eCSSProperty[] paddingIDs = new eCSSProperty[] { eCSSProperty.Padding_top, eCSSProperty.Padding_right, eCSSProperty.Padding_bottom, eCSSProperty.Padding_left };
			return ParseBoxProperties(ref nErrorCode, pDeclaration, paddingIDs, ref nChangeHint);
		}

		private bool ParseCounterData(ref int nErrorCode, CSSDeclaration pDeclaration, eCSSProperty aPropID, ref int nChangeHint)
		{
			return false;
		}

		/// <summary>
		/// The side order top, right, bottom, left matches the value expansion in
		/// ParseBoxProperties.
		/// </summary>
		private static eCSSProperty[] kBorderStyleIDs = new eCSSProperty[] { eCSSProperty.Border_top_style, eCSSProperty.Border_right_style, eCSSProperty.Border_bottom_style, eCSSProperty.Border_left_style };
		private static eCSSProperty[] kBorderWidthIDs = new eCSSProperty[] { eCSSProperty.Border_top_width, eCSSProperty.Border_right_width, eCSSProperty.Border_bottom_width, eCSSProperty.Border_left_width };
		private static eCSSProperty[] kBorderColorIDs = new eCSSProperty[] { eCSSProperty.Border_top_color, eCSSProperty.Border_right_color, eCSSProperty.Border_bottom_color, eCSSProperty.Border_left_color };
		/// <summary>
		/// Per-side groups in width, style, color order, matching the slots for which
		/// ParseBorderSide fills defaults.
		/// </summary>
		private static eCSSProperty[] kBorderTopIDs = new eCSSProperty[] { eCSSProperty.Border_top_width, eCSSProperty.Border_top_style, eCSSProperty.Border_top_color };
		private static eCSSProperty[] kBorderRightIDs = new eCSSProperty[] { eCSSProperty.Border_right_width, eCSSProperty.Border_right_style, eCSSProperty.Border_right_color };
		private static eCSSProperty[] kBorderBottomIDs = new eCSSProperty[] { eCSSProperty.Border_bottom_width, eCSSProperty.Border_bottom_style, eCSSProperty.Border_bottom_color };
		private static eCSSProperty[] kBorderLeftIDs = new eCSSProperty[] { eCSSProperty.Border_left_width, eCSSProperty.Border_left_style, eCSSProperty.Border_left_color };
		/// <summary>
		/// Corner order top-left, top-right, bottom-right, bottom-left. With two values, top-left
		/// and bottom-right share the first and the other two share the second.
		/// </summary>
		private static eCSSProperty[] kBorderRadiusIDs = new eCSSProperty[] { eCSSProperty.border_radius_topLeft, eCSSProperty.border_radius_topRight, eCSSProperty.border_radius_bottomRight, eCSSProperty.border_radius_bottomLeft };
		private static eCSSProperty[] kOutlineRadiusIDs = new eCSSProperty[] { eCSSProperty.outline_radius_topLeft, eCSSProperty.outline_radius_topRight, eCSSProperty.outline_radius_bottomRight, eCSSProperty.outline_radius_bottomLeft };
		/// <summary>
		/// Keyword/value pairs ended by -1, in the SearchKeywordTable layout. The values are the
		/// BG_ flags 1, 2, 4, 8 and 16, which ParseBackground later converts.
		/// </summary>
		private static int[] kBackgroundXYPositionKTable = new int[] { 42, 1, 274, 2, 32, 4, 147, 8, 213, 16, -1 };
	}
}
