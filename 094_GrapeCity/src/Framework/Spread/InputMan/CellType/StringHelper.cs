/*
 * Text helpers for the cell editors: culture-aware search that ignores non-spacing marks, byte
 * counting in which every char that CharHelper.IsFullWidth accepts counts as two bytes, conversion
 * between char and byte positions, removal of chosen chars, and finding the sentence, word or
 * character span around a caret index. The span pickers clamp the index into the string first, and
 * they use StringInfo.ParseCombiningCharacters so that a span does not begin or end inside a
 * combining sequence.
 */
using System;
using System.Globalization;

namespace GrapeCity.Framework.Spread.InputMan.CellType
{
	/// <summary>
	/// 对一个字符串进行操作的帮助类
	/// </summary>
	internal static class StringHelper
	{
		/// <summary>
		/// 报告在当前实例中指定的 <see cref="String"/> 的第一个匹配项的索引
		/// 返回正整数（匹配到的第一个字符的位置）或-1（没有匹配到）
		/// </summary>
		/// <param name="source">指向当前实例</param>
		/// <param name="value">要查找的字符串</param>
		/// <param name="startIndex">开始的要查找的位置</param>
		public static int IndexOf(string source, string value, int startIndex)
		{
			// IgnoreNonSpace makes the comparison skip non-spacing combining marks, following the
			// rules of the current culture.
			return CultureInfo.CurrentCulture.CompareInfo.IndexOf(source, value, startIndex, CompareOptions.IgnoreNonSpace);
		}

		/// <summary>
		/// 比较是否在开始
		/// </summary>
		/// <param name="source">目标字符串</param>
		/// <param name="value">要查找的字符串</param>
		public static bool StartsWith(string source, string value)
		{
			if (source == null || value == null) throw new ArgumentNullException();
			if (source.Length < value.Length) return false;
			// IndexOf returns the first match anywhere in source, so the result is true only when
			// that first match is at position 0.
			return (0 == CultureInfo.CurrentCulture.CompareInfo.IndexOf(source, value, CompareOptions.IgnoreNonSpace));
		}

		#region Byte Method -

		/// <summary>
		/// 根据指定的字节数取得字符数
		/// </summary>
		/// <param name="str">访问的字符串</param>
		/// <param name="start">从哪开始</param>
		/// <param name="length">字节长度</param>
		public static int GetByteLength(string str, int start, int length)
		{
			if (str == null || str == string.Empty) return 0;

			// end is derived from start and length so the inclusive range can be worked out below.
			int end = start + length;

			int byteLength;
			// A negative length counts backwards: start 5, length -3 gives end 2, then 3, and the
			// swap yields the inclusive range 3..5. A positive length such as start 2, length 3
			// gives end 5, then 4, so the range is 2..4.
			if (length < 0)
			{
				end++;

				int t = start;
				start = end;
				end = t;
			}
			else
			{
				end--;
			}

			// A range wholly outside the string gives 0; a range that is partly outside is clipped
			// to the string.
			if (start >= str.Length || end < 0) return 0;
			if (start < 0) start = 0;
			if (end >= str.Length) end = str.Length - 1;

			// Each char counts one byte and each full-width char adds one more, so "aＡb" measured
			// in full is 4.
			byteLength = end - start + 1;
			for (int i = start; i <= end; i++)
			{
				if (CharHelper.IsFullWidth(str[i])) byteLength++;
			}

			return byteLength;
		}

		/// <summary>
		/// 根据围绕在字符串周围的字节数返回字符串的字符数
		/// </summary>
		/// <param name="str">访问的字符串</param>
		public static int GetByteLength(string str)
		{
			if (str == null) return 0;
			return GetByteLength(str, 0, str.Length);
		}

		/// <summary>
		/// 从字符（Character，Char）位置转换位置为字节单位
		/// </summary>
		/// <param name="str">访问的字符串</param>
		/// <param name="charIndex">字符位置</param>
		public static int IndexCharToByte(string str, int charIndex)
		{
			if (str == null) str = string.Empty;
			// byteIndex starts from the unclamped charIndex, so positions past the end of the
			// string still count one byte each; only full-width chars that actually exist add
			// extra.
			int byteIndex = charIndex;
			if (charIndex > str.Length) charIndex = str.Length;

			for (int i = 0; i < charIndex; i++)
			{
				if (CharHelper.IsFullWidth(str[i])) byteIndex++;
			}

			return byteIndex;
		}

