/*
 * Searches text for a literal pattern, forward or backward, and steps over newline characters in
 * the text. It also checks whether a found match is bounded by a space, comma, colon or semicolon.
 * Each match function sets position to the index just past the match in its search direction,
 * which is the position the matching word-boundary check expects.
 */
namespace GrapeCity.QuaveRen.Core.Document.Support
{
	internal class TextSearchHelpers
	{
		/// <summary>
		/// Tries each start from position upward. A newline in the text is skipped without using up
		/// a pattern character, so pattern "ab" matches "a\nb" from 0 and position becomes 3.
		/// </summary>
		public static bool MatchForward(string pattern, string text, ref int matchStart, ref int position)
		{
			int patternLength = pattern.Length;
			int textLength = text.Length;
			int start = position;
			while (start < textLength)
			{
				int i = 0;
				int index = start;
				matchStart = -1;
				for (; i < patternLength && index < textLength; i++)
				{
					try
					{
						char c = text[index];
						char c2 = pattern[i];
						if (c == '\n')
						{
							index++;
							i--;
							continue;
						}

						if (c != c2)
						{
							break;
						}

						if (-1 == matchStart)
						{
							matchStart = index;
						}
						index++;
					}
					catch (System.ArgumentOutOfRangeException)
					{
					}
				}

				if (i == patternLength)
				{
					position = index;
					return true;
				}
				start++;
			}
			return false;
		}

		/// <summary>
		/// Mirrors MatchForward, working back from the last pattern character. matchStart gets the
		/// highest matched index, and position gets the index just before the match, which is -1
		/// when the match begins the text.
		/// </summary>
		public static bool MatchBackward(string pattern, string text, ref int matchStart, ref int position)
		{
			int patternLength = pattern.Length;
			int start = position;
			while (start >= 0)
			{
				int i = patternLength - 1;
				int index = start;
				matchStart = -1;
				for (; i >= 0 && -1 != index; i--)
				{
					try
					{
						char c = text[index];
						char c2 = pattern[i];
						if (c == '\n')
						{
							index--;
							i++;
							continue;
						}

						if (c != c2)
						{
							break;
						}

						if (-1 == matchStart)
						{
							matchStart = index;
						}
						index--;
					}
					catch (System.ArgumentOutOfRangeException)
					{
					}
				}

				if (-1 == i)
				{
					position = index;
					return true;
				}
				start--;
			}
			return false;
		}

		/// <summary>
		/// Expects the position just after a forward match: in "a ab c" with "ab", position 4
		/// checks text[1] and text[4], both spaces, so the result is true. The start of the text
		/// and exactly its end count as separators.
		/// </summary>
		public static bool IsWordStart(string pattern, string text, int position)
		{
			int after = position;
			int before = position - pattern.Length - 1;
			bool afterIsSeparator = false;
			if (after < text.Length)
			{
				afterIsSeparator = text[after] == ' ' || text[after] == ',' || text[after] == ':' || text[after] == ';';
			}
			else if (after == text.Length)
			{
				afterIsSeparator = true;
			}

			bool beforeIsSeparator;
			if (before >= 0)
			{
				beforeIsSeparator = text[before] == ' ' || text[before] == ',' || text[before] == ':' || text[before] == ';';
			}
			else
			{
				beforeIsSeparator = true;
			}

			return afterIsSeparator && beforeIsSeparator;
		}

		/// <summary>
		/// Expects the position just before a backward match, from -1 upward, and checks that index
		/// and the index one past the match's end.
		/// </summary>
		public static bool IsWordEnd(string pattern, string text, int position)
		{
			int before = position;
			int after = position + pattern.Length + 1;
			bool beforeIsSeparator;
			if (before < 0)
			{
				beforeIsSeparator = true;
			}
			else
			{
				beforeIsSeparator = text[before] == ' ' || text[before] == ',' || text[before] == ':' || text[before] == ';';
			}

			bool afterIsSeparator;
			if (after >= text.Length)
			{
				afterIsSeparator = true;
			}
			else
			{
				afterIsSeparator = text[after] == ' ' || text[after] == ',' || text[after] == ':' || text[after] == ';';
			}

			return afterIsSeparator && beforeIsSeparator;
		}
	}
}
