using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
	public static class StringExtensions
	{
		/// <summary>
		/// The first 128 up to 8 bit codes
		/// </summary>
		static readonly string[] ASCII_map;
		private const int IvsStartRange = 917760; 
		private const int IvsEndRange = 917999;
		private const int NoneLanguageCode = 4096;

		static StringExtensions()
		{
			// Cached one-character strings for codes 0..127, so GetUnicodeChar does not allocate
			// for ASCII.
			ASCII_map = new string[128];
			for (var i = 0; i < 128; i++)
				ASCII_map[i] = ((char)i).ToString();
		}

		/// <summary>
		///  Replaces the characters of a string with their CSS encoded equivalents if the string contains
		///  any character other than Latin letters, digits and spaces.
		///  The encoding is specified for 7-, 8-, 16-bit, and multi-code-unit characters, surrogate pairs, and
		///  Ideographic Variation Sequences.
		///  <para>
		///  The encoded value includes a '\' symbol followed by the character's string representation in uppercase
		///  hexadecimal format (further referred to as its code).
		///  </para>
		///  <para>The character's code is formatted with at least three hexadecimal characters.</para>
		///  <para>
		///  Surrogate pairs are represented as a single character, the formatting and encoding process for the pair is
		///  the same as of any other character; the valid string produced for a pair shall be handed during printing
		///  and CSS rendering to the engine without any alteration.
		///  </para>
		///  <para>
		///  Character types that can and have to be encoded:
		///  <list type="bullet">
		///  <item>
		///  <description> Non-Latin-1 characters with codes between 128 and 255 inclusive</description>
		///  </item>
		///  <item>
		///  <description>16-bit non-surrogate characters with codes between 256 and 65535 inclusive</description>
		///  </item>
		///  <item>
		///  <description>Surrogate pair characters with codes between 0xD800 and 0xDFFF inclusive</description>
		///  </item>
		///  <item>
		///  <description>Ideographic Variation Sequences with codes in the range 917760..917999</description>
		///  </item>
		///  <item>
		///  <description> and all other characters with codes greater than 65535</description>
		///  </item>
		///  </list>
		///  </para>
		/// </summary>
		/// <param name="value">The string to encode.</param>
		/// <returns>
		///  CSS encoded string, or
		///  <paramref name="value" />
		///  unchanged if it is
		///  <see langword="null" />
		///  , empty or requires no encoding.
		/// </returns>
		public static string CssEncode(this string value)
		{
			if (string.IsNullOrEmpty(value))
				return value;
			// Letters, digits and spaces alone leave the string unchanged. Any other character
			// causes every element to be encoded, letters included: "a-b" becomes "\061\02D\062".
			if (value.All(IsEncodeNotRequired))
				return value;

			var builder = new StringBuilder();
			var enumerator = StringInfo.GetTextElementEnumerator(value);
			while (enumerator.MoveNext())
			{
				var element = enumerator.GetTextElement();
				// A text element of one UTF-16 unit is encoded by its code unit value.
				if (element.Length == 1) // start of unicode string or ASCII
				{
					var c = element[0];
					builder.Append("\\");
					// "X3" pads to at least three hex digits: a space (0x20) gives "\020", and
					// 0x4E2D stays "\4E2D".
					builder.Append(((int)c).ToString("X3", CultureInfo.InvariantCulture));
				}
				else // surrogates & ivs
				{
					for (var j = 0; j < element.Length; j++)
					{
						builder.Append("\\");
						// A valid pair is written as one code point (U+1F600 gives "\1F600"), and
						// j++ skips its low surrogate. Other units, such as combining marks or
						// lone surrogates, are encoded one by one.
						if (char.IsSurrogatePair(element, j))
						{
							builder.Append(Char.ConvertToUtf32(element, j).ToString("X3", CultureInfo.InvariantCulture));
							j++;
						}
						else
							builder.Append(((int)element[j]).ToString("X3", CultureInfo.InvariantCulture));
					}
				}
			}
			return builder.ToString();
		}

		/// <summary>
		///  Indicates whether the character can be left unencoded.
		/// </summary>
		/// <param name="ch">The character to check.</param>
		/// <returns>
		///  <see langword="true" />
		///  if the character does not need to be encoded.
		/// </returns>
		private static bool IsEncodeNotRequired(char ch)
		{
			return (ch >= '0' && ch <= '9') ||
				   (ch >= 'A' && ch <= 'Z') ||
				   (ch >= 'a' && ch <= 'z') ||
				   ch == ' ';
		}

		/// <summary>
		///  Returns a part of the string representing a Unicode character over the specific index and updates the
		///  index.
		///  Recognizes surrogate pairs.
		/// </summary>
		/// <returns>
		///  Part of string.
		/// </returns>
		public static string GetUnicodeChar(this string source, ref int i)
		{
			char ch = source[i];
			string str;
			// Codes below 128 come from the cache.
			if (ch < ASCII_map.Length) // in G0 range
				str = ASCII_map[(int)ch];
			else if (char.IsHighSurrogate(ch) && i + 1 < source.Length && char.IsLowSurrogate(source[i + 1])) // surrogates
			{
				str = source.Substring(i, 2);
				i++;
			}
			else
				str = ch.ToString(); // non-G0 range but not for surrogate
			return str;
		}

		/// <summary>
		///  Determines whether the char at <paramref name="index"/> begins Ideographic Variation Sequence.
		/// </summary>
		public static bool IsIvs(this string text, int index)
		{
			// ConvertToUtf32 throws ArgumentException when index holds a low surrogate or a high
			// surrogate without its low partner.
			var code = char.ConvertToUtf32(text, index);
			return IvsStartRange <= code && code <= IvsEndRange;
		}

		/// <summary>
		/// Returns a string that has numbers according to specific language support.
		/// </summary>
		public static string SwitchToNativeDigits(this string content, int language)
		{
			// Code 4096 means no specific language, so the text is returned as is.
			if (language == NoneLanguageCode) return content;
			// The CultureInfo constructor throws for an unsupported culture identifier.
			// NativeDigits holds ten strings, indexed by digit value.
			var nativeDigits = new CultureInfo(language, false).NumberFormat.NativeDigits;
			var csDigits = new StringBuilder(content);
			return csDigits.Replace("0", nativeDigits[0])
					.Replace("1", nativeDigits[1])
					.Replace("2", nativeDigits[2])
					.Replace("3", nativeDigits[3])
					.Replace("4", nativeDigits[4])
					.Replace("5", nativeDigits[5])
					.Replace("6", nativeDigits[6])
					.Replace("7", nativeDigits[7])
					.Replace("8", nativeDigits[8])
					.Replace("9", nativeDigits[9])
					.ToString();
		}
	}
}