		/// <summary>
		/// 字节位置转换为字符位置
		/// </summary>
		/// <param name="str">访问的字符串</param>
		/// <param name="byteIndex">字节位置</param>
		/// <param name="exact">字节位置和字符位置是否一致</param>
		public static int IndexByteToChar(string str, int byteIndex, out bool exact)
		{
			exact = false;
			int index = byteIndex;
			int i = 0;

			// i is the running byte total, and index drops by one for each full-width char passed,
			// because that char uses two bytes but only one char position.
			for (int j = 0; j < str.Length; j++)
			{
				if (CharHelper.IsFullWidth(str[j]))
				{
					i += 2;
					// When a full-width char would cross byteIndex, the byte position falls inside
					// it, so the loop stops with exact false; for "Ａb" and byteIndex 1 the result
					// is 1 and not exact.
					if (i > byteIndex) break;
					index--;
				}
				else
				{
					i++;
					if (i > byteIndex) break;
				}
				// With "Ａb" and byteIndex 2, i reaches 2 after the first char and index becomes 1,
				// so this returns 1 with exact true.
				if (i == byteIndex)
				{
					exact = true;
					break;
				}
			}

			return index;
		}

		#endregion

		/// <summary>
		/// 批量进行字符串的替换
		/// </summary>
		/// <param name="sourceString">源串</param>
		/// <param name="specialChars">指定替换的字符数组</param>
		public static string Filter(string sourceString, char[] specialChars)
		{
			// Each char in specialChars is removed in turn, and each removal works on the result
			// of the previous one.
			foreach (char specialChar in specialChars)
			{
				sourceString = Filter(sourceString, specialChar);
			}
			return sourceString;
		}

		/// <summary>
		/// 【用一个递归方法删除所有出现的字符串】
		/// 批量进行字符串的替换
		/// </summary>
		/// <param name="sourceString">原串</param>
		/// <param name="specialChar">替换的字符</param>
		private static string Filter(string sourceString, char specialChar)
		{
			if (sourceString == null)
				return string.Empty;
			if (sourceString.IndexOf(specialChar) != -1)
			{
				// Each call removes the first occurrence and then calls itself again, so the
				// recursion goes as deep as the number of occurrences.
				return Filter(sourceString.Remove(sourceString.IndexOf(specialChar), 1), specialChar);
			}
			else
			{
				return sourceString;
			}
		}

		/// <summary>换行符</summary>
		public static readonly string NewLine = System.Environment.NewLine;
		/// <summary>换行符长度</summary>
		public static readonly int NewLineLength = NewLine.Length;

		/// <summary>
		/// 通过指定的值从字符串中摘取段落
		/// </summary>
		/// <param name="str">指定的字符串</param>
		/// <param name="index">指定的值</param>
		/// <param name="paragraphStart">段落开始值</param>
		/// <param name="paragraphLength">段落长度</param>
		public static void PickUpParagraph(string str, int index, out int paragraphStart, out int paragraphLength)
		{
			paragraphStart = 0;
			paragraphLength = 0;
		}

