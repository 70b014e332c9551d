/*
 * Decomposes a sequence of code points and recomposes it while keeping the per-cluster counts in
 * step. DecomposeAndReorder makes three passes. The first expands each code point: Hangul
 * syllables arithmetically and others recursively through the CompositionIndex. The second merges
 * clusters so that code points with a nonzero class stay with the cluster before them, and sorts
 * each such run by class. The third composes each starter with the code points after it, merging
 * clusters when a composition crosses a boundary. The class is the value
 * UnicodeTables.GetBidiBracketType returns, and zero marks a starter. numCharsInCluster and
 * glyphsInCluster are edited in place and must stay parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.OpenType
{
	internal static class HangulNormalizer
	{
		/// <summary>
		/// Hangul syllable arithmetic of the Unicode standard: the syllable base, the leading,
		/// vowel and trailing jamo bases, one past the last syllable, and 588 = 21 vowels × 28
		/// trailing forms.
		/// </summary>
		private const int hangulBase = 44032;
		private const int jamoL = 4352;
		private const int jamoV = 4449;
		private const int jamoT = 4519;
		private const int hangulLast = 55204;
		private const int tCount = 28;
		private const int nCount = 588;

		internal static List<int> DecomposeAndReorder(List<int> clusters, List<byte> numCharsInCluster, List<byte> glyphsInCluster, CompositionIndex compositionIndex)
		{
			var list = new List<int>(clusters.Count);
			int[] first = compositionIndex.LeftCodes;
			int[] sencond = compositionIndex.RightCodes;
			int num3 = 0;
			int num7;
			int num11;
			int num4;
			for (num7 = 0; num7 < clusters.Count; num7++)
			{
				num11 = clusters[num7];
				// A syllable expands to two or three jamo, and that count becomes the cluster's
				// glyph count.
				if (num11 >= 44032 && num11 < hangulLast)
				{
					glyphsInCluster[num3] = (byte)HangulNormalizer.PushIntoList(num11, list);
				}
				else
				{
					// A composite is expanded recursively; a code point with no record is copied
					// as is, and its cluster count is left unchanged.
					num4 = compositionIndex.LookupSingle(num11);
					if (num4 < 0)
					{
						list.Add(num11);
					}
					else
					{
						int num5 = HangulNormalizer.PushIntoList(first[num4], list, compositionIndex);
						int num6 = sencond[num4];
						// A negative right code means the code point decomposes to its left part
						// alone.
						if (num6 >= 0)
						{
							list.Add(num6);
							num5++;
						}
						glyphsInCluster[num3] = (byte)num5;
					}
				}
				num3++;
			}
			int index;
			int num8;
			int num9;
			// num7 tracks where the next cluster starts in list, num8 and index the first and last
			// cluster of the current run, and num9 where the run starts in list.
			num7 = (index = (num8 = (num9 = 0)));
			while (true)
			{
				num7 += glyphsInCluster[index];
				if (num7 >= list.Count)
				{
					break;
				}
				// A nonzero class at the start of the next cluster pulls that cluster into the
				// current run.
				if (UnicodeTables.GetBidiBracketType(list[num7]) != 0)
				{
					index++;
				}
				else
				{
					// Only runs spanning several clusters are merged and sorted; in both branches
					// the next cluster is then num8 + 1.
					if (num8 < index)
					{
						HangulNormalizer.MergeRuns(num8, index, numCharsInCluster, glyphsInCluster);
						HangulNormalizer.SortByCombiningClass(num9, num7, list);
					}
					num8++;
					index = (num8);
					num9 = num7;
				}
			}
			if (num8 < index)
			{
				HangulNormalizer.MergeRuns(num8, index, numCharsInCluster, glyphsInCluster);
				HangulNormalizer.SortByCombiningClass(num9, num7, list);
			}
			// In the compose pass, num8 is the current starter's position, num10 its value, num12
			// the end of the current cluster and num11 the list length.
			num8 = 0;
			int num10 = list[0];
			int num12 = glyphsInCluster[0];
			num11 = list.Count;
			index = 0;
			if (UnicodeTables.GetBidiBracketType(num10) == 0)
			{
				num7 = 1;
			}
			else
			{
				// When the text opens with a nonzero class, the first cluster is skipped and the
				// starter is taken from the start of the second cluster.
				num8 = num12;
				num7 = num8 + 1;
				index++;
				if (num7 < num11)
				{
					num12 += glyphsInCluster[1];
					num10 = list[num8];
				}
			}
			while (true)
			{
				bool flag;
				if (num7 < num12)
				{
					flag = false;
					int num13 = UnicodeTables.GetBidiBracketType(list[num7]);
					// A code point is blocked when the one before it is not the starter and has a
					// class at least as high.
					if (num7 > num8 + 1)
					{
						flag = ((UnicodeTables.GetBidiBracketType(list[num7 - 1])) >= num13);
					}
					if (!flag)
					{
						int num14 = HangulNormalizer.ComposeCharacter(num10, list[num7], compositionIndex);
						if (num14 < 0)
						{
							flag = true;
						}
						else
						{
							// On success the starter takes the composite, the mark is removed, and
							// the list and cluster counts each shrink by one.
							num10 = num14;
							list[num8] = num14;
							list.RemoveAt(num7);
							num11--;
							glyphsInCluster[index]--;
							num12--;
						}
					}
					if (flag)
					{
						// A blocked or uncomposed code point with class zero becomes the new
						// starter.
						if (num13 == 0)
						{
							num8 = num7;
							num10 = list[num7];
						}
						num7++;
					}
					continue;
				}
				if (num7 >= num11)
				{
					break;
				}
				flag = true;
				// Composition across a cluster boundary is tried only right after the starter; on
				// success the next cluster is folded into the current one.
				if (num7 == num8 + 1)
				{
					int num15 = HangulNormalizer.ComposeCharacter(num10, list[num7], compositionIndex);
					if (num15 >= 0)
					{
						flag = false;
						int num16 = glyphsInCluster[index + 1];
						num12 += num16;
						glyphsInCluster[index] += (byte)num16;
						numCharsInCluster[index] += numCharsInCluster[index + 1];
						numCharsInCluster.RemoveAt(index + 1);
						glyphsInCluster.RemoveAt(index + 1);
						num10 = num15;
						list[num8] = num15;
						list.RemoveAt(num7);
						num11--;
						glyphsInCluster[index]--;
						num12--;
					}
				}
				if (flag)
				{
					num8 = num7;
					num10 = list[num7];
					index++;
					num12 += glyphsInCluster[index];
					num7++;
				}
			}
			return list;
		}

		private static byte PushIntoList(int ch, List<int> list)
		{
			// E.g. 44033 gives offset 1, so 4352, 4449 and 1 + 4519 = 4520 are added, and the
			// result is 3.
			int num = ch - 44032;
			list.Add(num / 588 + 4352);
			list.Add(num % 588 / 28 + 4449);
			int num2 = num % 28;
			if (num2 > 0)
			{
				list.Add(num2 + 4519);
				return 3;
			}
			return 2;
		}

		private static int PushIntoList(int ch, List<int> list, CompositionIndex compositionIndex)
		{
			int num = compositionIndex.LookupSingle(ch);
			if (num < 0)
			{
				list.Add(ch);
				return 1;
			}
			// Expands the left part fully before appending the right part, so the count covers
			// every code point added.
			int num2 = HangulNormalizer.PushIntoList(compositionIndex.LeftCodes[num], list, compositionIndex);
			int num3 = compositionIndex.RightCodes[num];
			if (num3 >= 0)
			{
				list.Add(num3);
				num2++;
			}
			return num2;
		}

		private static void MergeRuns(int index, int last, List<byte> numCharsInCluster, List<byte> glyphsInCluster)
		{
			// Adds the counts of clusters index + 1 through last into index and then removes those
			// entries.
			byte b = glyphsInCluster[index];
			byte b2 = numCharsInCluster[index];
			for (int i = index + 1; i <= last; i++)
			{
				b += glyphsInCluster[i];
				b2 += numCharsInCluster[i];
			}
			numCharsInCluster.RemoveRange(index + 1, last - index);
			glyphsInCluster.RemoveRange(index + 1, last - index);
			glyphsInCluster[index] = b;
			numCharsInCluster[index] = b2;
		}

		private static unsafe void SortByCombiningClass(int startIdx, int endIdx, List<int> list)
		{
			int num = endIdx - startIdx;
			byte* ptr = stackalloc byte[num];
			for (int i = 0; i < num; i++)
			{
				ptr[i] = UnicodeTables.GetBidiBracketType(list[startIdx + i]);
			}
			// Stable insertion sort using a strict comparison, so equal classes keep their order;
			// the classes and the code points move together.
			for (int j = 1; j < num; j++)
			{
				byte b = ptr[j];
				int item = list[startIdx + j];
				int num2 = j - 1;
				for (; num2 >= 0 && ptr[num2] > b; num2--)
				{
					ptr[num2 + 1] = ptr[num2];
					list[startIdx + num2 + 1] = list[startIdx + num2];
				}
				ptr[num2 + 1] = b;
				list[startIdx + num2 + 1] = item;
			}
		}

		private static int ComposeCharacter(int first, int second, CompositionIndex compositionIndex)
		{
			// A leading jamo (4352-4370) with a vowel (4449-4469) gives a syllable, e.g. 4352 and
			// 4449 give 44032.
			if (first >= 4352 && first <= 4370)
			{
				if (second >= 4449 && second <= 4469)
				{
					return (first - 4352) * 588 + (second - 4449) * 28 + 44032;
				}
			}
			else if (first >= 44032 && first < hangulLast && (first - 44032) % 28 == 0 && second >= 4520 && second <= 4546)
			{
				// A syllable with no trailing part plus a trailing jamo 4520-4546 adds that
				// offset, e.g. 44032 and 4520 give 44033.
				return second - 4519 + first;
			}
			// Every other pair, including a leading jamo followed by a non-vowel, goes to the
			// composition table.
			return compositionIndex.Compose(first, second);
		}
	}
}
