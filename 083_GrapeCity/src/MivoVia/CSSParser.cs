/*
 * Parses CSS declaration text, meaning "name: value" pairs with an optional "!important", into a
 * CSSDeclaration. The public ParseDeclarationBlock loads the scanner. ParseDeclaration then reads
 * each property name and hands it to ParseProperty. ParseProperty sends shorthands to their own
 * routines and single-value properties to ParseSingleValueProperty, which mostly calls
 * ParseVariant with a bitmask of acceptable value kinds and a keyword table. Every method shares
 * one current token and a one-token pushback flag, so a routine that fails to match must push its
 * token back before the next alternative can see it. Shorthands expand into longhand values with
 * defaults, and all results are stored through AppendValue. Unknown names are kept as raw text,
 * and bad declarations are skipped to the next ';' or '}'.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
namespace MivoVia
{
	/// <summary>
	/// Holds one scanner and one current token for its whole life; each call of the public
	/// ParseDeclarationBlock hands new text to the same scanner through Init.
	/// </summary>
	internal class CSSParser
	{
		/// <summary>
		/// Both flags start false. m_bNavQuirkMode is assigned nowhere else in this class, so the
		/// quirk branches in ParseVariant and in the Font_size case stay inactive.
		/// </summary>
		public CSSParser()
		{
			m_bNavQuirkMode = m_bHavePushBack = false;
			// The property and keyword tables get AddRefTable here, before any parse, because
			// ParseDeclaration, ParseVariant and the shorthands look names up through CSSProps and
			// CSSKeywords.
			CSSProps.AddRefTable();
			CSSKeywords.AddRefTable();
		}
		//*****************************************************************************
		// CSSParser  : token management
		//*****************************************************************************
		//	ref int aErrorCode (out)
		//	bSkipWS (in)
		//	return (out)
		private bool GetToken(ref int aErrorCode, bool aSkipWS)
		{
			// When a token was pushed back, the scanner is not called, because m_tCurrentToken
			// already holds that token. With aSkipWS set, a pushed-back whitespace token is
			// dropped too and reading goes on, so callers that skip whitespace never see it. The
			// method returns false only when the scanner reports that no token is left.
			do
			{
				if (m_bHavePushBack || m_theScanner.Next(ref aErrorCode, ref m_tCurrentToken))
					m_bHavePushBack = false;
				else
					return false;
			}
			while (aSkipWS && (eCSSToken.WhiteSpace == m_tCurrentToken.m_ttType));
			return true;
		}

		private void UngetToken()
		{
			// Only a flag is set, so lookahead is one token deep. Two calls without a GetToken
			// between them still replay just the current token, and any GetToken that scans anew
			// replaces it.
			m_bHavePushBack = true;
		}

		//	ref int aErrorCode (out)
		//	return (out)
		private string NextIdent(ref int aErrorCode)
		{
			// Returns string.Empty both at end of input and when the next non-space token is not
			// an identifier. In the second case the token is pushed back for the caller; in the
			// first nothing is pushed back.
			if (!GetToken(ref aErrorCode, true))
				return string.Empty;

			if (eCSSToken.Ident != m_tCurrentToken.m_ttType)
			{
				UngetToken();
				return string.Empty;
			}
			return m_tCurrentToken.m_sIdent;
		}

		//*****************************************************************************
		// CSSParser  : recovery methods
		//*****************************************************************************


		//	stop symbols: 
		//		';' - end of declaration
		//		'}' - end of declaration block or end of namespace declaration
		//		'{' - open declaration block
		//		'(' - open parenthesis
		//		 
		//	pause symbols:
		//		'{' - skip until closing '}' and stop
		//		'(' - skip until closing ')' and stop
		//		'[' - skip until closing ']' and stop


		//	ref int aErrorCode (out)
		//	aStopSymbol (in)
		//	return (out)
		//	error codes:
		private void SkipUntil(ref int nErrorCode, char aStopSymbol)
		{
			// Consumes tokens up to and including aStopSymbol. An opening '{', '[' or '(' met
			// first starts a nested skip to its partner, so with a stop of ';' the text 'a(b;c);'
			// is skipped through the second ';', not the first. Running out of tokens simply
			// returns, with no signal to the caller.
			while (true)
			{
				if (!GetToken(ref nErrorCode, true))
					return;

				if (eCSSToken.Symbol == m_tCurrentToken.m_ttType)
				{
					char symbol = m_tCurrentToken.m_cSymbol;
					if (aStopSymbol == symbol)
						return;	// found stop symbol

					if ('{' == symbol)
						SkipUntil(ref nErrorCode, '}');
					else if ('[' == symbol)
						SkipUntil(ref nErrorCode, ']');
					else if ('(' == symbol)
						SkipUntil(ref nErrorCode, ')');
				}
			}
		}


		//	ref int aErrorCode (out)
		//	bCheckForBraces (in)
		//	return (out)
		//	error codes:
		private bool SkipDeclaration(ref int nErrorCode, bool bCheckForBraces)
		{
			// Throws away the rest of a bad declaration. It returns true after consuming ';'. With
			// bCheckForBraces set, it also returns true on '}', which it pushes back so the block
			// loop can see the end of the block. It returns false only at end of input. Brackets
			// are skipped as whole groups through SkipUntil, so a ';' inside parentheses does not
			// end the declaration.
			while (true)
			{
				if (!GetToken(ref nErrorCode, true))
					return false;

				if (eCSSToken.Symbol == m_tCurrentToken.m_ttType)
				{
					char sym = m_tCurrentToken.m_cSymbol;
					if (';' == sym)
					{
						return true;	// done
					}
					if (bCheckForBraces && ('}' == sym))
					{
						UngetToken();
						return true;	// done
					}

					if ('{' == sym)
						SkipUntil(ref nErrorCode, '}');
					else if ('(' == sym)
						SkipUntil(ref nErrorCode, ')');
					else if ('[' == sym)
						SkipUntil(ref nErrorCode, ']');
				}
			}
		}


		//*****************************************************************************
		// CSSParser  : expectation methods
		//*****************************************************************************
		//	ref int aErrorCode (out)
		//	aSymbol (in)
		//	return (out)
		//	error codes:
		private bool ExpectSymbol(ref int nErrorCode, char aSymbol, bool bSkipWS)
		{
			// On a mismatch the token is pushed back so the caller can try something else; at end
			// of input the method returns false with nothing pushed back. bSkipWS is false where
			// the symbol must follow at once, as with '(' after a function name in ParseURL and
			// ParseColor.
			if (!GetToken(ref nErrorCode, bSkipWS))
				return false;

			if (m_tCurrentToken.IsSymbol(aSymbol))
				return true;

			UngetToken();
			return false;
		}


		//	ref int aErrorCode (out)
		//	return (out)
		//	return error codes:
		private bool ExpectEndProperty(ref int nErrorCode, bool bSkipWS)
		{
			// Peeks only. The symbols ';', '!' and '}' are pushed back and reported as the end so
			// that ParseDeclaration can read them itself, and end of input also counts as the end.
			// Any other token is pushed back too but gives false, which makes single-value and
			// shorthand parses reject trailing text: in 'width: 5px 6px' the '6px' fails the
			// property.
			if (!GetToken(ref nErrorCode, bSkipWS))
				return true; // the end

			if (eCSSToken.Symbol == m_tCurrentToken.m_ttType)
			{
				if ((';' == m_tCurrentToken.m_cSymbol) ||
					('!' == m_tCurrentToken.m_cSymbol) ||
					('}' == m_tCurrentToken.m_cSymbol))
				{
					UngetToken();
					return true; // end
				}
			}

			UngetToken();
			return false; // end not found
		}


		//*****************************************************************************
		// CSSParser helpers for pre-defined value parsing
		//*****************************************************************************

		//	ref eCSSUnit aUnit (out)
		//	aVariantMask (in)
		//	return (out)
		private bool TranslateDimension(ref CSSValue aValue,
										int aVariantMask,
										float aNumber,
										String sUnit)
		{
			// Maps the unit text of a dimension token to a CSSValue unit and to the one variant
			// bit that unit belongs to; the value is stored only if that bit is in aVariantMask.
			// For '12px' under VARIANT_HKL the unit is Pixel and the length bit is allowed, giving
			// 12 px. '90deg' under the same mask gets the angle bit and is rejected.
			eCSSUnit units = eCSSUnit.Null;
			int variant = 0;

			// Unit names are resolved through the keyword table, so unit text that is not a known
			// keyword, or a keyword missing from this switch, returns false at once.
			if (0 != sUnit.Length)
			{
				eCSSKeyword keyword = CSSKeywords.LookupKeyword(sUnit);
				switch (keyword)
				{
				#region Case
					case eCSSKeyword.Ch:
						units = eCSSUnit.Char;
						variant = VARIANT_LENGTH;
						break;
					case eCSSKeyword.Cm:
						units = eCSSUnit.Centimeter;
						variant = VARIANT_LENGTH;
						break;
					case eCSSKeyword.Deg:
						units = eCSSUnit.Degree;
						variant = VARIANT_ANGLE;
						break;
					case eCSSKeyword.Em:
						units = eCSSUnit.EM;
						variant = VARIANT_LENGTH;
						break;
					case eCSSKeyword.Ex:
						units = eCSSUnit.XHeight;
						variant = VARIANT_LENGTH;
						break;
					case eCSSKeyword.Grad:
						units = eCSSUnit.Grad;
						variant = VARIANT_ANGLE;
						break;
					case eCSSKeyword.Hz:
						units = eCSSUnit.Hertz;
						variant = VARIANT_FREQUENCY;
						break;
					case eCSSKeyword.In:
						units = eCSSUnit.Inch;
						variant = VARIANT_LENGTH;
						break;
					case eCSSKeyword.Khz:
						units = eCSSUnit.Kilohertz;
						variant = VARIANT_FREQUENCY;
						break;
					case eCSSKeyword.Mm:
						units = eCSSUnit.Millimeter;
						variant = VARIANT_LENGTH;
						break;
					case eCSSKeyword.Ms:
						units = eCSSUnit.Milliseconds;
						variant = VARIANT_TIME;
						break;
					case eCSSKeyword.Pc:
						units = eCSSUnit.Pica;
						variant = VARIANT_LENGTH;
						break;
					case eCSSKeyword.Px:
						units = eCSSUnit.Pixel;
						variant = VARIANT_LENGTH;
						break;
					case eCSSKeyword.Pt:
						units = eCSSUnit.Point;
						variant = VARIANT_LENGTH;
						break;
					case eCSSKeyword.Rad:
						units = eCSSUnit.Radian;
						variant = VARIANT_ANGLE;
						break;
					case eCSSKeyword.S:
						units = eCSSUnit.Seconds;
						variant = VARIANT_TIME;
						break;
					default:
						return false;	// invalid unit
				#endregion
				}
			}
			else
			{
				// With no unit text, the first kind the mask allows wins, in the order length,
				// angle, frequency, time, and a length falls back to points rather than pixels. If
				// none of these bits is set, variant stays 0 and the check below fails.
				if (0 != (VARIANT_LENGTH & aVariantMask))
				{
					units = eCSSUnit.Point;
					variant = VARIANT_LENGTH;
				}
				else if (0 != (VARIANT_ANGLE & aVariantMask))
				{
					units = eCSSUnit.Degree;
					variant = VARIANT_ANGLE;
				}
				else if (0 != (VARIANT_FREQUENCY & aVariantMask))
				{
					units = eCSSUnit.Hertz;
					variant = VARIANT_FREQUENCY;
				}
				else if (0 != (VARIANT_TIME & aVariantMask))
				{
					units = eCSSUnit.Seconds;
					variant = VARIANT_TIME;
				}
			}

			// This check rejects a recognized unit of the wrong kind for the property being
			// parsed.
			if (0 != (variant & aVariantMask))
			{
				aValue.SetFloatValue(aNumber, units);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Same loop as GetToken, but it asks the scanner for NextURL so that an unquoted address
		/// after 'url(' is read as one token. A pushed-back token is replayed unchanged rather than
		/// rescanned as a URL.
		/// </summary>
		private bool GetURLToken(ref int nErrorCode, bool bSkipWS)
		{
			do
			{
				if (m_bHavePushBack || m_theScanner.NextURL(ref nErrorCode, ref m_tCurrentToken))
					m_bHavePushBack = false;
				else
					return false;
			}
			while (bSkipWS && (eCSSToken.WhiteSpace == m_tCurrentToken.m_ttType));
			return true;
		}

		//	ref int aErrorCode (out)
		//	return (out)
		//	error codes:
		private bool ParseURL(ref int nErrorCode, ref CSSValue aValue)
		{
			// Called after the 'url' function token has been consumed. The '(' must come straight
			// after it, with no space. A successful ExpectSymbol leaves nothing pushed back, so
			// GetURLToken really scans with NextURL. A quoted string or a bare URL token is
			// accepted, whitespace may come before ')', and the text is stored with the URL unit.
			if (ExpectSymbol(ref nErrorCode, '(', false))
			{
				if (!GetURLToken(ref nErrorCode, true))
					return false;
				if ((eCSSToken.String == m_tCurrentToken.m_ttType) || (eCSSToken.URL == m_tCurrentToken.m_ttType))
				{
					String url = m_tCurrentToken.m_sIdent;
					if (ExpectSymbol(ref nErrorCode, ')', true))
					{
						aValue.SetStringValue(url, eCSSUnit.URL);
						return true;
					}
				}
			}
			return false;
		}

		//	ref int aErrorCode (out)
		//	aComponent (out)
		//	aStop (in)
		//	return (out)
		//	error codes:
		private bool ParseColorComponent(ref int nErrorCode, ref int aComponent, char aStop)
		{
			if (!GetToken(ref nErrorCode, true))
				return false;
			float value;

			// A component is a plain number or a percentage, and anything else is pushed back and
			// fails. A percentage is scaled by 255 because its number is a fraction of one here;
			// GatherAllUntil multiplies it by 100 to print it.
			switch (m_tCurrentToken.m_ttType)
			{
				case eCSSToken.Number:
					value = m_tCurrentToken.m_fNumber;
					break;
				case eCSSToken.Percentage:
					value = (m_tCurrentToken.m_fNumber * (float)255.0);
					break;
				default:
					UngetToken();
					return false;
			}

			// The value is clamped to 0..255 only after the separator matches, then truncated
			// toward zero: 50% gives 127.5 and becomes 127, 300 becomes 255, and -4 becomes 0.
			if (ExpectSymbol(ref nErrorCode, aStop, true))
			{
				if (value < (float)0.0)
					value = (float)0.0;
				else if (value > 255.0)
					value = (float)255.0;

				aComponent = (int)value;
				return true;
			}
			return false;
		}

		private bool ParseColor(ref int nErrorCode, ref CSSValue aValue)
		{
			if (!GetToken(ref nErrorCode, true))
				return false;

			Color c = Color.Transparent;
			// Accepts three forms: an ID token read as an HTML hex colour, an identifier, and the
			// rgb() function. Each stored value also keeps text rebuilt from the token.
			switch (m_tCurrentToken.m_ttType)
			{
				case eCSSToken.ID:
					bool isError = false;
					try
					{
						// ColorTranslator.FromHtml throws on text it cannot read. The exception
						// only marks the failure and is turned into a false return.
						c = System.Drawing.ColorTranslator.FromHtml("#" + m_tCurrentToken.m_sIdent);
					}
					catch (Exception)
					{
						isError = true;
					}
					if (!isError)
					{
						aValue.SetColorValue(eCSSUnit.Color_Hex, c, "#" + m_tCurrentToken.m_sIdent);
						return true;
					}
					return false;
				case eCSSToken.Ident:
					bool isError2 = false;
					try
					{
						// FromHtml is tried first on the bare name, so names it knows are stored
						// as Color_Name. Only when it throws is the keyword table searched for a
						// system colour.
						c = System.Drawing.ColorTranslator.FromHtml(m_tCurrentToken.m_sIdent);
					}
					catch (Exception)
					{
						isError2 = true;
					}
					if (!isError2)
					{
						aValue.SetColorValue(eCSSUnit.Color_Name, c, m_tCurrentToken.m_sIdent);
						return true;
					}
					eCSSKeyword keyword = CSSKeywords.LookupKeyword(m_tCurrentToken.m_sIdent);
					if ((int)(-1) < (int)keyword)
					{
						long index = SearchKeywordTable(keyword, CSSProps.kColorKTable);
						// kColorKTable pairs each keyword with a KnownColor value stored in the
						// slot that follows it, and the returned index already points at that
						// slot. This relies on the value slot holding that number.
						if ((long)0 < index)
						{
							aValue.SetColorValue(eCSSUnit.Color_System, System.Drawing.Color.FromKnownColor((System.Drawing.KnownColor)CSSProps.kColorKTable[index]), m_tCurrentToken.m_sIdent);
							return true;
						}
					}
					break;
				case eCSSToken.Function:
					// The function name is compared case-insensitively using the invariant
					// culture, but the '(' after it must follow with no whitespace.
					if (String.Compare(m_tCurrentToken.m_sIdent, "rgb", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					{
						// rgb(r,g,b) is synonymous with rgb(R%,G%,B%).
						int red = 0;
						int green = 0;
						int blue = 0;
						// Each component consumes its own separator: two ',' and then the closing
						// ')'. For example, 'rgb(255, 50%, 0)' gives 255, 127 and 0, and the
						// stored text is 'rgb(255,127,0)'.
						if (ExpectSymbol(ref nErrorCode, '(', false) &&
							ParseColorComponent(ref nErrorCode, ref red, ',') &&
							ParseColorComponent(ref nErrorCode, ref green, ',') &&
							ParseColorComponent(ref nErrorCode, ref blue, ')'))
						{
							c = Color.FromArgb(red, green, blue);
							aValue.SetColorValue(eCSSUnit.Color_RGB, c, "rgb(" + red.ToString() + "," + green.ToString() + "," + blue.ToString() + ")");
							return true;
						}
						return false;
					}
					break;
			}

			// Reached by an identifier that is neither a colour name nor a known colour keyword,
			// or by a function other than rgb; the token is pushed back.
			UngetToken();
			return false;
		}

		//	aValue - (out) if succeeded returns recognized value
		//	nErrorCode - (out)
		//	on return: error codes:
		private bool ParseAttr(ref int nErrorCode, ref CSSValue aValue)
		{
			return false;
		}

		//	static because it can be used from csslexer too (for keyword case conversions)
		//	aKeyword (in)
		//	aKeywordTable (in) -1-terminated
		//	return(out)
		internal static int SearchKeywordTable(eCSSKeyword aKeyword, int[] aKeywordTable)
		{
			// The table alternates keyword and value and ends with -1 in a keyword slot. The loop
			// condition reads only keyword slots. The index++ inside the comparison moves to the
			// value slot, so a match returns the index of its value, and on a miss the loop's own
			// index++ steps past that value. For {Center, BG_CENTER, Top, BG_TOP, -1} and Top,
			// index 0 misses, index 2 matches, and 3 is returned. A hit is therefore always at
			// least 1, which is why callers test 0 < index.
			for (int index = 0; (int)0 <= aKeywordTable[index]; index++)
				if ((int)aKeyword == aKeywordTable[index++])
					return index;

			return -1;
		}

		//	ref int aErrorCode (out)
		//	aValue (out) if succeeded returns recognized value
		//	aVariantMask (in) criteria for recognizing acceptable values
		//	aKeywordTable (in) map for recognized keyword if enumeration is a valid value
		//	return(out)
		private bool ParseVariant(ref int nErrorCode, ref CSSValue aValue,
			                      int aVariantMask, int[] aKeywordTable)
		{
			// Reads one token and tries the kinds aVariantMask allows in a fixed order: auto,
			// inherit, none and normal; then table keywords, dimension, percentage, number,
			// integer, a quirk-mode bare length, url(), colour, string, identifier and attr(). The
			// first match wins. With both VARIANT_NUMBER and VARIANT_INTEGER set, a number token
			// therefore becomes a Number value, never an Integer.
			if (!GetToken(ref nErrorCode, true))
				return false;

			if ((0 != (aVariantMask & (VARIANT_INHERIT | VARIANT_NONE | VARIANT_NORMAL | VARIANT_AUTO | VARIANT_KEYWORD))) &&
				(eCSSToken.Ident == m_tCurrentToken.m_ttType))
			{
				eCSSKeyword keyword = CSSKeywords.LookupKeyword(m_tCurrentToken.m_sIdent);
				// A negative id from LookupKeyword means the name is unknown. Such a name skips
				// the keyword tests but can still match later as a colour or as an identifier.
				if ((int)(-1) < (int)keyword)  // known keyword
				{
					// auto, inherit, none and normal each need their own bit. A keyword from
					// aKeywordTable is accepted only when VARIANT_KEYWORD is set, so 'none' with
					// VARIANT_NONE clear falls through to the table search instead.
					if ((0 != (aVariantMask & VARIANT_AUTO)) &&
						(eCSSKeyword.Auto == keyword))
					{
						aValue.SetAutoValue();
						return true;
					}
					else if ((0 != (aVariantMask & VARIANT_INHERIT)) &&
						(eCSSKeyword.Inherit == keyword))
					{
						aValue.SetInheritValue();
						return true;
					}
					else if ((0 != (aVariantMask & VARIANT_NONE)) &&
						(eCSSKeyword.None == keyword))
					{
						aValue.SetNoneValue();
						return true;
					}
					else if ((0 != (aVariantMask & VARIANT_NORMAL)) &&
						(eCSSKeyword.Normal == keyword))
					{
						aValue.SetNormalValue();
						return true;
					}
					else if (0 != (aVariantMask & VARIANT_KEYWORD))
					{
						// The table value, not the keyword id, is what gets stored as the
						// Enumerated integer.
						int index = SearchKeywordTable(keyword, aKeywordTable);
						if (0 < index)
						{
							aValue.SetIntValue(aKeywordTable[index], eCSSUnit.Enumerated);
							return true;
						}
					}
				}
			}

			// Dimension tokens go straight to TranslateDimension, which picks the unit. Its answer
			// is final, so a dimension is never tried against the later kinds.
			if ((0 != (aVariantMask & (VARIANT_LENGTH | VARIANT_FREQUENCY | VARIANT_ANGLE | VARIANT_TIME))) && (m_tCurrentToken.IsDimension()))
				return TranslateDimension(ref aValue, aVariantMask,
										m_tCurrentToken.m_fNumber, m_tCurrentToken.m_sIdent);

			if ((0 != (aVariantMask & VARIANT_PERCENT)) && (eCSSToken.Percentage == m_tCurrentToken.m_ttType))
			{
				aValue.SetPercentValue(m_tCurrentToken.m_fNumber);
				return true;
			}
			
			if ((0 != (aVariantMask & VARIANT_NUMBER)) && (eCSSToken.Number == m_tCurrentToken.m_ttType))
			{
				aValue.SetFloatValue(m_tCurrentToken.m_fNumber, eCSSUnit.Number);
				return true;
			}

			// Reached only when VARIANT_NUMBER is clear, and only for numbers whose integer form
			// the token marks as valid, so '3' passes here and '3.5' does not.
			if ((0 != (aVariantMask & VARIANT_INTEGER)) &&
				(eCSSToken.Number == m_tCurrentToken.m_ttType) &&
				(m_tCurrentToken.m_bIntegerValid))
			{
				aValue.SetIntValue(m_tCurrentToken.m_nInteger, eCSSUnit.Integer);
				return true;
			}

			// In quirk mode a bare number is accepted as a length in pixels, so 'width: 10' gives
			// 10 px.
			if (m_bNavQuirkMode && (0 != (aVariantMask & VARIANT_LENGTH)) && (eCSSToken.Number == m_tCurrentToken.m_ttType))
			{
				aValue.SetFloatValue(m_tCurrentToken.m_fNumber, eCSSUnit.Pixel);
				return true;
			}

			// The function name must be exactly 'url' here, unlike the case-insensitive rgb test
			// below.
			if ((0 != (aVariantMask & VARIANT_URL)) && (eCSSToken.Function == m_tCurrentToken.m_ttType) && (m_tCurrentToken.m_sIdent == "url"))
			{
				if (ParseURL(ref nErrorCode, ref aValue))
					return true;
				return false;
			}

			if (0 != (aVariantMask & VARIANT_COLOR))
			{
				// The token is pushed back so ParseColor reads it again from the start. In quirk
				// mode every token kind is handed to ParseColor.
				if (m_bNavQuirkMode ||
					(eCSSToken.ID == m_tCurrentToken.m_ttType) ||
					(eCSSToken.Ident == m_tCurrentToken.m_ttType) ||
					((eCSSToken.Function == m_tCurrentToken.m_ttType) &&
					 (String.Compare(m_tCurrentToken.m_sIdent, "rgb", true, System.Globalization.CultureInfo.InvariantCulture) == 0)))
				{
					UngetToken();
					if (ParseColor(ref nErrorCode, ref aValue))
						return true;
					return false;
				}
			}

			if (0 != (aVariantMask & VARIANT_STRING))
			{
				// The quote character kept in m_cSymbol is put back on both sides, so the stored
				// text keeps its quotes. A number is also accepted as a string and formatted with
				// float.ToString.
				if (eCSSToken.String == m_tCurrentToken.m_ttType)
				{
					StringBuilder sb = new StringBuilder(20);
					sb.Append(m_tCurrentToken.m_cSymbol);
					sb.Append(m_tCurrentToken.m_sIdent);
					sb.Append(m_tCurrentToken.m_cSymbol);
					aValue.SetStringValue(sb.ToString(), eCSSUnit.String);
					return true;
				}
				else if (eCSSToken.Number == m_tCurrentToken.m_ttType)
				{
					aValue.SetStringValue(m_tCurrentToken.m_fNumber.ToString(), eCSSUnit.String);
					return true;
				}

			}

			// Any identifier is kept exactly as written, as a String value.
			if ((0 != (aVariantMask & VARIANT_pIdentIFIER)) && (eCSSToken.Ident == m_tCurrentToken.m_ttType))
			{
				aValue.SetStringValue(m_tCurrentToken.m_sIdent, eCSSUnit.String);
				return true;
			}

			if ((0 != (aVariantMask & VARIANT_COUNTER)) && (eCSSToken.Function == m_tCurrentToken.m_ttType))
			{
				if ((m_tCurrentToken.m_sIdent == "counter") ||
					(m_tCurrentToken.m_sIdent == "counters"))
				{
					return false;
				}
			}

			if ((0 != (aVariantMask & VARIANT_ATTR)) &&
				(eCSSToken.Function == m_tCurrentToken.m_ttType) &&
				(m_tCurrentToken.m_sIdent == "attr") &&
				ParseAttr(ref nErrorCode, ref aValue))
				return true;
			// Every path that falls through to here pushes the token back, so the caller can try
			// another property or see the end.
			UngetToken();

			return false;
		}



		private bool ParseFamily(ref int nErrorCode, ref CSSValue aValue)
		{
			// Builds one comma-joined string from a family list. For example, 'Arial, "Times New
			// Roman", serif' becomes Arial,"Times New Roman",serif. Commas in the input are
			// dropped and put back only between entries, strings keep their quote characters, and
			// @-keywords keep their '@'.
			StringBuilder buffer = new StringBuilder(20);
			bool isFirst = true;

			while (true)
			{
				// bReadingStrValue is switched on only for the first token of each entry and is
				// switched off again on both paths, so scanning outside that one read is
				// unchanged.
				this.m_theScanner.bReadingStrValue = true;
				if (!GetToken(ref nErrorCode, true))
				{
					this.m_theScanner.bReadingStrValue = false;
					break;
				}
				this.m_theScanner.bReadingStrValue = false;
				if (eCSSToken.Ident == m_tCurrentToken.m_ttType)
				{
					if (isFirst)
					{
						// 'inherit' counts only as the very first entry and only as that exact
						// lower-case text; anywhere later it is kept as a family name.
						if (m_tCurrentToken.m_sIdent == "inherit")
						{
							aValue.SetInheritValue();
							return true;
						}
					}
					else
						buffer.Append(',');

					buffer.Append(m_tCurrentToken.m_sIdent);

					// Gathers an unquoted name made of several words. Whitespace is read without
					// skipping. If an identifier follows, it is pushed back and one space is
					// appended, so 'Times   New Roman' becomes 'Times New Roman'. If anything else
					// follows, it is pushed back and the whitespace is dropped.
					while (true)
					{
						if (!GetToken(ref nErrorCode, false))
							break;
						if (eCSSToken.Ident == m_tCurrentToken.m_ttType)
							buffer.Append(m_tCurrentToken.m_sIdent);
						else if (eCSSToken.WhiteSpace == m_tCurrentToken.m_ttType)
						{
							if (!GetToken(ref nErrorCode, true))
								break;
							if (eCSSToken.Ident != m_tCurrentToken.m_ttType)
							{
								UngetToken();
								break;
							}
							UngetToken();
							buffer.Append(' ');
						}
						else
						{
							UngetToken();
							break;
						}
					}

					isFirst = false;
				}
				else if (eCSSToken.String == m_tCurrentToken.m_ttType)
				{
					if (!isFirst)
						buffer.Append(',');
					buffer.Append(m_tCurrentToken.m_cSymbol);
					buffer.Append(m_tCurrentToken.m_sIdent);
					buffer.Append(m_tCurrentToken.m_cSymbol);
					isFirst = false;
				}
				else if ((eCSSToken.Symbol == m_tCurrentToken.m_ttType) && (',' == m_tCurrentToken.m_cSymbol))
				{
					// Commas themselves are skipped; the separators in the result come from the
					// isFirst logic.
					continue;
				}
				else if (eCSSToken.AtKeyword == m_tCurrentToken.m_ttType)
				{
					if (!isFirst)
						buffer.Append(',');
					buffer.Append('@');
					buffer.Append(m_tCurrentToken.m_sIdent);
					isFirst = false;
				}
				else
				{
					// Any other token, such as ';' or '!', ends the list and is left for the
					// caller.
					UngetToken();
					break;
				}
			}

			// An empty list fails, so the declaration can be skipped by the caller.
			if (0 == buffer.Length)
				return false;

			aValue.SetStringValue(buffer.ToString(), eCSSUnit.String);
			return true;
		}


		//	ref int aErrorCode (out)
		//	aValue (out)
		//	aKeywordTable (in)
		//	return (out)
		private bool ParseEnum(ref int nErrorCode, ref CSSValue aValue, int[] aKeywordTable)
		{
			// Accepts one identifier found in aKeywordTable and stores its table value as
			// Enumerated. NextIdent has already pushed back a non-identifier, and an unknown or
			// unlisted identifier is pushed back here, so a failed call consumes nothing.
			String keyword = NextIdent(ref nErrorCode);
			if (0 == keyword.Length)
				return false;

			eCSSKeyword keywordID = CSSKeywords.LookupKeyword(keyword);
			if ((int)(-1) < (int)keywordID)
			{
				int index = SearchKeywordTable(keywordID, aKeywordTable);
				if (0 < index)
				{
					aValue.SetIntValue(aKeywordTable[index], eCSSUnit.Enumerated);
					return true;
				}
			}

			UngetToken();  // positive recognition only
			return false;
		}

		private bool ParseFontWeight(ref int nErrorCode, ref CSSValue aValue)
		{
			// Keywords, inherit and normal pass as they are. An integer must be a multiple of 100
			// from 100 to 900, so 700 passes while 450 or 1000 fails.
			if (ParseVariant(ref nErrorCode, ref aValue,
							 VARIANT_HMKI,
							 CSSProps.kFontWeightKTable))
			{
				if (eCSSUnit.Integer == aValue.Unit)
				{
					int intValue = aValue.GetIntValue();
					if ((100 <= intValue) && (intValue <= 900))
						return (0 == (intValue % 100));

					return false;
				}
				return true;
			}
			return false;
		}

		//	ref int aErrorCode (out)
		//	aValue (out)
		//	return (out)
		private bool ParseTextDecoration(ref int nErrorCode, ref CSSValue aValue)
		{
			// After a first table keyword, up to three more are read with ParseEnum and ORed into
			// it, so 'underline overline' gives one Enumerated value that combines both table
			// values. inherit and none are not followed by more keywords. The loop stops at the
			// first non-keyword, which ParseEnum leaves unread.
			if (ParseVariant(ref nErrorCode, ref aValue,
							 VARIANT_HOK | VARIANT_NONE | VARIANT_INHERIT,
							 CSSProps.kTextDecorationKTable))
			{
				if (eCSSUnit.Enumerated == aValue.Unit)
				{
					int intValue = aValue.GetIntValue();
					CSSValue val = new CSSValue();
					for (int i = 0; i < 3; i++)
					{
						if (!ParseEnum(ref nErrorCode, ref val, CSSProps.kTextDecorationKTable))
							break;
						intValue |= val.GetIntValue();
					}
					aValue.SetIntValue(intValue, eCSSUnit.Enumerated);
				}
				return true;
			}
			return false;
		}

		//	ref int aErrorCode (out)
		//	aValue (out)
		//	aVariantMask (in)
		//	aKeywordTable (in)
		//	return (out)
		private bool ParsePositiveVariant(ref int nErrorCode, ref CSSValue aValue,
			                              int aVariantMask, int[] aKeywordTable)
		{
			// Rejects negative numbers, lengths and percentages after a normal ParseVariant, while
			// other units such as auto or keywords pass. 'padding-top: -2px' fails here.
			if (ParseVariant(ref nErrorCode, ref aValue, aVariantMask, aKeywordTable))
			{
				if ((eCSSUnit.Number == aValue.Unit) ||
					(aValue.IsLengthUnit()))
				{
					if (aValue.GetFloatValue() < (float)0.0)
						return false;
				}
				else if ((eCSSUnit.Percent == aValue.Unit) && (aValue.GetPercentValue() < (float)0.0))
					return false;

				return true;
			}
			return false;
		}

		//*****************************************************************************
		// CSSParser BNF productions
		//*****************************************************************************
		public bool ParseDeclarationBlock(string sCSSDeclarationBlock, CSSDeclaration pDeclaration)
		{
			// Entry point for bare declaration text with no surrounding braces. Null or empty text
			// succeeds without touching the declaration.
			int nErrorCode = 0;    // in case we don't get any tokens at all before EOF
			if (sCSSDeclarationBlock == null)
				return true;
			if (sCSSDeclarationBlock.Length == 0)
				return true;

			m_theScanner.Init(sCSSDeclarationBlock);
			while (true)
			{
				// HTML comment tokens between declarations are skipped; any other token is pushed
				// back for the inner parser.
				if (!GetToken(ref nErrorCode, true))
					return true;

				if (eCSSToken.HTMLComment == m_tCurrentToken.m_ttType)
					continue;
				UngetToken();

				// With bCheckForBraces false, the inner call returns true or throws. This loop
				// therefore ends when the scanner runs out of tokens, and the result is then true.
				if (!ParseDeclarationBlock(ref nErrorCode, false, pDeclaration))
					break;
			}

			return false;
		}

		//*****************************************************************************
		// CSSParser::ParseDeclarationBlock
		//	ref int aErrorCode (out)
		//	bCheckForBraces (in)
		//	pDeclaration (out) - holds the declaration
		//	return (out)
		//	error codes:
		private bool ParseDeclarationBlock(ref int nErrorCode, bool bCheckForBraces,
			                               CSSDeclaration pDeclaration)
		{
			// With braces, the block must open with '{' and the loop ends at the matching '}';
			// without braces, it runs until input ends.
			if (bCheckForBraces)
				if (!ExpectSymbol(ref nErrorCode, '{', true))
					return false;

			// The declaration is checked only after the opening brace is read, so a missing '{'
			// returns false even when pDeclaration is null.
			if (pDeclaration == null)
				throw new System.ArgumentNullException(GrapeCity.QuaveRen.Resources.pDeclaration_null_Exception);

			int declCount = 0;

			while (true)
			{
				// Each declaration starts with a fresh change hint, and the hint is not passed out
				// of this method.
				int propChangeHint = 0;
				// A failed declaration is skipped up to its ';' or '}'. In brace mode,
				// ParseDeclaration pushes back the closing '}' after a good declaration. The next
				// ParseDeclaration fails on it, SkipDeclaration pushes it back again, and the
				// ExpectSymbol here finally consumes it and ends the block.
				if (ParseDeclaration(ref nErrorCode, pDeclaration, bCheckForBraces, ref propChangeHint))
					declCount++;
				else
					if (!SkipDeclaration(ref nErrorCode, bCheckForBraces))
						break;  // if decl eaten up by mistake : ran off the end
					else
						if (bCheckForBraces && ExpectSymbol(ref nErrorCode, '}', true))
							break;  // normal end of block
			}

			return true;
		}

		//	ref nsresult aErrorCode (out)
		//	pDeclaration (out)
		//	bCheckForBraces (in)
		//  nChangeHint (out) returns a hint as to what changed
		//	return (out) indicates non-empty declaration
		//	error codes:
		//		various nsresults
		private bool ParseDeclaration(ref int nErrorCode, CSSDeclaration pDeclaration,
			bool bCheckForBraces, ref int nChangeHint)
		{
			String propertyName = string.Empty;

			// Leading ';' tokens are skipped, so ';;color:red' parses. The loop exits on the first
			// token that is neither an identifier nor ';', or breaks once an identifier is
			// followed by ':'. An identifier without ':' fails at once.
			do
			{
				if (!GetToken(ref nErrorCode, true))
					return false;

				if (eCSSToken.Ident == m_tCurrentToken.m_ttType)  // get property name
				{
					propertyName = m_tCurrentToken.m_sIdent;
					if (ExpectSymbol(ref nErrorCode, ':', true))  // expect ':'
						break;
					else
						return false;
				}
			}
			while (m_tCurrentToken.IsSymbol(';'));  // skip empty entries

			// When no name was read, the token that ended the loop, such as '}', is pushed back
			// and the declaration fails.
			if (0 == propertyName.Length)
			{
				UngetToken();
				return false;
			}

			eCSSProperty propID = CSSProps.LookupProperty(propertyName);
			if (eCSSProperty.Unknown == propID)
			{
				// Names the property table does not know are kept as raw text and count as
				// success, so they are not skipped.
				ParseUnknownPropertyValue(ref nErrorCode, pDeclaration, propertyName);
				return true;
			}

			if (!ParseProperty(ref nErrorCode, pDeclaration, propID, ref nChangeHint))
				return false;

			bool importance = false;

			// Right after the value, end of input is fine for bare text but is a failure inside
			// braces, where a '}' is required.
			if (!GetToken(ref nErrorCode, true))
			{  // premature EOF
				if (bCheckForBraces)
					return false;
				return true;  // EOF ok
			}
			else if (eCSSToken.Symbol == m_tCurrentToken.m_ttType)
			{
				// Only '!' followed by the identifier 'important', in exactly that text, sets
				// importance. A '!' followed by anything else fails the declaration.
				if ('!' == m_tCurrentToken.m_cSymbol)
				{
					if (!GetToken(ref nErrorCode, true))
						return false;

					if ((eCSSToken.Ident != m_tCurrentToken.m_ttType) ||
						(m_tCurrentToken.m_sIdent != "important"))
					{
						UngetToken();
						return false;
					}

					importance = true;
				}
				else
					UngetToken();
			}
			else
				UngetToken();

			// Importance is recorded only after ParseProperty has appended the value under propID.
			if (importance)
				pDeclaration.SetValueImportant(propID);

			if (!GetToken(ref nErrorCode, true))
			{  // premature EOF
				if (bCheckForBraces)
					return false;
				return true;  // EOF ok
			}
			else if (eCSSToken.Symbol == m_tCurrentToken.m_ttType)
			{
				// A ';' is consumed and ends the declaration. Without braces any other token
				// fails. With braces a '}' is pushed back for the block loop, and any other token
				// fails.
				if (';' == m_tCurrentToken.m_cSymbol)
					return true;
				else if (!bCheckForBraces)
					return false;  // if not looking for closing brace, it's an error.
				else if ('}' == m_tCurrentToken.m_cSymbol)
				{
					UngetToken();
					return true;  // don't consume
				}
			}
			return false;
		}

		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//	aPropID(in)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		private bool ParseProperty(ref int nErrorCode, CSSDeclaration pDeclaration,
			eCSSProperty aPropID, ref int nChangeHint)
		{
			// Shorthands go to their own routines, which append several longhands. Longhand pieces
			// that only a shorthand may set, such as Clip_top or Border_x_spacing, fail when named
			// directly. Every other id is parsed as one value, which must be followed by the end
			// of the property before it is appended.
			switch (aPropID)
			{
				#region Case
				case eCSSProperty.Background:
					return ParseBackground(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Background_position:
					return ParseBackgroundPosition(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Background_x_position:
				case eCSSProperty.Background_y_position:
					return false;
				case eCSSProperty.Border:
					return ParseBorder(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Border_bottom:
					return ParseBorderSide(ref nErrorCode, pDeclaration, kBorderBottomIDs, ref nChangeHint);
				case eCSSProperty.Border_color:
					return ParseBorderColor(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Border_left:
					return ParseBorderSide(ref nErrorCode, pDeclaration, kBorderLeftIDs, ref nChangeHint);
				case eCSSProperty.Border_right:
					return ParseBorderSide(ref nErrorCode, pDeclaration, kBorderRightIDs, ref nChangeHint);
				case eCSSProperty.Border_spacing:
					return ParseBorderSpacing(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Border_style:
					return ParseBorderStyle(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Border_top:
					return ParseBorderSide(ref nErrorCode, pDeclaration, kBorderTopIDs, ref nChangeHint);
				case eCSSProperty.Border_width:
					return ParseBorderWidth(ref nErrorCode, pDeclaration, ref nChangeHint);
                case eCSSProperty.border_radius:
                    return ParseBorderRadius(ref nErrorCode, pDeclaration, ref nChangeHint);
                case eCSSProperty.outline_radius:
                    return ParseOutlineRadius(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Border_x_spacing:
				case eCSSProperty.Border_y_spacing:
					return false;
				case eCSSProperty.Clip:
					return ParseClip(ref nErrorCode, pDeclaration, ref nChangeHint);
				case eCSSProperty.Clip_bottom:
				case eCSSProperty.Clip_left:
				case eCSSProperty.Clip_right:
				case eCSSProperty.Clip_top:
					return false;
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
				#endregion
				//All Single Value Properties
				default:
					{
						// The value is appended only when ExpectEndProperty confirms nothing else
						// follows, so 'color: red blue' appends nothing.
						CSSValue val = new CSSValue();
						if (ParseSingleValueProperty(ref nErrorCode, ref val, aPropID) &&
							ExpectEndProperty(ref nErrorCode, true))
						{
							AppendValue(pDeclaration, aPropID, val, ref nChangeHint);
							return true;
						}
					}
					break;
			}
			return false;
		}

		//	ref int aErrorCode (out)
		//	aValue (out)
		//	aPropID
		private bool ParseSingleValueProperty(ref int nErrorCode, ref CSSValue aValue, eCSSProperty aPropID)
		{
			// Supplies the mask and keyword table for each longhand. ParseBoxProperties,
			// ParseChoice and ParseProperty all call this method, so changing a mask here also
			// changes the shorthands built on it. Shorthand ids and pieces that cannot stand alone
			// return false.
			switch (aPropID)
			{   // Shorthand properties sholudn't be here - they are handled elswhere.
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
                case eCSSProperty.Count:
				case eCSSProperty.Text_shadow:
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
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HCK,
						CSSProps.kBackgroundColorKTable);
				case eCSSProperty.Background_image:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HUO | VARIANT_NONE | VARIANT_INHERIT,
						new int[0]);
				case eCSSProperty.Background_repeat:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HK, CSSProps.kBackgroundRepeatKTable);
				case eCSSProperty.Background_attachment:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HK, CSSProps.kBackgroundAttachmentKTable);
				// The x and y positions share one mask and one table, so a keyword like 'left' is
				// accepted for either; ParseBackground sorts them out afterwards.
				case eCSSProperty.Background_x_position:
				case eCSSProperty.Background_y_position:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HKLP, kBackgroundXYPositionKTable);
				case eCSSProperty.Behavior:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HUO | VARIANT_NONE | VARIANT_INHERIT,
						new int[0]);
				case eCSSProperty.Border_collapse:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HK, CSSProps.kBorderCollapseKTable);
				case eCSSProperty.Ddo_char_set:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HOS,
						new int[0]);
				case eCSSProperty.Border_bottom_color:
				case eCSSProperty.Border_left_color:
				case eCSSProperty.Border_right_color:
				case eCSSProperty.Border_top_color:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HCK, CSSProps.kBorderColorKTable);
				case eCSSProperty.Border_bottom_style:
				case eCSSProperty.Border_left_style:
				case eCSSProperty.Border_right_style:
				case eCSSProperty.Border_top_style:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HOK, CSSProps.kBorderStyleKTable);
				case eCSSProperty.Border_bottom_width:
				case eCSSProperty.Border_left_width:
				case eCSSProperty.Border_right_width:
				case eCSSProperty.Border_top_width:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HKL, CSSProps.kBorderWidthKTable);
                case eCSSProperty.border_radius_topLeft:
                case eCSSProperty.border_radius_topRight:
                case eCSSProperty.border_radius_bottomLeft:
                case eCSSProperty.border_radius_bottomRight:
                    // Corner radii accept inherit, a length or a percentage, and no keywords.
                    return ParseVariant(ref nErrorCode, ref aValue,
                        VARIANT_HLP, new int[0]);
                case eCSSProperty.outline_radius_topLeft:
                case eCSSProperty.outline_radius_topRight:
                case eCSSProperty.outline_radius_bottomLeft:
                case eCSSProperty.outline_radius_bottomRight:
                    return ParseVariant(ref nErrorCode, ref aValue,
                        VARIANT_HLP, new int[0]);
				case eCSSProperty.Bottom:
				case eCSSProperty.Left:
				case eCSSProperty.Right:
				case eCSSProperty.Top:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_AHLP, new int[0]);
				case eCSSProperty.Box_sizing:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HK, CSSProps.kBoxSizingKTable);
				case eCSSProperty.Height:
				case eCSSProperty.Width:
					// Height and width go through ParsePositiveVariant, so negative values fail,
					// while the margin cases below accept them.
					return ParsePositiveVariant(ref nErrorCode, ref aValue,
						VARIANT_AHLP, new int[0]);
				case eCSSProperty.Caption_side:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HK, CSSProps.kCaptionSideKTable);
				case eCSSProperty.Clear:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HOK, CSSProps.kClearKTable);
				case eCSSProperty.Color:
					return ParseVariant(ref nErrorCode, ref aValue, VARIANT_HC, new int[0]);
				case eCSSProperty.Cue_after:
				case eCSSProperty.Cue_before:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HUO | VARIANT_NONE | VARIANT_INHERIT,
						new int[0]);
				case eCSSProperty.Direction:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HK, CSSProps.kDirectionKTable);
				case eCSSProperty.Display:
					// table, table-cell, table-column-group and table-row-group parse but are then
					// refused, with NS_CSS_PARSER_DROP_DECLARATION put in nErrorCode. This is the
					// only place in the class that sets that code.
					if (ParseVariant(ref nErrorCode, ref aValue, VARIANT_HOK, CSSProps.kDisplayKTable))
					{  // disable display:table and display:table-cell for now.
						if (eCSSUnit.Enumerated == aValue.Unit)
						{
							switch (aValue.GetIntValue())
							{
								case ((int)eCSSDisplay.eCSSDisplay_table):
								case ((int)eCSSDisplay.eCSSDisplay_table_cell):
								case ((int)eCSSDisplay.eCSSDisplay_table_column_group):
								case ((int)eCSSDisplay.eCSSDisplay_table_row_group):
									nErrorCode = NS_CSS_PARSER_DROP_DECLARATION;
									return false;
							}
						}
						return true;
					}
					return false;
				case eCSSProperty.Elevation:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HK | VARIANT_ANGLE, CSSProps.kElevationKTable);
				case eCSSProperty.Empty_cells:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HK, CSSProps.kEmptyCellsKTable);
				case eCSSProperty.Float:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HOK, CSSProps.kFloatKTable);
				case eCSSProperty.Float_edge:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HK, CSSProps.kFloatEdgeKTable);
				case eCSSProperty.Font_family:
					return ParseFamily(ref nErrorCode, ref aValue);
				case eCSSProperty.Font_size:
					// Both numbers and integers are allowed, but NUMBER wins in ParseVariant, and
					// a bare number is then turned into points, so 'font-size: 12' stores 12 pt.
					// In quirk mode the value is refused when the current token is a number.
					bool result = ParsePositiveVariant(ref nErrorCode, ref aValue,
					VARIANT_HKLP | VARIANT_NUMBER | VARIANT_INTEGER,
						CSSProps.kFontSizeKTable);
					if (result && m_bNavQuirkMode && m_tCurrentToken.m_ttType == eCSSToken.Number)
						return result = false;
					if (eCSSUnit.Number == aValue.Unit)
						aValue.SetFloatValue(aValue.GetFloatValue(), eCSSUnit.Point);
					return result;
				case eCSSProperty.Font_size_adjust:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HON | VARIANT_NONE | VARIANT_INHERIT,
						new int[0]);
				case eCSSProperty.Font_stretch:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HMK, CSSProps.kFontStretchKTable);
				case eCSSProperty.Font_style:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HMK | VARIANT_NORMAL,
						CSSProps.kFontStyleKTable);
				case eCSSProperty.Font_variant:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HMK | VARIANT_NORMAL,
						CSSProps.kFontVariantKTable);
				case eCSSProperty.Ddo_font_vertical:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HMK | VARIANT_NORMAL,
						CSSProps.kVerticalFontKTable);
				case eCSSProperty.Font_weight:
					return ParseFontWeight(ref nErrorCode, ref aValue);
				case eCSSProperty.Letter_spacing:
				case eCSSProperty.Word_spacing:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HL | VARIANT_NORMAL, new int[0]);
				case eCSSProperty.Key_equivalent:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HOK, CSSProps.kKeyEquivalentKTable);
				case eCSSProperty.Line_height:
					return ParsePositiveVariant(ref nErrorCode, ref aValue,
						VARIANT_HLPN | VARIANT_NORMAL, new int[0]);
				case eCSSProperty.List_style_image:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HUO | VARIANT_NONE | VARIANT_INHERIT,
						new int[0]);
				case eCSSProperty.List_style_position:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HK | VARIANT_INHERIT,
						CSSProps.kListStylePositionKTable);
				case eCSSProperty.List_style_type:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HOK | VARIANT_INHERIT,
						CSSProps.kListStyleKTable);
				case eCSSProperty.Margin_bottom:
				case eCSSProperty.Margin_left:
				case eCSSProperty.Margin_right:
				case eCSSProperty.Margin_top:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_AHLP, new int[0]);
				case eCSSProperty.Marker_offset:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_AHL, new int[0]);
				case eCSSProperty.Marks:
					return ParseMarks(ref nErrorCode, ref aValue);
				case eCSSProperty.Max_height:
				case eCSSProperty.Max_width:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HLPO | VARIANT_INHERIT, new int[0]);
				case eCSSProperty.Min_height:
				case eCSSProperty.Min_width:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HLP | VARIANT_INHERIT, new int[0]);
				case eCSSProperty.Opacity:
					return ParseVariant(ref nErrorCode, ref aValue,
                        VARIANT_HPN, new int[0]);
				case eCSSProperty.Orphans:
				case eCSSProperty.Widows:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HI, new int[0]);
				case eCSSProperty.Outline_color:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HCK, CSSProps.kOutlineColorKTable);
				case eCSSProperty.Outline_style:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HOK, CSSProps.kBorderStyleKTable);
				case eCSSProperty.Outline_width:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HKL, CSSProps.kBorderWidthKTable);
				case eCSSProperty.Overflow:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_AHK, CSSProps.kOverflowKTable);
				case eCSSProperty.Padding_bottom:
				case eCSSProperty.Padding_left:
				case eCSSProperty.Padding_right:
				case eCSSProperty.Padding_top:
					return ParsePositiveVariant(ref nErrorCode, ref aValue,
						VARIANT_HLP, new int[0]);
				// Only auto or any identifier is accepted. inherit is not in the mask, so
				// 'inherit' is stored as a String identifier.
				case eCSSProperty.Page:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_AUTO | VARIANT_pIdentIFIER,
						new int[0]);
				case eCSSProperty.Page_break_after:
				case eCSSProperty.Page_break_before:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_AHK, CSSProps.kPageBreakKTable);
				case eCSSProperty.Page_break_inside:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_AHK, CSSProps.kPageBreakInsideKTable);
				case eCSSProperty.Pause_after:
				case eCSSProperty.Pause_before:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HTP, new int[0]);
				case eCSSProperty.Pitch:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HKF | VARIANT_INHERIT,
						CSSProps.kPitchKTable);
				case eCSSProperty.Pitch_range:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HN | VARIANT_INHERIT, new int[0]);
				case eCSSProperty.Position:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HK | VARIANT_INHERIT,
						CSSProps.kPositionKTable);
				case eCSSProperty.Resizer:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HOK | VARIANT_AUTO, CSSProps.kResizerKTable);
				case eCSSProperty.Richness:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HN | VARIANT_INHERIT, new int[0]);
				case eCSSProperty.Speak:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HOK | VARIANT_NORMAL, CSSProps.kSpeakKTable);
				case eCSSProperty.Speak_header:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HK | VARIANT_INHERIT, CSSProps.kSpeakHeaderKTable);
				case eCSSProperty.Speak_numeral:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HK | VARIANT_INHERIT, CSSProps.kSpeakNumeralKTable);
				case eCSSProperty.Speak_punctuation:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HK | VARIANT_INHERIT, CSSProps.kSpeakPunctuationKTable);
				case eCSSProperty.Speech_rate:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HK | VARIANT_NUMBER, CSSProps.kSpeechRateKTable);
				case eCSSProperty.Stress:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HN | VARIANT_INHERIT, new int[0]);
				case eCSSProperty.Table_layout:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_AHK, CSSProps.kTableLayoutKTable);
				// Besides keywords and inherit, a quoted string is allowed, and it keeps its
				// quotes.
				case eCSSProperty.Text_align:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HK | VARIANT_STRING,
						CSSProps.kTextAlignKTable);
				case eCSSProperty.Text_justify:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HK | VARIANT_STRING,
						CSSProps.kTextJustifyKTable);
				case eCSSProperty.Text_decoration:
					return ParseTextDecoration(ref nErrorCode, ref aValue);
				case eCSSProperty.Text_indent:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HLP, new int[0]);
				case eCSSProperty.Text_transform:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HOK, CSSProps.kTextTransformKTable);
				case eCSSProperty.Unicode_bidi:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HMK, CSSProps.kUnicodeBidiKTable);
				case eCSSProperty.User_focus:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HOK | VARIANT_NORMAL,
						CSSProps.kUserFocusKTable);
				case eCSSProperty.User_input:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HOK | VARIANT_AUTO, CSSProps.kUserInputKTable);
				case eCSSProperty.User_modify:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HK | VARIANT_INHERIT, CSSProps.kUserModifyKTable);
				case eCSSProperty.User_select:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HOK | VARIANT_INHERIT, CSSProps.kUserSelectKTable);
				case eCSSProperty.Vertical_align:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HKLP, CSSProps.kVerticalAlignKTable);
				case eCSSProperty.Visibility:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HK | VARIANT_INHERIT, CSSProps.kVisibilityKTable);
				// Voice family uses the same comma-joined list parsing as font-family.
				case eCSSProperty.Voice_family:
					return ParseFamily(ref nErrorCode, ref aValue);
				case eCSSProperty.Volume:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HPN | VARIANT_KEYWORD, CSSProps.kVolumeKTable);
				case eCSSProperty.White_space:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HMK, CSSProps.kWhitespaceKTable);
				case eCSSProperty.Z_index:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_AHI, new int[0]);
				// Only table keywords are accepted; inherit fails because VARIANT_INHERIT is not
				// in the mask.
				case eCSSProperty.Text_shrink_to_fit:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_KEYWORD, CSSProps.kShrinkToFitKTable);
				case eCSSProperty.Text_wrap_mode:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_HK, CSSProps.kWrapModeKTable);
				case eCSSProperty.Text_enable_kinsoku:
					return ParseVariant(ref nErrorCode, ref aValue,
						VARIANT_AUTO | VARIANT_KEYWORD, CSSProps.kKinsokuKTable);
				default:
					break;
			}
			return false;
		}

		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//	aPropIDs (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror generated within ParseSingleValueProperty
		private bool ParseBoxProperties(ref int nErrorCode, CSSDeclaration pDeclaration,
			eCSSProperty[] aPropIDs, ref int nChangeHint)
		{
			// Reads one to four values for a box shorthand, in aPropIDs order, then expands them:
			// one value sets all four sides, two give top/bottom and right/left, and three give
			// top, right/left and bottom. The list must be followed by the end of the property.
			CSSValue[] values = new CSSValue[4];

			int count = 0;
			for (int i = 0; i < 4; i++)
			{
				if (!ParseSingleValueProperty(ref nErrorCode, ref values[i], aPropIDs[i]))
					break;
				count++;
			}

			// A fifth value fails here, because ExpectEndProperty sees it.
			if ((0 == count) || !ExpectEndProperty(ref nErrorCode, true))
				return false;

			// inherit must stand alone, so 'margin: inherit 2px' fails. The check covers all four
			// slots, including those the expansion below has not filled yet.
			if (1 < count)
			{ // verify that inherit appears alone
				for (int i = 0; i < 4; i++)
					if (eCSSUnit.Inherit == values[i].Unit)  // if any are inherit, all must be
						return false;
			}

			// Cases fall through by goto. With count 2, values[2]=values[0] and
			// values[3]=values[1], so 'margin: 1px 2px' gives top 1px, right 2px, bottom 1px and
			// left 2px. With count 1, all four sides copy values[0].
			switch (count)
			{
				case 1:
					values[1] = values[0];
					goto case 2;
				case 2:
					values[2] = values[0];
					goto case 3;
				case 3:
					values[3] = values[1];
					break;
			}

			// Each side is appended through AppendValue, which skips any value equal to the one
			// the declaration already holds.
			for (int i = 0; i < 4; i++)
				AppendValue(pDeclaration, aPropIDs[i], values[i], ref nChangeHint);

			return true;
		}

		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror generated within ParseCueProperties
		private bool ParseCue(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return false;
		}

		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror generated as part of value parsing
		private bool ParseCursor(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return false;
		}

		//	ref int nErrorCode (out)
		//	pDeclaration (out)
		//	return (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	error codes:
		//		csserror generated as part of parse of each listed value
		private bool ParseListStyle(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return false;
		}


		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror generated from ParsePlayDuring
		private bool ParsePlayDuring(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return false;
		}

		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror from ParseVariant
		private bool ParseQuotes(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return false;
		}


		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror caused by ParseVariant
		private bool ParseSize(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return false;
		}

		
		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror generated by ParseCSSShadow
		private bool ParseTextShadow(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return false;
		}

		//	aErrorCode - (out)
		//	aValue - (out)
		//	return - (out)
		//	error codes:
		//		NS_CSS_PARSER_DROP_DECLARATION
		private bool ParseAzimuth(ref int nErrorCode, ref CSSValue aValue)
		{
			return false;
		}


		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror from ParseContent
		private bool ParseContent(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return false;
		}

		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror from ParseVariant
		private bool ParsePause(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return false;
		}

		//	beware of clever parsing tricks, it also sorts aValue...
		//	ref int aErrorCode (out)
		//	aValue (out)
		//	aPropIDs (in)
		//	nIDs (in)
		//	return (out)
		//	error codes:
		//		csserror if apecific properties have recognized values
		private int ParseChoice(ref int nErrorCode, ref CSSValue[] aValues, eCSSProperty[] aPropIDs,
			int aNumIDs)
		{
			// Parses the parts of a shorthand that may come in any order. Each pass tries every
			// property not found yet, in index order, against the next token. A match sets bit i
			// and consumes input, and a miss pushes the token back. Passes stop as soon as one
			// finds nothing new, after at most aNumIDs passes.
			int value = 0; // set bits indicate properties with recognized values

			for (int toFind = 0; toFind < aNumIDs; toFind++)
			{
				int storedSoFar = value;
				for (int i = 0; i < aNumIDs; i++)
				{
					int tmp = 1 << i;
					if (0 == (value & tmp))
					{
						if (ParseSingleValueProperty(ref nErrorCode, ref aValues[i], aPropIDs[i]))
							value |= tmp;
					}
				}

				// Example 'solid 2px red' with width, style and colour. Pass one sets style from
				// 'solid' and finds no colour in '2px'. Pass two sets width from '2px' and colour
				// from 'red'. Pass three finds nothing new, and the mask is 7.
				if (value == storedSoFar)  // found nothing
					break;
			}

			// The result is 0 when nothing matched and a bit mask otherwise. A lone inherit in
			// slot 0 is copied to every slot and all bits are set, for example 7 for three
			// properties. Any other mask that contains an inherit value becomes -1.
			if (0 < value)
			{
				if (1 == value)
				{     // only first was specifed. Rest should be inherited.
					if (eCSSUnit.Inherit == aValues[0].Unit)
					{  // First one was inherited, rest too.
						for (int i = 1; i < aNumIDs; i++)
							aValues[i].SetInheritValue();
						value = (1 << aNumIDs) - 1;
					}
				}
				else
				{ // check to ensure inherit doesn't appear with other specified values
					for (int i = 0; i < aNumIDs; i++)
					{
						if (eCSSUnit.Inherit == aValues[i].Unit)
						{
							value = -1;
							break;  // illegal for any others to appear.
						}
					}
				}
			}
			return value;
		}

		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror caused by ParseValues
		private bool ParseBorderColor(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			// Border colours use the box expansion, in the top, right, bottom, left order of
			// kBorderColorIDs.
			return ParseBoxProperties(ref nErrorCode, pDeclaration, kBorderColorIDs, ref nChangeHint);
		}

		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror generated within ParseVariant
		private bool ParseBorderSpacing(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			// Accepts one length or inherit for both axes, or two lengths for x then y. '2px 4px'
			// sets x to 2px and y to 4px, and '3px' sets both to 3px. Only a first length leads to
			// a second read, so 'inherit 2px' fails at ExpectEndProperty.
			CSSValue value = new CSSValue();

			if (ParseVariant(ref nErrorCode, ref value, VARIANT_HL | VARIANT_INHERIT, new int[0]))
			{
				if (value.IsLengthUnit())
				{
					CSSValue value2 = new CSSValue();

					if (ParseVariant(ref nErrorCode, ref value2,
									  VARIANT_LENGTH, new int[0]))
					{
						if (ExpectEndProperty(ref nErrorCode, true))
						{
							AppendValue(pDeclaration, eCSSProperty.Border_x_spacing, value, ref nChangeHint);
							AppendValue(pDeclaration, eCSSProperty.Border_y_spacing, value2, ref nChangeHint);
							return true;
						}
						// A second length followed by anything but the end fails outright.
						return false;
					}
				}

				if (ExpectEndProperty(ref nErrorCode, true))
				{
					AppendValue(pDeclaration, eCSSProperty.Border_x_spacing, value, ref nChangeHint);
					AppendValue(pDeclaration, eCSSProperty.Border_y_spacing, value, ref nChangeHint);
					return true;
				}
			}
			return false;
		}

		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//	aPropIDs (in, const)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror generated within ParseChoice
		private bool ParseBorderSide(ref int nErrorCode, CSSDeclaration pDeclaration, eCSSProperty[] aPropIDs, ref int nChangeHint)
		{
			// aPropIDs must list width, style and colour in that order, because the defaults below
			// are filled by index. Missing parts get defaults: width the Enumerated value 1, style
			// none, and colour a reset value. 'border-left: solid' therefore also sets the left
			// width and colour.
			CSSValue[] values = new CSSValue[3];
			int found = ParseChoice(ref nErrorCode, ref values, aPropIDs, 3);

			// found < 1 covers both nothing matched (0) and inherit mixed with other parts (-1).
			if ((found < 1) || !ExpectEndProperty(ref nErrorCode, true))
				return false;

			if (0 == (found & 1))
				values[0].SetIntValue(1, eCSSUnit.Enumerated);

			if (0 == (found & 2))
				values[1].SetNoneValue();

			if (0 == (found & 4))
				values[2].Reset();

			for (int index = 0; index < 3; index++)
				AppendValue(pDeclaration, aPropIDs[index], values[index], ref nChangeHint);

			return true;
		}

		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror from ParseSingleValueProperty, ExpectEndProperty
		private bool ParseClip(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			// Accepts 'auto' or 'inherit', compared exactly, or rect() with four edges given in
			// the order top, right, bottom, left. The edges go to Clip_top, Clip_right,
			// Clip_bottom and Clip_left, in that order.
			eCSSProperty[] sides = new eCSSProperty[4] {eCSSProperty.Clip_top, eCSSProperty.Clip_right,
														   eCSSProperty.Clip_bottom, eCSSProperty.Clip_left};

			if (!GetToken(ref nErrorCode, true))
				return false;

			if ((eCSSToken.Ident == m_tCurrentToken.m_ttType) &&
				(m_tCurrentToken.m_sIdent == "auto"))
			{

				if (ExpectEndProperty(ref nErrorCode, true))
				{
					CSSValue val = new CSSValue(eCSSUnit.Auto);
					for (int index = 0; index < 4; index++)
						AppendValue(pDeclaration, sides[index], val, ref nChangeHint);
					return true;
				}
			}
			else if ((eCSSToken.Ident == m_tCurrentToken.m_ttType) &&
					 (m_tCurrentToken.m_sIdent == "inherit"))
			{
				if (ExpectEndProperty(ref nErrorCode, true))
				{
					CSSValue val = new CSSValue(eCSSUnit.Inherit);
					for (int index = 0; index < 4; index++)
						AppendValue(pDeclaration, sides[index], val, ref nChangeHint);
					return true;
				}
			}
			else if ((eCSSToken.Function == m_tCurrentToken.m_ttType) &&
					 (m_tCurrentToken.m_sIdent == "rect"))
			{
				if (!ExpectSymbol(ref nErrorCode, '(', true))
					return true;

				CSSValue[] val = new CSSValue[4];
				for (int index = 0; index < 4; index++)
				{
					// Each edge is auto or a length. The commas between edges are optional because
					// the ExpectSymbol result is not checked, so 'rect(0px 10px 20px 0px)' also
					// parses.
					if (!ParseVariant(ref nErrorCode, ref val[index], VARIANT_AL, new int[0]))
						return false;

					if (3 != index)
						ExpectSymbol(ref nErrorCode, ',', true);
				}

				if (!ExpectSymbol(ref nErrorCode, ')', true))
					return false;

				if (ExpectEndProperty(ref nErrorCode, true))
				{
					for (int index = 0; index < 4; index++)
						AppendValue(pDeclaration, sides[index], val[index], ref nChangeHint);
					return true;
				}
			}
			else
				UngetToken();

			return false;
		}


		//	ref nsresult aErrorCode (out)
		//	pDeclaration (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror from ParseChoice
		private bool ParseBackground(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			// The order of IDs fixes the bit each part sets in bgFound: 1 image, 2 colour, 4
			// repeat, 8 attachment, 16 x position, 32 y position.
			eCSSProperty[] IDs = new eCSSProperty[6] {eCSSProperty.Background_image,  eCSSProperty.Background_color,
														eCSSProperty.Background_repeat, eCSSProperty.Background_attachment,
														eCSSProperty.Background_x_position, eCSSProperty.Background_y_position};
			CSSValue[] values = new CSSValue[6];
			int bgFound = ParseChoice(ref nErrorCode, ref values, IDs, 6);

			if (bgFound < 1)  // didn't find anything
				return false;

			if (!ExpectEndProperty(ref nErrorCode, true))
			{
				return false;
			}

			// Position handling. x and y share one mask and keyword table, and x is tried first in
			// each pass, so a single position always lands in x.
			if (0 != (bgFound & ((1 << 4) | (1 << 5))))
			{
				// Only x was found. A keyword is mapped below, inherit is copied to y, and any
				// other x value, such as a length or percentage, gets a y of 50%, stored as the
				// fraction 0.5.
				if (0 == (bgFound & (1 << 5)))
				{  // only one specified
					// A lone keyword becomes an x/y pair of 0, 50 or 100, stored as Enumerated
					// integers: 'top' gives 50 and 0, and 'right' gives 100 and 50.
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
						values[5].SetInheritValue();
					else
						values[5].SetPercentValue(0.5f);
				}
				else { // new CSS3 2 values
					// With two positions, both must be keywords or both must be non-keywords. For
					// two keywords the pair is reordered so hpos is horizontal: 'top left' starts
					// with hpos TOP, is swapped to LEFT and TOP, and gives 0 and 0. A horizontal
					// keyword paired with left or right fails, as does a vertical one paired with
					// top or bottom, while center fits either axis.
					eCSSUnit first = values[4].Unit;
					eCSSUnit second = values[5].Unit;
					if (eCSSUnit.Enumerated == first)
					{  // both are keywords or coordinates
						if (eCSSUnit.Enumerated == second)
						{  // both are keywords
							int hpos = values[4].GetIntValue();
							int vpos = values[5].GetIntValue();

							int temp;
							if (0 != (hpos & (BG_LEFT | BG_RIGHT | BG_CENTER)))
							{
								if (0 != (vpos & (BG_LEFT | BG_RIGHT)))
									return false;
							}
							else
							{
								if (0 != (vpos & (BG_TOP | BG_BOTTOM)))
									return false;
								temp = hpos; // swap
								hpos = vpos;
								vpos = temp;
							}
							switch (hpos)
							{
								case BG_LEFT:
									values[4].SetIntValue(0, eCSSUnit.Enumerated);
									break;
								case BG_RIGHT:
									values[4].SetIntValue(100, eCSSUnit.Enumerated);
									break;
								case BG_CENTER:
									values[4].SetIntValue(50, eCSSUnit.Enumerated);
									break;
							}
							switch (vpos)
							{
								case BG_TOP:
									values[5].SetIntValue(0, eCSSUnit.Enumerated);
									break;
								case BG_BOTTOM:
									values[5].SetIntValue(100, eCSSUnit.Enumerated);
									break;
								case BG_CENTER:
									values[5].SetIntValue(50, eCSSUnit.Enumerated);
									break;
							}
						}
						else
							return false;
					}
					else if (eCSSUnit.Enumerated == second)
						return false; // second is a keyword pos and first isn't 
				}
			}

			// Provide default values for any properties that weren't found above.
			if (0 == (bgFound & (1 << 0)))
				values[0].SetNoneValue();
			if (0 == (bgFound & (1 << 1)))
				values[1].SetIntValue(1, eCSSUnit.Enumerated);
			if (0 == (bgFound & (1 << 2)))
				values[2].SetIntValue(3, eCSSUnit.Enumerated);  // repeat
			if (0 == (bgFound & (1 << 3)))
				values[3].SetIntValue(0, eCSSUnit.Enumerated);  // scroll
			// With no position at all, both axes become 0%.
			if (0 == (bgFound & ((1 << 4) | (1 << 5))))
			{					  // set both
				values[4].SetPercentValue(0.0f);
				values[5].SetPercentValue(0.0f);
			}

			// set these singleValues that we've found
			for (long ii = 0; ii < 6; ii++)
				AppendValue(pDeclaration, IDs[ii], values[ii], ref nChangeHint);
			return true;
		}

		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//	aPropID (in)
		//	aValue (in)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror generated mapping specified properties
		//		NS_ERROR_FAILURE
		private void AppendValue(CSSDeclaration pDeclaration, eCSSProperty aPropID, CSSValue aValue, ref int nChangeHint)
		{
			// Reads the declaration's current value for aPropID and appends aValue only when the
			// two differ under the CSSValue != comparison, so repeating an identical declaration
			// adds nothing. nChangeHint is passed along by every caller but is not changed here.
			CSSValue val = new CSSValue();

			val = pDeclaration.GetValue(aPropID);
			if (aValue != val)  // only set if different
				pDeclaration.AppendValue(aPropID, aValue);
		}


		//	ref nsresult aErrorCode (out)
		//	pDeclaration (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror generated from parse of each value
		private bool ParseMarks(ref int nErrorCode, ref CSSValue aValue)
		{
			// Accepts one table keyword, or two joined by OR when a second follows, so 'crop
			// cross' becomes one Enumerated value. none and inherit stand alone. If something
			// other than the end follows the first keyword and it is not a mark keyword, the value
			// fails.
			if (ParseVariant(ref nErrorCode, ref aValue,
							 VARIANT_HOK | VARIANT_NONE | VARIANT_INHERIT,
							 CSSProps.kPageMarksKTable))
			{
				if ((eCSSUnit.Enumerated == aValue.Unit) && (!ExpectEndProperty(ref nErrorCode, true)))
				{
					CSSValue markValue = new CSSValue();
					if (ParseEnum(ref nErrorCode, ref markValue, CSSProps.kPageMarksKTable))
					{
						aValue.SetIntValue(aValue.GetIntValue() | markValue.GetIntValue(),
											  eCSSUnit.Enumerated);
						return true;
					}
					return false;
				}
				return true;
			}
			return false;
		}

		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror generated by ParseChoice to parse the composite border property
		private bool ParseBorder(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			// Parses width, style and colour in any order with ParseChoice, using the top side's
			// ids only to choose masks. The results, with defaults for missing parts, are then
			// copied to all four sides.
			eCSSProperty[] IDs = new eCSSProperty[3] {eCSSProperty.Border_top_width,
														 eCSSProperty.Border_top_style,
														 eCSSProperty.Border_top_color};
			CSSValue[] values = new CSSValue[3];
			int found = ParseChoice(ref nErrorCode, ref values, IDs, 3);

			if ((found < 1) || !ExpectEndProperty(ref nErrorCode, true))
				return false;

			// Provide default values for any properties that weren't found above.
			if (0 == (found & (1 << 0)))
				values[0].SetIntValue(1, eCSSUnit.Enumerated);
			if (0 == (found & (1 << 1)))
				values[1].SetNoneValue();
			if (0 == (found & (1 << 2)))
				values[2].Reset();

			// Now distribute to the sides, top two indices are style and width
			for (int sidePos = 0; sidePos < 4; sidePos++)
			{
				AppendValue(pDeclaration, kBorderWidthIDs[sidePos], values[0], ref nChangeHint);
				AppendValue(pDeclaration, kBorderStyleIDs[sidePos], values[1], ref nChangeHint);
				AppendValue(pDeclaration, kBorderColorIDs[sidePos], values[2], ref nChangeHint);
			}
			return true;
		}


		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror generated by ParseBoxProperties
		private bool ParseBorderStyle(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return ParseBoxProperties(ref nErrorCode, pDeclaration, kBorderStyleIDs, ref nChangeHint);
		}

		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes: 
		//		csserror generated by ParseBoxProperties
		private bool ParseBorderWidth(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return ParseBoxProperties(ref nErrorCode, pDeclaration, kBorderWidthIDs, ref nChangeHint);
		}

        //	ref int aErrorCode (out)
        //	pDeclaration (out)
        //  nChangeHint (out) - passes back a hint as to what's changed
        //	return (out)
        //	error codes:
        //		csserror generated by ParseBoxProperties
        private bool ParseBorderRadius(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
        {
            // kBorderRadiusIDs lists the corners as top-left, top-right, bottom-right,
            // bottom-left, so the box expansion pairs opposite corners: '4px 8px' gives 4px to
            // top-left and bottom-right and 8px to the other two.
            return ParseBoxProperties(ref nErrorCode, pDeclaration, kBorderRadiusIDs, ref nChangeHint);
        }

        //	ref int aErrorCode (out)
        //	pDeclaration (out)
        //  nChangeHint (out) - passes back a hint as to what's changed
        //	return (out)
        //	error codes: 
        //		csserror generated by ParseBoxProperties
        private bool ParseOutlineRadius(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
        {
            return ParseBoxProperties(ref nErrorCode, pDeclaration, kOutlineRadiusIDs, ref nChangeHint);
        }

		private void ParseUnknownPropertyValue(ref int nErrorCode, CSSDeclaration pDeclaration, String sPropName)
		{
			// Collects the raw value text up to ';' or '}' with GatherAllUntil and stores it under
			// the property name as written.
			StringBuilder sb = new StringBuilder(20);
			char[] szCaStopSymbols = new char[2] { ';', '}' };
			GatherAllUntil(ref nErrorCode, ref sb, szCaStopSymbols);
			pDeclaration.AppendUnknownValue(sPropName, sb.ToString());
		}

		private bool GatherAllUntil(ref int nErrorCode, ref StringBuilder sbResult,
			char[] caStopSymbols)
		{
			// Rebuilds source text token by token. It starts from the token already in
			// m_tCurrentToken, then reads on without skipping whitespace so that spaces are kept.
			// It stops when a stop symbol is read or input ends, and returns true in both cases.
			bool bShouldContinue = true;
			List<char> result = new List<char>(caStopSymbols);
			while (bShouldContinue)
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
						// A percentage's number is a fraction, so it is multiplied back by 100:
						// 0.5 is written as 50%.
						sbResult.Append(m_tCurrentToken.m_fNumber * 100);
						sbResult.Append('%');
						break;
					// Strings are wrapped again in the quote character kept in m_cSymbol.
					case eCSSToken.String:
						sbResult.Append(m_tCurrentToken.m_cSymbol);
						sbResult.Append(m_tCurrentToken.m_sIdent);
						sbResult.Append(m_tCurrentToken.m_cSymbol);
						break;
					case eCSSToken.Symbol:
						// The stop symbol itself is not appended.
						if (result.Contains(m_tCurrentToken.m_cSymbol))
							return true;  // done
						sbResult.Append(m_tCurrentToken.m_cSymbol);
						break;
					case eCSSToken.URL:
						sbResult.Append(m_tCurrentToken.m_sIdent);
						break;
					case eCSSToken.WhiteSpace:
						// A whitespace token's text is kept as the scanner gave it, in m_sIdent.
						sbResult.Append(m_tCurrentToken.m_sIdent);
						break;
				}
				bShouldContinue = GetToken(ref nErrorCode, false);
			}
			return true;
		}

		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror caused by parse of each component
		private bool ParseFont(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			// Tries the short form first: a single table keyword or inherit, then the end. inherit
			// goes to all nine font longhands, while a keyword is stored as the family and the
			// other eight get a default CSSValue.
			CSSValue val = new CSSValue();
			if (ParseVariant(ref nErrorCode, ref val,
							 VARIANT_HK, CSSProps.kFontKTable))
			{ // css2 font
				if (ExpectEndProperty(ref nErrorCode, true))
				{
					if (eCSSUnit.Inherit == val.Unit)
					{
						AppendValue(pDeclaration, eCSSProperty.Font_family, val, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Font_style, val, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Font_variant, val, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Font_weight, val, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Font_size, val, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Line_height, val, ref nChangeHint);

						// font-stretch, font-size-adjust
						AppendValue(pDeclaration, eCSSProperty.Font_stretch, val, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Font_size_adjust, val, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Ddo_font_vertical, val, ref nChangeHint);
					}
					else
					{
						AppendValue(pDeclaration, eCSSProperty.Font_family, val, ref nChangeHint);
						CSSValue dfltValue = new CSSValue();
						AppendValue(pDeclaration, eCSSProperty.Font_style, dfltValue, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Font_variant, dfltValue, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Font_weight, dfltValue, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Font_size, dfltValue, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Line_height, dfltValue, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Font_stretch, dfltValue, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Font_size_adjust, dfltValue, ref nChangeHint);
						AppendValue(pDeclaration, eCSSProperty.Ddo_font_vertical, dfltValue, ref nChangeHint);
					}
					return true;
				}
				return false;
			}

			// Long form: optional style, variant, weight and vertical in any order, then a
			// required size, an optional '/line-height' and a required family. For '12px/1.5
			// Arial' no prefix part matches, so all four become normal; the size is 12px, the line
			// height is the number 1.5, and the family is Arial.
			eCSSProperty[] IDs = new eCSSProperty[4] {eCSSProperty.Font_style, eCSSProperty.Font_variant, 
														eCSSProperty.Font_weight, eCSSProperty.Ddo_font_vertical};
			int cIDs = IDs.Length;
			CSSValue[] values = new CSSValue[cIDs];
			int found = ParseChoice(ref nErrorCode, ref values, IDs, cIDs);

			// A result of -1, or inherit in the style slot, ends the parse; inherit is valid only
			// in the short form above.
			if ((found < 0) ||
				(eCSSUnit.Inherit == values[0].Unit))
				return false; // values can not inherit
			else
			{
				// Provide default values for any properties that weren't found above.
				for (int i = 0; i < cIDs; i++)
					if (0 == (found & (1 << i)))
						values[i].SetNormalValue();
			}

			// required font size and family
			CSSValue valSize = new CSSValue();
			// The size mask has neither inherit nor NUMBER, so 'font: 12 Arial' fails unless quirk
			// mode turns the number into pixels.
			if (!ParseVariant(ref nErrorCode, ref valSize, VARIANT_KEYWORD | VARIANT_LENGTH | VARIANT_PERCENT,
							  CSSProps.kFontSizeKTable))
			{
				return false;
			}

			CSSValue valLH = new CSSValue();
			// A '/' after the size introduces the line height, which may be normal, a length, a
			// percentage or a number. Without '/', the line height is normal.
			if (ExpectSymbol(ref nErrorCode, '/', true))
			{
				if (!ParseVariant(ref nErrorCode, ref valLH, VARIANT_NORMAL | VARIANT_LP | VARIANT_NUMBER, new int[0]))
					return false;
			}
			else
				valLH.SetNormalValue();  // didn't find one to set, so set it.

			// The family must follow, must not be inherit, and must end the property before any
			// longhand is appended. font-stretch and font-size-adjust are then set to normal and
			// none.
			if (ParseFamily(ref nErrorCode, ref val) &&
				(eCSSUnit.Inherit != val.Unit) && ExpectEndProperty(ref nErrorCode, true))
			{
				AppendValue(pDeclaration, eCSSProperty.Font_family, val, ref nChangeHint);
				AppendValue(pDeclaration, eCSSProperty.Font_style, values[0], ref nChangeHint);
				AppendValue(pDeclaration, eCSSProperty.Font_variant, values[1], ref nChangeHint);
				AppendValue(pDeclaration, eCSSProperty.Font_weight, values[2], ref nChangeHint);
				AppendValue(pDeclaration, eCSSProperty.Ddo_font_vertical, values[3], ref nChangeHint);
				AppendValue(pDeclaration, eCSSProperty.Font_size, valSize, ref nChangeHint);
				AppendValue(pDeclaration, eCSSProperty.Line_height, valLH, ref nChangeHint);

				// CSS 3 Only Properties
				// font-stretch, font-size-adjust
				AppendValue(pDeclaration, eCSSProperty.Font_stretch, new CSSValue(eCSSUnit.Normal), ref nChangeHint);
				AppendValue(pDeclaration, eCSSProperty.Font_size_adjust, new CSSValue(eCSSUnit.None), ref nChangeHint);
				return true;
			}
			return false;
		}

		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror generated by ParseBoxProperties
		private bool ParseMargin(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			// Margin sides go in top, right, bottom, left order for the box expansion. Margins
			// accept auto and negative values, unlike padding.
			eCSSProperty[] IDs = new eCSSProperty[4] {eCSSProperty.Margin_top, eCSSProperty.Margin_right,
														eCSSProperty.Margin_bottom, eCSSProperty.Margin_left};
			return (ParseBoxProperties(ref nErrorCode, pDeclaration, IDs, ref nChangeHint));
		}


		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror generated by ParseChoice in parsing the composite outline property
		private bool ParseOutline(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
            // Unlike ParseBorder, the ids here are colour, style and width, so bit 1 is colour and
            // bit 4 is width. A missing colour gets the Enumerated value 1 and a missing style
            // gets none.
            eCSSProperty[] IDs = new eCSSProperty[3] {eCSSProperty.Outline_color,
														 eCSSProperty.Outline_style,
														 eCSSProperty.Outline_width };
            CSSValue[] values = new CSSValue[3];
			int found = ParseChoice(ref nErrorCode, ref values, IDs, 3);

			if ((found < 1) || !ExpectEndProperty(ref nErrorCode, true))
				return false;

			if (0 == (found & (1 << 0)))
				values[0].SetIntValue(1, eCSSUnit.Enumerated);
			if (0 == (found & (1 << 1)))
				values[1].SetNoneValue();
			if (0 == (found & (1 << 2)))
				values[2].SetIntValue(1, eCSSUnit.Enumerated); // Default Outline Width is medium.

			for (int index = 0; index < 3; index++)
				AppendValue(pDeclaration, IDs[index], values[index], ref nChangeHint);

			return true;
		}

		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror generated as part of parsing the background position
		private bool ParseBackgroundPosition(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			return false;
		}

		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror generated by ParseBoxProperties() in parsing padding properties
		private bool ParsePadding(ref int nErrorCode, CSSDeclaration pDeclaration, ref int nChangeHint)
		{
			// Padding values pass through ParsePositiveVariant, so a negative value on any side
			// fails the whole shorthand.
			eCSSProperty[] IDs = new eCSSProperty[4] {eCSSProperty.Padding_top, eCSSProperty.Padding_right,
														eCSSProperty.Padding_bottom, eCSSProperty.Padding_left};
			return (ParseBoxProperties(ref nErrorCode, pDeclaration, IDs, ref nChangeHint));
		}

		//	ref int aErrorCode (out)
		//	pDeclaration (out)
		//	aPropID (in)
		//  nChangeHint (out) - passes back a hint as to what's changed
		//	return (out)
		//	error codes:
		//		csserror generated by ParseCounterData
		private bool ParseCounterData(ref int nErrorCode, CSSDeclaration pDeclaration, eCSSProperty aPropID, ref int nChangeHint)
		{
			return false;
		}
		// Shared data used for both sides and corners.
		// Important: these must be in the order in which they should be appended
		// to the declaration (which currently means from top/left.
		private static eCSSProperty[] kBorderStyleIDs = {
														 eCSSProperty.Border_top_style,
														 eCSSProperty.Border_right_style,
														 eCSSProperty.Border_bottom_style,
														 eCSSProperty.Border_left_style,
													 };

		/// <summary>
		/// The style, width and colour side lists share the top, right, bottom, left order, which
		/// ParseBoxProperties expands and ParseBorder walks in step by sidePos.
		/// </summary>
		private static eCSSProperty[] kBorderWidthIDs = {
														 eCSSProperty.Border_top_width,
														 eCSSProperty.Border_right_width,
														 eCSSProperty.Border_bottom_width,
														 eCSSProperty.Border_left_width,
													 };
		private static eCSSProperty[] kBorderColorIDs = {
														 eCSSProperty.Border_top_color,
														 eCSSProperty.Border_right_color,
														 eCSSProperty.Border_bottom_color,
														 eCSSProperty.Border_left_color,
													 };

		/// <summary>
		/// Each per-side list keeps the width, style, colour order that ParseBorderSide's defaults
		/// depend on by index.
		/// </summary>
		private static eCSSProperty[] kBorderTopIDs = {eCSSProperty.Border_top_width,
														  eCSSProperty.Border_top_style,
														  eCSSProperty.Border_top_color};
		private static eCSSProperty[] kBorderRightIDs = {eCSSProperty.Border_right_width,
															eCSSProperty.Border_right_style,
															eCSSProperty.Border_right_color};
		private static eCSSProperty[] kBorderBottomIDs = {eCSSProperty.Border_bottom_width,
															 eCSSProperty.Border_bottom_style,
															 eCSSProperty.Border_bottom_color};
		private static eCSSProperty[] kBorderLeftIDs = {eCSSProperty.Border_left_width,
														   eCSSProperty.Border_left_style,
														   eCSSProperty.Border_left_color};

        private static eCSSProperty[] kBorderRadiusIDs = {
														   eCSSProperty.border_radius_topLeft,
															eCSSProperty.border_radius_topRight,
                                                            eCSSProperty.border_radius_bottomRight,
															eCSSProperty.border_radius_bottomLeft,
													 };

        private static eCSSProperty[] kOutlineRadiusIDs = {
														   eCSSProperty.outline_radius_topLeft,
															eCSSProperty.outline_radius_topRight,
                                                            eCSSProperty.outline_radius_bottomRight,
															eCSSProperty.outline_radius_bottomLeft,
													 };
		
		//Private Members
		private CSSScanner m_theScanner = new CSSScanner();
		/// <summary>
		/// The one token that every method reads and writes. After GetToken it is the token just
		/// read, and after UngetToken it is the token the next GetToken will return.
		/// </summary>
		private CSSToken m_tCurrentToken;

		/// <summary>
		/// Set by UngetToken and cleared by the next GetToken or GetURLToken, which then return
		/// m_tCurrentToken without scanning.
		/// </summary>
		private bool m_bHavePushBack;
		/// <summary>
		/// Turns on lenient number handling in ParseVariant and in the Font_size case; only the
		/// constructor assigns it, to false.
		/// </summary>
		private bool m_bNavQuirkMode;

		// These constants are both keywords in propertylist table
		private static int[] kBackgroundXYPositionKTable = new int[] {
			(int)eCSSKeyword.Center, BG_CENTER,
			(int)eCSSKeyword.Top,    BG_TOP,
			(int)eCSSKeyword.Bottom, BG_BOTTOM,
			(int)eCSSKeyword.Left,   BG_LEFT,
			(int)eCSSKeyword.Right,  BG_RIGHT,
			-1
		};

		/// <summary>
		/// Single-bit flags, so ParseBackground can test groups such as BG_LEFT | BG_RIGHT with one
		/// mask; they are the values stored in kBackgroundXYPositionKTable.
		/// </summary>
		private const int BG_CENTER = 0x01;
		private const int BG_TOP = 0x02;
		private const int BG_BOTTOM = 0x04;
		private const int BG_LEFT = 0x08;
		private const int BG_RIGHT = 0x10;
		private const int BG_CENTER1 = 0x20;
		private const int BG_CENTER2 = 0x40;
        /* error codes for CSS parsing */
        private const int NS_CSS_PARSER_DROP_DECLARATION = 60001;

		// Parsing variants
		private const int VARIANT_KEYWORD = 0x0001;  // K
		/// <summary>
		/// Each variant is one bit, so masks combine with '|'. The letter after each constant is
		/// used in the names of the combinations below; for example, VARIANT_HLP is inherit, length
		/// and percent.
		/// </summary>
		private const int VARIANT_LENGTH = 0x0002;  // L
		private const int VARIANT_PERCENT = 0x0004;  // P
		private const int VARIANT_COLOR = 0x0008;  // C
		private const int VARIANT_URL = 0x0010;  // U
		private const int VARIANT_NUMBER = 0x0020;  // N
		private const int VARIANT_INTEGER = 0x0040;  // I
		private const int VARIANT_ANGLE = 0x0080;  // G
		private const int VARIANT_FREQUENCY = 0x0100;  // F
		private const int VARIANT_TIME = 0x0200;  // T
		private const int VARIANT_STRING = 0x0400;  // S
		private const int VARIANT_COUNTER = 0x0800;  // E - counter()
		private const int VARIANT_ATTR = 0x1000;  // B - attr()
		private const int VARIANT_pIdentIFIER = 0x2000;  // D
		/// <summary>
		/// auto, inherit, none and normal are tested as one group at the start of ParseVariant,
		/// before any table keyword.
		/// </summary>
		private const int VARIANT_AUTO = 0x00010000;  // A
		private const int VARIANT_INHERIT = 0x00020000;  // H - inherit
		private const int VARIANT_NONE = 0x00040000;  // O - none
		private const int VARIANT_NORMAL = 0x00080000;  // M - normal


		// Common combinations of variants
		private const int VARIANT_AL           = (VARIANT_AUTO | VARIANT_LENGTH);
		/// <summary>
		/// Each combination is the OR of its letters' bits; ParseSingleValueProperty and the
		/// shorthands choose one per property.
		/// </summary>
		private const int VARIANT_LP           = (VARIANT_LENGTH | VARIANT_PERCENT);
		private const int VARIANT_AH           = (VARIANT_AUTO | VARIANT_INHERIT);
		private const int VARIANT_AHLP         = (VARIANT_AH | VARIANT_LP);
		private const int VARIANT_AHI          = (VARIANT_AH | VARIANT_INTEGER);
		private const int VARIANT_AHK          = (VARIANT_AH | VARIANT_KEYWORD);
		private const int VARIANT_AHUK         = (VARIANT_AHK | VARIANT_URL);
		private const int VARIANT_AHL          = (VARIANT_AH | VARIANT_LENGTH);
		private const int VARIANT_AHKL         = (VARIANT_AHK | VARIANT_LENGTH);
		private const int VARIANT_HK           = (VARIANT_INHERIT | VARIANT_KEYWORD);
		private const int VARIANT_HKF          = (VARIANT_HK | VARIANT_FREQUENCY);
		private const int VARIANT_HKL          = (VARIANT_HK | VARIANT_LENGTH);
		private const int VARIANT_HKLP         = (VARIANT_HKL | VARIANT_PERCENT);
		private const int VARIANT_HL           = (VARIANT_INHERIT | VARIANT_LENGTH);
		private const int VARIANT_HI           = (VARIANT_INHERIT | VARIANT_INTEGER);
		private const int VARIANT_HLP          = (VARIANT_HL | VARIANT_PERCENT);
		private const int VARIANT_HLPN         = (VARIANT_HLP | VARIANT_NUMBER);
		private const int VARIANT_HLPO         = (VARIANT_HLP | VARIANT_NONE);
		private const int VARIANT_HTP          = (VARIANT_INHERIT | VARIANT_TIME | VARIANT_PERCENT);
		private const int VARIANT_HMK          = (VARIANT_HK | VARIANT_NORMAL);
		private const int VARIANT_HMKI         = (VARIANT_HMK | VARIANT_INTEGER);
		private const int VARIANT_HC           = (VARIANT_INHERIT | VARIANT_COLOR);
		private const int VARIANT_HCK          = (VARIANT_HK | VARIANT_COLOR);
		private const int VARIANT_HUO          = (VARIANT_INHERIT | VARIANT_URL | VARIANT_NONE);
		private const int VARIANT_AHUO         = (VARIANT_AUTO | VARIANT_HUO);
		private const int VARIANT_HPN          = (VARIANT_INHERIT | VARIANT_PERCENT | VARIANT_NUMBER);
		private const int VARIANT_HOK          = (VARIANT_HK | VARIANT_NONE);
		private const int VARIANT_HN           = (VARIANT_INHERIT | VARIANT_NUMBER);
		private const int VARIANT_HON          = (VARIANT_HN | VARIANT_NONE);
		private const int VARIANT_HOS          = (VARIANT_INHERIT | VARIANT_NONE | VARIANT_STRING);
        private const int VARIANT_CONTENT = 7185;

	}
}
