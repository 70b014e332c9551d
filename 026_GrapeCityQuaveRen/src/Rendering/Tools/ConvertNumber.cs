/*
 * Formats integers as text in named numbering styles: decimal, Roman, Latin, Greek, Armenian,
 * Georgian, circled and Katakana. ToString looks the style name up in a case-insensitive table of
 * converter delegates and falls back to invariant decimal for empty or unknown names. The
 * alphabetic styles share Alpha, which writes the number as letter digits over a given alphabet.
 * Roman, Armenian and Georgian build one letter group per decimal digit in fixed-size buffers and
 * return plain decimal outside their ranges.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Char = System.Char;
using Math = System.Math;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
	using GrapeCity.QuaveRen.PageReportModel;

	#region Number Formatter

	/// <summary>
	/// Converts number to other string representation (roman numbers, letters, greek letters, etc.).
	/// </summary>
	public static class ConvertNumber
	{
		/// <summary>
		/// Keys match case-insensitively, so "upperroman" finds "UpperRoman"; a new key that
		/// differs from an existing one only by case makes Dictionary.Add throw and the static
		/// constructor fail.
		/// </summary>
		private static readonly IDictionary<string, Func<int, string>> Converters;
		static ConvertNumber()
		{
			var dict = new Dictionary<string, Func<int, string>>(StringComparer.OrdinalIgnoreCase)
			{
				{"decimal", v => v.ToString(CultureInfo.InvariantCulture)},
				{"DecimalLeadingZero", v => v.ToString("00", CultureInfo.InvariantCulture)},
				{"decimal-leading-zero", v => v.ToString("00", CultureInfo.InvariantCulture)},
				{"roman", ToUpperRoman},
				{"upper-roman", ToUpperRoman},
				{"UpperRoman", ToUpperRoman},
				{"lower-roman", ToLowerRoman},
				{"LowerRoman", ToLowerRoman},
				{"latin", ToLowerLatin},
				{"lower-latin", ToLowerLatin},
				{"LowerLatin", ToLowerLatin},
				{"lower-alpha", ToLowerLatin},
				{"LowerAlpha", ToLowerLatin},
				{"upper-latin", ToUpperLatin},
				{"UpperLatin", ToUpperLatin},
				{"upper-alpha", ToUpperLatin},
				{"UpperAlpha", ToUpperLatin},
				{"greek", ToLowerGreek},
				{"lower-greek", ToLowerGreek},
				{"LowerGreek", ToLowerGreek},
				{"UpperGreek", ToUpperGreek},
				{"upper-greek", ToUpperGreek},
				{"armenian", v => ToArmenian(v, true)},
				{"upper-armenian", v => ToArmenian(v, true)},
				{"UpperArmenian", v => ToArmenian(v, true)},
				{"lower-armenian", v => ToArmenian(v, false)},
				{"LowerArmenian", v => ToArmenian(v, false)},
				{"georgian", ToGeorgian},
				{"CircledNumber", ToCircledNumber},
				{"KatakanaBrackets", ToKatakanaBrackets},
				{"KatakanaIrohaBrackets", ToKatakanaIrohaBrackets},
				{"Katakana", ToKatakana},
				{"KatakanaIroha", ToKatakanaIroha},
				{"KatakanaLower", ToKatakanaLower},
				{"KatakanaIrohaLower", ToKatakanaIrohaLower},
			};
			Converters = dict;
		}

		/// <summary>
		/// Returns the roman digits.
		/// </summary>
		private static readonly char[] UpperRomanDigits = { 'I', 'V', 'X', 'L', 'C', 'D', 'M' };
		private static readonly char[] LowerRomanDigits = { 'i', 'v', 'x', 'l', 'c', 'd', 'm' };
		private static readonly string LowerLatinChars = Range('a', 26);
		private static readonly string UpperLatinChars = Range('A', 26);
		private const string LowerGreekChars = "αβγδεζηθικλμνξοπρστυφχψω";
		private const string UpperGreekChars = "ΑΒΓΔΕΖΗΘΙΚΛΜΝΞΟΠΡΣΤΥΦΧΨΩ";
		private const string KatakanaChars = "アイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモ" +
				   "ヤユヨラリルレロワヲン";
		private const string KatakanaIrohaChars = "イロハニホヘトチリヌルヲワカヨタレソツネナラムウヰノオクヤマケフコエテアサキユメミシヱヒモセスン";
		private const string KatakanaLowerChars = "ｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜｦﾝ";
		private const string KatakanaIrohaLowerChars = "ｨﾛﾊﾆﾎﾍﾄﾁﾘﾇﾙｦﾜｶﾖﾀﾚｿﾂﾈﾅﾗﾑｳヰﾉｵｸﾔﾏｹﾌｺｪﾃｱｻｷｭﾒﾐｼヱﾋﾓｾｽﾝ";
		private static class Georgian
		{
			public static readonly char[] Thousands =
			{
				'ჩ',
				'ც',
				'ძ',
				'წ',
				'ჭ',
				'ხ',
				'ჴ',
				'ჯ',
				'ჰ',
			};
			public static readonly char[] Hundreds =
			{
				'რ',
				'ს',
				'ტ',
				'ჳ',
				'ფ',
				'ქ',
				'ღ',
				'ყ',
				'შ',
			};
			public static readonly char[] Tens =
			{
				'ი',
				'კ',
				'ლ',
				'მ',
				'ნ',
				'ჲ',
				'ო',
				'პ',
				'ჟ',
			};
			public static readonly char[] Ones =
			{
				'ა',
				'ბ',
				'გ',
				'დ',
				'ე',
				'ვ',
				'ზ',
				'ჱ',
				'თ',
			};
		}

		/// <devdoc>
		/// Returns a string with the number in the specified numbering style.
		/// </devdoc>
		/// <summary>
		/// Converts integer number to a string using the specified style.
		/// </summary>
		/// <param name="value">Number value.</param>
		/// <param name="style">Conversion style.</param>
		/// <returns>String containing converted value.</returns>
		public static string ToString(int value, NumberingStyle style)
		{
			// None gives an empty string; any other member is looked up by its enum name, so a
			// member without a matching key falls back to decimal.
			return style == NumberingStyle.None ? string.Empty : ToString(value, style.ToString());
		}

		/// <summary>
		/// Converts integer number to a string using the specified style.
		/// </summary>
		/// <param name="value">Number value.</param>
		/// <param name="style">Conversion style.</param>
		/// <returns>String containing converted value.</returns>
		public static string ToString(int value, string style)
		{
			// Null, empty and unknown styles all return the number in invariant decimal, with the
			// minus sign kept for negative values.
			if (string.IsNullOrEmpty(style))
				return value.ToString(CultureInfo.InvariantCulture);
			if (!Converters.TryGetValue(style, out var method))
				return value.ToString(CultureInfo.InvariantCulture);
			return method(value);
		}

		internal static double ToDouble(object value)
		{
			// With the invariant culture, strings are parsed with '.' as the decimal separator
			// whatever the current culture is.
			return Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Returns a rom-number-type string with uppercase Roman characters (I, V, X, L, C, D, M).
		/// </summary>
		private static string ToUpperRoman(int value)
		{
			return ToRoman(value, UpperRomanDigits);
		}
		/// <summary>
		/// Returns a rom-number-type string with lowercase Roman characters (i, v, x, l, c, d, m).
		/// </summary>
		private static string ToLowerRoman(int value)
		{
			return ToRoman(value, LowerRomanDigits);
		}

		private static string ToRoman(int value, char[] digits)
		{
			// Values below 1 or above 3999 come back as decimal. The upper bound keeps the
			// thousands digit to 'M' repeats, because digits[num + 1] and digits[num + 2] would be
			// past the array when num is 6.
			if (value < 1)
			{
				return value.ToString(CultureInfo.InvariantCulture);
			}
			if (value > 3999)
			{
				return value.ToString(CultureInfo.InvariantCulture);
			}
			// The buffer is filled backwards from its end, one decimal digit per pass, with num
			// stepping to the ones, fives and tens letters of that position. 15 chars is the
			// longest result: 3888 gives MMMDCCCLXXXVIII.
			var roman = new char[15];
			var index = 0;
			var num = 0;
			while (value != 0)
			{
				var digit = value % 10;
				// Trace for 14: digit 4 writes 'V' and then 'I' in front of it; on the next pass
				// digit 1 writes 'X', giving "XIV". Digit 9 writes the tens letter and then the
				// ones letter in front of it, as in "IX".
				if (digit % 5 < 4)
				{
					for (var i = digit % 5; i > 0; i--)
					{
						roman[15 - ++index] = digits[num];
					}
				}
				if (digit >= 4 && digit <= 8)
				{
					roman[15 - ++index] = digits[num + 1];
				}
				if (digit == 9)
				{
					roman[15 - ++index] = digits[num + 2];
				}
				if (digit % 5 == 4)
				{
					roman[15 - ++index] = digits[num];
				}
				value /= 10;
				num += 2;
			}
			// Only the last index slots were written, so the string is taken from the tail of the
			// buffer.
			return new string(roman, 15 - index, index);
		}

		private static string ToLowerLatin(int value)
		{
			return Alpha(value, LowerLatinChars);
		}
		private static string ToUpperLatin(int value)
		{
			return Alpha(value, UpperLatinChars);
		}

		private static string ToLowerGreek(int value)
		{
			return Alpha(value, LowerGreekChars);
		}

		private static string ToUpperGreek(int value)
		{
			return Alpha(value, UpperGreekChars);
		}

		private static string Alpha(int value, string alphabet)
		{
			var alphalen = alphabet.Length;
			var index = 0;
			var builder = new StringBuilder();
			// A positive value is first reduced by one, so 1 maps to the first letter and the
			// alphabet length maps to the last. The loop then prepends one letter per digit in
			// base alphabet length. It runs at least once, so 0 also gives the first letter. A
			// negative value keeps a leading '-' at position 0, inserts letters after it and uses
			// Math.Abs on each remainder.
			if (value < 0)
			{
				builder.Append('-');
				index = 1;
			}
			else if (value >= 1) value--;
			do
			{
				var i = Math.Abs(value % alphalen);
				builder.Insert(index, alphabet[i]);
				value /= alphalen;
			} while (value > 0);
			return builder.ToString();
		}

		/// <summary>
		/// Builds count consecutive characters starting at first; 'a' with 26 gives "a" through
		/// "z".
		/// </summary>
		private static string Range(char first, int count)
		{
			var chars = new char[count];
			for (var i = 0; i < count; i++)
			{
				chars[i] = (char)(first + i);
			}
			return new string(chars);
		}

		private static string ToArmenian(int value, bool upper)
		{
			// Values outside 1 to 99999999 come back as decimal. Inside that range, value / 10000
			// is at most 9999, so the high part is written like the low part but with character
			// 0x302 after each letter. At most 14 of the 18 buffer slots are used.
			if (value < 1)
			{
				return value.ToString(CultureInfo.InvariantCulture);
			}
			if (value > 99999999)
			{
				return value.ToString(CultureInfo.InvariantCulture);
			}
			var chars = new char[18];
			var index = 0;
			ToArmenianUnder10000(value / 10000, upper, true, chars, ref index);
			ToArmenianUnder10000(value % 10000, upper, false, chars, ref index);
			return new string(chars, 0, index);
		}
		private static void ToArmenianUnder10000(int value, bool upper, bool addCircumflex, char[] letters,
			ref int index)
		{
			// Lowercase codes are the uppercase ones shifted by 48. Each digit position adds its
			// digit to its own base offset, so ones digit 1 in uppercase gives 1344 - 16 + 1 =
			// 1329. A thousands digit of 7 writes two letters instead of one, and zero digits
			// write nothing.
			var start = upper ? 0 : 48;

			var thousands = value / 1000;
			switch (thousands)
			{
				case 0: break;
				case 7:
					letters[index++] = (char)(1344 + 8 + start);
					letters[index++] = (char)(1344 + 18 + start);
					if (addCircumflex) letters[index++] = (char)(0x302);
					break;
				default:
					letters[index++] = (char)(1344 + 11 + start + thousands);
					if (addCircumflex) letters[index++] = (char)(0x302);
					break;
			}

			var hundreds = (value / 100) % 10;
			if (hundreds != 0)
			{
				letters[index++] = (char)(1344 + 2 + start + hundreds);
				if (addCircumflex) letters[index++] = (char)(0x302);
			}
			var tens = (value / 10) % 10;
			if (tens != 0)
			{
				letters[index++] = (char)(1344 - 7 + start + tens);
				if (addCircumflex) letters[index++] = (char)(0x302);
			}
			var ones = value % 10;
			if (ones == 0) return;
			letters[index++] = (char)(1344 - 16 + start + ones);
			if (!addCircumflex) return;
			letters[index++] = (char)(0x302);
		}

		private static string ToGeorgian(int value)
		{
			// Values outside 1 to 19999 come back as decimal. Above 9999 a prefix letter is
			// written and the thousands digit is taken modulo 10, so the five-char buffer holds
			// the prefix plus at most four letters; 1234 uses Thousands[0], Hundreds[1], Tens[2]
			// and Ones[3].
			if (value < 1)
			{
				return value.ToString(CultureInfo.InvariantCulture);
			}
			if (value > 19999)
			{
				return value.ToString(CultureInfo.InvariantCulture);
			}
			var chars = new char[5];
			var index = 0;
			if (value > 9999)
			{
				chars[index++] = 'ჵ';
			}
			var thousands = (value / 1000) % 10;
			if (thousands != 0)
			{
				chars[index++] = Georgian.Thousands[thousands - 1];
			}
			var hundreds = (value / 100) % 10;
			if (hundreds != 0)
			{
				chars[index++] = Georgian.Hundreds[hundreds - 1];
			}
			var tens = (value / 10) % 10;
			if (tens != 0)
			{
				chars[index++] = Georgian.Tens[tens - 1];
			}
			var ones = value % 10;
			if (ones != 0)
			{
				chars[index++] = Georgian.Ones[ones - 1];
			}
			return new string(chars, 0, index);
		}

		private static string ToKatakana(int arg)
		{
			return Alpha(arg, KatakanaChars);
		}

		private static string ToKatakanaIroha(int arg)
		{
			return Alpha(arg, KatakanaIrohaChars);
		}

		private static string ToKatakanaBrackets(int val)
		{
			return "(" + ToKatakana(val) + ")";
		}

		private static string ToKatakanaIrohaBrackets(int val)
		{
			return ToKatakanaIroha(val) + ")";
		}

		private static string ToKatakanaLower(int val)
		{
			return Alpha(val, KatakanaLowerChars);
		}
		private static string ToKatakanaIrohaLower(int val)
		{
			return Alpha(val, KatakanaIrohaLowerChars);
		}

		private static string ToCircledNumber(int val)
		{
			// Only 1 to 20 map to a single character, at code point val + 9311, so 1 gives 9312
			// and 20 gives 9331; any other value comes back as decimal.
			return val <= 20 && val > 0 ? char.ConvertFromUtf32(val + 9312 - 1) : val.ToString(CultureInfo.InvariantCulture);
		}
	}
	#endregion
}