		/// <summary>
		/// 通过指定的值从字符串中摘取整句
		/// </summary>
		/// <param name="str">指定的字符串</param>
		/// <param name="index">字符串取值的起始位置</param>
		/// <param name="sentenceStart">整句的开始位置值</param>
		/// <param name="sentenceLength">整句的长度</param>
		public static void PickUpSentence(string str, int index, out int sentenceStart, out int sentenceLength)
		{
			if (string.IsNullOrEmpty(str))
			{
				sentenceStart = 0;
				sentenceLength = 0;
				return;
			}

			if (index < 0)
			{
				index = 0;
			}

			if (index >= str.Length)
			{
				index = str.Length - 1;
			}

			// The backward scan starts just before index and stops on a sentence boundary, or it
			// runs down to -1 when no boundary exists.
			sentenceStart = index - 1;
			int i = index;
			char fullWidthPeriod = '.';
			// The scans treat both fullWidthPeriod and the value that CharHelper.ToFullWidth
			// returns for it as sentence ends.
			char halfWidthPeriod = CharHelper.ToFullWidth(fullWidthPeriod);
			while (sentenceStart >= 0)
			{
				if (str[sentenceStart] == fullWidthPeriod
					|| str[sentenceStart] == halfWidthPeriod)
				{
					// A period that has a digit on each side, as in "3.5", is part of a number and
					// not a sentence end, so the scan passes over it.
					if (sentenceStart > 0
						&& CharHelper.IsDigit(str[sentenceStart - 1])
						&& sentenceStart < str.Length - 1
						&& CharHelper.IsDigit(str[sentenceStart + 1]))
					{
						sentenceStart--;
						continue;
					}
					else
					{
						break;
					}
				}

				// This tests whether a full NewLine ends at sentenceStart, by checking that the
				// text beginning NewLineLength - 1 chars earlier starts with NewLine.
				if (sentenceStart >= NewLineLength - 1 && StartsWith(str.Substring(sentenceStart - NewLineLength + 1), NewLine))
				{
					break;
				}

				sentenceStart--;
			}

			// sentenceStart is at most index - 1 here, so the increment always runs and moves from
			// the boundary char (or from -1) to the first char of the sentence.
			if (sentenceStart < str.Length)
			{
				sentenceStart++;
			}

			while (i < str.Length)
			{
				char ch = str[i];
				if (ch == fullWidthPeriod || ch == halfWidthPeriod)
				{
					i++;

					// i now points just past the period, so str[i - 2] is the char before the
					// period; digits on both sides keep the scan going, and continue skips the
					// extra increment.
					if (i < str.Length
						&& CharHelper.IsDigit(str[i])
						&& i > 1
						&& CharHelper.IsDigit(str[i - 2]))
					{
						continue;
					}
					else
					{
						break;
					}
				}
				else if (i >= NewLineLength - 1 && StartsWith(str.Substring(i - NewLineLength + 1), NewLine))
				{
					i++;
					break;
				}

				i++;
			}

			// i is an exclusive end, so "It is 3.5 m. Next" picked at index 0 gives start 0 and
			// length 12, which ends just after "m.".
			sentenceLength = i - sentenceStart;
		}

		/// <summary>
		/// 通过指定的数值从字符串中摘取单词（空格，†，制表符，回车，换行符）
		/// </summary>
		/// <param name="str">指定的字符串</param>
		/// <param name="index">字符串取值的起始位置</param>
		/// <param name="wordStart">单词（空格，全角空格，制表符，回车，换行符）的开始位置</param>
		/// <param name="wordLength">摘取单词得长度</param>
		public static void PickUpWord(string str, int index, out int wordStart, out int wordLength)
		{
			if (string.IsNullOrEmpty(str))
			{
				wordLength = 0;
				wordStart = 0;
				return;
			}

			if (index < 0)
			{
				index = 0;
			}

			if (index >= str.Length)
			{
				index = str.Length - 1;
			}

			// ParseCombiningCharacters gives the start of each text element, so having fewer
			// starts than chars means the string contains combining sequences.
			int[] characterIndics = StringInfo.ParseCombiningCharacters(str);
			bool hasCombiningCharacters = characterIndics.Length < str.Length;
			if (!hasCombiningCharacters)
			{
				characterIndics = null;
			}
			else
			{
				// If index lands inside a combining sequence, it is moved back one so it points at
				// that sequence's base char.
				if (Array.LastIndexOf(characterIndics, index) == -1)
				{
					index--;
				}
			}

			char ch = str[index];
			// A full-width char, like a tab below, starts its own word that also takes any spaces
			// following it.
			if (CharHelper.IsFullWidth(ch))
			{
				wordStart = index;
				for (int i = index + 1; i < str.Length; i++)
				{
					if (str[i] != ' ')
					{
						// If the char that ends the word is inside a combining sequence, the
						// length is extended by one so the sequence is not split.
						if (hasCombiningCharacters && Array.LastIndexOf(characterIndics, i) == -1)
						{
							i++;
						}

						wordLength = i - wordStart;
						return;
					}
				}

				wordLength = str.Length - wordStart;
			}
			else if (ch == '\t')
			{
				wordStart = index;
				for (int i = index + 1; i < str.Length; i++)
				{
					if (str[i] != ' ')
					{
						if (hasCombiningCharacters && Array.LastIndexOf(characterIndics, i) == -1)
						{
							i++;
						}


						wordLength = i - wordStart;
						return;
					}
				}

				wordLength = str.Length - wordStart;
			}
			else if (ch == ' ')
			{
				// A space belongs to the word before it, so the pick is redone at the nearest
				// non-space char to the left; spaces at the start of the string form a word
				// beginning at 0.
				for (int i = index - 1; i >= 0; i--)
				{
					if (str[i] != ' ')
					{
						PickUpWord(str, i, out wordStart, out wordLength);
						return;
					}
				}
				wordStart = 0;

				int j = index + 1;
				for (; j < str.Length; j++)
				{
					if (str[j] != ' ') break;
				}

				if (j >= str.Length) j = str.Length;

				if (hasCombiningCharacters && Array.LastIndexOf(characterIndics, j) == -1)
				{
					j++;
				}

				wordLength = j - wordStart;
			}
			else
			{
				// For any other char the word reaches back to just after the nearest full-width
				// char, tab, space, CR or LF.
				wordStart = index - 1;
				while (wordStart >= 0)
				{
					ch = str[wordStart];
					if (CharHelper.IsFullWidth(ch) || ch == '\t' || ch == ' ' || ch == '\r' || ch == '\n')
					{
						wordStart++;
						break;
					}
					wordStart--;
				}
				if (wordStart < 0) wordStart = 0;

				bool spaceFlag = false;
				int j = index + 1;
				for (; j < str.Length; j++)
				{
					ch = str[j];
					// Going forward, the word takes its trailing spaces and ends at the first
					// non-space after them, so "ab  cd" picked at index 0 gives start 0 and length
					// 4.
					if (CharHelper.IsFullWidth(ch) || ch == '\t' || (spaceFlag && ch != ' ') || ch == '\r' || ch == '\n')
					{
						break;
					}
					if (ch == ' ') spaceFlag = true;
				}

				if (j >= str.Length) j = str.Length;

				wordLength = j - wordStart;
			}

		}

