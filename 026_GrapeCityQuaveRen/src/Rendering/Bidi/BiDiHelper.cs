/*
 * Turns a logical-order string into display order with the Unicode Bidirectional Algorithm.
 * ProcessString drives the work. CreateCharTypes decides whether the text needs processing at all,
 * wraps it in an embedding, classifies each character and hands the list to
 * ResolveEmbeddingLevels. That method applies the explicit rules, splits the characters into level
 * runs and resolves weak, neutral and implicit types run by run, dropping LRM/RLM marks and
 * mirroring characters resolved right-to-left. ProcessString then either cuts the result into
 * same-level ranges and reverses them from the highest level down through ReorderLevels and
 * ReorderLine, or, when no split is needed, reverses right-to-left runs in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Export;
using GrapeCity.QuaveRen.ReportsCore.Tools;

namespace GrapeCity.QuaveRen.Rendering.Bidi
{
	/// <summary>
	/// A class that provides helper and utility functions for processing Bidirectional text.
	/// </summary>
	public static class BiDiHelper
	{
		/// <summary>
		/// Builds the resolved character list for ProcessString, or sets complete and returns an
		/// empty array when source needs no reordering. With rightToLeft the text is wrapped in
		/// RLE…PDF. Otherwise it is wrapped in LRE…PDF only when it mixes left-to-right and
		/// right-to-left strong characters, and it is left untouched when it has no right-to-left
		/// ones, which includes empty input.
		/// </summary>
		private static CharType[] CreateCharTypes(string source, List<MapEntry> map, bool rightToLeft, out bool complete)
		{
			// Collects what is handed to ResolveEmbeddingLevels: an optional opening embedding
			// character, then source, then a closing PDF.
			var text = string.Empty;

			// Default embedding level, determined from the first strong character
			// according to P2 and P3 rules
			var defaultLevel = 0;
			// True only when a left-to-right paragraph holds both directions; it selects the LRE
			// prefix and the closing PDF.
			var determine = false;

			if (rightToLeft)
			{
				// Wrap text with Right-To-Left Embedding character
				text += char.ConvertFromUtf32(0x202B);
			}
			else
			{
				var ltrchars = false;
				var rtlchars = false;

				// Go over text and check if it intermixes RTL and LTR strong characters
				for (int i = 0; i < source.Length; i++)
				{
					UnicodeClass unicodeClass = Helper.DetermineUnicodeClass((source).GetUnicodeChar(ref i));
					if (Helper.DetermineStrongTextCategory(unicodeClass) == UnicodeCharacterCategory.Strong)
					{
						if (unicodeClass == UnicodeClass.ArabicLetter || unicodeClass == UnicodeClass.RightToLeft)
						{
							rtlchars = true;
						}
						else if (unicodeClass == UnicodeClass.LeftToRight)
						{
							ltrchars = true;
						}
						// Stops at the first point where both kinds have been seen, since further
						// scanning could not change the outcome.
						if (ltrchars && rtlchars)
						{
							// Intermixing RTL and LTR
							determine = true;
							break;
						}
					}
				}

				if (determine)
				{
					// Wrap text with Left-To-Right Embedding character
					text += char.ConvertFromUtf32(0x202A);
				}
				else if (!rtlchars)
				{
					// Source text has no right-to-left characters, so it needs no processing.
					// Also do that if text is empty
					complete = true;
					return new CharType[0];
				}
			}

			complete = false;
			// Passes the offset where source starts in the wrapped text, taken before source is
			// appended, together with source's length. The offset is 1 after an embedding prefix
			// and 0 otherwise.
			map.Add(new MapEntry(text.Length, source.Length));
			text += source;
			if (rightToLeft || determine)
			{
				// Close the embedding with Pop Directional Formatting character
				text += char.ConvertFromUtf32(0x202C);
			}
			// Scans for the first character whose class passes IsFirstStrongCharacterType; if that
			// class is right-to-left or Arabic letter, defaultLevel becomes 1.
			if (text.Length > 0)
			{
				// Determine default embedding level according to paragraph P2/P3 rules
				var index = 0;
				UnicodeClass firstClass = Helper.DetermineUnicodeClass((text).GetUnicodeChar(ref index));
				index++;
				while (!Helper.IsFirstStrongCharacterType(firstClass) && index < text.Length)
				{
					firstClass = Helper.DetermineUnicodeClass((text).GetUnicodeChar(ref index));
					index++;
				}
				if (firstClass == UnicodeClass.ArabicLetter ||
					firstClass == UnicodeClass.RightToLeft)
				{
					defaultLevel = 1;
				}
			}
			// The computed default level is used only for right-to-left input; a left-to-right
			// paragraph starts at level 0 even when determine is true.
			var paragraphLevel = new LevelOverride(rightToLeft ? defaultLevel : 0, DirectionalOverrideStatus.Neutral);
			return ResolveEmbeddingLevels(new List<CharType>(Helper.CreateCharTypesFromText(text, paragraphLevel)), paragraphLevel, map);
		}

		/// <summary>
		/// At each level, every maximal run of consecutive items whose level is at least level is
		/// reversed, then the method recurses with level minus one until it reaches 0. Example:
		/// levels [0,1,1,2] at level 2 reverse item 3 alone, then level 1 reverses items 1 to 3,
		/// giving item order 0,3,2,1.
		/// </summary>
		internal static void ReorderLevels(IList<string> strings, IList<int> embeddingLevels, int level, bool rightToLeft)
		{
			if (level <= 0)
				return;
			var start = -1;
			var length = 0;

			for (var i = 0; i < strings.Count; i++)
			{
				var itemLevel = embeddingLevels[i];
				// An item below the current level ends any open run, and that run is reversed
				// right away.
				if (itemLevel < level)
				{
					if (length > 0)
					{
						ReorderLine(strings, embeddingLevels, start, length, rightToLeft);
						start = -1;
						length = 0;
					}
				}
				else
				{
					if (length == 0)
						start = i;
					length++;
				}
			}

			// Reverses a run that reaches the end of the list.
			if (length > 0)
				ReorderLine(strings, embeddingLevels, start, length, rightToLeft);

			ReorderLevels(strings, embeddingLevels, --level, rightToLeft);
		}

		/// <summary>
		/// Reverses items start..start+length-1 by repeatedly taking the range's last item and
		/// inserting it at position i, with levels moving alongside: A,B,C becomes C,A,B, then
		/// C,B,A. An odd-level item has its characters reversed on each move. An item at level n is
		/// moved once in each pass from n down to 1, so odd-level items end up reversed and
		/// even-level ones do not.
		/// </summary>
		private static void ReorderLine(IList<string> strings, IList<int> embeddingLevels, int start, int length, bool rightToLeft)
		{
			for (int i = start; i < start + length; i++)
			{
				var j = start + length - 1;
				var text = strings[j];
				var level = embeddingLevels[j];
				strings.RemoveAt(j);
				embeddingLevels.RemoveAt(j);
				if (level % 2 != 0)
					text = ReverseCharacters(text);
				strings.Insert(i, text);
				embeddingLevels.Insert(i, level);
			}
		}

		/// <summary>
		/// Reverses by UTF-16 char, keeping each surrogate pair in text together in its original order.
		/// </summary>
		private static string ReverseCharacters(string text)
		{
			// Prepending each unit reverses the string; a valid pair is prepended as one two-char
			// substring so it keeps its order, while a lone surrogate is treated as an ordinary
			// char.
			var retStr = new StringBuilder();
			for (var i = 0; i < text.Length; i++)
			{
				var tmpChr = text[i];
				if (char.IsHighSurrogate(tmpChr) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
				{
					retStr.Insert(0, text.Substring(i, 2));
					i++;
					continue;
				}
				retStr.Insert(0, tmpChr);
			}
			return retStr.ToString();
		}

		/// <summary>
		/// Reverses only within each run of right-to-left or Arabic-letter characters, leaving the
		/// runs themselves in logical order. Each right-to-left char is inserted at the start of
		/// its run, and each other char at the end of its run. Example: classes L,L,R,R,L for
		/// a,b,X,Y,c give "abYXc".
		/// </summary>
		private static string ReverseRtlText(CharType[] text)
		{
			var ret = new StringBuilder(text.Length);
			// rtlPosition and ltrPosition hold the insertion point of the open run of each kind;
			// -1 means that kind has no open run, and opening one closes the other.
			var rtlPosition = -1;
			var ltrPosition = -1;
			// Reverse each run of right-to-left characters, keep other runs in logical order
			for (var i = 0; i < text.Length; i++)
			{
				if (text[i].UnicodeClass == UnicodeClass.RightToLeft ||
					text[i].UnicodeClass == UnicodeClass.ArabicLetter)
				{
					if (rtlPosition == -1)
					{
						rtlPosition = ret.Length;
						ltrPosition = -1;
					}
					ret.Insert(rtlPosition, text[i].Value);
				}
				else
				{
					if (ltrPosition == -1)
					{
						ltrPosition = ret.Length;
						rtlPosition = -1;
					}
					ret.Insert(ltrPosition, text[i].Value);
					ltrPosition++;
				}
			}
			return ret.ToString();
		}

		/// <summary>
		/// Check if text contain any RTL character.
		/// </summary>
		/// <param name="text">The string containing characters to check.</param>
		/// <returns><c>true</c> if 
		/// <paramref name="text"/>
		/// containing RTL character; overwise, <c>false</c>.
		/// </returns>
		public static bool ContainsRtlCharacters(string text)
		{
			for (var i = 0; i < text.Length; i++)
			{
				// Characters below U+0100 are skipped, because no right-to-left or Arabic-letter
				// character lies in that range; only the class lookup is saved.
				if (text[i] >= 0x100)
				{
					var code = char.ConvertToUtf32((text).GetUnicodeChar(ref i), 0);
					if (Helper.DetermineUnicodeClassIs(code, UnicodeClass.ArabicLetter) || Helper.DetermineUnicodeClassIs(code, UnicodeClass.RightToLeft))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Process source with UBA (unicode BiDi algorithm)
		/// </summary>
		/// <param name="source">Text to convert</param>
		/// <param name="rightToLeft">Indicates that text is RTL</param>
		public static string ProcessString(string source, bool rightToLeft)
		{
			// The map receives information of which char of the processed text
			// corresponds to which character in source text.
			var map = new List<MapEntry>();
			var complete = false;
			CharType[] chartypes = CreateCharTypes(source, map, rightToLeft, out complete);
			// Taken when the input is left-to-right with no right-to-left characters, including
			// the empty string.
			if (complete)
			{
				// Rendering was completed by CreateCharTypes so return source string
				return source;
			}

			// Reorder and reverse text according to BIDI specifications
			while (Helper.NeedsSplit(chartypes))
			{
				// The loop body always returns, so it runs at most once. Each split range becomes
				// one string tagged with the level of its first character, bmaxlevel tracks the
				// highest level for ReorderLevels, and start sums the lengths to size the final
				// builder.
				var start = 0;
				// Get substrings splitted by levels
				var strings = new List<string>();
				var embeddingLevels = new List<int>();
				var splitRanges = Helper.GetSplitRanges(chartypes);
				var maxlevel = 0;
				var bmaxlevel = maxlevel;
				foreach (var range in splitRanges)
				{
					var str = Helper.StringFromCharType(chartypes, range.Start, range.Length);
					maxlevel = chartypes[range.Start].LevelOverride.Level;
					strings.Add(str);
					start += str.Length;
					if (maxlevel > bmaxlevel)
						bmaxlevel = maxlevel;
					embeddingLevels.Add(maxlevel);
				}
				// Do reordering of splitted substrings
				ReorderLevels(strings, embeddingLevels, bmaxlevel, rightToLeft);
				// Return final string by concatenating all splitted parts
				return strings.Aggregate(new StringBuilder(start), (builder, str) => builder.Append(str)).ToString();
			}
			// Without a split, an odd level on the first character marks the text as
			// right-to-left, so each right-to-left run is reversed in place; otherwise the
			// characters are joined in order. An empty array yields an empty string.
			return chartypes.Length != 0 && chartypes[0].LevelOverride.Level % 2 != 0 ? ReverseRtlText(chartypes) : Helper.StringFromCharType(chartypes, 0, chartypes.Length);
		}

		/// <summary>
		/// X2 to X5 round this value up to the next odd or even level. Example: with 0 on top,
		/// RLE/RLO get 1 and LRE/LRO get 2; with 1 on top, they get 3 and 2.
		/// </summary>
		private static int GetNewLevel(Stack<LevelOverride> currentEmbeddingLevel)
		{
			return currentEmbeddingLevel.Count > 0 ? currentEmbeddingLevel.Peek().Level + 1 : 0;
		}

		/// <summary>
		/// Resolving embedding level according to Unicode Bidi Algorithm: http://unicode.org/reports/tr9/#Resolving_Embedding_Levels
		/// </summary>
		public static CharType[] ResolveEmbeddingLevels(List<CharType> charTypes, LevelOverride paragraphLevel, List<MapEntry> map)
		{
			#region Apply P2, P3 and X1 - X8 rules

			CharType charType;
			var currentEmbeddingLevel = new Stack<LevelOverride>();

			// The paragraph level stays at the bottom of the stack; an unmatched PDF does not pop it.
			currentEmbeddingLevel.Push(paragraphLevel); // X1

			var charIndex = 0;
			if (charTypes.Count > 0)
			{

				int newLevel = 0;

				do
				{
					charType = charTypes[charIndex];

					// Apply X2-X8 rules
					switch (charType.UnicodeClass)
					{
						case UnicodeClass.EmbedRtl:
							// X2
							newLevel = GetNewLevel(currentEmbeddingLevel);
							if (newLevel % 2 == 0)
								newLevel++;

							currentEmbeddingLevel.Push(new LevelOverride(newLevel, DirectionalOverrideStatus.Neutral));

							// Formatting characters are removed from charTypes and passed with
							// their index to Helper.UpdateMap. charIndex is decremented so the
							// following increment revisits the same index, which now holds the
							// next character.
							charTypes.RemoveAt(charIndex);
							Helper.UpdateMap(charIndex, map);
							charIndex--;
							break;

						case UnicodeClass.EmbedLtr:
							// X3
							newLevel = GetNewLevel(currentEmbeddingLevel);
							if (newLevel % 2 != 0)
								newLevel++;

							currentEmbeddingLevel.Push(new LevelOverride(newLevel, DirectionalOverrideStatus.Neutral));

							charTypes.RemoveAt(charIndex);
							Helper.UpdateMap(charIndex, map);
							charIndex--;
							break;

						case UnicodeClass.OverrideRtl:
							// X4
							newLevel = GetNewLevel(currentEmbeddingLevel);
							if (newLevel % 2 == 0)
								newLevel++;

							currentEmbeddingLevel.Push(new LevelOverride(newLevel, DirectionalOverrideStatus.RightToLeft));

							charTypes.RemoveAt(charIndex);
							Helper.UpdateMap(charIndex, map);
							charIndex--;
							break;

						case UnicodeClass.OverrideLtr:
							// X5
							newLevel = GetNewLevel(currentEmbeddingLevel);
							if (newLevel % 2 != 0)
								++newLevel;

							currentEmbeddingLevel.Push(new LevelOverride(newLevel, DirectionalOverrideStatus.LeftToRight));

							charTypes.RemoveAt(charIndex);
							Helper.UpdateMap(charIndex, map);
							charIndex--;
							break;

						case UnicodeClass.Pop:
							// X7
							if (currentEmbeddingLevel.Count > 1)
								currentEmbeddingLevel.Pop();
							charTypes.RemoveAt(charIndex);
							Helper.UpdateMap(charIndex, map);
							charIndex--;
							break;

						case UnicodeClass.BoundaryNeutral:
							// X9
							charTypes.RemoveAt(charIndex);
							Helper.UpdateMap(charIndex, map);
							charIndex--;
							break;

						// Every other character takes the level and override status on top of the
						// stack.
						default:
							// X6
							if (currentEmbeddingLevel.Count > 0)
								charType.LevelOverride = currentEmbeddingLevel.Peek();
							// Under an override, the character takes the override's direction as
							// its class, so later phases treat it as strong L or R.
							if (charType.LevelOverride.OverrideStatus == DirectionalOverrideStatus.RightToLeft)
								charType.UnicodeClass = UnicodeClass.RightToLeft;
							else if (charType.LevelOverride.OverrideStatus == DirectionalOverrideStatus.LeftToRight)
								charType.UnicodeClass = UnicodeClass.LeftToRight;

							charTypes[charIndex] = charType;
							break;
					}
					charIndex++;

				} while (charIndex < charTypes.Count);
			}

			#endregion

			#region Now break free of level runs

			// Splits the characters into maximal runs of equal level (X10). A run closes when a
			// character with a different level appears; the closed run gets its start and end
			// classes and its weak, neutral and implicit resolution before it is added to
			// levelRuns.
			charIndex = 0;
			var levelRuns = new List<LevelRun>();

			// Starting at the paragraph level means a first character at another level closes
			// nothing, since charRunLength is still 0.
			int charRunLevel = paragraphLevel.Level;
			int charRunStart = -1;
			int charRunLength = 0;
			int resultStringLength = 0;
			if (charTypes.Count > 0)
			{
				do
				{
					charType = charTypes[charIndex];
					// http://www.unicode.org/reports/tr9/#X10

					if (charType.LevelOverride.Level == charRunLevel)
					{
						if (charRunStart == -1)
						{
							charRunStart = charIndex;
						}
						charRunLength++;
					}
					else
					{
						if (charRunLength > 0)
						{
							// http://www.unicode.org/reports/tr9/#X10

							var newRun = new LevelRun { Level = charRunLevel };

							var charArrayDestination = new CharType[charRunLength];
							charTypes.CopyTo(charRunStart, charArrayDestination, 0, charRunLength);

							newRun.Characters = charArrayDestination;

							if (levelRuns.Count > 0)
							{
								var previousRun = levelRuns[levelRuns.Count - 1];

								// http://www.unicode.org/reports/tr9/#X10

								if (newRun.Level > previousRun.Level)
								{
									// A run higher than the previous one sets both its own start
									// class and the previous run's end class to its OrderingType;
									// otherwise it starts with the previous run's end class.
									newRun.StartOfRunClass = newRun.OrderingType;

									previousRun.EndOfRunClass = newRun.OrderingType;
									// Storing the modified copy back keeps the change in the list
									// whether LevelRun is a value or reference type.
									levelRuns[levelRuns.Count - 1] = previousRun;
								}
								else
								{
									newRun.StartOfRunClass = previousRun.EndOfRunClass;
								}
							}
							else
							{
								newRun.StartOfRunClass = newRun.OrderingType;
							}

							// The end class comes from the higher of this run's level and the next
							// character's level, with even giving LeftToRight and odd RightToLeft.
							// Example: a level-0 run followed by a level-1 character ends with
							// RightToLeft.
							newRun.EndOfRunClass = Math.Max(charType.LevelOverride.Level, charRunLevel) % 2 == 0
								? UnicodeClass.LeftToRight
								: UnicodeClass.RightToLeft;

							// The weak, neutral and implicit steps must run in this order, each
							// reading classes the previous one settled. The run is passed by ref
							// to the neutral step because it may replace Characters when removing
							// marks.
							ResolveWeakTypes(newRun);
							ResolveNeutralTypes(ref newRun);
							ResolveImplicitLevels(newRun);
							levelRuns.Add(newRun);

							// Counted after resolution, so marks removed by RemoveDirectionalMarks
							// are left out of the result size.
							resultStringLength += newRun.Characters.Length;
						}
						charRunStart = charIndex;
						charRunLength = 1;
						charRunLevel = charType.LevelOverride.Level;
					}

					charIndex++;

				} while (charIndex < charTypes.Count);
			}

			// Closes the last run, which the loop never closes; it compares against the paragraph
			// level because no character follows it.
			if (charRunLength > 0)
			{
				var newRun = new LevelRun { Level = charRunLevel };

				var charArrayDestination = new CharType[charRunLength];
				charTypes.CopyTo(charRunStart, charArrayDestination, 0, charRunLength);

				newRun.Characters = charArrayDestination;

				if (levelRuns.Count > 0)
				{
					var previousRun = levelRuns[levelRuns.Count - 1];
					if (newRun.Level > previousRun.Level)
					{
						newRun.StartOfRunClass = newRun.OrderingType;

						previousRun.EndOfRunClass = newRun.OrderingType;
						levelRuns[levelRuns.Count - 1] = previousRun;
					}
					else
					{
						newRun.StartOfRunClass = previousRun.EndOfRunClass;
					}
				}
				else
				{
					newRun.StartOfRunClass = newRun.OrderingType;
				}

				newRun.EndOfRunClass = Math.Max(paragraphLevel.Level, newRun.Level) % 2 == 0 ? UnicodeClass.LeftToRight : UnicodeClass.RightToLeft;

				ResolveWeakTypes(newRun);
				ResolveNeutralTypes(ref newRun);
				ResolveImplicitLevels(newRun);
				levelRuns.Add(newRun);

				resultStringLength += newRun.Characters.Length;
			}

			#endregion

			#region Create result string out of formatted level runs...

			// Runs are concatenated in logical order; visual reordering is left to ProcessString.
			var result = new CharType[resultStringLength];
			charIndex = 0;

			foreach (var levelRun in levelRuns)
			{
				levelRun.Characters.CopyTo(result, charIndex);
				charIndex += levelRun.Characters.Length;
			}

			#endregion

			return result;
		}

		/// <summary>
		/// Applies the weak-type rules W1 to W7 in separate passes over the run, each pass seeing
		/// the classes left by earlier ones.
		/// </summary>
		private static void ResolveWeakTypes(LevelRun levelRun)
		{
			CharType charType;

			for (int i = 0; i < levelRun.Characters.Length; i++)
			{
				charType = levelRun.Characters[i];

				// http://www.unicode.org/reports/tr9/#W1
				if (charType.UnicodeClass == UnicodeClass.NonSpacingMark)
				{
					// A mark at the start of the run takes the run's start class.
					if (i == 0)
					{
						levelRun.Characters[i].UnicodeClass = levelRun.StartOfRunClass;
					}
					else
					{
						levelRun.Characters[i].UnicodeClass = levelRun.Characters[i - 1].UnicodeClass;
					}
				}
			}

			CharType previousCharType;
			for (int i = 0; i < levelRun.Characters.Length; i++)
			{
				charType = levelRun.Characters[i];

				if (charType.UnicodeClass == UnicodeClass.EuropeanNumber)
				{
					// W2 searches back to the nearest strong character, and an Arabic letter there
					// turns this European number into an Arabic number. It must run before W3
					// turns Arabic letters into RightToLeft.
					for (int previousCharIndex = i - 1; previousCharIndex >= 0; previousCharIndex--)
					{
						previousCharType = levelRun.Characters[previousCharIndex];

						if (Helper.IsFirstStrongCharacterType(previousCharType.UnicodeClass))
						{
							if (previousCharType.UnicodeClass == UnicodeClass.ArabicLetter)
							{
								levelRun.Characters[i].UnicodeClass = UnicodeClass.ArabicNumber;
							}

							break;
						}
					}
				}
			}

			for (int j = 0; j < levelRun.Characters.Length; j++)
			{
				charType = levelRun.Characters[j];

				if (charType.UnicodeClass == UnicodeClass.ArabicLetter)
				{
					levelRun.Characters[j].UnicodeClass = UnicodeClass.RightToLeft;
				}
			}

			for (int j = 0; j < levelRun.Characters.Length; j++)
			{
				charType = levelRun.Characters[j];
				// W4: a European separator becomes a European number only between two European
				// numbers, and a common separator takes its neighbours' class when both sides
				// match. The first and last positions never change.
				if (charType.UnicodeClass == UnicodeClass.EuropeanSeparator)
				{
					if (j != 0 && j < levelRun.Characters.Length - 1)
					{
						if (levelRun.Characters[j + 1].UnicodeClass == UnicodeClass.EuropeanNumber &&
							levelRun.Characters[j - 1].UnicodeClass == UnicodeClass.EuropeanNumber)
						{
							levelRun.Characters[j].UnicodeClass = UnicodeClass.EuropeanNumber;
						}
					}
				}
				else if (charType.UnicodeClass == UnicodeClass.CommonSeparator)
				{
					if (j != 0 && j < levelRun.Characters.Length - 1)
					{
						if (levelRun.Characters[j + 1].UnicodeClass == levelRun.Characters[j - 1].UnicodeClass)
						{
							levelRun.Characters[j].UnicodeClass = levelRun.Characters[j - 1].UnicodeClass;
						}
					}
				}
			}

			for (int j = 0; j < levelRun.Characters.Length; j++)
			{
				charType = levelRun.Characters[j];
				// W5: a terminator becomes a European number when the character before it already
				// did, or when the terminator sequence starting here ends at a European number.
				// Example: in "5%%" both % convert through the j-1 check, and in "$$5" both $
				// convert through the forward scan.
				if (charType.UnicodeClass == UnicodeClass.EuropeanTerminator)
				{
					if (j > 0 && levelRun.Characters[j - 1].UnicodeClass == UnicodeClass.EuropeanNumber)
					{
						levelRun.Characters[j].UnicodeClass = UnicodeClass.EuropeanNumber;
					}
					else
					{
						var end = j + 1;
						while (end < levelRun.Characters.Length &&
							levelRun.Characters[end].UnicodeClass == UnicodeClass.EuropeanTerminator)
						{
							end++;
						}
						if (end < levelRun.Characters.Length &&
							levelRun.Characters[end].UnicodeClass == UnicodeClass.EuropeanNumber)
						{
							levelRun.Characters[j].UnicodeClass = UnicodeClass.EuropeanNumber;
						}
					}
				}
			}

			for (int i = 0; i < levelRun.Characters.Length; i++)
			{
				charType = levelRun.Characters[i];
				if (charType.UnicodeClass == UnicodeClass.EuropeanTerminator ||
					charType.UnicodeClass == UnicodeClass.EuropeanSeparator ||
					charType.UnicodeClass == UnicodeClass.CommonSeparator)
				{
					levelRun.Characters[i].UnicodeClass = UnicodeClass.OtherNeutral;
				}
			}

			for (int i = 0; i < levelRun.Characters.Length; i++)
			{
				charType = levelRun.Characters[i];
				// W7: a European number becomes LeftToRight when the nearest preceding strong
				// character is LeftToRight, or when there is none and the run starts with
				// LeftToRight.
				if (charType.UnicodeClass == UnicodeClass.EuropeanNumber)
				{
					for (int previousCharIndex = i - 1; ; previousCharIndex--)
					{
						// http://www.unicode.org/reports/tr9/#W7

						if (previousCharIndex < 0)
						{
							if (levelRun.StartOfRunClass == UnicodeClass.LeftToRight)
							{
								levelRun.Characters[i].UnicodeClass = UnicodeClass.LeftToRight;
							}
							break;
						}

						previousCharType = levelRun.Characters[previousCharIndex];

						if (Helper.IsFirstStrongCharacterType(previousCharType.UnicodeClass))
						{
							if (previousCharType.UnicodeClass == UnicodeClass.LeftToRight)
							{
								levelRun.Characters[i].UnicodeClass = UnicodeClass.LeftToRight;
							}
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Resolves neutrals from left to right; each neutral is overwritten as it is reached, so
		/// the next neutral sees that result as its previous class.
		/// </summary>
		private static void ResolveNeutralTypes(ref LevelRun levelRun)
		{
			for (int i = 0; i < levelRun.Characters.Length; i++)
			{
				if (Helper.DetermineCategory(levelRun.Characters[i].UnicodeClass) != UnicodeCharacterCategory.Neutral)
					continue;

				UnicodeClass nextNonNeutralDirection = i < levelRun.Characters.Length - 1
					? levelRun.Characters[i + 1].UnicodeClass
					: levelRun.EndOfRunClass;
				UnicodeClass previousNonNeutralDirection = i > 0
					? levelRun.Characters[i - 1].UnicodeClass
					: levelRun.StartOfRunClass;

				// When the next character is neutral too, the code scans ahead to the first
				// non-neutral. A strong one supplies the direction; anything else, or reaching the
				// end, falls back to the end-of-run class.
				if (Helper.DetermineCategory(nextNonNeutralDirection) == UnicodeCharacterCategory.Neutral)
				{
					var k = i + 2;
					while (k < levelRun.Characters.Length &&
						Helper.DetermineCategory(levelRun.Characters[k].UnicodeClass) == UnicodeCharacterCategory.Neutral)
					{
						k++;
					}

					if (k < levelRun.Characters.Length &&
						Helper.DetermineStrongTextCategory(levelRun.Characters[k].UnicodeClass) == UnicodeCharacterCategory.Strong)
					{
						nextNonNeutralDirection = levelRun.Characters[k].UnicodeClass;
					}
					else
					{
						nextNonNeutralDirection = levelRun.EndOfRunClass;
					}
				}

				// Example: for R , , R the first comma finds R on both sides and becomes R, and
				// the second then sees that R before it. Numbers count as right-to-left on either
				// side, and any other mix gets the run's OrderingType.
				if (previousNonNeutralDirection == UnicodeClass.LeftToRight && nextNonNeutralDirection == UnicodeClass.LeftToRight)
				{
					levelRun.Characters[i].UnicodeClass = UnicodeClass.LeftToRight;
				}
				else if (previousNonNeutralDirection == UnicodeClass.RightToLeft || previousNonNeutralDirection == UnicodeClass.EuropeanNumber || previousNonNeutralDirection == UnicodeClass.ArabicNumber)
				{
					if (nextNonNeutralDirection == UnicodeClass.RightToLeft || nextNonNeutralDirection == UnicodeClass.EuropeanNumber || nextNonNeutralDirection == UnicodeClass.ArabicNumber)
					{
						levelRun.Characters[i].UnicodeClass = UnicodeClass.RightToLeft;
					}
					else
					{
						levelRun.Characters[i].UnicodeClass = levelRun.OrderingType;
					}
				}
				else
				{
					levelRun.Characters[i].UnicodeClass = levelRun.OrderingType;
				}
			}
			// Marks are dropped only after neutrals are resolved, so they still took part as
			// neighbours.
			RemoveDirectionalMarks(ref levelRun);
		}

		private static int LeftToRightMark = 0x200E;
		private static int RightToLeftMark = 0x200F;
		/// <summary>
		/// Removes LRM and RLM, scanning backwards so the remaining indices in the copy still match
		/// the array. Characters is replaced only when something was removed, and Value must be
		/// non-empty for ConvertToUtf32.
		/// </summary>
		private static void RemoveDirectionalMarks(ref LevelRun levelRun)
		{
			var converted = new List<CharType>(levelRun.Characters);
			for (int i = levelRun.Characters.Length - 1; i >= 0; i--)
			{
				var num = char.ConvertToUtf32(levelRun.Characters[i].Value, 0);
				if (num == LeftToRightMark || num == RightToLeftMark)
				{
					converted.RemoveAt(i);
				}
			}
			if (converted.Count != levelRun.Characters.Length)
			{
				levelRun.Characters = new CharType[converted.Count];
				converted.CopyTo(levelRun.Characters);
			}
		}

		/// <summary>
		/// Raises levels by rules I1 and I2. In a run whose OrderingType is LeftToRight, R goes up
		/// one and numbers go up two; otherwise L and numbers go up one. Example: at level 0, R
		/// becomes 1 and EN becomes 2; at level 1, L becomes 2.
		/// </summary>
		private static void ResolveImplicitLevels(LevelRun run)
		{
			CharType characterType;

			for (int characterIndex = 0; characterIndex < run.Characters.Length; characterIndex++)
			{
				characterType = run.Characters[characterIndex];

				switch (characterType.UnicodeClass)
				{
					case UnicodeClass.RightToLeft:
						if (run.OrderingType == UnicodeClass.LeftToRight)
						{
							run.Characters[characterIndex].LevelOverride =
								new LevelOverride(characterType.LevelOverride.Level + 1, characterType.LevelOverride.OverrideStatus);
						}
						break;

					case UnicodeClass.EuropeanNumber:
					case UnicodeClass.ArabicNumber:
						if (run.OrderingType == UnicodeClass.LeftToRight)
						{
							// http://www.unicode.org/reports/tr9/#I2
							run.Characters[characterIndex].LevelOverride =
								new LevelOverride(characterType.LevelOverride.Level + 2, characterType.LevelOverride.OverrideStatus);
						}
						else
						{
							run.Characters[characterIndex].LevelOverride =
								new LevelOverride(characterType.LevelOverride.Level + 1, characterType.LevelOverride.OverrideStatus);
						}
						break;

					case UnicodeClass.LeftToRight:
						// http://www.unicode.org/reports/tr9/#I1
						if (run.OrderingType == UnicodeClass.RightToLeft)
						{
							run.Characters[characterIndex].LevelOverride =
								new LevelOverride(characterType.LevelOverride.Level + 1, characterType.LevelOverride.OverrideStatus);
						}
						break;

					default:
						break;
				}


				// characterType was copied before the switch and holds the resolved class, so
				// every character resolved to RightToLeft, neutrals included, takes the mirrored
				// form when MirrorUnicodeString returns one.
				if (characterType.UnicodeClass == UnicodeClass.RightToLeft)
				{
					var mirrorCharacter = Helper.MirrorUnicodeString(characterType.Value);
					// http://www.unicode.org/reports/tr9/#L4
					if (!String.IsNullOrEmpty(mirrorCharacter))
						run.Characters[characterIndex].Value = mirrorCharacter;
				}
			}
		}
	}
}
