/*
 * Runs a Unicode bidirectional pass for formatted-text layout. CreateCharTypes flattens a
 * containing block's box tree into one string, wrapping styled containers in explicit embedding
 * and override marks, and records in a map where each text box's code points fall.
 * ResolveEmbeddingLevels removes those marks while shifting the map to match. It then assigns
 * levels from a stack, splits the text into runs of equal level, and resolves weak, neutral and
 * implicit types in each run, mirroring paired characters that end up right-to-left.
 * ProcessChildBoxesForBidi walks the tree in the same order, consuming map entries to give each
 * text box its slice and replacing or splitting boxes whose text or levels changed. After lines
 * are built, DetermineHighestLevel and ReorderBoxes reverse box runs level by level, and a lazily
 * built mirroring table is shared through static state guarded by syncRoot.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Text;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using System.Collections;
using System.Globalization;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Utils
{
	/// <summary>
	/// Deals with bidirectionality; tasks such as determining segment direction, level and forward or backward orientation of unicode characters.
	/// </summary>
	/// <include file='Doc/BiDiHelper.xml' path='doc/remarks/class[@name="BiDiHelper"]/*'/>
	internal sealed class BiDiHelper
	{
		#region Fields

		/// <summary>
		/// Maps a code point to its mirrored counterpart. It stays null until the first call to
		/// MirrorUnicodeChar or MirrorUnicodeString builds it, and is then shared by every caller
		/// in the process.
		/// </summary>
		private static Hashtable BidiMirroring;

		/// <summary>
		/// Lock object the mirroring table is built under, so that two first calls never fill it at
		/// the same moment.
		/// </summary>
		private static readonly object syncRoot = new object();

		#endregion

		#region Constructors and Destructor

		/// <summary>
		/// Prevents a default instance of the <see cref="BiDiHelper" /> class from being created.
		/// </summary>
		/// <remarks>
		/// Contains static methods for dealing with bidirectionality; tasks such as determining segment direction,
		/// level and forward or backward orientation of unicode characters.
		/// </remarks>
		private BiDiHelper() { }

		#endregion

		#region Internal Methods

		/// <summary>
		/// Returns the block's text as resolved character types in logical order, with embedding,
		/// override, pop and boundary-neutral characters removed. map receives one entry per text
		/// box (start and length in code points) and is shifted in step with those removals, so
		/// afterwards each entry's start indexes straight into the returned array. GetChildText
		/// appends to map, so pass it in empty.
		/// </summary>
		internal static CharType[] CreateCharTypes(ContainingBlock block, ArrayList map)
		{
			// Starts empty; GetChildText appends marks and box text to it during its depth-first
			// walk.
			string text = string.Empty;
			GetChildText(block, map, ref text);

			// The block's own level and override seed the bottom of the embedding stack and apply
			// to every character until an explicit mark changes them.
			LevelOverride paragraphLevel = new LevelOverride(block.EmbeddingLevel, block.DirectionalOverrideStatus);

			CharType[] charTypes = CreateCharTypesFromText(text, paragraphLevel);
			// Held as an ArrayList because the first resolution pass removes marks from it in
			// place.
			ArrayList charTypeArrayList = new ArrayList(charTypes);

			//Remove explicit embedding and override codes
			return ResolveEmbeddingLevels(charTypeArrayList, paragraphLevel, map);
		}

		/// <summary>
		/// Highest EmbeddingLevel among the line's boxes, or 0 for an empty line. ReorderBoxes
		/// takes it as the level to start reversing from.
		/// </summary>
		internal static int DetermineHighestLevel(LineBox lineBox)
		{
			int highestLevel = 0;

			foreach (Box box in lineBox.Boxes)
				if (box.EmbeddingLevel > highestLevel)
					highestLevel = box.EmbeddingLevel;

			return highestLevel;
		}

		/// <summary>
		/// Reverses, in place, every maximal contiguous run of boxes whose level is at least level,
		/// then recurses with level minus one down to 1. A box is therefore reversed once for each
		/// level from 1 up to its own. Example: levels 0,1,2,2,1 starting at 2 reverse boxes 2-3,
		/// then at level 1 reverse boxes 1-4. A level of 0 or below returns at once, so level-0
		/// boxes are never moved.
		/// </summary>
		internal static void ReorderBoxes(LineBox lineBox, int level)
		{
			//Note: See http://unicode.org/reports/tr9/#Reordering_Resolved_Levels - for the below logic
			if (level <= 0)
				return;

			// Index of the first box in the open run, or -1 while no run is open.
			int reorderStartIndex = -1;
			int reorderCount = 0;

			for (int i = 0; i < lineBox.Boxes.Count; i++)
			{
				// Boxes at this level or higher join the run, and the first of them records where
				// the run begins.
				if (lineBox.Boxes[i].EmbeddingLevel >= level)
				{
					if (reorderCount == 0)
						reorderStartIndex = i;

					reorderCount++;
				}
				else if (reorderCount > 0)
				{
					// A lower box closes the run, which is reversed right away. Reversal keeps the
					// run's length, so i still points at the box that ended it.
					ReorderLine(lineBox, reorderStartIndex, reorderCount);
					reorderStartIndex = -1;
					reorderCount = 0;
				}
			}

			// A run that reaches the end of the line has no lower box to close it, so it is
			// reversed here.
			if (reorderCount > 0)
				ReorderLine(lineBox, reorderStartIndex, reorderCount);

			// The pre-decrement passes level - 1 to the next pass.
			ReorderBoxes(lineBox, --level);
		}

		/// <summary>
		/// Reverses boxes start to start+length-1, then lays them out from left to right, starting
		/// at the run's original left edge.
		/// </summary>
		private static void ReorderLine(LineBox lineBox, int start, int length)
		{
			// Left edge of the run before reordering. The reversed boxes are packed from here by
			// their widths, so any gaps between the original boxes are not kept.
			float x = lineBox.Boxes[start].Location.X;
			for (int i = start; i < start + length; i++)
			{
				// The run's last slot always holds a box not yet moved. Moving it to position i
				// reverses the run: A B C becomes C A B at i=0, C B A at i=1, and A moves onto
				// itself at i=2. Each box is taken once, so its flag flips once per call.
				Box box = lineBox.Boxes[start + length - 1];

				// Whitespace keeps its direction flag; every other box has it flipped.
				if (box.Type != BoxType.WhiteSpace)
					box.LeftToRight = !box.LeftToRight;
				lineBox.Boxes.RemoveAt(start + length - 1);
				lineBox.Boxes.Insert(i, box);
				// Only the horizontal position is reassigned; Y is kept.
				box.Location = new PointF(x, box.Location.Y);
				x += box.Size.Width;
			}
		}

		/// <summary>
		/// Reorders a string by override status. RightToLeft goes through ReverseLtrText and
		/// LeftToRight through ReverseRtlText. Neutral and any other status return text unchanged.
		/// </summary>
		internal static string ProcessBiDirectional(string text, DirectionalOverrideStatus overrideStatus)
		{
			if (overrideStatus == DirectionalOverrideStatus.RightToLeft)
				return ReverseLtrText(text);

			if (overrideStatus == DirectionalOverrideStatus.LeftToRight)
				return ReverseRtlText(text);
			return text;
		}

		/// <summary>
		/// Builds the result run by run. Each LTR character is inserted at the start of its run
		/// (ltrInsertLocation does not advance), so LTR runs come out reversed. RTL characters go
		/// to an advancing position and keep their order, and the runs themselves stay in sequence.
		/// Example: classes L1 L2 R1 R2 give L2 L1 R1 R2.
		/// </summary>
		private static string ReverseLtrText(string text)
		{
			StringBuilder sb = new StringBuilder(text.Length);
			// Insert positions for the current RTL or LTR run; -1 means the current run has the
			// other direction. Switching direction resets the opposite marker, so the next run of
			// that kind starts fresh at the end of sb.
			int rtlInsertLocation = -1;
			int ltrInsertLocation = -1;

			for (int i = 0; i < text.Length; i++)
			{
				char ch = text[i];
				string normalizedText = string.Empty;
				// A high surrogate is read together with the next char, so a supplementary-plane
				// character is classified and moved as one unit.
				if (TextHelper.CharIsHighSurrogate(ch))
				{
					normalizedText += ch;
					i++;
					normalizedText += text[i];
				}
				else
				{
					normalizedText = ch.ToString();
				}

				UnicodeClass uClass = DetermineUnicodeClass(normalizedText);

				// Only R and AL count as right-to-left here. Digits, neutrals and marks travel
				// with the LTR runs.
				if (uClass == UnicodeClass.RightToLeft || uClass == UnicodeClass.ArabicLetter)
				{
					//Need to reverse the text
					if (rtlInsertLocation == -1)
					{
						//Start of rtl text
						rtlInsertLocation = sb.Length;
						ltrInsertLocation = -1;
					}

					sb.Insert(rtlInsertLocation, normalizedText);
					// Advancing after each insert keeps RTL characters in their original order.
					rtlInsertLocation++;
				}
				else
				{
					if (ltrInsertLocation == -1)
					{
						//Start of ltr text
						ltrInsertLocation = sb.Length;
						rtlInsertLocation = -1;
					}

					// No increment here: the next LTR character lands in front of this one, which
					// reverses the run.
					sb.Insert(ltrInsertLocation, normalizedText);
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Counterpart of ReverseLtrText: RTL runs are reversed because rtlInsertLocation stays
		/// put, and LTR runs keep their order. Example: L1 L2 R1 R2 give L1 L2 R2 R1.
		/// </summary>
		private static string ReverseRtlText(string text)
		{
			StringBuilder sb = new StringBuilder(text.Length);
			int rtlInsertLocation = -1;
			int ltrInsertLocation = -1;

			for (int i = 0; i < text.Length; i++)
			{
				char ch = text[i];
				string normalizedText = string.Empty;
				if (TextHelper.CharIsHighSurrogate(ch))
				{
					normalizedText += ch;
					i++;
					normalizedText += text[i];
				}
				else
				{
					normalizedText = ch.ToString();
				}

				UnicodeClass uClass = DetermineUnicodeClass(normalizedText);

				if (uClass == UnicodeClass.RightToLeft || uClass == UnicodeClass.ArabicLetter)
				{
					//Need to reverse the text
					if (rtlInsertLocation == -1)
					{
						//Start of rtl text
						rtlInsertLocation = sb.Length;
						ltrInsertLocation = -1;
					}

					// No increment here: later RTL characters go in front, which reverses the run.
					sb.Insert(rtlInsertLocation, normalizedText);
				}
				else
				{
					if (ltrInsertLocation == -1)
					{
						//Start of ltr text
						ltrInsertLocation = sb.Length;
						rtlInsertLocation = -1;
					}

					sb.Insert(ltrInsertLocation, normalizedText);
					// Advancing after each insert keeps LTR characters in order.
					ltrInsertLocation++;
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Groups a bidi class as strong, weak or neutral for the resolution passes, with EN and AN
		/// counted as weak. Classes not listed, such as WhiteSpace, OtherNeutral and the separators
		/// B and S, fall through to Neutral.
		/// </summary>
		internal static UnicodeCharacterCategory DetermineCategory(UnicodeClass unicodeClass)
		{
			switch (unicodeClass)
			{
				case UnicodeClass.LeftToRight:
				case UnicodeClass.RightToLeft:
				case UnicodeClass.ArabicLetter:
				case UnicodeClass.EmbedRtl:
				case UnicodeClass.EmbedLtr:
				case UnicodeClass.OverrideRtl:
				case UnicodeClass.OverrideLtr:
					return UnicodeCharacterCategory.Strong;

				case UnicodeClass.EuropeanNumber:
				case UnicodeClass.EuropeanSeparator:
				case UnicodeClass.EuropeanTerminator:
				case UnicodeClass.ArabicNumber:
				case UnicodeClass.CommonSeparator:
				case UnicodeClass.BoundaryNeutral:
				case UnicodeClass.NonSpacingMark:
				case UnicodeClass.Pop:
					return UnicodeCharacterCategory.Weak;

				default:
					return UnicodeCharacterCategory.Neutral;
			}
		}

		/// <summary>
		/// Same grouping as DetermineCategory, except EuropeanNumber and ArabicNumber count as
		/// strong. ResolveNeutralTypes uses it so that a number found beyond a stretch of neutrals
		/// can decide their direction.
		/// </summary>
		internal static UnicodeCharacterCategory DetermineStrongTextCategory(UnicodeClass unicodeClass)
		{
			switch (unicodeClass)
			{
				case UnicodeClass.LeftToRight:
				case UnicodeClass.RightToLeft:
				case UnicodeClass.EuropeanNumber:
				case UnicodeClass.ArabicNumber:
				case UnicodeClass.ArabicLetter:
				case UnicodeClass.EmbedRtl:
				case UnicodeClass.EmbedLtr:
				case UnicodeClass.OverrideRtl:
				case UnicodeClass.OverrideLtr:
					return UnicodeCharacterCategory.Strong;

				case UnicodeClass.EuropeanSeparator:
				case UnicodeClass.EuropeanTerminator:
				case UnicodeClass.CommonSeparator:
				case UnicodeClass.BoundaryNeutral:
				case UnicodeClass.NonSpacingMark:
				case UnicodeClass.Pop:
					return UnicodeCharacterCategory.Weak;

				default:
					return UnicodeCharacterCategory.Neutral;
			}
		}

		/// <summary>
		/// Concatenates the values of all the types, some of them possibly mirrored, to rebuild the
		/// text a box should show after resolution.
		/// </summary>
		private static string StringFromCharType(CharType[] types)
		{
			string value = string.Empty;

			foreach (CharType charType in types)
				value += charType.Value;

			return value;
		}

		/// <summary>
		/// Same as the overload above but for the slice start to start+length-1. The slices come
		/// from GetSplitRanges and lie inside types.
		/// </summary>
		private static string StringFromCharType(CharType[] types, int start, int length)
		{
			string text = string.Empty;
			for (int i = start; i < start + length; i++)
				text += types[i].Value;

			return text;
		}

		/// <summary>
		/// Contains RTL characters.
		/// </summary>
		/// <param name="text">Character string to test.</param>
		/// <returns>True if string contains RTL characters.</returns>
		internal static bool ContainsRtlCharacters(string text)
		{
			// Returns true at the first code point classed RightToLeft or ArabicLetter.
			// Arabic-script digits (class AN) do not count, and empty text returns false.
			for (int i = 0; i < text.Length; i++)
			{
				char textChar = text[i];
				string normalizedText = string.Empty;
				// A high surrogate is combined with the following char, so supplementary-plane
				// letters are classified by their full code point.
				if (TextHelper.CharIsHighSurrogate(textChar))
				{
					normalizedText += textChar;
					i++;
					normalizedText += text[i];
				}
				else
				{
					normalizedText = textChar.ToString();
				}

				if (DetermineUnicodeClass(normalizedText) == UnicodeClass.ArabicLetter || DetermineUnicodeClass(normalizedText) == UnicodeClass.RightToLeft)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the mirrored form of one character (a single char or a surrogate pair), or an
		/// empty string when the table has no entry. ResolveImplicitLevels reads the empty string
		/// as "leave the character as it is".
		/// </summary>
		private static string MirrorUnicodeChar(string unicodeChar)
		{
			// The table is built on first use, with the build done under syncRoot.
			if (BidiMirroring == null)
			{
				lock (syncRoot)
				{
					LoadMirrorCharacters();
				}
			}

			int unicode = TextHelper.CharConvertToUTF32(unicodeChar);

			if (BidiMirroring.ContainsKey(unicode))
				return TextHelper.CharConvertFromUTF32((int)BidiMirroring[unicode]);

			return string.Empty;
		}

		/// <summary>
		/// Returns s with every code point that has a table entry replaced by its counterpart and
		/// all others copied unchanged.
		/// </summary>
		internal static string MirrorUnicodeString(string s)
		{
			if (BidiMirroring == null)
			{
				lock (syncRoot)
				{
					LoadMirrorCharacters();
				}
			}

			StringBuilder sb = new StringBuilder(s.Length);

			for (int i = 0; i < s.Length; i++)
			{
				int c = s[i];

				// The i < s.Length - 1 guard stops a trailing high surrogate from reading past the
				// end, where it is converted on its own. The ++i consumes the low half of a pair.
				if (TextHelper.CharIsHighSurrogate(s[i]) && i < s.Length - 1)
				{
					c = TextHelper.CharConvertToUTF32(s[i] + s[++i].ToString());
				}

				if (BidiMirroring.ContainsKey(c))
					c = (int)BidiMirroring[c];

				sb.Append(TextHelper.CharConvertFromUTF32(c));
			}

			return sb.ToString();
		}

		/// <summary>
		/// Fills the table with pairs of code points entered in both directions, so mirroring twice
		/// returns the original. Hashtable.Add throws on a duplicate key, so a new pair must not
		/// reuse an existing key. The constructor argument only sets the initial capacity.
		/// </summary>
		private static void LoadMirrorCharacters()
		{
			BidiMirroring = new Hashtable(333);
			BidiMirroring.Add(0x0028, 0x0029);
			BidiMirroring.Add(0x0029, 0x0028);
			BidiMirroring.Add(0x003c, 0x003e);
			BidiMirroring.Add(0x003e, 0x003c);
			BidiMirroring.Add(0x005b, 0x005d);
			BidiMirroring.Add(0x005d, 0x005b);
			BidiMirroring.Add(0x007b, 0x007d);
			BidiMirroring.Add(0x007d, 0x007b);
			BidiMirroring.Add(0x00ab, 0x00bb);
			BidiMirroring.Add(0x00bb, 0x00ab);
			BidiMirroring.Add(0x2039, 0x203a);
			BidiMirroring.Add(0x203a, 0x2039);
			BidiMirroring.Add(0x2045, 0x2046);
			BidiMirroring.Add(0x2046, 0x2045);
			BidiMirroring.Add(0x207d, 0x207e);
			BidiMirroring.Add(0x207e, 0x207d);
			BidiMirroring.Add(0x208d, 0x208e);
			BidiMirroring.Add(0x208e, 0x208d);
			BidiMirroring.Add(0x2208, 0x220b);
			BidiMirroring.Add(0x2209, 0x220c);
			BidiMirroring.Add(0x220a, 0x220d);
			BidiMirroring.Add(0x220b, 0x2208);
			BidiMirroring.Add(0x220c, 0x2209);
			BidiMirroring.Add(0x220d, 0x220a);
			BidiMirroring.Add(0x2215, 0x29f5);
			BidiMirroring.Add(0x223c, 0x223d);
			BidiMirroring.Add(0x223d, 0x223c);
			BidiMirroring.Add(0x2243, 0x22cd);
			BidiMirroring.Add(0x2252, 0x2253);
			BidiMirroring.Add(0x2253, 0x2252);
			BidiMirroring.Add(0x2254, 0x2255);
			BidiMirroring.Add(0x2255, 0x2254);
			BidiMirroring.Add(0x2264, 0x2265);
			BidiMirroring.Add(0x2265, 0x2264);
			BidiMirroring.Add(0x2266, 0x2267);
			BidiMirroring.Add(0x2267, 0x2266);
			BidiMirroring.Add(0x2268, 0x2269);
			BidiMirroring.Add(0x2269, 0x2268);
			BidiMirroring.Add(0x226a, 0x226b);
			BidiMirroring.Add(0x226b, 0x226a);
			BidiMirroring.Add(0x226e, 0x226f);
			BidiMirroring.Add(0x226f, 0x226e);
			BidiMirroring.Add(0x2270, 0x2271);
			BidiMirroring.Add(0x2271, 0x2270);
			BidiMirroring.Add(0x2272, 0x2273);
			BidiMirroring.Add(0x2273, 0x2272);
			BidiMirroring.Add(0x2274, 0x2275);
			BidiMirroring.Add(0x2275, 0x2274);
			BidiMirroring.Add(0x2276, 0x2277);
			BidiMirroring.Add(0x2277, 0x2276);
			BidiMirroring.Add(0x2278, 0x2279);
			BidiMirroring.Add(0x2279, 0x2278);
			BidiMirroring.Add(0x227a, 0x227b);
			BidiMirroring.Add(0x227b, 0x227a);
			BidiMirroring.Add(0x227c, 0x227d);
			BidiMirroring.Add(0x227d, 0x227c);
			BidiMirroring.Add(0x227e, 0x227f);
			BidiMirroring.Add(0x227f, 0x227e);
			BidiMirroring.Add(0x2280, 0x2281);
			BidiMirroring.Add(0x2281, 0x2280);
			BidiMirroring.Add(0x2282, 0x2283);
			BidiMirroring.Add(0x2283, 0x2282);
			BidiMirroring.Add(0x2284, 0x2285);
			BidiMirroring.Add(0x2285, 0x2284);
			BidiMirroring.Add(0x2286, 0x2287);
			BidiMirroring.Add(0x2287, 0x2286);
			BidiMirroring.Add(0x2288, 0x2289);
			BidiMirroring.Add(0x2289, 0x2288);
			BidiMirroring.Add(0x228a, 0x228b);
			BidiMirroring.Add(0x228b, 0x228a);
			BidiMirroring.Add(0x228f, 0x2290);
			BidiMirroring.Add(0x2290, 0x228f);
			BidiMirroring.Add(0x2291, 0x2292);
			BidiMirroring.Add(0x2292, 0x2291);
			BidiMirroring.Add(0x2298, 0x29b8);
			BidiMirroring.Add(0x22a2, 0x22a3);
			BidiMirroring.Add(0x22a3, 0x22a2);
			BidiMirroring.Add(0x22a6, 0x2ade);
			BidiMirroring.Add(0x22a8, 0x2ae4);
			BidiMirroring.Add(0x22a9, 0x2ae3);
			BidiMirroring.Add(0x22ab, 0x2ae5);
			BidiMirroring.Add(0x22b0, 0x22b1);
			BidiMirroring.Add(0x22b1, 0x22b0);
			BidiMirroring.Add(0x22b2, 0x22b3);
			BidiMirroring.Add(0x22b3, 0x22b2);
			BidiMirroring.Add(0x22b4, 0x22b5);
			BidiMirroring.Add(0x22b5, 0x22b4);
			BidiMirroring.Add(0x22b6, 0x22b7);
			BidiMirroring.Add(0x22b7, 0x22b6);
			BidiMirroring.Add(0x22c9, 0x22ca);
			BidiMirroring.Add(0x22ca, 0x22c9);
			BidiMirroring.Add(0x22cb, 0x22cc);
			BidiMirroring.Add(0x22cc, 0x22cb);
			BidiMirroring.Add(0x22cd, 0x2243);
			BidiMirroring.Add(0x22d0, 0x22d1);
			BidiMirroring.Add(0x22d1, 0x22d0);
			BidiMirroring.Add(0x22d6, 0x22d7);
			BidiMirroring.Add(0x22d7, 0x22d6);
			BidiMirroring.Add(0x22d8, 0x22d9);
			BidiMirroring.Add(0x22d9, 0x22d8);
			BidiMirroring.Add(0x22da, 0x22db);
			BidiMirroring.Add(0x22db, 0x22da);
			BidiMirroring.Add(0x22dc, 0x22dd);
			BidiMirroring.Add(0x22dd, 0x22dc);
			BidiMirroring.Add(0x22de, 0x22df);
			BidiMirroring.Add(0x22df, 0x22de);
			BidiMirroring.Add(0x22e0, 0x22e1);
			BidiMirroring.Add(0x22e1, 0x22e0);
			BidiMirroring.Add(0x22e2, 0x22e3);
			BidiMirroring.Add(0x22e3, 0x22e2);
			BidiMirroring.Add(0x22e4, 0x22e5);
			BidiMirroring.Add(0x22e5, 0x22e4);
			BidiMirroring.Add(0x22e6, 0x22e7);
			BidiMirroring.Add(0x22e7, 0x22e6);
			BidiMirroring.Add(0x22e8, 0x22e9);
			BidiMirroring.Add(0x22e9, 0x22e8);
			BidiMirroring.Add(0x22ea, 0x22eb);
			BidiMirroring.Add(0x22eb, 0x22ea);
			BidiMirroring.Add(0x22ec, 0x22ed);
			BidiMirroring.Add(0x22ed, 0x22ec);
			BidiMirroring.Add(0x22f0, 0x22f1);
			BidiMirroring.Add(0x22f1, 0x22f0);
			BidiMirroring.Add(0x22f2, 0x22fa);
			BidiMirroring.Add(0x22f3, 0x22fb);
			BidiMirroring.Add(0x22f4, 0x22fc);
			BidiMirroring.Add(0x22f6, 0x22fd);
			BidiMirroring.Add(0x22f7, 0x22fe);
			BidiMirroring.Add(0x22fa, 0x22f2);
			BidiMirroring.Add(0x22fb, 0x22f3);
			BidiMirroring.Add(0x22fc, 0x22f4);
			BidiMirroring.Add(0x22fd, 0x22f6);
			BidiMirroring.Add(0x22fe, 0x22f7);
			BidiMirroring.Add(0x2308, 0x2309);
			BidiMirroring.Add(0x2309, 0x2308);
			BidiMirroring.Add(0x230a, 0x230b);
			BidiMirroring.Add(0x230b, 0x230a);
			BidiMirroring.Add(0x2329, 0x232a);
			BidiMirroring.Add(0x232a, 0x2329);
			BidiMirroring.Add(0x2768, 0x2769);
			BidiMirroring.Add(0x2769, 0x2768);
			BidiMirroring.Add(0x276a, 0x276b);
			BidiMirroring.Add(0x276b, 0x276a);
			BidiMirroring.Add(0x276c, 0x276d);
			BidiMirroring.Add(0x276d, 0x276c);
			BidiMirroring.Add(0x276e, 0x276f);
			BidiMirroring.Add(0x276f, 0x276e);
			BidiMirroring.Add(0x2770, 0x2771);
			BidiMirroring.Add(0x2771, 0x2770);
			BidiMirroring.Add(0x2772, 0x2773);
			BidiMirroring.Add(0x2773, 0x2772);
			BidiMirroring.Add(0x2774, 0x2775);
			BidiMirroring.Add(0x2775, 0x2774);
			BidiMirroring.Add(0x27c3, 0x27c4);
			BidiMirroring.Add(0x27c4, 0x27c3);
			BidiMirroring.Add(0x27c5, 0x27c6);
			BidiMirroring.Add(0x27c6, 0x27c5);
			BidiMirroring.Add(0x27d5, 0x27d6);
			BidiMirroring.Add(0x27d6, 0x27d5);
			BidiMirroring.Add(0x27dd, 0x27de);
			BidiMirroring.Add(0x27de, 0x27dd);
			BidiMirroring.Add(0x27e2, 0x27e3);
			BidiMirroring.Add(0x27e3, 0x27e2);
			BidiMirroring.Add(0x27e4, 0x27e5);
			BidiMirroring.Add(0x27e5, 0x27e4);
			BidiMirroring.Add(0x27e6, 0x27e7);
			BidiMirroring.Add(0x27e7, 0x27e6);
			BidiMirroring.Add(0x27e8, 0x27e9);
			BidiMirroring.Add(0x27e9, 0x27e8);
			BidiMirroring.Add(0x27ea, 0x27eb);
			BidiMirroring.Add(0x27eb, 0x27ea);
			BidiMirroring.Add(0x2983, 0x2984);
			BidiMirroring.Add(0x2984, 0x2983);
			BidiMirroring.Add(0x2985, 0x2986);
			BidiMirroring.Add(0x2986, 0x2985);
			BidiMirroring.Add(0x2987, 0x2988);
			BidiMirroring.Add(0x2988, 0x2987);
			BidiMirroring.Add(0x2989, 0x298a);
			BidiMirroring.Add(0x298a, 0x2989);
			BidiMirroring.Add(0x298b, 0x298c);
			BidiMirroring.Add(0x298c, 0x298b);
			BidiMirroring.Add(0x298d, 0x2990);
			BidiMirroring.Add(0x298e, 0x298f);
			BidiMirroring.Add(0x298f, 0x298e);
			BidiMirroring.Add(0x2990, 0x298d);
			BidiMirroring.Add(0x2991, 0x2992);
			BidiMirroring.Add(0x2992, 0x2991);
			BidiMirroring.Add(0x2993, 0x2994);
			BidiMirroring.Add(0x2994, 0x2993);
			BidiMirroring.Add(0x2995, 0x2996);
			BidiMirroring.Add(0x2996, 0x2995);
			BidiMirroring.Add(0x2997, 0x2998);
			BidiMirroring.Add(0x2998, 0x2997);
			BidiMirroring.Add(0x29b8, 0x2298);
			BidiMirroring.Add(0x29c0, 0x29c1);
			BidiMirroring.Add(0x29c1, 0x29c0);
			BidiMirroring.Add(0x29c4, 0x29c5);
			BidiMirroring.Add(0x29c5, 0x29c4);
			BidiMirroring.Add(0x29cf, 0x29d0);
			BidiMirroring.Add(0x29d0, 0x29cf);
			BidiMirroring.Add(0x29d1, 0x29d2);
			BidiMirroring.Add(0x29d2, 0x29d1);
			BidiMirroring.Add(0x29d4, 0x29d5);
			BidiMirroring.Add(0x29d5, 0x29d4);
			BidiMirroring.Add(0x29d8, 0x29d9);
			BidiMirroring.Add(0x29d9, 0x29d8);
			BidiMirroring.Add(0x29da, 0x29db);
			BidiMirroring.Add(0x29db, 0x29da);
			BidiMirroring.Add(0x29f5, 0x2215);
			BidiMirroring.Add(0x29f8, 0x29f9);
			BidiMirroring.Add(0x29f9, 0x29f8);
			BidiMirroring.Add(0x29fc, 0x29fd);
			BidiMirroring.Add(0x29fd, 0x29fc);
			BidiMirroring.Add(0x2a2b, 0x2a2c);
			BidiMirroring.Add(0x2a2c, 0x2a2b);
			BidiMirroring.Add(0x2a2d, 0x2a2e);
			BidiMirroring.Add(0x2a2e, 0x2a2d);
			BidiMirroring.Add(0x2a34, 0x2a35);
			BidiMirroring.Add(0x2a35, 0x2a34);
			BidiMirroring.Add(0x2a3c, 0x2a3d);
			BidiMirroring.Add(0x2a3d, 0x2a3c);
			BidiMirroring.Add(0x2a64, 0x2a65);
			BidiMirroring.Add(0x2a65, 0x2a64);
			BidiMirroring.Add(0x2a79, 0x2a7a);
			BidiMirroring.Add(0x2a7a, 0x2a79);
			BidiMirroring.Add(0x2a7d, 0x2a7e);
			BidiMirroring.Add(0x2a7e, 0x2a7d);
			BidiMirroring.Add(0x2a7f, 0x2a80);
			BidiMirroring.Add(0x2a80, 0x2a7f);
			BidiMirroring.Add(0x2a81, 0x2a82);
			BidiMirroring.Add(0x2a82, 0x2a81);
			BidiMirroring.Add(0x2a83, 0x2a84);
			BidiMirroring.Add(0x2a84, 0x2a83);
			BidiMirroring.Add(0x2a8b, 0x2a8c);
			BidiMirroring.Add(0x2a8c, 0x2a8b);
			BidiMirroring.Add(0x2a91, 0x2a92);
			BidiMirroring.Add(0x2a92, 0x2a91);
			BidiMirroring.Add(0x2a93, 0x2a94);
			BidiMirroring.Add(0x2a94, 0x2a93);
			BidiMirroring.Add(0x2a95, 0x2a96);
			BidiMirroring.Add(0x2a96, 0x2a95);
			BidiMirroring.Add(0x2a97, 0x2a98);
			BidiMirroring.Add(0x2a98, 0x2a97);
			BidiMirroring.Add(0x2a99, 0x2a9a);
			BidiMirroring.Add(0x2a9a, 0x2a99);
			BidiMirroring.Add(0x2a9b, 0x2a9c);
			BidiMirroring.Add(0x2a9c, 0x2a9b);
			BidiMirroring.Add(0x2aa1, 0x2aa2);
			BidiMirroring.Add(0x2aa2, 0x2aa1);
			BidiMirroring.Add(0x2aa6, 0x2aa7);
			BidiMirroring.Add(0x2aa7, 0x2aa6);
			BidiMirroring.Add(0x2aa8, 0x2aa9);
			BidiMirroring.Add(0x2aa9, 0x2aa8);
			BidiMirroring.Add(0x2aaa, 0x2aab);
			BidiMirroring.Add(0x2aab, 0x2aaa);
			BidiMirroring.Add(0x2aac, 0x2aad);
			BidiMirroring.Add(0x2aad, 0x2aac);
			BidiMirroring.Add(0x2aaf, 0x2ab0);
			BidiMirroring.Add(0x2ab0, 0x2aaf);
			BidiMirroring.Add(0x2ab3, 0x2ab4);
			BidiMirroring.Add(0x2ab4, 0x2ab3);
			BidiMirroring.Add(0x2abb, 0x2abc);
			BidiMirroring.Add(0x2abc, 0x2abb);
			BidiMirroring.Add(0x2abd, 0x2abe);
			BidiMirroring.Add(0x2abe, 0x2abd);
			BidiMirroring.Add(0x2abf, 0x2ac0);
			BidiMirroring.Add(0x2ac0, 0x2abf);
			BidiMirroring.Add(0x2ac1, 0x2ac2);
			BidiMirroring.Add(0x2ac2, 0x2ac1);
			BidiMirroring.Add(0x2ac3, 0x2ac4);
			BidiMirroring.Add(0x2ac4, 0x2ac3);
			BidiMirroring.Add(0x2ac5, 0x2ac6);
			BidiMirroring.Add(0x2ac6, 0x2ac5);
			BidiMirroring.Add(0x2acd, 0x2ace);
			BidiMirroring.Add(0x2ace, 0x2acd);
			BidiMirroring.Add(0x2acf, 0x2ad0);
			BidiMirroring.Add(0x2ad0, 0x2acf);
			BidiMirroring.Add(0x2ad1, 0x2ad2);
			BidiMirroring.Add(0x2ad2, 0x2ad1);
			BidiMirroring.Add(0x2ad3, 0x2ad4);
			BidiMirroring.Add(0x2ad4, 0x2ad3);
			BidiMirroring.Add(0x2ad5, 0x2ad6);
			BidiMirroring.Add(0x2ad6, 0x2ad5);
			BidiMirroring.Add(0x2ade, 0x22a6);
			BidiMirroring.Add(0x2ae3, 0x22a9);
			BidiMirroring.Add(0x2ae4, 0x22a8);
			BidiMirroring.Add(0x2ae5, 0x22ab);
			BidiMirroring.Add(0x2aec, 0x2aed);
			BidiMirroring.Add(0x2aed, 0x2aec);
			BidiMirroring.Add(0x2af7, 0x2af8);
			BidiMirroring.Add(0x2af8, 0x2af7);
			BidiMirroring.Add(0x2af9, 0x2afa);
			BidiMirroring.Add(0x2afa, 0x2af9);
			BidiMirroring.Add(0x2e02, 0x2e03);
			BidiMirroring.Add(0x2e03, 0x2e02);
			BidiMirroring.Add(0x2e04, 0x2e05);
			BidiMirroring.Add(0x2e05, 0x2e04);
			BidiMirroring.Add(0x2e09, 0x2e0a);
			BidiMirroring.Add(0x2e0a, 0x2e09);
			BidiMirroring.Add(0x2e0c, 0x2e0d);
			BidiMirroring.Add(0x2e0d, 0x2e0c);
			BidiMirroring.Add(0x2e1c, 0x2e1d);
			BidiMirroring.Add(0x2e1d, 0x2e1c);
			BidiMirroring.Add(0x3008, 0x3009);
			BidiMirroring.Add(0x3009, 0x3008);
			BidiMirroring.Add(0x300a, 0x300b);
			BidiMirroring.Add(0x300b, 0x300a);
			BidiMirroring.Add(0x300c, 0x300d);
			BidiMirroring.Add(0x300d, 0x300c);
			BidiMirroring.Add(0x300e, 0x300f);
			BidiMirroring.Add(0x300f, 0x300e);
			BidiMirroring.Add(0x3010, 0x3011);
			BidiMirroring.Add(0x3011, 0x3010);
			BidiMirroring.Add(0x3014, 0x3015);
			BidiMirroring.Add(0x3015, 0x3014);
			BidiMirroring.Add(0x3016, 0x3017);
			BidiMirroring.Add(0x3017, 0x3016);
			BidiMirroring.Add(0x3018, 0x3019);
			BidiMirroring.Add(0x3019, 0x3018);
			BidiMirroring.Add(0x301a, 0x301b);
			BidiMirroring.Add(0x301b, 0x301a);
			BidiMirroring.Add(0xff08, 0xff09);
			BidiMirroring.Add(0xff09, 0xff08);
			BidiMirroring.Add(0xff1c, 0xff1e);
			BidiMirroring.Add(0xff1e, 0xff1c);
			BidiMirroring.Add(0xff3b, 0xff3d);
			BidiMirroring.Add(0xff3d, 0xff3b);
			BidiMirroring.Add(0xff5b, 0xff5d);
			BidiMirroring.Add(0xff5d, 0xff5b);
			BidiMirroring.Add(0xff5f, 0xff60);
			BidiMirroring.Add(0xff60, 0xff5f);
			BidiMirroring.Add(0xff62, 0xff63);
			BidiMirroring.Add(0xff63, 0xff62);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Classifies one code point, passed as a char or surrogate-pair string. It scans the
		/// paired Lower/Upper arrays in a fixed order and returns the first class whose inclusive
		/// range contains it. AL ranges are tested before R ranges, and the explicit embedding and
		/// override code points only after every range. Anything unmatched is LeftToRight.
		/// </summary>
		internal static UnicodeClass DetermineUnicodeClass(string unicodeCharacter)
		{
			// The ranges hold code points, so a surrogate pair is combined before the lookup.
			int cp = TextHelper.CharConvertToUTF32(unicodeCharacter);

#region Table 3-7. BiDi Types 

			//See: http://www.unicode.org/reports/tr9/

			//****************************************************
			//R		RIGHT_TO_LEFT
			//	Any strong right-to-left character.  
			//	Includes Hebrew and Arabic and other RTL scripts but excludes Arabic and European numbers.
			//AL	ARABIC_LETTER
			//	Any strong right-to-left (Arabic type) character
			//****************************************************
			for (int j = 0; j < BiDiClassArabicLetterLower.Length; j++)
				if (cp >= BiDiClassArabicLetterLower[j] && cp <= BiDiClassArabicLetterUpper[j])
					return UnicodeClass.ArabicLetter;

			// Lower[j] and Upper[j] bound one inclusive range, so every Lower array must stay the
			// same length as its Upper partner.
			for (int j = 0; j < BiDiClassRightToLeftLower.Length; j++)
				if (cp >= BiDiClassRightToLeftLower[j] && cp <= BiDiClassRightToLeftUpper[j])
					return UnicodeClass.RightToLeft;

			//****************************************************
			//EN	EUROPEAN_NUMBER
			//	European digit, Eastern Arabic-Indic digit
			//****************************************************
			for (int j = 0; j < BiDiClassEuropeanNumberLower.Length; j++)
				if (cp >= BiDiClassEuropeanNumberLower[j] && cp <= BiDiClassEuropeanNumberUpper[j])
					return UnicodeClass.EuropeanNumber;

			//****************************************************
			//ES	EUROPEAN_SEPARATOR
			//	Plus sign, minus sign
			//****************************************************
			for (int j = 0; j < BiDiClassEuropeanSeparatorLower.Length; j++)
				if (cp >= BiDiClassEuropeanSeparatorLower[j] && cp <= BiDiClassEuropeanSeparatorUpper[j])
					return UnicodeClass.EuropeanSeparator;

			//*****************************************************
			//ET	EUROPEAN_TERMINATOR
			//	European text terminator (currency symbols, degrees)
			//*****************************************************
			for (int j = 0; j < BiDiClassEuropeanTerminatorLower.Length; j++)
				if (cp >= BiDiClassEuropeanTerminatorLower[j] && cp <= BiDiClassEuropeanTerminatorUpper[j])
					return UnicodeClass.EuropeanTerminator;

			//****************************************************
			//AN	ARABIC_NUMBER
			//	Arabic-script digit
			//	****************************************************
			for (int j = 0; j < BiDiClassArabicNumberLower.Length; j++)
				if (cp >= BiDiClassArabicNumberLower[j] && cp <= BiDiClassArabicNumberUpper[j])
					return UnicodeClass.ArabicNumber;

			//	****************************************************
			//CS	COMMON_SEPARATOR
			//	Comma, colon
			//	***************************************************
			for (int j = 0; j < BiDiClassCommonSeparatorLower.Length; j++)
				if (cp >= BiDiClassCommonSeparatorLower[j] && cp <= BiDiClassCommonSeparatorUpper[j])
					return UnicodeClass.CommonSeparator;

			//***************************************************
			//B	PARAGRAPH_SEPARATOR
			//	Paragraph separator, appropriate C0 and C1 control characters
			//***************************************************
			for (int j = 0; j < BiDiClassParagraphSeparatorLower.Length; j++)
				if (cp >= BiDiClassParagraphSeparatorLower[j] && cp <= BiDiClassParagraphSeparatorUpper[j])
					return UnicodeClass.ParagraphSeparator;

			//***************************************************
			//S	SEGMENT_SEPARATOR
			//	Segment separator, TAB
			//***************************************************
			for (int j = 0; j < BiDiClassSegmentSeparatorLower.Length; j++)
				if (cp >= BiDiClassSegmentSeparatorLower[j] && cp <= BiDiClassSegmentSeparatorUpper[j])
					return UnicodeClass.SegmentSeparator;

			//***************************************************
			//WS	WHITE_SPACE
			//	Space
			//***************************************************
			for (int j = 0; j < BiDiClassWhiteSpaceLower.Length; j++)
				if (cp >= BiDiClassWhiteSpaceLower[j] && cp <= BiDiClassWhiteSpaceUpper[j])
					return UnicodeClass.WhiteSpace;

			//***************************************************
			//NSM	NON_SPACING_MARK
			//	Any non-spacing mark
			//***************************************************
			for (int j = 0; j < BiDiClassNonSpacingMarkLower.Length; j++)
				if (cp >= BiDiClassNonSpacingMarkLower[j] && cp <= BiDiClassNonSpacingMarkUpper[j])
					return UnicodeClass.NonSpacingMark;

			//***************************************************
			//BN	BOUNDARY_NEUTRAL
			//	Formatting characters, control characters and noncharacters
			//***************************************************
			for (int j = 0; j < BiDiClassBoundaryNeutralLower.Length; j++)
				if (cp >= BiDiClassBoundaryNeutralLower[j] && cp <= BiDiClassBoundaryNeutralUpper[j])
					return UnicodeClass.BoundaryNeutral;
			//***************************************************
			//ON	OTHER_NEUTRAL
			//	Neutral symbols, like "&", etc.
			//***************************************************
			for (int j = 0; j < BiDiClassOtherNeutralLower.Length; j++)
				if (cp >= BiDiClassOtherNeutralLower[j] && cp <= BiDiClassOtherNeutralUpper[j])
					return UnicodeClass.OtherNeutral;

			//Explicit embedding and override characters

			if (cp == 0x202A)		// U+202A LRE
				return UnicodeClass.EmbedLtr;
			if (cp == 0x202B)		// U+202B RLE
				return UnicodeClass.EmbedRtl;
			if (cp == 0x202C)		// U+202C PDF
				return UnicodeClass.Pop;
			if (cp == 0x202D)		// U+202D LRO
				return UnicodeClass.OverrideLtr;
			if (cp == 0x202E)		// U+202E RLO
				return UnicodeClass.OverrideRtl;

#endregion

			//Anything that doesn't fall into one of the ranges above is treated as LeftToRight
			return UnicodeClass.LeftToRight;
		}

		/// <summary>
		/// Makes one CharType per code point, counting a surrogate pair as one, each starting at
		/// the paragraph's level and override. The count agrees with CountCodePoints, which the map
		/// entries are measured in.
		/// </summary>
		private static CharType[] CreateCharTypesFromText(string text, LevelOverride paragraphLevel)
		{
			ArrayList charTypeArrayList = new ArrayList();

			for (int i = 0; i < text.Length; i++)
			{
				char textChar = text[i];
				string normalizedText = string.Empty;
				if (TextHelper.CharIsHighSurrogate(textChar))
				{
					normalizedText += textChar;
					i++;
					normalizedText += text[i];
				}
				else
				{
					normalizedText = textChar.ToString();
				}


				// Every entry starts with the same paragraph LevelOverride; ResolveEmbeddingLevels
				// later replaces it with the value on top of its stack.
				charTypeArrayList.Add(new CharType(normalizedText, paragraphLevel));
			}

			CharType[] charTypes = new CharType[charTypeArrayList.Count];
			charTypeArrayList.CopyTo(charTypes, 0);
			return charTypes;
		}

		/// <summary>
		/// Depth-first walk that appends box text to text. A container whose computed unicode-bidi
		/// is embed or bidi-override (compared case-insensitively) is wrapped in a start mark
		/// chosen by direction and a closing pop mark, so ResolveEmbeddingLevels can rebuild its
		/// level. Leaf TextBoxes add their prepared text and a map entry. Other leaves add nothing
		/// and get no entry.
		/// </summary>
		private static void GetChildText(Box box, ArrayList map, ref string text)
		{
			if (box.HasChildren)
			{
				ICssStyleDeclaration style = box.ComputedStyle();
				string unicodeBidiStyle = style.GetPropertyValue("unicode-bidi");

				bool isEmbed = string.Compare(unicodeBidiStyle,
					"embed", true, CultureInfo.InvariantCulture) == 0;

				bool isOverride = string.Compare(unicodeBidiStyle,
					"bidi-override", true, CultureInfo.InvariantCulture) == 0;

				string directionStyle = box.ComputedStyle().GetPropertyValue("direction");
				// Any direction other than rtl, including an empty value, counts as left-to-right.
				bool isLeftToRight = string.Compare(directionStyle, "rtl", true, CultureInfo.InvariantCulture) != 0;

				// unicode-bidi values other than embed and bidi-override add no marks, so the
				// children stay at the enclosing level.
				if (isEmbed)
				{
					if (isLeftToRight)
						text += TextHelper.CharConvertFromUTF32(0x202A); //LRE - embedding - left-to-right
					else
						text += TextHelper.CharConvertFromUTF32(0x202B); //RLE - embedding - right-to-left
				}
				else if (isOverride)
				{
					if (isLeftToRight)
						text += TextHelper.CharConvertFromUTF32(0x202D); //LRO - Override - left-to-right
					else
						text += TextHelper.CharConvertFromUTF32(0x202E); //RLO - Override - right-to-left
				}

				foreach (Box childBox in ((IContainer)box).Children)
					GetChildText(childBox, map, ref text);

				// The pop mark follows all descendants, so marks stay properly nested around the
				// container's content.
				if (isEmbed || isOverride)
					text += TextHelper.CharConvertFromUTF32(0x202C); //PDF - pop - down to previous embedding
			}
			else
			{
				if (box is TextBox)
				{
					// PrepareText(null, null) is the same call UpdateBoxes compares against, so
					// both agree on what the box's text is.
					string boxText = ((TextBox)box).PrepareText(null, null);
					// The entry records, in code points, where this box's text starts in the
					// combined string and how long it is. The marks sit between entries and belong
					// to none.
					map.Add(new MapEntry(CountCodePoints(text), CountCodePoints(boxText)));
					text += boxText;
				}
			}
		}

		/// <summary>
		/// Counts the entries CreateCharTypesFromText makes for text, a surrogate pair being one.
		/// </summary>
		private static int CountCodePoints(string text)
		{
			int count = 0;
			for (int i = 0; i < text.Length; i++, count++)
			{
				// Skipping the low half counts a pair as one. Example: "a" followed by one
				// surrogate pair counts 2.
				if (TextHelper.CharIsHighSurrogate(text[i]))
					i++;
			}
			return count;
		}

		/// <summary>
		/// Keeps map in step after the code point at indexRemoved is deleted. Entries starting
		/// after it shift left by one, the entry containing it shrinks by one, and entries ending
		/// at or before it are left alone. Example: entries (0,3) and (4,2) with index 3 removed
		/// become (0,3) and (3,2). A boundary-neutral character inside a box's text is what shrinks
		/// an entry.
		/// </summary>
		private static void UpdateMap(int indexRemoved, ArrayList map)
		{
			for (int i = 0; i < map.Count; i++)
			{
				MapEntry entry = (MapEntry)map[i];
				if (indexRemoved < entry.Start + entry.Length)
				{
					if (indexRemoved < entry.Start)
					{
						entry.Start--;
						map[i] = entry;
					}
					else
					{
						entry.Length--;
						map[i] = entry;
					}
				}
			}
		}

		/// <summary>
		/// Update the box direction and position
		/// </summary>
		/// <param name="boxes"></param>
		/// <param name="map"></param>
		/// <param name="types"></param>
		internal static void ProcessChildBoxesForBidi(BoxCollection boxes, ArrayList map, CharType[] types)
		{
			// Visits boxes in the same depth-first order as GetChildText, so the entry at the
			// front of map belongs to the next TextBox reached, and map is used up as the walk
			// goes. types and map must come from the same CreateCharTypes call on the tree being
			// walked.
			for (int index = 0; index < boxes.Count; index++)
			{
				Box box = boxes[index];
				if (box.HasChildren)
				{
					ProcessChildBoxesForBidi(((IContainer)box).Children, map, types);
				}
				else if (box is TextBox)
				{
					MapEntry entry;
					CharType[] textTypes;
					BoxCollection newBoxes;

					// The entry's positions are already in the index space of types, because
					// UpdateMap shifted them as marks were removed.
					entry = (MapEntry)map[0];
					textTypes = new CharType[entry.Length];
					for (int i = 0; i < entry.Length; i++)
						textTypes[i] = types[i + entry.Start];

					newBoxes = UpdateBoxes(textTypes, (TextBox)box);
					if (newBoxes != null)
					{
						// The original box is replaced in place by its replacements. index ends on
						// the last one inserted, and the loop increment then moves past them, so
						// they are not visited again.
						boxes.RemoveAt(index);
						foreach (Box newBox in newBoxes)
							boxes.Insert(index++, newBox);
						index--;
					}

					// The entry is consumed whether or not the box changed, so the next TextBox
					// gets the next entry.
					map.RemoveAt(0);
				}
			}
		}

		/// <summary>
		/// Decides what replaces a text box after resolution. If the resolved text differs from the
		/// box's text, through mirroring or removed characters, a replacement box with that text is
		/// built. If levels vary inside the box, it is split instead into one box per run of equal
		/// level, and any single replacement is dropped. Otherwise the new box, or the original
		/// when nothing changed, takes level and override from the first character. null means keep
		/// the original box.
		/// </summary>
		private static BoxCollection UpdateBoxes(CharType[] types, TextBox box)
		{
			TextBox newBox = null;
			string value = StringFromCharType(types);
			// Case-sensitive comparison under the invariant culture; any difference triggers a
			// replacement box.
			if (string.Compare(box.PrepareText(null, null), value, false, CultureInfo.InvariantCulture) != 0)
			{
				UnboundTextContentRange textRange = new UnboundTextContentRange(value, 0, value.Length, box.Content.Element);
				newBox = Box.Create(textRange, box.Container) as TextBox;
				TextHelper.CopyProperties(newBox, box);
			}

			if (NeedsSplit(types))
			{
				BoxCollection boxes = new BoxCollection();
				ArrayList splitRanges = GetSplitRanges(types);
				foreach (MapEntry entry in splitRanges)
				{
					value = StringFromCharType(types, entry.Start, entry.Length);
					UnboundTextContentRange textRange = new UnboundTextContentRange(value, 0, value.Length, box.Content.Element);
					TextBox newSplitBox = Box.Create(textRange, box.Container) as TextBox;
					TextHelper.CopyProperties(newSplitBox, box);
					// Levels are equal within a range by construction, so the first character
					// speaks for the whole piece.
					newSplitBox.EmbeddingLevel = types[entry.Start].LevelOverride.Level;
					newSplitBox.DirectionalOverrideStatus = types[entry.Start].LevelOverride.OverrideStatus;
					boxes.Add(newSplitBox);
				}

				return boxes;
			}

			if (newBox != null)
			{
				// An empty slice leaves level and override as they were copied from the original
				// box.
				if (types.Length > 0)
				{
					newBox.EmbeddingLevel = types[0].LevelOverride.Level;
					newBox.DirectionalOverrideStatus = types[0].LevelOverride.OverrideStatus;
				}

				BoxCollection boxes = new BoxCollection();
				boxes.Add(newBox);
				return boxes;
			}
			else
			{
				// No text change and no split: the original box is kept and only its level and
				// override are updated.
				if (types.Length > 0)
				{
					box.EmbeddingLevel = types[0].LevelOverride.Level;
					box.DirectionalOverrideStatus = types[0].LevelOverride.OverrideStatus;
				}
			}

			return null;
		}

		/// <summary>
		/// True when any character's level differs from the first. Empty and one-character slices
		/// never need a split.
		/// </summary>
		private static bool NeedsSplit(CharType[] types)
		{
			if (types.Length > 0)
			{
				int level = types[0].LevelOverride.Level;
				for (int i = 1; i < types.Length; i++)
					if (types[i].LevelOverride.Level != level)
						return true;
			}
			return false;
		}

		/// <summary>
		/// Splits types into maximal runs of equal level as (start, length) entries. Example:
		/// levels 0,0,1,1,0 give (0,2), (2,2) and (4,1). types must be non-empty; UpdateBoxes calls
		/// this only after NeedsSplit has found at least two levels.
		/// </summary>
		private static ArrayList GetSplitRanges(CharType[] types)
		{
			ArrayList tempList = new ArrayList();
			int level = types[0].LevelOverride.Level;
			int start = -1;
			int length = 0;
			for (int i = 0; i < types.Length; i++)
				if (types[i].LevelOverride.Level == level)
				{
					if (start == -1)
						start = i;
					length++;
				}
				else
				{
					// A level change closes the open run and opens a new one at i with the new
					// level.
					if (length > 0)
						tempList.Add(new MapEntry(start, length));
					level = types[i].LevelOverride.Level;
					length = 1;
					start = i;
				}

			if (length > 0)
				tempList.Add(new MapEntry(start, length));

			return tempList;
		}

		/// <summary>
		/// Works in two passes. The first applies explicit marks using a stack of LevelOverride
		/// values: embed and override marks push the next odd (RTL) or even (LTR) level above the
		/// top. A pop mark removes the top entry unless only the paragraph entry is left, and every
		/// mark and boundary-neutral character is removed and reported to UpdateMap. The second
		/// pass splits what remains into runs of equal level, resolves each run, and concatenates
		/// the runs.
		/// </summary>
		private static CharType[] ResolveEmbeddingLevels(ArrayList charTypes, LevelOverride paragraphLevel, ArrayList map)
		{
			CharType charType;

			Stack embeddingLevelStack = new Stack();
			// The paragraph entry sits at the bottom and is never popped, so Peek always has a
			// value.
			embeddingLevelStack.Push(paragraphLevel);

			// Empty input skips the first pass entirely.
			bool loop = charTypes.Count <= 0;
			int i = 0;

			while (!loop)
			{
				charType = (CharType)charTypes[i];

				int newEmbedLevel;
				LevelOverride currentOverride;

				switch (charType.UnicodeClass)
				{
					case UnicodeClass.EmbedRtl:
						currentOverride = (LevelOverride)embeddingLevelStack.Peek();
						// Next odd level above the current one: 0 gives 1, while 1 gives 2, which
						// is even and is bumped to 3.
						newEmbedLevel = currentOverride.Level + 1;
						if (newEmbedLevel % 2 == 0)
							newEmbedLevel++;

						embeddingLevelStack.Push(new LevelOverride(newEmbedLevel, DirectionalOverrideStatus.Neutral));
						charTypes.RemoveAt(i);
						UpdateMap(i, map);
						// Stepping back cancels the i++ below, so the character that slid into
						// slot i is examined next.
						i--;

						break;

					case UnicodeClass.EmbedLtr:
						currentOverride = (LevelOverride)embeddingLevelStack.Peek();
						// Next even level above the current one: 0 gives 1, which is bumped to 2,
						// and 1 gives 2.
						newEmbedLevel = currentOverride.Level + 1;
						if (newEmbedLevel % 2 != 0)
							newEmbedLevel++;

						embeddingLevelStack.Push(new LevelOverride(newEmbedLevel, DirectionalOverrideStatus.Neutral));
						charTypes.RemoveAt(i);
						UpdateMap(i, map);
						i--;

						break;

					case UnicodeClass.OverrideRtl:
						currentOverride = (LevelOverride)embeddingLevelStack.Peek();
						newEmbedLevel = currentOverride.Level + 1;
						if (newEmbedLevel % 2 == 0)
							newEmbedLevel++;

						// Same level rule as the RTL embedding, but the status forces later
						// characters to class R until the matching pop.
						embeddingLevelStack.Push(new LevelOverride(newEmbedLevel, DirectionalOverrideStatus.RightToLeft));
						charTypes.RemoveAt(i);
						UpdateMap(i, map);
						i--;

						break;

					case UnicodeClass.OverrideLtr:
						currentOverride = (LevelOverride)embeddingLevelStack.Peek();
						newEmbedLevel = currentOverride.Level + 1;
						if (newEmbedLevel % 2 != 0)
							newEmbedLevel++;

						// Same level rule as the LTR embedding, with later characters forced to
						// class L.
						embeddingLevelStack.Push(new LevelOverride(newEmbedLevel, DirectionalOverrideStatus.LeftToRight));
						charTypes.RemoveAt(i);
						UpdateMap(i, map);
						i--;

						break;

					case UnicodeClass.Pop:
						// A pop with only the paragraph entry left changes no level; the mark is
						// still removed.
						if (embeddingLevelStack.Count > 1)
							embeddingLevelStack.Pop();
						charTypes.RemoveAt(i);
						UpdateMap(i, map);

						i--;
						break;

					case UnicodeClass.BoundaryNeutral:
						// Boundary-neutral characters are removed like marks and take no part in
						// resolution.
						charTypes.RemoveAt(i);
						UpdateMap(i, map);
						i--;
						break;

					default:
						// Ordinary characters take the level and override on top of the stack.
						// Under an override their class is forced to R or L, so the later rules
						// treat them as strong.
						charType.LevelOverride = (LevelOverride)embeddingLevelStack.Peek();
						if (charType.LevelOverride.OverrideStatus == DirectionalOverrideStatus.RightToLeft)
							charType.UnicodeClass = UnicodeClass.RightToLeft;
						else if (charType.LevelOverride.OverrideStatus == DirectionalOverrideStatus.LeftToRight)
							charType.UnicodeClass = UnicodeClass.LeftToRight;

						charTypes[i] = charType;
						break;
				}

				i++;
				// Removing the last element leaves i equal to Count here, which ends the loop;
				// removing every element ends it the same way.
				if (i >= charTypes.Count)
					loop = true;
			}

			loop = charTypes.Count <= 0;
			i = 0;
			ArrayList levelRuns = new ArrayList();
			// Starts at the paragraph level. If the first character's level differs, no run is
			// emitted for the empty stretch (length is 0) and the first run opens at 0.
			int currentLevel = paragraphLevel.Level;
			int start = -1;
			int length = 0;
			// Sum of run lengths. It equals the number of characters left after the first pass,
			// since each one lands in exactly one run.
			int finalCharacterCount = 0;

			while (!loop)
			{
				charType = (CharType)charTypes[i];
				if (charType.LevelOverride.Level == currentLevel)
				{
					if (start == -1)
						start = i;

					length++;
				}
				else
				{
					if (length > 0)
					{
						LevelRun currentRun = new LevelRun();
						currentRun.Level = currentLevel;
						currentRun.Characters = new CharType[length];
						charTypes.CopyTo(start, currentRun.Characters, 0, length);

						if (levelRuns.Count > 0)
						{
							LevelRun lastLevelRun = (LevelRun)levelRuns[levelRuns.Count - 1];
							// When stepping up to a higher level, the new run's start type and the
							// previous run's end type both take the new run's OrderingType.
							// Otherwise the new run starts with the previous run's end type.
							if (currentRun.Level > lastLevelRun.Level)
							{
								currentRun.Sor = currentRun.OrderingType;
								lastLevelRun.Eor = currentRun.OrderingType;
								levelRuns[levelRuns.Count - 1] = lastLevelRun;
							}
							else
							{
								currentRun.Sor = lastLevelRun.Eor;
							}
						}
						else
						{
							currentRun.Sor = currentRun.OrderingType;
						}

						// End type comes from the higher of this run's level and the next
						// character's level: even gives L, odd gives R. Example: a level-0 run
						// followed by a level-1 character gets R.
						currentRun.Eor = Math.Max(charType.LevelOverride.Level, currentLevel) % 2 == 0 ? UnicodeClass.LeftToRight : UnicodeClass.RightToLeft;

						// The order matters: neutral resolution reads the classes weak resolution
						// produced, and implicit levels read the neutral results.
						ResolveWeakTypes(currentRun);

						ResolveNeutralTypes(currentRun);

						ResolveImplicitLevels(currentRun);

						levelRuns.Add(currentRun);
						finalCharacterCount += currentRun.Characters.Length;

					}

					// The character that broke the run opens the next one.
					start = i;
					length = 1;
					currentLevel = charType.LevelOverride.Level;
				}

				i++;
				if (i >= charTypes.Count)
					loop = true;
			}

			// The final run has no following character, so its end type is measured against the
			// paragraph level instead.
			if (length > 0)
			{
				LevelRun currentRun = new LevelRun();
				currentRun.Level = currentLevel;
				currentRun.Characters = new CharType[length];
				charTypes.CopyTo(start, currentRun.Characters, 0, length);

				if (levelRuns.Count > 0)
				{
					LevelRun lastLevelRun = (LevelRun)levelRuns[levelRuns.Count - 1];
					if (currentRun.Level > lastLevelRun.Level)
					{
						currentRun.Sor = currentRun.OrderingType;
						lastLevelRun.Eor = currentRun.OrderingType;
						levelRuns[levelRuns.Count - 1] = lastLevelRun;
					}
					else
					{
						currentRun.Sor = lastLevelRun.Eor;
					}
				}
				else
				{
					currentRun.Sor = currentRun.OrderingType;
				}

				currentRun.Eor = Math.Max(paragraphLevel.Level, currentRun.Level) % 2 == 0 ? UnicodeClass.LeftToRight : UnicodeClass.RightToLeft;

				ResolveWeakTypes(currentRun);

				ResolveNeutralTypes(currentRun);

				ResolveImplicitLevels(currentRun);

				levelRuns.Add(currentRun);
				finalCharacterCount += currentRun.Characters.Length;
			}

			CharType[] finalCharTypes = new CharType[finalCharacterCount];

			i = 0;
			// Runs are copied back in the order found, so the result stays in logical order for
			// ProcessChildBoxesForBidi to slice by map.
			foreach (LevelRun levelRun in levelRuns)
			{
				levelRun.Characters.CopyTo(finalCharTypes, i);
				i += levelRun.Characters.Length;
			}

			return finalCharTypes;
		}

		/// <summary>
		/// Applies the weak-type steps W1 to W7 to one run in place. Each step is a full
		/// left-to-right pass, so every step sees the results of all earlier ones.
		/// </summary>
		private static void ResolveWeakTypes(LevelRun levelRun)
		{
			CharType currentChar;

			CharType previousChar;

			//W1
			for (int i = 0; i < levelRun.Characters.Length; i++)
			{
				currentChar = levelRun.Characters[i];
				// A non-spacing mark takes the class of the character before it, or the run's
				// start type at the front. Because the pass moves forward, a chain of marks all
				// inherit the first base character's class.
				if (currentChar.UnicodeClass == UnicodeClass.NonSpacingMark)
				{
					if (i == 0)
						levelRun.Characters[i].UnicodeClass = levelRun.Sor;
					else
						levelRun.Characters[i].UnicodeClass = levelRun.Characters[i - 1].UnicodeClass;
				}
			}

			for (int i = 0; i < levelRun.Characters.Length; i++)
			{
				currentChar = levelRun.Characters[i];
				if (currentChar.UnicodeClass == UnicodeClass.EuropeanNumber)
				{
					// W2 - Search backwards for first strong type, if AL - then change EN to AN - else remain unchanged
					for (int j = i - 1; j >= 0; j--)
					{
						previousChar = levelRun.Characters[j];
						if (DetermineCategory(previousChar.UnicodeClass) == UnicodeCharacterCategory.Strong)
						{
							// Only the nearest strong character counts: an L nearer than the AL
							// stops the search and leaves the EN unchanged.
							if (previousChar.UnicodeClass == UnicodeClass.ArabicLetter)
								levelRun.Characters[i].UnicodeClass = UnicodeClass.ArabicNumber;
							break;
						}
					}
				}
			}

			//W3
			for (int i = 0; i < levelRun.Characters.Length; i++)
			{
				currentChar = levelRun.Characters[i];
				// After W2 has used them to turn EN into AN, AL characters are treated as plain R.
				if (currentChar.UnicodeClass == UnicodeClass.ArabicLetter)
					levelRun.Characters[i].UnicodeClass = UnicodeClass.RightToLeft;
			}

			//W4
			for (int i = 0; i < levelRun.Characters.Length; i++)
			{
				currentChar = levelRun.Characters[i];
				if (currentChar.UnicodeClass == UnicodeClass.EuropeanSeparator)
				{
					// An ES between two EN becomes EN, as in EN ES EN. An ES at either end of the
					// run is left alone.
					if (i != 0 && i < levelRun.Characters.Length - 1 &&
							levelRun.Characters[i + 1].UnicodeClass == UnicodeClass.EuropeanNumber &&
							levelRun.Characters[i - 1].UnicodeClass == UnicodeClass.EuropeanNumber)
						levelRun.Characters[i].UnicodeClass = UnicodeClass.EuropeanNumber;
				}
				else if (currentChar.UnicodeClass == UnicodeClass.CommonSeparator &&
								i != 0 && i < levelRun.Characters.Length - 1 &&
								levelRun.Characters[i + 1].UnicodeClass == levelRun.Characters[i - 1].UnicodeClass)
				{
					// A common separator between two characters of the same class takes that
					// class, so AN CS AN gives AN.
					levelRun.Characters[i].UnicodeClass = levelRun.Characters[i - 1].UnicodeClass;
				}

			}

			//W5
			for (int i = 0; i < levelRun.Characters.Length; i++)
			{
				currentChar = levelRun.Characters[i];
				// A terminator right after an EN becomes EN, and because the pass moves forward a
				// whole chain after an EN follows. Otherwise it becomes EN when the terminators
				// after it end at an EN. Example: ET ET EN turns both ETs into EN.
				if (currentChar.UnicodeClass == UnicodeClass.EuropeanTerminator)
				{
					if (i > 0 && levelRun.Characters[i - 1].UnicodeClass == UnicodeClass.EuropeanNumber)
						levelRun.Characters[i].UnicodeClass = UnicodeClass.EuropeanNumber;
					else
					{
						int j;
						for (j = i + 1; j < levelRun.Characters.Length; j++)
							if (levelRun.Characters[j].UnicodeClass != UnicodeClass.EuropeanTerminator)
								break;

						if (j < levelRun.Characters.Length && levelRun.Characters[j].UnicodeClass == UnicodeClass.EuropeanNumber)
							levelRun.Characters[i].UnicodeClass = UnicodeClass.EuropeanNumber;
					}
				}
			}

			// W6
			for (int i = 0; i < levelRun.Characters.Length; i++)
			{
				currentChar = levelRun.Characters[i];
				// Separators and terminators not absorbed into numbers fall back to OtherNeutral
				// and are resolved with the other neutrals.
				if (currentChar.UnicodeClass == UnicodeClass.EuropeanTerminator ||
						currentChar.UnicodeClass == UnicodeClass.EuropeanSeparator ||
						currentChar.UnicodeClass == UnicodeClass.CommonSeparator)
				{
					levelRun.Characters[i].UnicodeClass = UnicodeClass.OtherNeutral;
				}
			}

			//W7
			for (int i = 0; i < levelRun.Characters.Length; i++)
			{
				currentChar = levelRun.Characters[i];
				// An EN becomes L when the nearest strong character before it is L, or when there
				// is none and the run starts with L. After an R it stays EN.
				if (currentChar.UnicodeClass == UnicodeClass.EuropeanNumber)
				{
					int j;
					for (j = i - 1; j >= 0; j--)
					{
						previousChar = levelRun.Characters[j];
						if (DetermineCategory(previousChar.UnicodeClass) == UnicodeCharacterCategory.Strong)
						{
							if (previousChar.UnicodeClass == UnicodeClass.LeftToRight)
								levelRun.Characters[i].UnicodeClass = UnicodeClass.LeftToRight;

							break;
						}
					}

					// j below 0 means the backward scan found no strong character, so the run's
					// start type decides.
					if (j < 0 && levelRun.Sor == UnicodeClass.LeftToRight)
						levelRun.Characters[i].UnicodeClass = UnicodeClass.LeftToRight;
				}
			}
		}

		/// <summary>
		/// Gives each neutral a strong class from its surroundings. The left side is the previous
		/// character, already resolved by this same pass, or the run's start type. The right side
		/// is the next character or the run's end type, looking past further neutrals. L on both
		/// sides gives L; R, EN or AN on both sides gives R; anything else takes the run's
		/// OrderingType.
		/// </summary>
		private static void ResolveNeutralTypes(LevelRun levelRun)
		{
			CharType currentChar;

			// N1 - Neutral and Isolated Terms

			for (int i = 0; i < levelRun.Characters.Length; i++)
			{
				currentChar = levelRun.Characters[i];
				if (DetermineCategory(currentChar.UnicodeClass) == UnicodeCharacterCategory.Neutral)
				{
					UnicodeClass operandAfter = levelRun.Eor;
					UnicodeClass operandBefore = levelRun.Sor;

					if (i > 0)
						operandBefore = levelRun.Characters[i - 1].UnicodeClass;

					if (i < levelRun.Characters.Length - 1)
						operandAfter = levelRun.Characters[i + 1].UnicodeClass;

					// The next character is neutral too, so the search starts at i + 2 for the
					// first non-neutral. A number counts as strong here, while any other weak
					// class falls back to the end type.
					if (DetermineCategory(operandAfter) == UnicodeCharacterCategory.Neutral)
					{
						int j;
						for (j = i + 2; j < levelRun.Characters.Length; j++)
						{
							if (DetermineCategory(levelRun.Characters[j].UnicodeClass) != UnicodeCharacterCategory.Neutral)
							{
								if (DetermineStrongTextCategory(levelRun.Characters[j].UnicodeClass) == UnicodeCharacterCategory.Strong)
									operandAfter = levelRun.Characters[j].UnicodeClass;
								else
									operandAfter = levelRun.Eor;

								break;
							}
						}

						// Reaching the end without finding a non-neutral uses the run's end type.
						if (j >= levelRun.Characters.Length)
							operandAfter = levelRun.Eor;

					}

					// Example: R WS EN gives R for the space, while L WS R falls through to
					// OrderingType.
					if (operandBefore == UnicodeClass.LeftToRight && operandAfter == UnicodeClass.LeftToRight)
					{
						levelRun.Characters[i].UnicodeClass = UnicodeClass.LeftToRight;
					}
					else if ((operandBefore == UnicodeClass.RightToLeft || operandBefore == UnicodeClass.EuropeanNumber || operandBefore == UnicodeClass.ArabicNumber) &&
							(operandAfter == UnicodeClass.RightToLeft || operandAfter == UnicodeClass.EuropeanNumber || operandAfter == UnicodeClass.ArabicNumber))
					{
						levelRun.Characters[i].UnicodeClass = UnicodeClass.RightToLeft;
					}
					else
					{
						levelRun.Characters[i].UnicodeClass = levelRun.OrderingType;
					}
				}
			}
		}

		/// <summary>
		/// Raises levels by resolved class. In a run whose OrderingType is L, R goes up one and EN
		/// or AN up two. In an R run, L, EN and AN go up one. Example: at level 0, R becomes 1 and
		/// EN becomes 2; at level 1, L becomes 2. A character whose class is R is then replaced by
		/// its mirror when the table has one.
		/// </summary>
		private static void ResolveImplicitLevels(LevelRun run)
		{
			CharType currentChar;

			for (int i = 0; i < run.Characters.Length; i++)
			{
				currentChar = run.Characters[i];
				switch (currentChar.UnicodeClass)
				{
					case UnicodeClass.RightToLeft:
						if (run.OrderingType == UnicodeClass.LeftToRight)
							run.Characters[i].LevelOverride = new LevelOverride(currentChar.LevelOverride.Level + 1, currentChar.LevelOverride.OverrideStatus);

						break;

					case UnicodeClass.EuropeanNumber:
					case UnicodeClass.ArabicNumber:
						if (run.OrderingType == UnicodeClass.LeftToRight)
							run.Characters[i].LevelOverride = new LevelOverride(currentChar.LevelOverride.Level + 2, currentChar.LevelOverride.OverrideStatus);
						else
							run.Characters[i].LevelOverride = new LevelOverride(currentChar.LevelOverride.Level + 1, currentChar.LevelOverride.OverrideStatus);

						break;

					case UnicodeClass.LeftToRight:
						if (run.OrderingType == UnicodeClass.RightToLeft)
							run.Characters[i].LevelOverride = new LevelOverride(currentChar.LevelOverride.Level + 1, currentChar.LevelOverride.OverrideStatus);

						break;
				}

				// The class is unchanged by the level switch, so this tests the resolved class.
				// Paired punctuation that N1 turned into R gets mirrored here.
				if (currentChar.UnicodeClass == UnicodeClass.RightToLeft)
				{
					string mirrorChar = MirrorUnicodeChar(currentChar.Value);
					if (!string.IsNullOrEmpty(mirrorChar))
						run.Characters[i].Value = mirrorChar;
				}
			}
		}

		#region Constants

		//R	RIGHT_TO_LEFT
		//Any strong right-to-left character excluding Arabic and European numbers.
		private static int[]
			BiDiClassRightToLeftLower = {
				0x0590, 0x05BA, 0x05BE, 0x05C0, 0x05C3, 0x05C6, 0x05C8,
				0x07C0, 0x200F, 0xFB1D, 0xFB2A,
				0x10800, 0x10A04, 0x10A07, 0x10A10, 0x10A3B, 0x10A40
			},

			BiDiClassRightToLeftUpper = {
				0x0590, 0x05BA, 0x05BE, 0x05C0, 0x05C3, 0x05C6, 0x05FF,
				0x08FF, 0x200F, 0xFB28, 0xFB4F,
				0x10A00, 0x10A04, 0x10A0B, 0x10A37, 0x10A3E, 0x10FFF
			};

		//AL	ARABIC_LETTER
		//Any strong right-to-left (Arabic) character
		private static int[]
			BiDiClassArabicLetterLower = {
				0x0600, 0x060D, 0x0616, 0x065F, 0x066D, 0x066F, 0x0671,
				0x06DD, 0x06E5, 0x06EE, 0x06FA, 0x0710, 0x0712, 0x074B,
				0x07B1, 0xFB50, 0xFD40, 0xFD50, 0xFDF0, 0xFDFE, 0xFE70
			},

			BiDiClassArabicLetterUpper = {
				0x060B, 0x060D, 0x064A, 0x065F, 0x066D, 0x066F, 0x06D5,
				0x06DD, 0x06E6, 0x06EF, 0x070E, 0x0710, 0x072F, 0x07A5,
				0x07BF, 0xFD3D, 0xFD4F, 0xFDCF, 0xFDFC, 0xFDFF, 0xFEFE
			};

		//AN	ARABIC_NUMBER
		//Arabic-script digit
		private static int[]
			BiDiClassArabicNumberLower =
			{
			0x0660, 0x066B
		},
			BiDiClassArabicNumberUpper =
		{
			0x0669,
			0x066C
		};

		//EN	EUROPEAN_NUMBER
		private static int[]
			BiDiClassEuropeanNumberLower =
			{
			0x30, 0xb2, 0x06f0, 0x2070,
			0x2074, 0x2080, 0x2488, 0xff10,
			0x1d7ce
		},
			BiDiClassEuropeanNumberUpper =
		{
			0x39, 0xb9, 0x06f9, 0x2070,
			0x2079, 0x2089, 0x249b, 0xff19,
			0x1d7ff
		};

		//ES	EUROPEAN_SEPARATOR
		private static int[]
			BiDiClassEuropeanSeparatorLower =
			{
			0x002B, 0x002D, 0x207A, 0x208A,
			0x2212,
			0xFB29, 0xFE62, 0xFF0B, 0xFF0D
		},
			BiDiClassEuropeanSeparatorUpper =
		{
			0x002B, 0x002D, 0x207B, 0x208B,
			0x2212,
			0xFB29,
			0xFE63,
			0xFF0B,
			0xFF0D
		};

		//ET	EUROPEAN_TERMINATOR
		private static int[]
			BiDiClassEuropeanTerminatorLower =
			{
			0x23, 0xA2, 0xB0, 0x066A,
			0x09F2, 0x0AF1, 0x0BF9, 0x0E3F,
			0x17DB,
			0x2030,
			0x20A0,
			0x212E,
			0x2213,
			0xFE5F,
			0xFE69,
			0xFF03,
			0xFFE0,
			0xFFE5
		}, BiDiClassEuropeanTerminatorUpper =
		{
			0x25, 0xA5, 0xB1, 0x066A,
			0x09F3,
			0x0AF1,
			0x0BF9,
			0x0E3F,
			0x17DB,
			0x2034,
			0x20B5,
			0x212E,
			0x2213,
			0xFE5F,
			0xFE6A,
			0xFF05,
			0xFFE1,
			0xFFE6
		};

		//CS	COMMON_SEPARATOR
		private static int[]
			BiDiClassCommonSeparatorLower =
			{
			0x2c, 0x2e,
			0x3a, 0xa0, 0x060c, 0x202f,
			0x2044, 0xfe50,
			0xfe52, 0xfe55, 0xff0c, 0xff0e,
			0xff1a
		},
			BiDiClassCommonSeparatorUpper =
		{
			0x2c, 0x2f, 0x3a, 0xa0, 0x060c, 0x202f, 0x2044, 0xfe50, 0xfe52, 0xfe55, 0xff0c, 0xff0f, 0xff1a,
		};

		/// <summary>
		/// B PARAGRAPH_SEPARATOR ranges, read pairwise with the Upper array like the other tables.
		/// </summary>
		private static int[]
			BiDiClassParagraphSeparatorLower = { 0x0a, 0x0d, 0x1c, 0x0085,	// NEL (newline)
		0x2029,	// paragraph separator
		},
			BiDiClassParagraphSeparatorUpper = { 0x0a, 0x0d, 0x1e, 0x0085, 0x2029, };

		/// <summary>
		/// S SEGMENT_SEPARATOR ranges. Each is a single code point, so Lower and Upper hold equal
		/// values.
		/// </summary>
		private static int[]
			BiDiClassSegmentSeparatorLower = { 0x0009, 0x000B, 0x001f, },
			BiDiClassSegmentSeparatorUpper = { 0x0009, 0x000B, 0x001f, };

		//WS	WHITE_SPACE
		//Space
		private static int[]
			BiDiClassWhiteSpaceLower = { 0x000c, 0x0020, 0x1680, 0x180E, 0x2000, 0x2028, 0x205f, 0x3000, },
			BiDiClassWhiteSpaceUpper = { 0x000c, 0x0020, 0x1680, 0x180E, 0x200A, 0x2028, 0x205f, 0x3000, };

		//NSM	NON_SPACING_MARK
		//Any non-spacing Unicode mark (generally Unicode General Category classes Mn and Me).
		private static int[]
			BiDiClassNonSpacingMarkLower = { 0x0300, 0x0483, 0x0488, 0x0591, 0x05bb, 0x05bf, 0x05c1, 0x05c4, 0x05c7, 0x0610, 0x064b, 0x0670, 0x06d6,
		0x06de, 0x06e7, 0x06ea, 0x0711, 0x0730, 0x07a6, 0x0901, 0x093c, 0x0941, 0x094d, 0x0951, 0x0962,
		0x0981, 0x09bc, 0x09c1, 0x09cd, 0x09e2, 0x0a01, 0x0a3c, 0x0a41, 0x0a47, 0x0a4b, 0x0a70, 0x0a81,
		0x0abc, 0x0ac1, 0x0ac7, 0x0acd, 0x0ae2, 0x0b01, 0x0b3c, 0x0b3f, 0x0b41, 0x0b4d, 0x0b56, 0x0b82,
		0x0bc0, 0x0bcd, 0x0c3e, 0x0c46, 0x0c4a, 0x0c55, 0x0cbc, 0x0ccc, 0x0d41, 0x0d4d, 0x0dca, 0x0dd2,
		0x0dd6, 0x0e31, 0x0e34, 0x0e47, 0x0eb1, 0x0eb4, 0x0ebb, 0x0ec8, 0x0f18, 0x0f35, 0x0f37, 0x0f39,
		0x0f71, 0x0f80, 0x0f86, 0x0f90, 0x0f99, 0x0fc6, 0x102d, 0x1032, 0x1036, 0x1039, 0x1058, 0x135f,
		0x1712, 0x1732, 0x1752, 0x1772, 0x17b7, 0x17c6, 0x17c9, 0x17dd, 0x180b, 0x18a9, 0x1920, 0x1927,
		0x1932, 0x1939, 0x1a17, 0x1dc0, 0x20d0, 0x302a, 0x3099, 0xa802, 0xa806, 0xa80b, 0xa825, 0xfb1e,
		0xfe00, 0xfe20, 0x10a01, 0x10a05, 0x10a0c, 0x10a38, 0x10a3f, 0x1d167, 0x1d17b, 0x1d185, 0x1d1aa,
		0x1d242, 0xe0100
	},

			BiDiClassNonSpacingMarkUpper =
			{
			0x036f, 0x0486, 0x0489, 0x05b9, 0x05bd, 0x05bf, 0x05c2, 0x05c5, 0x05c7, 0x0615, 0x065e, 0x0670, 0x06dc,
			0x06e4, 0x06e8, 0x06ed, 0x0711, 0x074a, 0x07b0, 0x0902, 0x093c, 0x0948, 0x094d, 0x0954, 0x0963,
			0x0981, 0x09bc, 0x09c4, 0x09cd, 0x09e3, 0x0a02, 0x0a3c, 0x0a42, 0x0a48, 0x0a4d, 0x0a71, 0x0a82,
			0x0abc, 0x0ac5, 0x0ac8, 0x0acd, 0x0ae3, 0x0b01, 0x0b3c, 0x0b3f, 0x0b43, 0x0b4d, 0x0b56, 0x0b82,
			0x0bc0, 0x0bcd, 0x0c40, 0x0c48, 0x0c4d, 0x0c56, 0x0cbc, 0x0ccd, 0x0d43, 0x0d4d, 0x0dca, 0x0dd4,
			0x0dd6, 0x0e31, 0x0e3a, 0x0e4e, 0x0eb1, 0x0eb9, 0x0ebc, 0x0ecd, 0x0f19, 0x0f35, 0x0f37, 0x0f39,
			0x0f7e, 0x0f84, 0x0f87, 0x0f97, 0x0fbc, 0x0fc6, 0x1030, 0x1032, 0x1037, 0x1039, 0x1059, 0x135f,
			0x1714, 0x1734, 0x1753, 0x1773, 0x17bd, 0x17c6, 0x17d3, 0x17dd, 0x180d, 0x18a9, 0x1922, 0x192b,
			0x1932, 0x193b, 0x1a18, 0x1dc3, 0x20eb, 0x302f, 0x309a, 0xa802, 0xa806, 0xa80b, 0xa826, 0xfb1e,
			0xfe0f, 0xfe23, 0x10a03, 0x10a06, 0x10a0f, 0x10a3a, 0x10a3f, 0x1d169, 0x1d182, 0x1d18b, 0x1d1ad,
			0x1d244, 0xe01ef
		};

		//BN	BOUNDARY_NEUTRAL
		//Boundary neutral: default ignorable characters, control characters and noncharacters.
		private static int[]
			BiDiClassBoundaryNeutralLower =
			{
			0x00, 0x0e, 0x7f, 0x86,
			0xad, 0x070f, 0x200b, 0x2060,
			0xfdd0, 0xfeff, 0xfff0, 0xfffe,
			0x1d173, 0x1fffe, 0x2fffe, 0x3fffe,
			0x4fffe, 0x5fffe, 0x6fffe, 0x7fffe,
			0x8fffe, 0x9fffe, 0xafffe, 0xbfffe,
			0xcfffe, 0xdfffe, 0xe01f0, 0xefffe,
			0xffffe, 0x10fffe
			}
			,
			BiDiClassBoundaryNeutralUpper =
			{
				0x08, 0x1b, 0x84, 0x9f,
				0xad, 0x070f, 0x200d, 0x206f,
				0xfdef, 0xfeff, 0xfff8, 0xffff,
				0x1d17a, 0x1ffff, 0x2ffff, 0x3ffff,
				0x4ffff, 0x5ffff, 0x6ffff, 0x7ffff,
				0x8ffff, 0x9ffff, 0xaffff, 0xbffff,
				0xcffff, 0xe00ff, 0xe0fff, 0xeffff,
				0xfffff, 0x10ffff
			};

		//ON	OTHER_NEUTRAL
		//Any other character (example symbols, commas, full-stops etc.).
		private static int[]
			BiDiClassOtherNeutralLower =
			{
			0x21, 0x26, 0x3b, 0x5b, 0x7b, 0xa1, 0xa6, 0xae, 0xb4, 0xb6, 0xbb, 0xd7, 0xf7,
			0x2b9, 0x2c2, 0x2d2, 0x2e5, 0x374, 0x37e, 0x384, 0x387, 0x3f6, 0x58a, 0x60e, 0x6e9,
			0xbf3, 0xbfa, 0xf3a, 0xf3b, 0x1390, 0x169b, 0x17f0, 0x1800, 0x1940, 0x1944, 0x19de,
			0x1fbd, 0x1fbf, 0x1fcd, 0x1fdd, 0x1fed, 0x1ffd, 0x2010, 0x2035, 0x2045, 0x207c, 0x208c,
			0x2100, 0x2103, 0x2108, 0x2114, 0x2116, 0x211e, 0x2125, 0x2127, 0x2129, 0x2132, 0x213a,
			0x2140, 0x214a, 0x2153, 0x2190, 0x21a0, 0x2214, 0x237b, 0x2396, 0x2400, 0x2440, 0x2460,
			0x24ea, 0x26a0, 0x26ad, 0x2701, 0x2706, 0x270c, 0x2729, 0x274d, 0x2756, 0x2758, 0x2761,
			0x27b1, 0x27c0, 0x27d0, 0x27f0, 0x2900, 0x2ce5, 0x2cf9, 0x2e00, 0x2e1c, 0x2e80, 0x2e9b,
			0x2f00, 0x2ff0, 0x3001, 0x3008, 0x3030, 0x3036, 0x303d, 0x309b, 0x30a0, 0x30fb, 0x31c0,
			0x321d, 0x3250, 0x327c, 0x32b1, 0x32cc, 0x3377, 0x33de, 0x33ff, 0x4dc0, 0xa490, 0xa700,
			0xa828, 0xfd3e, 0xfdfd, 0xfe10, 0xfe30, 0xfe54, 0xfe56, 0xfe60, 0xfe64, 0xfe68, 0xfe6b,
			0xff01, 0xff06, 0xff1b, 0xff3b, 0xff5b, 0xffe2, 0xffe8, 0xfff9, 0x10101, 0x10140, 0x103d1,
			0x1d200, 0x1d245, 0x1d300
			},
			BiDiClassOtherNeutralUpper =
			{
			0x22, 0x2a, 0x40, 0x60, 0x7e, 0xa1, 0xac, 0xaf, 0xb4, 0xb8, 0xbf, 0xd7, 0xf7,
			0x2ba, 0x2cf, 0x2df, 0x2ff, 0x375, 0x37e, 0x385, 0x387, 0x3f6, 0x58a, 0x60f, 0x6e9,
			0xbf8, 0xbfa, 0xf3a, 0xf3d, 0x1399, 0x169c, 0x17f9, 0x180a, 0x1940, 0x1945, 0x19ff,
			0x1fbd, 0x1fc1, 0x1fcf, 0x1fdf, 0x1fef, 0x1ffe, 0x2027, 0x2043, 0x205e, 0x207e, 0x208e,
			0x2101, 0x2106, 0x2109, 0x2114, 0x2118, 0x2123, 0x2125, 0x2127, 0x2129, 0x2132, 0x213b,
			0x2144, 0x214c, 0x215f, 0x219f, 0x2211, 0x2335, 0x2394, 0x23db, 0x2426, 0x244a, 0x2487,
			0x269c, 0x26ab, 0x26b1, 0x2704, 0x2709, 0x2727, 0x274b, 0x2752, 0x2756, 0x275e, 0x27af,
			0x27be, 0x27c6, 0x27eb, 0x27ff, 0x2b13, 0x2cea, 0x2cff, 0x2e17, 0x2e1d, 0x2e99, 0x2ef3,
			0x2fd5, 0x2ffb, 0x3004, 0x3020, 0x3030, 0x3037, 0x303f, 0x309c, 0x30a0, 0x30fb, 0x31cf,
			0x321e, 0x325f, 0x327e, 0x32bf, 0x32cf, 0x337a, 0x33df, 0x33ff, 0x4dff, 0xa4c6, 0xa716,
			0xa82b, 0xfd3f, 0xfdfd, 0xfe19, 0xfe51, 0xfe54, 0xfe5e, 0xfe61, 0xfe66, 0xfe68, 0xfe6b,
			0xff02, 0xff0a, 0xff20, 0xff40, 0xff65, 0xffe4, 0xffee, 0xfffd, 0x10101, 0x1018a, 0x103d5,
			0x1d241, 0x1d245, 0x1d356
		};

		#endregion

		#endregion
	}
}