		/// <summary>
		/// 通过指定的值从字符串中摘取字符
		/// </summary>
		/// <param name="str">指定的字符串</param>
		/// <param name="index">字符串取值的起始位置</param>
		/// <param name="characterStart">字符的开始位置</param>
		/// <param name="characterLength">摘取字符的长度</param>
		public static bool PickUpCharacter(string str, int index, out int characterStart, out int characterLength)
		{
			if (str == null)
			{
				str = string.Empty;
			}

			if (index < 0)
			{
				index = 0;
			}

			if (index >= str.Length)
			{
				index = str.Length - 1;
			}

			string[] characters = { "ｶﾞ", "ｷﾞ", "ｸﾞ", "ｹﾞ", "ｺﾞ", "ｻﾞ", "ｼﾞ", "ｽﾞ", "ｾﾞ", "ｿﾞ",
									  "ﾀﾞ", "ﾁﾞ", "ﾂﾞ", "ﾃﾞ", "ﾄﾞ","ﾊﾞ", "ﾋﾞ", "ﾌﾞ", "ﾍﾞ", "ﾎﾞ",
									  "ﾊﾟ", "ﾋﾟ", "ﾌﾟ", "ﾍﾟ", "ﾎﾟ","ｳﾞ"};
			for (int i = 0; i < characters.Length; i++)
			{
				// The search window is placed so that any match covering index falls inside it:
				// for a two-char entry and index 5, sindex is 4 and count is 3, which allows a
				// match at 4 or 5.
				int sindex = index - characters[i].Length + 1;
				if (sindex < 0)
				{
					sindex = 0;
				}

				int count = index + characters[i].Length - sindex;
				if (str.Length - sindex < count)
				{
					count = str.Length - sindex;
				}

				int characterIndex = str.IndexOf(characters[i], sindex, count);
				if (characterIndex != -1)
				{
					characterStart = characterIndex;
					characterLength = characters[i].Length;
					return true;
				}
			}

			// Â全角状态通过键入[^]形成的一些组合字符
			int[] characterIndics = StringInfo.ParseCombiningCharacters(str);
			// If index is inside a combining sequence, the span is the char before index together
			// with the char at index.
			if (characterIndics.Length < str.Length && Array.LastIndexOf(characterIndics, index) == -1)
			{
				characterStart = index - 1;
				characterLength = 2;
				return true;
			}

			characterStart = index;
			characterLength = (str.Length - index > 1 ? 1 : 0);

			return characterLength > 0;
		}

		/// <summary>
		/// 去掉字符串中的换行符或者返回字符串
		/// </summary>
		/// <param name="str">源串</param>
		public static string SingleLineString(string str)
		{
			if (str == null) return null;
			// A string with no CR or LF is returned as the same instance.
			if (str.IndexOfAny(new char[] { '\r', '\n' }) == -1) return str;

			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

			System.IO.StringReader reader = new System.IO.StringReader(str);
			while (true)
			{
				// ReadLine splits on CR, LF or CRLF and drops the separators, so "a\r\nb" becomes
				// "ab".
				string line = reader.ReadLine();
				if (line == null)
				{
					break;
				}
				else
				{
					stringBuilder.Append(line);
				}
			}
			reader.Dispose();

			return stringBuilder.ToString();
		}
	}
}
