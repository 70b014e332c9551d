/*
 * Encodes a byte payload as a Data Matrix ECC200 symbol and draws it. AllocateBuffer walks
 * encodedData and splits it into mode segments, using either one forced mode or an automatic
 * cost-driven split. With structured append on, it keeps only the chunk selected by Margin. It
 * then picks the symbol entry and writes header, segment, padding and error-correction codewords
 * into fallbackData. PostProcess maps those codewords bit by bit onto the modules grid, and
 * CalculateAutoHeight, CalculateContentSize and DrawBarcode size the output and paint finder
 * patterns and dark modules. AllocateBuffer sets symbol and every later stage reads it, so
 * AllocateBuffer must run before PostProcess and drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Barcode;

namespace GrapeCity.Documents.DataMatrix
{
	internal class DataMatrixBarCode : DataMatrixEncoderBase
	{
		/// <summary>
		/// Mapping matrix for the data area only, without finder rows and columns. A null entry
		/// marks a module not yet placed, and PlaceModules tests for it to skip cells a corner
		/// pattern already filled.
		/// </summary>
		private bool?[,] modules;

		/// <summary>
		/// Starts as the largest square entry, the same values as SymbolSizes[23]; AllocateBuffer
		/// replaces it from the table unless it throws first.
		/// </summary>
		private SymbolInfo symbol = new SymbolInfo(144, 144, 1558, 620, 10, 36, 22, 22);

		public override int BufferSize
		{
			get
			{
				// Equals 1558 + 620, the data plus error codewords of the largest entry, and
				// matches DataMatrixConstants.MaxPayloadLength.
				return 2178;
			}
		}

		protected override void AllocateBuffer()
		{
			base.AllocateBuffer();
			// Rejects oversized input before any work. 3116 is twice the 1558 data codewords of
			// the largest entry, and the limit grows sixteenfold when structured append is on.
			if (encodedData.Length > 3116 * (IsEnabled ? 16 : 1))
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
			}
			// pClearCount is the next unread index in encodedData and pDataPad the write position
			// in fallbackData. pEccPad is the codeword total used for auto sizing,
			// pStructuringCount the number of chunks split off, and pEccValue an XOR parity over
			// chunk bytes.
			int pClearCount = 0;
			int pEccPad = 0;
			int pDataPad = 0;
			int pStructuringCount = 0;
			int pEccValue = 0;
			// Fixed sizes index the table directly. RectangularAuto first bounds capacity by the
			// last entry, the largest rectangle, and other negative values keep the current symbol
			// as the bound until SelectSymbol runs below.
			if ((int)SymbolSize >= 0)
			{
				symbol = DataMatrixConstants.SymbolSizes[(int)SymbolSize];
			}
			else if (SymbolSize == DataMatrixEcc200SymbolSize.RectangularAuto)
			{
				symbol = DataMatrixConstants.SymbolSizes[DataMatrixConstants.SymbolSizes.Length - 1];
			}
			// A leading macro marker byte becomes a header codeword only when structured append is
			// off; it advances both the write position and the read index by one.
			if (!IsEnabled)
			{
				AddMacroHeader(ref pDataPad, ref pClearCount);
			}
			int capacity = symbol.DataCodewords;
			// Header codewords come out of the data capacity and count toward auto sizing: four
			// for the structured append header, otherwise the zero or one macro codeword.
			if (IsEnabled)
			{
				capacity -= 4;
				pEccPad = 4;
			}
			else
			{
				capacity -= pDataPad;
				pEccPad = pDataPad;
			}
			// Forced X12 or EDIFACT cannot represent every byte, so the whole remaining input is
			// checked before splitting.
			if (!CanEncode(pClearCount))
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
			}
			EncodingSegment[] segments = null;
			// Splits the input into consecutive chunks that each fit capacity: up to 16 with
			// structured append, otherwise one. Every chunk advances pClearCount and the chunk
			// count, but only the chunk whose index equals Margin is kept for encoding. Example:
			// three chunks with Margin 1 encode the middle chunk, and pStructuringCount ends at 3
			// for the header.
			while (pStructuringCount < (IsEnabled ? 16 : 1) && pClearCount < encodedData.Length)
			{
				// XORs in the first byte of each chunk; the last input byte is XORed in when the
				// header is built.
				pEccValue ^= encodedData[pClearCount];
				int codewordCount;
				int consumed;
				EncodingSegment[] current = SplitSegments(pClearCount, capacity, out codewordCount, out consumed);
				pClearCount += consumed;
				if (pStructuringCount == Margin)
				{
					segments = current;
					pEccPad += codewordCount;
				}
				pStructuringCount++;
			}
			// Margin beyond the last chunk leaves nothing to encode.
			if (segments == null)
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.InvalidStructureNumberDM);
			}
			// Input remains after all allowed chunks, so it cannot fit.
			if (pClearCount < encodedData.Length)
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
			}
			// Auto sizing picks the smallest table entry that holds pEccPad codewords, which
			// counts the header plus the kept segments.
			if ((int)SymbolSize < 0)
			{
				symbol = SelectSymbol(SymbolSize, pEccPad);
			}
			if (IsEnabled)
			{
				AddStructuredAppendHeader(ref pDataPad, pStructuringCount, (byte)(pEccValue ^ encodedData[encodedData.Length - 1]));
			}
			for (int i = 0; i < segments.Length; i++)
			{
				EncodeSegment(segments[i], ref pDataPad);
			}
			// Pads only when data stops short of the symbol; error correction then needs every
			// data codeword in place.
			if (pDataPad < symbol.DataCodewords)
			{
				AddPadding(pDataPad);
			}
			AddErrorCorrection();
		}

		/// <summary>
		/// Writes the Macro05 or Macro06 codeword when the first byte is the matching marker value,
		/// and bumps start so the marker is not encoded as data. Any other first byte writes
		/// nothing.
		/// </summary>
		private void AddMacroHeader(ref int position, ref int start)
		{
			byte first = encodedData[0];
			if (first == 245 || first == 246)
			{
				fallbackData[position++] = ((first == 245) ? ((byte)236) : ((byte)237));
				start++;
			}
		}

		/// <summary>
		/// Only forced X12 or EDIFACT scan the bytes from start onward; every other mode, Auto
		/// included, returns true without looking.
		/// </summary>
		private bool CanEncode(int start)
		{
			if (EncodingMode == DataMatrixEcc200EncodingMode.X12 || EncodingMode == DataMatrixEcc200EncodingMode.EDIFACT)
			{
				for (int i = start; i < encodedData.Length; i++)
				{
					if (CharacterEncoding.GetEncodedValue(EncodingMode, encodedData[i]) == byte.MaxValue)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Writes four codewords: the header value, then a byte with Margin in the high nibble and
		/// 17 minus symbolCount in the low nibble, then the two file ID bytes, high first. Example:
		/// Margin 1 of 3 symbols gives (1 &lt;&lt; 4) | 14 = 30.
		/// </summary>
		private void AddStructuredAppendHeader(ref int position, int symbolCount, byte parity)
		{
			fallbackData[position++] = 233;
			fallbackData[position++] = (byte)((Margin << 4) | (16 - symbolCount + 1));
			ushort fileId = GetFileId(symbolCount, parity);
			fallbackData[position++] = (byte)(fileId >> 8);
			fallbackData[position++] = (byte)fileId;
		}

		/// <summary>
		/// The high byte is parity % 254 + 1, so it lies in 1..254. The low byte is Padding when
		/// nonzero, otherwise input length % 254 + 1. Example: parity 0 and 300 input bytes give 1
		/// and 47, so 0x012F.
		/// </summary>
		private ushort GetFileId(int symbolCount, int parity)
		{
			byte high = (byte)(parity % 254 + 1);
			byte low = (Padding == 0) ? ((byte)(encodedData.Length % 254 + 1)) : Padding;
			return (ushort)((high << 8) | low);
		}

		/// <summary>
		/// A null size becomes -2 and scans the whole table from entry 0, squares first; any other
		/// negative value scans from entry 24, where the rectangles begin. The first entry with
		/// enough data codewords wins, so each group must stay sorted by capacity, and nothing
		/// fitting throws. Example: 40 codewords picks 26x26 (44) in a full scan and 16x48 (49) in
		/// the rectangular scan.
		/// </summary>
		private SymbolInfo SelectSymbol(DataMatrixEcc200SymbolSize? size, int codewordCount)
		{
			int index = size.HasValue ? ((int)size.Value) : (-2);
			if (index >= 0)
			{
				return DataMatrixConstants.SymbolSizes[index];
			}
			for (int i = ((index == -2) ? 0 : 24); i < DataMatrixConstants.SymbolSizes.Length; i++)
			{
				if (DataMatrixConstants.SymbolSizes[i].DataCodewords >= codewordCount)
				{
					return DataMatrixConstants.SymbolSizes[i];
				}
			}
			throw new ArgumentOutOfRangeException("codeLength");
		}

		/// <summary>
		/// Returns the segments for one chunk starting at start. codewordCount receives the
		/// codewords they take and consumed the bytes they cover; an empty chunk yields null and
		/// zeros.
		/// </summary>
		private EncodingSegment[] SplitSegments(int start, int capacity, out int codewordCount, out int consumed)
		{
			EncodingSegment[] result = null;
			codewordCount = 0;
			consumed = 0;
			if (start < encodedData.Length)
			{
				if (EncodingMode != DataMatrixEcc200EncodingMode.Auto)
				{
					if (EncodingMode == DataMatrixEcc200EncodingMode.C40 || EncodingMode == DataMatrixEcc200EncodingMode.Text || EncodingMode == DataMatrixEcc200EncodingMode.X12)
					{
						// CountCodewords charges these modes a trailing unlatch, so one extra
						// codeword is allowed here; the count loop below takes one back for the
						// final segment.
						capacity++;
					}
					consumed = FindFittingLength(start, capacity);
					EncodingSegment segment = new EncodingSegment(EncodingMode, start, consumed);
					segment.Codewords = CountValues(segment.Mode, segment.Start, segment.Count);
					segment.EstimatedCost = CountCodewords(segment.Mode, segment.Codewords, segment.Start, segment.Count);
					// An exact-fit X12 segment ending with two leftover values is cut by one byte.
					// Example: with capacity 8 after the increment, 8 X12 values not ending in two
					// digits cost (10 / 3) × 2 + 2 = 8, so the segment shrinks to 7 values.
					if (segment.Mode == DataMatrixEcc200EncodingMode.X12 && segment.EstimatedCost == capacity && segment.Codewords % 3 == 2)
					{
						consumed--;
						segment.Count--;
						segment.Codewords--;
						segment.EstimatedCost--;
					}
					result = new EncodingSegment[1]
					{
						segment
					};
				}
				else
				{
					result = SplitAuto(start, capacity, out consumed);
				}
				for (int i = 0; i < result.Length; i++)
				{
					// Sums each segment's recounted cost. The last segment is charged one less if
					// it is C40 or Text, or X12 with an odd value count.
					codewordCount += GetSegmentCodewords(result[i]);
					if (i == result.Length - 1 && (result[i].Mode == DataMatrixEcc200EncodingMode.C40 || result[i].Mode == DataMatrixEcc200EncodingMode.Text || (result[i].Mode == DataMatrixEcc200EncodingMode.X12 && (result[i].Codewords & 1) == 1)))
					{
						codewordCount--;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Binary search for the longest run from start whose cost under the forced mode fits
		/// capacity; a negative cost, from an unencodable byte, counts as not fitting. low and high
		/// bound the exclusive end index, and the checks after the loop test the boundary the
		/// search may leave unverified. The result is a length, never below zero.
		/// </summary>
		private int FindFittingLength(int start, int capacity)
		{
			int low = start + 1;
			int high = encodedData.Length;
			int middle = (low + high) / 2;
			int result = 0;
			int cost = 0;
			while (low < high)
			{
				middle = (low + high) / 2;
				cost = CountCodewords(EncodingMode, CountValues(EncodingMode, start, middle - start), start, middle - start);
				if (cost >= 0 && cost <= capacity)
				{
					low = middle + 1;
					continue;
				}
				high = middle - 1;
			}
			if (low > start)
			{
				if (middle < low)
				{
					cost = CountCodewords(EncodingMode, CountValues(EncodingMode, start, low - start), start, low - start);
					result = ((cost >= 0 && cost <= capacity) ? (low - start) : (middle - start));
				}
				else
				{
					middle = Math.Min(middle, low);
					cost = CountCodewords(EncodingMode, CountValues(EncodingMode, start, middle - start), start, middle - start);
					result = ((cost >= 0 && cost <= capacity) ? (middle - start) : (middle - start - 1));
				}
			}
			return Math.Max(0, result);
		}

		/// <summary>
		/// Joins runs of adjacent same-mode segments by summing Count, and drops empty runs.
		/// current is a struct copy, so changing it after list.Add leaves the stored segment
		/// intact. Codewords and EstimatedCost are not summed here; SplitSegments recounts costs
		/// through GetSegmentCodewords.
		/// </summary>
		private EncodingSegment[] MergeSegments(EncodingSegment[] segments)
		{
			List<EncodingSegment> list = new List<EncodingSegment>();
			if (segments.Length != 0)
			{
				EncodingSegment current = segments[0];
				for (int i = 1; i < segments.Length; i++)
				{
					if (segments[i].Mode != current.Mode)
					{
						if (current.Count > 0)
						{
							list.Add(current);
						}
						current.Mode = segments[i].Mode;
						current.Start = segments[i].Start;
						current.Count = segments[i].Count;
					}
					else
					{
						current.Count += segments[i].Count;
					}
				}
				if (current.Count > 0)
				{
					list.Add(current);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Greedy automatic split of one chunk. Each pass consumes a step in the current mode, then
		/// asks LookAhead which mode suits the following bytes within the budget left. On a mode
		/// change it closes the segment and adds its cost to used, and it stops when the budget is
		/// nearly spent. Bytes that still fit are then appended as ASCII; here segment.Codewords
		/// counts mode values, not codewords.
		/// </summary>
		private EncodingSegment[] SplitAuto(int start, int capacity, out int consumed)
		{
			consumed = 0;
			List<EncodingSegment> list = new List<EncodingSegment>();
			EncodingSegment segment = new EncodingSegment(DataMatrixEcc200EncodingMode.ASCII, start, 0);
			int used = 0;
			int i = start;
			bool switched = false;
			int length = encodedData.Length;
			while (i < length)
			{
				switched = false;
				switch (segment.Mode)
				{
				case DataMatrixEcc200EncodingMode.ASCII:
				{
					int j;
					// Takes whole digit pairs while the budget lasts, one ASCII codeword per pair;
					// the loop body is empty because the header does all the work.
					for (j = 0; i + j < encodedData.Length - 1 && used + j / 2 < capacity && CharacterEncoding.IsDigit(encodedData[i + j]) && CharacterEncoding.IsDigit(encodedData[i + j + 1]); j += 2)
					{
					}
					if (j > 0)
					{
						segment.Codewords += j >> 1;
						i += j;
						if (used + j / 2 >= capacity)
						{
							break;
						}
						// continue re-enters the ASCII case, whose digit scan then finds no pair
						// and falls through to the lookahead.
						continue;
					}
					break;
				}
				case DataMatrixEcc200EncodingMode.C40:
				case DataMatrixEcc200EncodingMode.Text:
				case DataMatrixEcc200EncodingMode.X12:
					while (true)
					{
						// Consumes bytes until the value count is a multiple of 3 or the input
						// ends. An extended byte adds two values for the upper shift, a shifted
						// character one more, and every byte one. Example in C40: 'A' takes one
						// value and 'a' two, so "Aa" fills one triplet.
						if (encodedData[i] > 127)
						{
							segment.Codewords += 2;
						}
						if (CharacterEncoding.GetShiftIndex(segment.Mode, encodedData[i]) > 0)
						{
							segment.Codewords++;
						}
						segment.Codewords++;
						i++;
						if (segment.Codewords % 3 != 0 && i < length)
						{
							continue;
						}
						break;
					}
					break;
				case DataMatrixEcc200EncodingMode.EDIFACT:
					// EDIFACT consumes one value per byte until the value count is a multiple of
					// 4.
					while (true)
					{
						segment.Codewords++;
						i++;
						if ((segment.Codewords & 3) != 0 && i < length)
						{
							continue;
						}
						break;
					}
					break;
				case DataMatrixEcc200EncodingMode.Base256:
					segment.Codewords++;
					i++;
					break;
				}
				int lookahead = 0;
				// Budget left after the closed segments and the open segment's cost so far.
				int remaining = capacity - (used + CountCodewords(segment.Mode, segment.Codewords, segment.Start, i - segment.Start));
				int limit = remaining;
				DataMatrixEcc200EncodingMode nextMode = segment.Mode;
				// Shrinks the lookahead limit until the suggested mode's cost for its scanned
				// bytes fits the remaining budget; a limit of zero ends the walk.
				do
				{
					nextMode = LookAhead(segment.Mode, i, limit, out lookahead);
				}
				while (--limit > 0 && CountCodewords(nextMode, CountValues(nextMode, i, lookahead), i, lookahead) > remaining);
				if (limit <= 0)
				{
					break;
				}
				if (segment.Mode != nextMode)
				{
					segment.Count = i - segment.Start;
					if (segment.Count > 0)
					{
						list.Add(segment);
						used += CountCodewords(segment.Mode, segment.Codewords, segment.Start, segment.Count);
					}
					segment = new EncodingSegment(nextMode, i, 0);
					switched = true;
				}
				// Stops one codeword short of capacity, two short for EDIFACT, and at capacity for
				// Base256.
				int threshold = capacity - 1;
				if (segment.Mode == DataMatrixEcc200EncodingMode.EDIFACT)
				{
					threshold--;
				}
				if (segment.Mode == DataMatrixEcc200EncodingMode.Base256)
				{
					threshold++;
				}
				if (used + CountCodewords(segment.Mode, segment.Codewords, segment.Start, segment.Count) >= threshold)
				{
					break;
				}
				// In ASCII with no switch, one non-digit byte is taken as a single value before
				// the next pass.
				if (!switched && segment.Mode == DataMatrixEcc200EncodingMode.ASCII)
				{
					segment.Codewords++;
					i++;
				}
			}
			segment.Count = i - segment.Start;
			if (segment.Count > 0)
			{
				list.Add(segment);
				used += CountCodewords(segment.Mode, segment.Codewords, segment.Start, segment.Count);
			}
			// Fills what remains with plain ASCII bytes: two codewords for an extended byte other
			// than FNC1, one otherwise, stopping if an extended byte would overflow.
			segment = new EncodingSegment(DataMatrixEcc200EncodingMode.ASCII, i, 0);
			while (used < capacity && i < encodedData.Length)
			{
				if (encodedData[i] > 127 && encodedData[i] != 241)
				{
					if (used >= capacity - 1)
					{
						break;
					}
					used++;
				}
				used++;
				i++;
			}
			if (i > segment.Start)
			{
				segment.Count = i - segment.Start;
				list.Add(segment);
			}
			// consumed covers both the segment walk and the ASCII tail.
			consumed = i - start;
			return MergeSegments(list.ToArray());
		}

		/// <summary>
		/// Estimates per-mode costs over up to 51 bytes from position and returns the mode to use
		/// next; count receives the bytes scanned. costs is indexed by each mode's integer value,
		/// and fractional steps model packing, such as 2/3 per basic C40 character and 3/4 per
		/// EDIFACT character. Example: on top of their starting costs, six upper-case letters add 6
		/// to ASCII, 6 × 2/3 = 4 to C40 and X12, and 6 × 0.75 = 4.5 to EDIFACT.
		/// </summary>
		private DataMatrixEcc200EncodingMode LookAhead(DataMatrixEcc200EncodingMode current, int position, int remaining, out int count)
		{
			count = 0;
			bool stop = false;
			int start = position;
			double[] costs = new double[6]
			{
				0.0,
				1.0,
				1.0,
				1.0,
				1.0,
				1.25
			};
			DataMatrixEcc200EncodingMode result = DataMatrixEcc200EncodingMode.C40;
			// Leaving a non-ASCII mode adds one codeword to every entry, then the current mode's
			// entry is reset to zero, since staying costs nothing.
			if (current != DataMatrixEcc200EncodingMode.ASCII)
			{
				for (int i = 0; i < costs.Length; i++)
				{
					costs[i] += 1.0;
				}
			}
			costs[(int)current] = 0.0;
			while (position < encodedData.Length && position - start <= 50)
			{
				count++;
				byte value = encodedData[position];
				bool isFnc1 = value == 241;
				bool isExtended = value > 127;
				for (int i = 0; i < costs.Length; i++)
				{
					switch ((DataMatrixEcc200EncodingMode)i)
					{
					case DataMatrixEcc200EncodingMode.ASCII:
						// An extended byte costs two whole ASCII codewords, rounded up first
						// because it cannot share a codeword with a pending digit; a digit costs
						// half, since two share a codeword.
						if (isExtended && !isFnc1)
						{
							costs[i] = RoundUp(costs[i]) + 2.0;
						}
						else if (CharacterEncoding.IsDigit(value))
						{
							costs[i] += 0.5;
						}
						else
						{
							costs[i]++;
						}
						break;
					case DataMatrixEcc200EncodingMode.C40:
					case DataMatrixEcc200EncodingMode.Text:
						// In C40 and Text, FNC1 and shifted characters take two values (4/3),
						// extended bytes four (8/3), and basic characters one (2/3).
						if (isFnc1)
						{
							costs[i] += 4.0 / 3.0;
						}
						else if (isExtended)
						{
							costs[i] += 8.0 / 3.0;
						}
						else
						{
							costs[i] += ((CharacterEncoding.GetShiftIndex((DataMatrixEcc200EncodingMode)i, value) == 0) ? (2.0 / 3.0) : (4.0 / 3.0));
						}
						break;
					case DataMatrixEcc200EncodingMode.X12:
						// X12 charges 10/3 for bytes outside its set and 13/3 for extended bytes.
						if (isExtended)
						{
							costs[i] += 13.0 / 3.0;
						}
						else if (CharacterEncoding.GetX12Value(value) != byte.MaxValue)
						{
							costs[i] += 2.0 / 3.0;
						}
						else
						{
							costs[i] += 10.0 / 3.0;
						}
						break;
					case DataMatrixEcc200EncodingMode.EDIFACT:
						if (isExtended)
						{
							costs[i] += 4.25;
						}
						else if (CharacterEncoding.GetEdifactValue(value) != byte.MaxValue)
						{
							costs[i] += 0.75;
						}
						else
						{
							costs[i] += 3.25;
						}
						break;
					case DataMatrixEcc200EncodingMode.Base256:
						costs[i]++;
						break;
					}
				}
				int[] order = new int[6]
				{
					0,
					5,
					4,
					2,
					3,
					1
				};
				if (count > 3)
				{
					for (int i = 0; i < order.Length; i++)
					{
						bool wins = true;
						int candidate = order[i];
						double threshold = costs[candidate] + 1.0;
						for (int j = 0; j < costs.Length; j++)
						{
							switch ((DataMatrixEcc200EncodingMode)candidate)
							{
							case DataMatrixEcc200EncodingMode.ASCII:
								if (costs[j] < threshold)
								{
									wins = false;
								}
								break;
							case DataMatrixEcc200EncodingMode.Base256:
								if ((j == 0 && costs[j] < threshold) || costs[j] <= threshold)
								{
									wins = false;
								}
								break;
							case DataMatrixEcc200EncodingMode.Text:
							case DataMatrixEcc200EncodingMode.X12:
							case DataMatrixEcc200EncodingMode.EDIFACT:
								if (costs[j] <= threshold)
								{
									wins = false;
								}
								break;
							case DataMatrixEcc200EncodingMode.C40:
								if (j != 3 && costs[j] <= threshold)
								{
									wins = false;
								}
								else
								{
									threshold -= 1.0;
									if (costs[j] < threshold)
									{
										wins = false;
									}
									else if (costs[j] == threshold)
									{
										int scan = start;
										while (scan <= position)
										{
											byte x12Value = CharacterEncoding.GetX12Value(encodedData[scan++]);
											if (x12Value < 3)
											{
												return DataMatrixEcc200EncodingMode.X12;
											}
											if (x12Value == byte.MaxValue)
											{
												break;
											}
										}
										return DataMatrixEcc200EncodingMode.C40;
									}
								}
								break;
							}
							if (!wins)
							{
								break;
							}
						}
						if (wins)
						{
							result = (DataMatrixEcc200EncodingMode)candidate;
							break;
						}
					}
				}
				// After each byte, compares rounded costs. Scanning continues while input is left
				// and the cheapest cost stays under remaining; otherwise stop is set.
				position++;
				int best = 0;
				for (int i = 0; i < costs.Length; i++)
				{
					if (RoundUp(costs[i]) < RoundUp(costs[best]))
					{
						best = i;
					}
				}
				if (position >= encodedData.Length || RoundUp(costs[best]) < (double)remaining)
				{
					continue;
				}
				stop = true;
				break;
			}
			// Makes the final choice from rounded costs. The lowest index wins ties, and indices 0
			// and 1 are taken outright. A higher index is taken only when strictly cheaper than
			// every other mode; otherwise result is left as it was.
			if (position == encodedData.Length || position - start >= 50 || stop)
			{
				int cheapest = 0;
				for (int i = 0; i < costs.Length; i++)
				{
					costs[i] = RoundUp(costs[i]);
					if (costs[i] < costs[cheapest])
					{
						cheapest = i;
					}
				}
				if (cheapest == 0 || cheapest == 1)
				{
					result = (DataMatrixEcc200EncodingMode)cheapest;
				}
				else
				{
					bool unique = true;
					double lowest = costs[cheapest];
					for (int i = 0; i < costs.Length; i++)
					{
						if (i != cheapest && costs[i] <= lowest)
						{
							unique = false;
							break;
						}
					}
					if (unique)
					{
						result = (DataMatrixEcc200EncodingMode)cheapest;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Counts mode values for length bytes from start. For ASCII these are codewords, with a
		/// digit pair as one and an extended non-FNC1 byte as two. C40, Text, X12 and EDIFACT count
		/// packed values and Base256 counts bytes; X12 and EDIFACT return -1 at the first byte they
		/// cannot encode.
		/// </summary>
		private int CountValues(DataMatrixEcc200EncodingMode mode, int start, int length)
		{
			int count = 0;
			for (int i = start; i < start + length; i++)
			{
				byte value = encodedData[i];
				switch (mode)
				{
				case DataMatrixEcc200EncodingMode.ASCII:
					count += ((value > 127 && value != 241) ? 2 : 1);
					if (i < start + length - 1 && CharacterEncoding.IsDigit(value) && CharacterEncoding.IsDigit(encodedData[i + 1]))
					{
						i++;
					}
					break;
				case DataMatrixEcc200EncodingMode.C40:
				case DataMatrixEcc200EncodingMode.Text:
					// FNC1 is counted as alias 155, which GetShiftIndex places in shift set 2.
					// Other extended bytes add the upper shift pair and drop to their low 7-bit
					// value.
					if (value == 241)
					{
						value = 155;
					}
					else if (value > 127)
					{
						count += 2;
						value = (byte)(value - 128);
					}
					count += ((CharacterEncoding.GetShiftIndex(mode, value) == 0) ? 1 : 2);
					break;
				case DataMatrixEcc200EncodingMode.X12:
					count = ((CharacterEncoding.GetX12Value(value) != byte.MaxValue) ? (count + 1) : (-1));
					break;
				case DataMatrixEcc200EncodingMode.EDIFACT:
					count = ((CharacterEncoding.GetEdifactValue(value) != byte.MaxValue) ? (count + 1) : (-1));
					break;
				case DataMatrixEcc200EncodingMode.Base256:
					count++;
					break;
				}
				if (count < 0)
				{
					return count;
				}
			}
			return count;
		}

		/// <summary>
		/// Converts a value count into codewords, including latch and unlatch overhead; -1 passes
		/// through. Example: 4 C40 values take a latch, two pairs and an unlatch: (6 / 3) × 2 + 2 =
		/// 6.
		/// </summary>
		private int CountCodewords(DataMatrixEcc200EncodingMode mode, int valueCount, int start, int length)
		{
			if (valueCount < 0)
			{
				return -1;
			}
			int result = 0;
			switch (mode)
			{
			case DataMatrixEcc200EncodingMode.ASCII:
				result = valueCount;
				break;
			case DataMatrixEcc200EncodingMode.C40:
			case DataMatrixEcc200EncodingMode.Text:
				result = (valueCount + 2) / 3 * 2 + 2;
				break;
			case DataMatrixEcc200EncodingMode.X12:
				result = (valueCount + 2) / 3 * 2 + 2;
				// X12 saves one codeword when a single value is left over, or when the two left
				// over are digits that pack into one ASCII codeword.
				if (valueCount % 3 == 1 || (valueCount % 3 == 2 && CharacterEncoding.IsDigit(encodedData[start + length - 2]) && CharacterEncoding.IsDigit(encodedData[start + length - 1])))
				{
					result--;
				}
				break;
			case DataMatrixEcc200EncodingMode.EDIFACT:
				// The extra value is the EDIFACT unlatch. Every 4 values pack into 3 codewords,
				// leftovers take one each, and the latch adds one. Example: 5 values become 6, so
				// 3 + 2 + 1 = 6.
				valueCount++;
				result = valueCount / 4 * 3 + valueCount % 4 + 1;
				break;
			case DataMatrixEcc200EncodingMode.Base256:
				// The latch, one length byte (two above 249 bytes), plus the data. Example: 300
				// bytes cost 303.
				result = valueCount + 1 + ((valueCount > 249) ? 2 : 1);
				break;
			}
			return result;
		}

		/// <summary>
		/// The small offset keeps float error in sums of thirds from adding a whole codeword: 3 ×
		/// 2/3 landing just over 2 still rounds to 2, while 2.1 rounds to 3.
		/// </summary>
		private double RoundUp(double value)
		{
			return Math.Ceiling(value - 1E-05);
		}

		private int GetSegmentCodewords(EncodingSegment segment)
		{
			return CountCodewords(segment.Mode, CountValues(segment.Mode, segment.Start, segment.Count), segment.Start, segment.Count);
		}

		private void EncodeSegment(EncodingSegment segment, ref int position)
		{
			switch (segment.Mode)
			{
			// Modes outside the six listed write nothing.
			default:
				return;
			case DataMatrixEcc200EncodingMode.ASCII:
				EncodeAscii(segment.Start, segment.Count, ref position);
				return;
			case DataMatrixEcc200EncodingMode.C40:
				EncodeC40(segment.Start, segment.Count, ref position);
				return;
			case DataMatrixEcc200EncodingMode.Text:
				EncodeText(segment.Start, segment.Count, ref position);
				return;
			case DataMatrixEcc200EncodingMode.X12:
				EncodeX12(segment.Start, segment.Count, ref position);
				return;
			case DataMatrixEcc200EncodingMode.EDIFACT:
				EncodeEdifact(segment.Start, segment.Count, ref position);
				return;
			case DataMatrixEcc200EncodingMode.Base256:
				EncodeBase256(segment.Start, segment.Count, ref position);
				return;
			}
		}

		/// <summary>
		/// FNC1 becomes 232, and an extended byte becomes the upper shift 235 followed by value -
		/// 127. A digit pair becomes 130 plus its two-digit number, and anything else becomes value
		/// + 1. Example: "47" gives 4 × 10 + 7 + 130 = 177, and 'A' gives 66.
		/// </summary>
		private void EncodeAscii(int start, int length, ref int position)
		{
			for (int i = start; i < start + length; ++i)
			{
				CharClass charClass = CharacterEncoding.GetCharClass(encodedData[i]);
				switch (charClass)
				{
				case CharClass.Fnc1:
					fallbackData[position++] = 232;
					break;
				case CharClass.Extended:
					fallbackData[position++] = 235;
					fallbackData[position++] = (byte)(encodedData[i] - 127);
					break;
				default:
					if (i < start + length - 1 && charClass == CharClass.Digit && CharacterEncoding.GetCharClass(encodedData[i + 1]) == CharClass.Digit)
					{
						fallbackData[position++] = (byte)((encodedData[i] - 48) * 10 + (encodedData[i + 1] - 48) + 130);
						i++;
					}
					else
					{
						fallbackData[position++] = (byte)(encodedData[i] + 1);
					}
					break;
				}
			}
		}

		private void EncodeC40(int start, int length, ref int position)
		{
			EncodeTriplets(DataMatrixEcc200EncodingMode.C40, start, length, ref position);
		}

		private void EncodeText(int start, int length, ref int position)
		{
			EncodeTriplets(DataMatrixEcc200EncodingMode.Text, start, length, ref position);
		}

		private void EncodeX12(int start, int length, ref int position)
		{
			EncodeTriplets(DataMatrixEcc200EncodingMode.X12, start, length, ref position);
		}

		/// <summary>
		/// Writes the mode latch and expands every input byte into mode values. It then packs each
		/// three values v1, v2, v3 as v1 × 1600 + v2 × 40 + v3 + 1 into two codewords, high first.
		/// Example: 14, 15, 16 give 23017, written as 89 and 233.
		/// </summary>
		private void EncodeTriplets(DataMatrixEcc200EncodingMode mode, int start, int length, ref int position)
		{
			uint packed = 0u;
			byte index = 0;
			byte[] values = null;
			Queue<byte> queue = new Queue<byte>();
			int i = start;
			switch (mode)
			{
			case DataMatrixEcc200EncodingMode.C40:
				fallbackData[position++] = 230;
				break;
			case DataMatrixEcc200EncodingMode.Text:
				fallbackData[position++] = 239;
				break;
			case DataMatrixEcc200EncodingMode.X12:
				fallbackData[position++] = 238;
				break;
			}
			while (i < start + length)
			{
				values = CharacterEncoding.GetEncodedSequence(mode, encodedData[i++]);
				for (int j = 0; j < values.Length; j++)
				{
					queue.Enqueue(values[j]);
				}
			}
			// Triplets are packed only while at least two data codewords remain in the symbol.
			while (position <= symbol.DataCodewords - 2 && queue.Count >= 3)
			{
				packed = 0u;
				for (index = 0; index < 3; ++index)
				{
					packed *= 40u;
					packed += (uint)((queue.Count > 0) ? queue.Dequeue() : 0);
				}
				packed++;
				fallbackData[position++] = (byte)(packed >> 8);
				fallbackData[position++] = (byte)(packed & 0xFFu);
			}
			bool unlatch = true;
			// Handles one or two leftover values. With room for two codewords, X12 unlatches and
			// sends the matching bytes as ASCII, while C40 and Text pad the last triplet with zero
			// values. With less room, the last input byte is sent as ASCII instead.
			if (queue.Count > 0)
			{
				int left = symbol.DataCodewords - position;
				unlatch = false;
				if (left >= 2)
				{
					if (mode == DataMatrixEcc200EncodingMode.X12)
					{
						fallbackData[position++] = 254;
						EncodeAscii(i - queue.Count, queue.Count, ref position);
					}
					else
					{
						unlatch = true;
						index = 0;
						packed = 0u;
						for (; index < 3; ++index)
						{
							packed *= 40u;
							packed += (uint)((queue.Count > 0) ? queue.Dequeue() : 0);
						}
						packed++;
						fallbackData[position++] = (byte)(packed >> 8);
						fallbackData[position++] = (byte)(packed & 0xFFu);
					}
				}
				else
				{
					byte last = encodedData[i - 1];
					if (mode == DataMatrixEcc200EncodingMode.X12)
					{
						EncodeAscii(i - 1, 1, ref position);
					}
					else
					{
						if (last > 127)
						{
							fallbackData[position - 2] = 254;
							position--;
						}
						EncodeAscii(i - 1, 1, ref position);
					}
				}
			}
			// The unlatch is written only if it still fits, so a segment ending exactly at the
			// symbol's last data codeword omits it.
			if (unlatch && position < symbol.DataCodewords)
			{
				fallbackData[position++] = 254;
			}
		}

		/// <summary>
		/// Writes the EDIFACT latch, then packs four 6-bit values into three codewords. When input
		/// runs out inside a group, the unlatch value 31 is added once, and the group is written
		/// left aligned with only as many bytes as its values need. Example: "ABC" gives 1, 2, 3
		/// and 31, packed as 270559 and written as 4, 32, 223.
		/// </summary>
		private void EncodeEdifact(int start, int length, ref int position)
		{
			fallbackData[position++] = 240;
			int count = 0;
			int packed = 0;
			int i = start;
			bool unlatched = false;
			// Groups are written only while more than two codewords remain.
			while (i < start + length && symbol.DataCodewords - position > 2)
			{
				count = 0;
				packed = 0;
				while (count < 4)
				{
					count++;
					byte value = 0;
					if (i < start + length)
					{
						value = CharacterEncoding.GetEdifactValue(encodedData[i++]);
						if (value == byte.MaxValue)
						{
							throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
						}
					}
					else
					{
						if (i != start + length)
						{
							count--;
							break;
						}
						value = 31;
						unlatched = true;
						i++;
					}
					packed <<= 6;
					packed |= value;
				}
				switch (count)
				{
				case 1:
					fallbackData[position++] = (byte)(packed << 2);
					break;
				case 2:
					fallbackData[position++] = (byte)(packed >> 4);
					fallbackData[position++] = (byte)(packed << 4);
					break;
				case 3:
					fallbackData[position++] = (byte)(packed >> 10);
					fallbackData[position++] = (byte)(packed >> 2);
					fallbackData[position++] = (byte)(packed << 6);
					break;
				case 4:
					fallbackData[position++] = (byte)(packed >> 16);
					fallbackData[position++] = (byte)(packed >> 8);
					fallbackData[position++] = (byte)packed;
					break;
				}
			}
			// Bytes left over when space ran out go out as ASCII.
			if (i < start + length)
			{
				EncodeAscii(i, encodedData.Length - i, ref position);
			}
			else if (!unlatched && position < symbol.DataCodewords - 2)
			{
				// A final full group of four carries no unlatch value, so 124 (31 shifted left by
				// 2) is written alone when there is room.
				fallbackData[position++] = 124;
			}
		}

		/// <summary>
		/// Writes the Base256 latch, a length field and the bytes, each randomized with limit 255.
		/// Each assignment's right side runs after position++, so Randomize receives the 1-based
		/// position of the codeword being written. Example: 300 bytes give length codewords 249 + 1
		/// = 250 and 300 % 250 = 50.
		/// </summary>
		private void EncodeBase256(int start, int length, ref int position)
		{
			fallbackData[position++] = 231;
			if (length > 249)
			{
				fallbackData[position++] = Randomize((byte)(249 + length / 250), position, byte.MaxValue);
			}
			fallbackData[position++] = Randomize((byte)(length % 250), position, byte.MaxValue);
			for (int i = start; i < start + length; ++i)
			{
				fallbackData[position++] = Randomize(encodedData[i], position, byte.MaxValue);
			}
		}

		/// <summary>
		/// The first pad codeword is 129 as is; later ones are randomized with limit 253 and their
		/// 1-based position.
		/// </summary>
		private void AddPadding(int position)
		{
			for (int i = position; i < symbol.DataCodewords; ++i)
			{
				fallbackData[i] = ((i == position) ? ((byte)129) : Randomize(129, i + 1, 253));
			}
		}

		/// <summary>
		/// Splits the data codewords into BlockCount interleaved blocks, with block i taking
		/// codewords i, i + B, i + 2B and so on. It runs ReedSolomonEncoder.a on each block and
		/// writes the results back, interleaved the same way, after the data codewords.
		/// </summary>
		private void AddErrorCorrection()
		{
			int blockLength = symbol.DataCodewords / symbol.BlockCount;
			int errorLength = symbol.ErrorCodewords / symbol.BlockCount;
			// 1558 data codewords do not split evenly over 10 blocks, so the block length grows to
			// 156; the index check below then stops blocks 8 and 9 at 155.
			if (symbol.SymbolRows == 144)
			{
				blockLength++;
			}
			byte[] block = new byte[blockLength];
			for (int i = 0; i < symbol.BlockCount; i++)
			{
				int count = 0;
				int index = i;
				while (count < blockLength && index < symbol.DataCodewords)
				{
					block[count] = fallbackData[index];
					count++;
					index += symbol.BlockCount;
				}
				byte[] errorCodewords = ReedSolomonEncoder.a(block, 0, count, errorLength);
				index = i;
				// With IsReversed on the 144 symbol, the error codewords of block i go to
				// interleave slot (i + 2) mod BlockCount.
				if (IsReversed && symbol.SymbolRows == 144)
				{
					index = (index + 2) % symbol.BlockCount;
				}
				int j = 0;
				while (j < errorCodewords.Length)
				{
					fallbackData[symbol.DataCodewords + index] = errorCodewords[j];
					j++;
					index += symbol.BlockCount;
				}
			}
		}

		/// <summary>
		/// The mapping matrix leaves out two modules per region in each direction for the finder
		/// and timing edges. Example: 32x32 has 4 regions in a 2x2 layout, giving 28x28; 8x32 has 2
		/// regions in one row, giving 6x28.
		/// </summary>
		protected override void PostProcess()
		{
			base.PostProcess();
			int regionRows = GetRegionRows(symbol.RegionCount);
			int regionColumns = symbol.RegionCount / regionRows;
			int height = symbol.SymbolRows - regionRows * 2;
			int width = symbol.SymbolColumns - regionColumns * 2;
			modules = new bool?[height, width];
			PlaceModules(height, width);
		}

		/// <summary>
		/// Places codewords along diagonal sweeps, up-right then down-left, starting at row 4,
		/// column 0. It uses PlaceUtah for each free anchor and corner patterns at fixed points
		/// that depend on the matrix size. Each placement advances the codeword counter, so
		/// fallbackData is read strictly in sequence.
		/// </summary>
		private void PlaceModules(int rows, int columns)
		{
			int codeword = 0;
			int row = 4;
			int column = 0;
			do
			{
				if (row == rows && column == 0)
				{
					PlaceCorner1(rows, columns, codeword++);
				}
				if (row == rows - 2 && column == 0 && columns % 4 != 0)
				{
					PlaceCorner2(rows, columns, codeword++);
				}
				if (row == rows - 2 && column == 0 && columns % 8 == 4)
				{
					PlaceCorner3(rows, columns, codeword++);
				}
				if (row == rows + 4 && column == 2 && columns % 8 == 0)
				{
					PlaceCorner4(rows, columns, codeword++);
				}
				do
				{
					// Anchors outside the matrix or on already filled modules are skipped.
					if (row < rows && column >= 0 && !modules[row, column].HasValue)
					{
						PlaceUtah(rows, columns, row, column, codeword++);
					}
					row -= 2;
					column += 2;
				}
				while (row >= 0 && column < columns);
				row++;
				column += 3;
				do
				{
					if (row >= 0 && column < columns && !modules[row, column].HasValue)
					{
						PlaceUtah(rows, columns, row, column, codeword++);
					}
					row += 2;
					column -= 2;
				}
				while (row < rows && column >= 0);
				row += 3;
				column++;
			}
			while (row < rows || column < columns);
			// A bottom-right 2x2 block left empty by the sweeps gets a fixed checker pattern, dark
			// on the diagonal.
			if (!modules[rows - 1, columns - 1].HasValue)
			{
				modules[rows - 1, columns - 1] = modules[rows - 2, columns - 2] = true;
				modules[rows - 2, columns - 1] = modules[rows - 1, columns - 2] = false;
			}
		}

		/// <summary>
		/// Wraps coordinates that fall off the top or left edge to the opposite side, with an extra
		/// row or column shift set by the matrix size, then stores the codeword bit. Bit 1 is the
		/// most significant: 1 &lt;&lt; (8 - 1) = 128, while bit 8 gives 1.
		/// </summary>
		private void PlaceBit(int rows, int columns, int row, int column, int codeword, int bit)
		{
			if (row < 0)
			{
				row += rows;
				column += 4 - (rows + 4) % 8;
			}
			if (column < 0)
			{
				column += columns;
				row += 4 - (columns + 4) % 8;
			}
			byte mask = (byte)(1 << 8 - bit);
			modules[row, column] = (fallbackData[codeword] & mask) != 0;
		}

		/// <summary>
		/// Places one codeword's eight bits in a fixed shape ending at row, column: two modules in
		/// row - 2, three in row - 1 and three in row, most significant first.
		/// </summary>
		private void PlaceUtah(int rows, int columns, int row, int column, int codeword)
		{
			PlaceBit(rows, columns, row - 2, column - 2, codeword, 1);
			PlaceBit(rows, columns, row - 2, column - 1, codeword, 2);
			PlaceBit(rows, columns, row - 1, column - 2, codeword, 3);
			PlaceBit(rows, columns, row - 1, column - 1, codeword, 4);
			PlaceBit(rows, columns, row - 1, column, codeword, 5);
			PlaceBit(rows, columns, row, column - 2, codeword, 6);
			PlaceBit(rows, columns, row, column - 1, codeword, 7);
			PlaceBit(rows, columns, row, column, codeword, 8);
		}

		/// <summary>
		/// Corner shapes for codewords at fixed sweep positions split their bits between the
		/// bottom-left and top-right edges.
		/// </summary>
		private void PlaceCorner1(int rows, int columns, int codeword)
		{
			PlaceBit(rows, columns, rows - 1, 0, codeword, 1);
			PlaceBit(rows, columns, rows - 1, 1, codeword, 2);
			PlaceBit(rows, columns, rows - 1, 2, codeword, 3);
			PlaceBit(rows, columns, 0, columns - 2, codeword, 4);
			PlaceBit(rows, columns, 0, columns - 1, codeword, 5);
			PlaceBit(rows, columns, 1, columns - 1, codeword, 6);
			PlaceBit(rows, columns, 2, columns - 1, codeword, 7);
			PlaceBit(rows, columns, 3, columns - 1, codeword, 8);
		}

		private void PlaceCorner2(int rows, int columns, int codeword)
		{
			PlaceBit(rows, columns, rows - 3, 0, codeword, 1);
			PlaceBit(rows, columns, rows - 2, 0, codeword, 2);
			PlaceBit(rows, columns, rows - 1, 0, codeword, 3);
			PlaceBit(rows, columns, 0, columns - 4, codeword, 4);
			PlaceBit(rows, columns, 0, columns - 3, codeword, 5);
			PlaceBit(rows, columns, 0, columns - 2, codeword, 6);
			PlaceBit(rows, columns, 0, columns - 1, codeword, 7);
			PlaceBit(rows, columns, 1, columns - 1, codeword, 8);
		}

		private void PlaceCorner3(int rows, int columns, int codeword)
		{
			PlaceBit(rows, columns, rows - 3, 0, codeword, 1);
			PlaceBit(rows, columns, rows - 2, 0, codeword, 2);
			PlaceBit(rows, columns, rows - 1, 0, codeword, 3);
			PlaceBit(rows, columns, 0, columns - 2, codeword, 4);
			PlaceBit(rows, columns, 0, columns - 1, codeword, 5);
			PlaceBit(rows, columns, 1, columns - 1, codeword, 6);
			PlaceBit(rows, columns, 2, columns - 1, codeword, 7);
			PlaceBit(rows, columns, 3, columns - 1, codeword, 8);
		}

		private void PlaceCorner4(int rows, int columns, int codeword)
		{
			PlaceBit(rows, columns, rows - 1, 0, codeword, 1);
			PlaceBit(rows, columns, rows - 1, columns - 1, codeword, 2);
			PlaceBit(rows, columns, 0, columns - 3, codeword, 3);
			PlaceBit(rows, columns, 0, columns - 2, codeword, 4);
			PlaceBit(rows, columns, 0, columns - 1, codeword, 5);
			PlaceBit(rows, columns, 1, columns - 3, codeword, 6);
			PlaceBit(rows, columns, 1, columns - 2, codeword, 7);
			PlaceBit(rows, columns, 1, columns - 1, codeword, 8);
		}

		/// <summary>
		/// Each region count in the table maps to a row count; two regions lie side by side in one
		/// row, and counts not in the table throw.
		/// </summary>
		private int GetRegionRows(int regions)
		{
			switch (regions)
			{
			case 1:
			case 2:
				return 1;
			case 4:
				return 2;
			case 16:
				return 4;
			case 36:
				return 6;
			default:
				throw new ArgumentException("regions");
			}
		}

		/// <summary>
		/// Adds (149 × position) % limit + 1 to value, and wraps by limit + 1 when the sum goes
		/// past limit + 1. Example: padding 129 at position 5 gives 745 % 253 = 239, then 129 + 239
		/// + 1 = 369, wrapped to 369 - 254 = 115.
		/// </summary>
		private static byte Randomize(byte value, int position, byte limit)
		{
			int result = value + 149 * position % limit + 1;
			return (byte)((result > limit + 1) ? (result - limit - 1) : result);
		}

		/// <summary>
		/// BarHeight serves as the module width here. It starts at 250 and is DPI-scaled when a
		/// resolution is set. It is raised to MinimumSize width divided by the symbol's columns
		/// when that is larger; -1 marks an unset width or resolution.
		/// </summary>
		protected override void CalculateAutoHeight()
		{
			base.BarHeight = 250.0;
			if (base.Resolution != -1)
			{
				ApplyDpiScaling();
			}
			double size = (((BarCodeRendererBase)this).MinimumSize.Width != -1f) ? ((double)((BarCodeRendererBase)this).MinimumSize.Width / (double)symbol.SymbolColumns) : base.BarHeight;
			if (size < base.BarHeight)
			{
				size = base.BarHeight;
			}
			base.BarHeight = size;
		}

		/// <summary>
		/// maximumWidth becomes the module height: BarHeight rescaled from Resolution to
		/// TargetResolution, at least 1. The content size is columns × BarHeight by rows ×
		/// BarHeight, truncated to whole units. Example: 250 per module on a 10x10 symbol gives
		/// 2500 by 2500.
		/// </summary>
		protected override SizeF CalculateContentSize()
		{
			SizeF result = new SizeF(0f, 0f);
			int columns = symbol.SymbolColumns;
			int rows = symbol.SymbolRows;
			maximumWidth = base.BarHeight;
			if (base.Resolution != -1)
			{
				maximumWidth = maximumWidth * TargetResolution / (double)base.Resolution;
			}
			if (maximumWidth < 1.0)
			{
				maximumWidth = 1.0;
			}
			minimumWidth = (double)columns * base.BarHeight;
			result.Width = (float)(int)minimumWidth;
			result.Height = (float)(int)((double)rows * base.BarHeight);
			return result;
		}

		/// <summary>
		/// Draws each region's finder pattern at its corner and its data modules one module in; the
		/// data offsets step through the modules grid by RegionRows and RegionColumns.
		/// </summary>
		protected override void DrawBarcode(IDrawingDevice device, Color color)
		{
			int regionRows = GetRegionRows(symbol.RegionCount);
			int regionColumns = symbol.RegionCount / regionRows;
			double x = 0.0 * maximumWidth;
			double y = 0.0 * base.BarHeight;
			for (int i = 0; i < regionRows; i++)
			{
				x = 0.0 * base.BarHeight;
				for (int j = 0; j < regionColumns; j++)
				{
					DrawFinderPattern(device, color, x, y);
					DrawRegionData(device, color, x + base.BarHeight, y + maximumWidth, i * symbol.RegionRows, j * symbol.RegionColumns);
					x += (double)(symbol.RegionColumns + 2) * base.BarHeight;
				}
				y += (double)(symbol.RegionColumns + 2) * maximumWidth;
			}
		}

		/// <summary>
		/// Paints the region border: a solid bottom row and left column, with alternating modules
		/// along the top row and right column. Each module is a BarHeight by maximumWidth
		/// rectangle.
		/// </summary>
		private void DrawFinderPattern(IDrawingDevice device, Color color, double x, double y)
		{
			double left = x;
			double top = y;
			double right = x + (double)(symbol.RegionColumns + 1) * base.BarHeight;
			double bottom = y + (double)(symbol.RegionRows + 1) * maximumWidth;
			for (int i = 0; i <= symbol.RegionColumns + 1; i++)
			{
				if ((i & 1) == 0)
				{
					DrawRectangle(device, color, x, top, x + base.BarHeight, top + maximumWidth);
				}
				DrawRectangle(device, color, x, bottom, x + base.BarHeight, bottom + maximumWidth);
				x += base.BarHeight;
			}
			for (int j = 1; j <= symbol.RegionRows; j++)
			{
				y += maximumWidth;
				DrawRectangle(device, color, left, y, left + base.BarHeight, y + maximumWidth);
				if ((j & 1) != 0)
				{
					DrawRectangle(device, color, right, y, right + base.BarHeight, y + maximumWidth);
				}
			}
		}

		/// <summary>
		/// Fills a rectangle for each module set to true; false and unplaced modules stay blank.
		/// </summary>
		private void DrawRegionData(IDrawingDevice device, Color color, double x, double y, int rowOffset, int columnOffset)
		{
			for (int i = 0; i < symbol.RegionRows; i++)
			{
				for (int j = 0; j < symbol.RegionColumns; j++)
				{
					bool? module = modules[i + rowOffset, j + columnOffset];
					if (module.GetValueOrDefault() && module.HasValue)
					{
						double left = x + (double)j * base.BarHeight;
						double top = y + (double)i * maximumWidth;
						DrawRectangle(device, color, left, top, left + base.BarHeight, top + maximumWidth);
					}
				}
			}
		}

		/// <summary>
		/// Character tables for the Data Matrix modes; 255 marks a byte a mode cannot hold.
		/// </summary>
		private static class CharacterEncoding
		{
			public const byte MaxAscii = 127;

			public const byte ExtendedOffset = 128;

			public const byte Space = 32;

			public const byte DigitZero = 48;

			public const byte DigitNine = 57;

			public const byte LowerA = 97;

			public const byte LowerZ = 122;

			public const byte UpperA = 65;

			public const byte UpperZ = 90;

			/// <summary>
			/// 241 is checked before other extended bytes so that FNC1 gets its own class.
			/// </summary>
			public static CharClass GetCharClass(byte value)
			{
				if (value > 127)
				{
					if (value == 241)
					{
						return CharClass.Fnc1;
					}
					return CharClass.Extended;
				}
				if (value >= 48 && value <= 57)
				{
					return CharClass.Digit;
				}
				if (value >= 97 && value <= 122)
				{
					return CharClass.LowerCase;
				}
				if (value >= 65 && value <= 90)
				{
					return CharClass.UpperCase;
				}
				return CharClass.Punctuation;
			}

			public static bool IsDigit(byte value)
			{
				return value >= 48 && value <= 57;
			}

			/// <summary>
			/// X12 values are carriage return 0, '*' 1, '&gt;' 2, space 3, digits 4..13 and
			/// upper-case letters 14..39. Example: '0' is 48 - 44 = 4, and 'A' is 65 - 51 = 14.
			/// </summary>
			public static byte GetX12Value(byte value)
			{
				switch (GetCharClass(value))
				{
				case CharClass.Digit:
					return (byte)(value - 44);
				case CharClass.UpperCase:
					return (byte)(value - 51);
				default:
					switch (value)
					{
					case 32:
						return 3;
					case 42:
						return 1;
					case 13:
						return 0;
					case 62:
						return 2;
					default:
						return byte.MaxValue;
					}
				}
			}

			/// <summary>
			/// Accepts bytes 32..94 and keeps their low six bits. Example: '@' is 0, 'A' is 1, and
			/// space stays 32.
			/// </summary>
			public static byte GetEdifactValue(byte value)
			{
				if (value < 32 || value > 94)
				{
					return byte.MaxValue;
				}
				return (byte)(value & 0x3F);
			}

			/// <summary>
			/// Returns the value within the character set chosen by GetShiftIndex; C40 and Text
			/// swap the upper-case and lower-case ranges. Aliases 155 and 158 map to 27 and 30, and
			/// other bytes above 127 throw. Example: 'A' is 14 in C40 and 1 in Text.
			/// </summary>
			public static byte GetEncodedValue(DataMatrixEcc200EncodingMode mode, byte value)
			{
				if (mode == DataMatrixEcc200EncodingMode.X12)
				{
					return GetX12Value(value);
				}
				if (value < 32)
				{
					return value;
				}
				if (value == 32)
				{
					return 3;
				}
				if (value < 48)
				{
					return (byte)(value - 33);
				}
				if (value < 58)
				{
					return (byte)(value - 44);
				}
				if (value < 65)
				{
					return (byte)(value - 43);
				}
				if (value < 91)
				{
					return (byte)((mode == DataMatrixEcc200EncodingMode.C40) ? (value - 51) : (value - 64));
				}
				if (value < 96)
				{
					return (byte)(value - 69);
				}
				if (value == 96)
				{
					return 0;
				}
				if (value < 123)
				{
					return (byte)((mode == DataMatrixEcc200EncodingMode.C40) ? (value - 96) : (value - 83));
				}
				if (value < 128)
				{
					return (byte)(value - 96);
				}
				if (value == 155 || value == 158)
				{
					return (byte)(value - 128);
				}
				throw new ArgumentOutOfRangeException("value");
			}

			/// <summary>
			/// 0 means the basic set and 1 to 3 name a shift set; X12 has only one set. Control
			/// bytes use set 1 and punctuation set 2. Set 3 holds the letter case the mode does not
			/// keep in its basic set, plus the backquote and bytes 123..127.
			/// </summary>
			public static byte GetShiftIndex(DataMatrixEcc200EncodingMode mode, byte value)
			{
				if (mode == DataMatrixEcc200EncodingMode.X12)
				{
					return 0;
				}
				if (value < 32)
				{
					return 1;
				}
				if (value == 32)
				{
					return 0;
				}
				if (value < 48)
				{
					return 2;
				}
				if (value < 58)
				{
					return 0;
				}
				if (value < 65)
				{
					return 2;
				}
				if (value < 91)
				{
					return (byte)((mode == DataMatrixEcc200EncodingMode.C40) ? 0 : 3);
				}
				if (value < 96)
				{
					return 2;
				}
				if (value == 96)
				{
					return 3;
				}
				if (value < 123)
				{
					return (byte)((mode == DataMatrixEcc200EncodingMode.C40) ? 3 : 0);
				}
				if (value == 155 || value == 158)
				{
					return 2;
				}
				return 3;
			}

			/// <summary>
			/// Builds the values for one byte. FNC1 becomes alias 155, which X12 rejects. An
			/// extended byte is allowed only in C40 and Text; it is preceded by shift 2 and the
			/// upper shift value, then reduced by 128. A shift value from ShiftValues precedes the
			/// character value when needed. Example: 'a' in C40 gives 2, then 1.
			/// </summary>
			public static byte[] GetEncodedSequence(DataMatrixEcc200EncodingMode mode, byte value)
			{
				List<byte> list = new List<byte>();
				if (value == 241)
				{
					if (mode == DataMatrixEcc200EncodingMode.X12)
					{
						throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
					}
					value = 155;
				}
				else if (value > 127)
				{
					if (mode != DataMatrixEcc200EncodingMode.C40 && mode != DataMatrixEcc200EncodingMode.Text)
					{
						throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
					}
					list.Add(DataMatrixConstants.ShiftValues[2]);
					list.Add(GetEncodedValue(mode, 158));
					value = (byte)(value - 128);
				}
				byte shift = GetShiftIndex(mode, value);
				if (shift > 0)
				{
					list.Add(DataMatrixConstants.ShiftValues[shift]);
				}
				list.Add(GetEncodedValue(mode, value));
				return list.ToArray();
			}
		}

		private enum CharClass
		{
			None,
			Digit,
			UpperCase,
			LowerCase,
			Punctuation,
			Extended,
			Fnc1
		}

		/// <summary>
		/// One run of encodedData bytes in a single mode. Codewords holds the mode's value count,
		/// and EstimatedCost is set only for forced modes.
		/// </summary>
		private struct EncodingSegment
		{
			public DataMatrixEcc200EncodingMode Mode;

			public int Start;

			public int Count;

			public int Codewords;

			public int EstimatedCost;

			public EncodingSegment(DataMatrixEcc200EncodingMode mode, int start, int count)
			{
				Mode = mode;
				Start = start;
				Count = count;
				Codewords = 0;
				EstimatedCost = 0;
			}

			public EncodingSegment(DataMatrixEcc200EncodingMode mode, int start, int count, int codewords, int estimatedCost)
			{
				Mode = mode;
				Start = start;
				Count = count;
				Codewords = codewords;
				EstimatedCost = estimatedCost;
			}
		}

		/// <summary>
		/// One table row: full size in modules, data and error codeword counts, interleaved block
		/// count, data regions, and the rows and columns of each region's data area. Example: 32x32
		/// has 4 regions of 14x14, since 2 × (14 + 2) = 32.
		/// </summary>
		internal struct SymbolInfo
		{
			public int SymbolRows;

			public int SymbolColumns;

			public int DataCodewords;

			public int ErrorCodewords;

			public int BlockCount;

			public int RegionCount;

			public int RegionRows;

			public int RegionColumns;

			public SymbolInfo(int symbolRows, int symbolColumns, int dataCodewords, int errorCodewords, int blockCount, int regionCount, int regionRows, int regionColumns)
			{
				SymbolRows = symbolRows;
				SymbolColumns = symbolColumns;
				DataCodewords = dataCodewords;
				ErrorCodewords = errorCodewords;
				BlockCount = blockCount;
				RegionCount = regionCount;
				RegionRows = regionRows;
				RegionColumns = regionColumns;
			}
		}

		protected static class DataMatrixConstants
		{
			public const byte Fnc1Value = 241;

			public const byte Macro05Value = 245;

			public const byte Macro06Value = 246;

			public const byte StructuredAppendHeader = 233;

			public const byte UnlatchCodeword = 254;

			public const byte PadCodeword = 129;

			public const byte UpperShiftCodeword = 235;

			public const byte AsciiFnc1Codeword = 232;

			public const byte Macro05Codeword = 236;

			public const byte Macro06Codeword = 237;

			public const byte EdifactEscapeValue = 158;

			public const byte Fnc1Alias = 155;

			public const byte NullValue = 0;

			public const byte InvalidValue = byte.MaxValue;

			public const byte LatchC40Codeword = 230;

			public const byte LatchBase256Codeword = 231;

			public const byte LatchX12Codeword = 238;

			public const byte LatchTextCodeword = 239;

			public const byte LatchEdifactCodeword = 240;

			public const byte UnlatchAlias = 254;

			public const byte EdifactUnlatchValue = 31;

			public const byte ScramblingMultiplier = 149;

			public const byte PadScrambleValue = 253;

			public const byte MaxByteValue = byte.MaxValue;

			public const byte Base256LengthThreshold = 249;

			public const byte EdifactMask = 63;

			public const byte MaxValueAlias = byte.MaxValue;

			/// <summary>
			/// Indexed by GetShiftIndex: shift sets 1..3 are written as values 0..2. Index 0 holds
			/// 255 because it is never written.
			/// </summary>
			public static byte[] ShiftValues = new byte[4]
			{
				byte.MaxValue,
				0,
				1,
				2
			};

			public const int MaxPayloadLength = 2178;

			public const int MaxRegionCount = 16;

			public const int MaxLookaheadLength = 50;

			/// <summary>
			/// The first 24 entries are squares of growing size and the last six are rectangles;
			/// SelectSymbol and RectangularAuto rely on that order.
			/// </summary>
			internal static SymbolInfo[] SymbolSizes = new SymbolInfo[30]
			{
				new SymbolInfo(10, 10, 3, 5, 1, 1, 8, 8),
				new SymbolInfo(12, 12, 5, 7, 1, 1, 10, 10),
				new SymbolInfo(14, 14, 8, 10, 1, 1, 12, 12),
				new SymbolInfo(16, 16, 12, 12, 1, 1, 14, 14),
				new SymbolInfo(18, 18, 18, 14, 1, 1, 16, 16),
				new SymbolInfo(20, 20, 22, 18, 1, 1, 18, 18),
				new SymbolInfo(22, 22, 30, 20, 1, 1, 20, 20),
				new SymbolInfo(24, 24, 36, 24, 1, 1, 22, 22),
				new SymbolInfo(26, 26, 44, 28, 1, 1, 24, 24),
				new SymbolInfo(32, 32, 62, 36, 1, 4, 14, 14),
				new SymbolInfo(36, 36, 86, 42, 1, 4, 16, 16),
				new SymbolInfo(40, 40, 114, 48, 1, 4, 18, 18),
				new SymbolInfo(44, 44, 144, 56, 1, 4, 20, 20),
				new SymbolInfo(48, 48, 174, 68, 1, 4, 22, 22),
				new SymbolInfo(52, 52, 204, 84, 2, 4, 24, 24),
				new SymbolInfo(64, 64, 280, 112, 2, 16, 14, 14),
				new SymbolInfo(72, 72, 368, 144, 4, 16, 16, 16),
				new SymbolInfo(80, 80, 456, 192, 4, 16, 18, 18),
				new SymbolInfo(88, 88, 576, 224, 4, 16, 20, 20),
				new SymbolInfo(96, 96, 696, 272, 4, 16, 22, 22),
				new SymbolInfo(104, 104, 816, 336, 6, 16, 24, 24),
				new SymbolInfo(120, 120, 1050, 408, 6, 36, 18, 18),
				new SymbolInfo(132, 132, 1304, 496, 8, 36, 20, 20),
				new SymbolInfo(144, 144, 1558, 620, 10, 36, 22, 22),
				new SymbolInfo(8, 18, 5, 7, 1, 1, 6, 16),
				new SymbolInfo(8, 32, 10, 11, 1, 2, 6, 14),
				new SymbolInfo(12, 26, 16, 14, 1, 1, 10, 24),
				new SymbolInfo(12, 36, 22, 18, 1, 2, 10, 16),
				new SymbolInfo(16, 36, 32, 24, 1, 2, 14, 16),
				new SymbolInfo(16, 48, 49, 28, 1, 2, 14, 22)
			};
		}
	}
}
