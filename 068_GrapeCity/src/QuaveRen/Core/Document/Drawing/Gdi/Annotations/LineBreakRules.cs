/*
 * Decides where a line of text may wrap, keeping closing punctuation and small kana off the start
 * of a line and opening brackets and some currency signs off its end. FindBreakIndexWithOptions
 * walks backward from a wanted index and asks CanBreakBefore at each position. It then moves the
 * result past a newline that starts there, through SkipLineBreak. CanBreakBefore combines the
 * forbidden-character tables with IsNonWordCharacter, which decides which characters belong to
 * words.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations
{
	internal static class LineBreakRules
	{
		/// <summary>
		/// Returns false for closing brackets and quotes, trailing punctuation, small kana, sound
		/// and iteration marks, in ASCII, full-width and half-width forms.
		/// </summary>
		public static bool CanStartLine(char ch)
		{
			switch (ch)
			{
				case '!':
				case '"':
				case '%':
				case ')':
				case ',':
				case '.':
				case ':':
				case ';':
				case '?':
				case ']':
				case '}':
				case '¢':
				case '°':
				case '’':
				case '‰':
				case '′':
				case '″':
				case '℃':
				case '、':
				case '。':
				case '々':
				case '〉':
				case '》':
				case '」':
				case '』':
				case '】':
				case '〕':
				case 'ぁ':
				case 'ぃ':
				case 'ぅ':
				case 'ぇ':
				case 'ぉ':
				case 'っ':
				case 'ゃ':
				case 'ゅ':
				case 'ょ':
				case 'ゎ':
				case '゛':
				case '゜':
				case 'ゝ':
				case 'ゞ':
				case 'ァ':
				case 'ィ':
				case 'ゥ':
				case 'ェ':
				case 'ォ':
				case 'ッ':
				case 'ャ':
				case 'ュ':
				case 'ョ':
				case 'ヮ':
				case 'ヵ':
				case 'ヶ':
				case '・':
				case 'ー':
				case 'ヽ':
				case 'ヾ':
				case '！':
				case '％':
				case '）':
				case '，':
				case '．':
				case '：':
				case '；':
				case '？':
				case '］':
				case '｝':
				case '｡':
				case '｣':
				case '､':
				case '･':
				case 'ｧ':
				case 'ｨ':
				case 'ｩ':
				case 'ｪ':
				case 'ｫ':
				case 'ｬ':
				case 'ｭ':
				case 'ｮ':
				case 'ｯ':
				case 'ｰ':
				case 'ﾞ':
				case 'ﾟ':
				case '￠':
					return false;
			}
			return true;
		}

		/// <summary>
		/// Returns false for opening brackets and quotes and for currency signs written before an
		/// amount.
		/// </summary>
		public static bool CanEndLine(char ch)
		{
			switch (ch)
			{
				case '"':
				case '$':
				case '(':
				case '[':
				case '\\':
				case '{':
				case '£':
				case '¥':
				case '‘':
				case '〈':
				case '《':
				case '「':
				case '『':
				case '【':
				case '〔':
				case '＄':
				case '（':
				case '［':
				case '｛':
				case '｢':
				case '￡':
				case '￥':
					return false;
			}
			return true;
		}

		internal static int FindBreakIndex(string text, int index)
		{
			// Uses the rules, does not break inside words, and returns 0 when no break point
			// exists.
			return FindBreakIndexWithOptions(text, index, true, false, true);
		}

		public static int FindBreakIndexWithOptions(string text, int index, bool applyLineBreakRules, bool breakAnywhere, bool zeroIfNotFound = true)
		{
			if (string.IsNullOrEmpty(text))
			{
				return 0;
			}
			// Empty text or index ≤ 0 give 0, and an index at or past the end gives text.Length.
			// The loop below therefore only sees 0 < index < text.Length.
			if (index <= 0)
			{
				return 0;
			}
			if (index >= text.Length)
			{
				return text.Length;
			}
			// Position i means a break between text[i-1] and text[i]. The first allowed position,
			// the one nearest to index, wins.
			for (int i = Math.Min(text.Length, index); i > 0; i--)
			{
				if (CanBreakBefore(text, i, applyLineBreakRules, breakAnywhere))
				{
					return SkipLineBreak(text, i);
				}
			}
			// Without a break, only a newline at index can move the result. With zeroIfNotFound,
			// an unchanged index turns into 0.
			int result = SkipLineBreak(text, index);
			if (zeroIfNotFound && result == index)
			{
				return 0;
			}
			return result;
		}

		/// <summary>
		/// Expects 1 ≤ index &lt; text.Length. Example: "ab\r\ncd" with index 2 returns 4, so the
		/// next line starts at "cd". If text[index-1] is already '\n', the index stays.
		/// </summary>
		private static int SkipLineBreak(string text, int index)
		{
			if (!text[index - 1].Equals('\n'))
			{
				char c = text[index];
				if (c == '\n')
				{
					index++;
				}
				else if (index + 1 < text.Length)
				{
					char c2 = text[index + 1];
					if (c == '\r' && c2 == '\n')
					{
						index += 2;
					}
				}
			}
			return index;
		}

		private static bool CanBreakBefore(string text, int index, bool applyLineBreakRules, bool breakAnywhere)
		{
			char current = text[index];
			bool flag = applyLineBreakRules;
			// This test runs first, so a forbidden start such as '、' blocks the break even after a
			// space.
			if (flag && !CanStartLine(current))
			{
				return false;
			}
			char previous = text[index - 1];
			// Once the first test passes, a break after these five characters is allowed without
			// consulting CanEndLine.
			if (previous is ',' or '-' or '.' or '?' or '‐')
			{
				return true;
			}
			if (IsNonWordCharacter(previous))
			{
				if (applyLineBreakRules && !CanEndLine(previous))
				{
					return false;
				}
				return true;
			}
			if (IsNonWordCharacter(current))
			{
				if (applyLineBreakRules && !CanEndLine(current))
				{
					return false;
				}
				return true;
			}
			// Between two word characters, a break happens only with breakAnywhere.
			if (breakAnywhere)
			{
				return true;
			}
			return false;
		}

		private static bool IsNonWordCharacter(char ch)
		{
			// Word characters are '@', 'A' through U+015F, and '\'' through '9'. Non-word
			// characters are those below '\'', ':' through '?', and everything from U+0160 up, so
			// ideographs count as non-word. Example: ' ' gives true and '5' gives false.
			if (ch == '@')
			{
				return false;
			}
			if (ch >= 'A' && ch < 352)
			{
				return false;
			}
			if (ch < '\'')
			{
				return true;
			}
			return ch > '9';
		}
	}
}
