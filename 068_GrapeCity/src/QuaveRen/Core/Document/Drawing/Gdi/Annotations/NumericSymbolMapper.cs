/*
 * Maps ASCII digits, '%', ',' and '.' to a culture's native digits and number symbols, one code
 * point at a time, and returns other characters unchanged. The constructor reads NumberFormat and
 * NativeDigits once. Static helpers decode UTF-16 surrogates, so a symbol stored as a surrogate
 * pair comes back as one code point.
 */
using System.Globalization;
using System.Runtime.CompilerServices;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations
{
	internal struct NumericSymbolMapper
	{
		private NumberFormatInfo numberFormat;

		private string[] nativeDigits;

		internal NumericSymbolMapper(CultureInfo culture)
		{
			// A null culture leaves both fields null, and the indexer then returns every character
			// as is.
			if (culture != null)
			{
				numberFormat = culture.NumberFormat;
				nativeDigits = numberFormat.NativeDigits;
			}
			else
			{
				numberFormat = null;
				nativeDigits = null;
			}
		}

		[IndexerName("MappedCharacter")]
		internal int this[int ch]
		{
			get
			{
				NumberFormatInfo numberFormatInfo = numberFormat;
				if (numberFormatInfo != null && IsNumericSymbol(ch))
				{
					// Unsigned subtraction makes characters below '0' wrap to large values, so one
					// compare tests '0'-'9'. For example, '7' gives 7 and indexes nativeDigits.
					uint num = (uint)(ch - 48);
					if (num < 10)
					{
						ch = ToCodePoint(nativeDigits[num], ch);
					}
					else if (ch == 37)
					{
						ch = ToCodePoint(numberFormat.PercentSymbol, ch);
					}
					else if (ch == 44)
					{
						ch = ToCodePoint(numberFormat.NumberGroupSeparator, ch);
					}
					else
					{
						// Only '.' reaches here, since IsNumericSymbol admits no other character.
						ch = ToCodePoint(numberFormat.NumberDecimalSeparator, ch);
					}
				}
				return ch;
			}
		}

		internal static int MapLocalizedSeparator(int culturePuncConfig)
		{
			// Any value not listed gives 0.
			switch (culturePuncConfig)
			{
				case 1643:
					return 44;
				case 1644:
					return 1548;
				case 3046:
					return 48;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Returns the code point of a one-char string or of a valid surrogate pair. Longer strings
		/// or broken pairs give back pushback, the original character.
		/// </summary>
		private static int ToCodePoint(string sep, int pushback)
		{
			if (sep.Length == 1)
			{
				return sep[0];
			}
			if (sep.Length == 2 && IsHighSurrogate(sep[0]))
			{
				if (IsLowSurrogate(sep[1]))
				{
					return CombineSurrogatePair(sep[0], sep[1]);
				}
				return pushback;
			}
			return pushback;
		}

		internal static bool IsHighSurrogate(int ch)
		{
			if (ch >= 55296)
			{
				return ch < 56320;
			}
			return false;
		}

		internal static bool IsLowSurrogate(int ch)
		{
			if (ch >= 56320)
			{
				return ch < 57344;
			}
			return false;
		}

		internal static bool IsSurrogate(int ch)
		{
			if (!IsHighSurrogate(ch))
			{
				return IsLowSurrogate(ch);
			}
			return true;
		}

		internal static int CombineSurrogatePair(int highSurrogate, int lowSurrogate)
		{
			// Example: 0xD800 and 0xDC00 give 0x10000 (65536).
			return ((highSurrogate & 0x3FF) << 10 | (lowSurrogate & 0x3FF)) + 65536;
		}

		private static bool IsNumericSymbol(int c)
		{
			// Bit c-37 of the mask marks the accepted characters. Bits 0, 7, 9 and 11-20 give '%',
			// ',', '.' and '0'-'9'; for example, '5' is bit 16.
			return (uint)(c - 37) <= 20u && (0x1FFA81u >> c - 37 & 1) != 0;
		}
	}
}
