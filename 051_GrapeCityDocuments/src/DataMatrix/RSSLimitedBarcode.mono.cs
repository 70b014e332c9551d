/*
 * Turns a numeric string of up to 14 digits into 42 element widths stored in fallbackData, and
 * draws them as one row of bars; the other classes in this document inherit this encoding.
 * Validate pads or trims the input to 14 digits and splits the number into four values. It encodes
 * each value as eight widths through truncEncodeBlock, which relies on ComputeWidths and
 * Combinations, then folds their weighted sums into a parity and writes two five-wide counter
 * blocks from it. CalculateAutoHeight, CalculateContentSize and DrawBarcode then size and paint
 * the widths. Throughout, BarHeight is the width of one module, and DrawBarcode reads the
 * fallbackData that Validate fills.
 */
using GrapeCity.Documents.Barcode;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

namespace GrapeCity.Documents.DataMatrix
{
	internal class DataBarBase : BarCodeRendererBase
	{
		/// <summary>
		/// Display text built by Validate; while it is null, DisplayText falls back to the base
		/// value.
		/// </summary>
		private string _text;

		#region DataBarBase methods

		/// <summary>
		/// Writes value as eight widths at pattern[offset..offset+7] and returns their weighted sum
		/// for the parity. The group's Offset is removed and the rest is split by Modulus;
		/// isReverse picks the inner table and swaps which part is the quotient. Example: outer
		/// value 200 falls in the 161..960 group, so 39 gives weight 3 (widths from 10 modules, max
		/// 6) and value 9 (widths from 6 modules, max 3).
		/// </summary>
		private int truncEncodeBlock(byte[] pattern, int offset, int value, bool isReverse, bool pushParityLeft, int patternIndex)
		{
			ChecksumSubset block = ChecksumSubset.FindSubset((short)value, isReverse ? ChecksumSubset.InnerSubsets : ChecksumSubset.OuterSubsets);

			int weight = value - block.Offset;
			if (isReverse)
				weight %= block.Modulus;
			else
				weight /= block.Modulus;

			value -= block.Offset;
			if (isReverse)
				value /= block.Modulus;
			else
				value %= block.Modulus;

			int[] oddBlocks = ComputeWidths(weight, block.Width, 4, block.Bars, !isReverse);
			int[] evenBlocks = ComputeWidths(value, block.OddWidth, 4, block.OddBars, isReverse);
			int n = 0;

			// patternIndex is 1-based and picks the _elementWidth row; weights follow the
			// oddBlocks/evenBlocks order, not the written order, so a mirrored write gives the
			// same sum.
			int elementWidthIdx = patternIndex - 1;
			int wordTotalIdx = 0;
			for (int idx = 0; idx < 4; idx++)
			{
				// pushParityLeft writes odd/even pairs from the first width; otherwise it writes
				// even/odd pairs from the last width, mirroring the block.
				if (pushParityLeft)
				{
					pattern[offset++] = (byte)oddBlocks[idx];
					pattern[offset++] = (byte)evenBlocks[idx];
				}
				else
				{
					pattern[offset++] = (byte)evenBlocks[3 - idx];
					pattern[offset++] = (byte)oddBlocks[3 - idx];
				}
				n += oddBlocks[idx] * _elementWidth[elementWidthIdx, wordTotalIdx++];
				n += evenBlocks[idx] * _elementWidth[elementWidthIdx, wordTotalIdx++];
			}
			return n;
		}

		/// <summary>
		/// Copies one _counter row of five widths, in table order when checkFinder is true and
		/// mirrored otherwise.
		/// </summary>
		private void encodeCounterBlock(byte[] pattern, int offset, int value, bool checkFinder)
		{
			for (int i = 0; i < 5; i++)
			{
				pattern[offset++] = _counter[value, checkFinder ? i : 4 - i];
			}
		}
		#endregion

		#region BarCodeRendererBase overrides

		/// <summary>
		/// Throws BarCodeException with BadValue for non-digit input or a leading digit other than
		/// 0 or 1, and TooBigValue for more than 14 plain digits or an out-of-range number.
		/// </summary>
		protected override void Validate()
		{
			base.Validate();

			string eciNo = Encoding.GetString(encodedData);
			Match mc = null;
			// Leading 0 or 1, a literal 1, then 13-14 digits: the first digit and the tail are
			// joined and cut to 14, e.g. "0112345678901231" gives "01234567890123".
			if ((mc = Regex.Match(eciNo, "^([01])1([0-9]{13,14})$")).Success)
			{
				eciNo = mc.Groups[1].Value + mc.Groups[2].Value;
				if (eciNo.Length > 14)
					eciNo = eciNo.Substring(0, 14);
			}
			else if (Regex.IsMatch(eciNo, "^[0-9]+$"))
			{
				if (eciNo.Length > 14)
					throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
				// Left-pads to 14 digits, e.g. "123" becomes "00000000000123".
				eciNo = "00000000000000" + eciNo;
				eciNo = eciNo.Substring(eciNo.Length - 14);
				if (eciNo[0] != '0' && eciNo[0] != '1')
					throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
			}
			else
				throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);

			// Width layout: 0-7 uiOuter1, 8-12 first counter, 13-20 uiOuter2, 21-28 uiInner2,
			// 29-33 second counter, 34-41 uiInner1.
			fallbackData = new byte[42];

			long value = long.Parse(eciNo);
			if (Gs1Mode)
				value += 10000000000000;
			// 4537077 is 2841 * 1597, the value counts of OuterSubsets (0..2840) and InnerSubsets
			// (0..1596). Staying below its square keeps uiOuter1 and uiInner1 at most 2840 and
			// uiOuter2 and uiInner2 at most 1596, so FindSubset always finds a group.
			if (value >= 4537077L * 4537077L)
				throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);

			int uiOuter = (int)(value / 4537077);
			int uiInner = (int)(value % 4537077);
			int uiOuter1 = uiOuter / 1597;
			int uiOuter2 = uiOuter % 1597;
			int uiInner1 = uiInner / 1597;
			int uiInner2 = uiInner % 1597;

			int parity = (
				  0 +
				+ truncEncodeBlock(fallbackData, 0, uiOuter1, false, true, 1)
				+ truncEncodeBlock(fallbackData, 13, uiOuter2, true, false, 2)
				+ truncEncodeBlock(fallbackData, 34, uiInner1, false, false, 3)
				+ truncEncodeBlock(fallbackData, 21, uiInner2, true, true, 4)
				) % 79;
			// Skips two values, so parity spans 0..80 with 8 and 72 unused; a sum of 8 becomes 9
			// (counter rows 1 and 0), 71 becomes 73 (rows 8 and 1).
			if (parity >= 8)
				parity++;
			if (parity >= 72)
				parity++;

			// parity / 9 and parity % 9 each fall in 0..8, one row of the nine-row _counter table.
			encodeCounterBlock(fallbackData, 8, parity / 9, true);
			encodeCounterBlock(fallbackData, 29, parity % 9, false);

			// Shows the first digit with "1" in parentheses, then the other 13 digits and the
			// digit from CheckDigit, e.g. "01234567890123" gives "(01)1234567890123" plus that
			// digit.
			if (!string.IsNullOrEmpty(eciNo))
				_text = "(" + eciNo[0] + "1)" + eciNo.Substring(1) + CheckDigit.ComputeCheckDigit(eciNo);
		}

		public override string DisplayText => _text ?? base.DisplayText;

		private double CheckModuleSize()
		{
			return (Gs1Composite == 0) ? 96 : 101;
		}

		/// <summary>
		/// BarHeight starts at 250 and may be rescaled for Resolution. It then only grows, to
		/// MinimumSize.Width / modules (48000 / 96 = 500). A width of -1 skips this step, and any
		/// other negative width counts as 0.
		/// </summary>
		protected override void CalculateAutoHeight()
		{
			double iModule = CheckModuleSize();
			BarHeight = 250.0;

			if (Resolution != -1)
				ApplyDpiScaling();

			double newDPPI;
			double ctrl1 = MinimumSize.Width;
			if (ctrl1 < 0)
				ctrl1 = 0;

			if (MinimumSize.Width != -1.0f)
				newDPPI = (ctrl1 * 10.0) / iModule / 10.0;
			else
				newDPPI = BarHeight;

			BarHeight = (newDPPI < BarHeight) ? BarHeight : newDPPI;
		}

		/// <summary>
		/// maximumWidth is BarHeight converted to TargetResolution and at least 1; ScaleFactor, the
		/// height, defaults to 33 (34 with a composite) times it and is floored at 10 (11).
		/// </summary>
		protected override SizeF CalculateContentSize()
		{
			double iModule = CheckModuleSize();
			int iDataRow = (Gs1Composite != 0) ? 1 : 0;
			minimumWidth = iModule * BarHeight;
			double iWidth = minimumWidth;

			maximumWidth = BarHeight;
			if (Resolution != -1)
				maximumWidth = maximumWidth * TargetResolution / Resolution;

			if (maximumWidth < 1.0)
				maximumWidth = 1.0;

			if (ScaleFactor == -1)
				ScaleFactor = (maximumWidth * (33 + iDataRow));

			if (ScaleFactor < (maximumWidth * (10 + iDataRow)))
				ScaleFactor = maximumWidth * (10 + iDataRow);

			double iHeight = ScaleFactor;
			return new SizeF((int)iWidth, (int)iHeight);
		}

		/// <summary>
		/// Guard at module 1, the 42 widths alternating space and bar from module 2, a one-module
		/// gap, then a closing guard. Outer blocks take 16 modules and inner blocks and counters 15
		/// each, so the total is 1 + 1 + 92 + 1 + 1 = 96 modules.
		/// </summary>
		protected override void DrawBarcode(IDrawingDevice g, Color color)
		{
			double iHeight = ScaleFactor;
			double scaleLeft = 0;
			// With a composite, baseTop is added to every x, shifting the symbol five modules
			// right, and the bars start at ScalePercent(BarHeight); spaces then get marks in the
			// band above through DrawBarClipped.
			double baseTop = (Gs1Composite == 0) ? 0 : BarHeight * 5;
			double startroll = (Gs1Composite == 0) ? 0 : ScalePercent(BarHeight);
			double barRight = BarHeight;

			DrawRectangle(g, color, scaleLeft + barRight + baseTop, startroll, scaleLeft + barRight + ScalePercent(BarHeight) + baseTop, iHeight);

			barRight += BarHeight;

			bool isBlack = false;

			// Total module count of all widths, passed to DrawBarClipped along with the running
			// module index.
			int offset = fallbackData.Sum(p => (int)p);
			int index = 0;

			for (int iStep = 0, l = fallbackData.Length; iStep < l; iStep++)
			{
				byte iDrawCount = fallbackData[iStep];
				if (isBlack)
				{
					DrawRectangle(g, color, scaleLeft + barRight + baseTop, startroll, scaleLeft + barRight + ScalePercent(BarHeight * iDrawCount) + baseTop, iHeight);
				}
				else if (Gs1Composite != 0)
				{
					int h_short = 2;
					int h_extend = 2;
					// Within the counters (widths 8-12 and 29-32) a space is marked one module at
					// a time on even positions only; other spaces get one mark over their full
					// width.
					if (((iStep >= 8) && (iStep < 13)) || ((iStep >= 29) && (iStep < 33)))
					{
						double scaleleft2 = barRight;
						for (int iStep2 = 0; iStep2 < iDrawCount; iStep2++)
						{
							if ((iStep2 % 2) == 0)
							{
								DrawBarClipped(g, color, scaleLeft + scaleleft2 + baseTop, startroll - ScalePercent(BarHeight), scaleLeft + scaleleft2 + ScalePercent(BarHeight) + baseTop, startroll, offset, index + iStep2, 1, h_short, h_extend);
							}

							scaleleft2 += ScalePercent(BarHeight);
						}
					}
					else
					{
						DrawBarClipped(g, color, scaleLeft + barRight + baseTop, startroll - ScalePercent(BarHeight), scaleLeft + barRight + ScalePercent(BarHeight * iDrawCount) + baseTop, startroll, offset, index, iDrawCount, h_short, h_extend);
					}
				}
				barRight += BarHeight * iDrawCount;
				index += iDrawCount;
				isBlack = !isBlack;
			}

			barRight += BarHeight;
			DrawRectangle(g, color, scaleLeft + barRight + baseTop, startroll, scaleLeft + barRight + ScalePercent(BarHeight) + baseTop, iHeight);
		}

		/// <summary>
		/// Computes n choose r exactly in int by multiplying from n down past the larger
		/// denominator and dividing by 1, 2, ... along the way; k consecutive factors are always
		/// divisible by k!. Example (5, 2): 5 / 1 = 5, then 5 * 4 / 2 = 10.
		/// </summary>
		private static int Combinations(int n, int r)
		{
			int minDenom, maxDenom;
			if (n - r > r)
			{
				minDenom = r;
				maxDenom = n - r;
			}
			else
			{
				minDenom = n - r;
				maxDenom = r;
			}

			int result = 1;
			int j = 1;
			for (int i = n; i > maxDenom; i--)
			{
				result *= i;
				if (j <= minDenom)
				{
					result /= j;
					j++;
				}
			}
			for (; j <= minDenom; j++)
				result /= j;

			return result;
		}

		/// <summary>
		/// Unranks value into widths that sum to modules, each at most maxWidth. Each element
		/// except the last tries widths 1, 2, ... and subtracts the count of patterns the rest can
		/// form, until value would go negative. The last element takes the remaining modules.
		/// </summary>
		internal static int[] ComputeWidths(int value, int modules, int elements, int maxWidth, bool noNarrow)
		{
			int[] widths = new int[elements];
			int narrowMask = 0;
			int bar = 0;
			for (; bar < elements - 1; bar++)
			{
				int elementWidth = 1;
				int subValue;
				// A bit is set when an element starts at width 1 and cleared when it widens, so 0
				// means no element so far is 1 wide.
				narrowMask |= 1 << bar;
				while (true)
				{
					subValue = Combinations(modules - elementWidth - 1, elements - bar - 2);
					if (!noNarrow && narrowMask == 0 && modules - elementWidth - (elements - bar - 1) >= elements - bar - 1)
						subValue -= Combinations(modules - elementWidth - (elements - bar), elements - bar - 2);

					if (elements - bar - 1 > 1)
					{
						int lessValue = 0;
						// Drops the patterns whose widest remaining element would exceed maxWidth;
						// with one element left, the single overwide case is subtracted instead.
						for (int widest = modules - elementWidth - (elements - bar - 2); widest > maxWidth; widest--)
							lessValue += Combinations(modules - elementWidth - widest - 1, elements - bar - 3);
						subValue -= lessValue * (elements - 1 - bar);
					}
					else if (modules - elementWidth > maxWidth)
					{
						subValue--;
					}

					value -= subValue;
					if (value < 0)
						break;

					elementWidth++;
					narrowMask &= ~(1 << bar);
				}
				value += subValue;
				modules -= elementWidth;
				widths[bar] = elementWidth;
			}
			widths[bar] = modules;
			return widths;
		}

		/// <summary>
		/// Weights for the eight widths of a block, with the row chosen by patternIndex.
		/// </summary>
		private static int[,] _elementWidth =
			{ { 1,  3,  9, 27,   2,  6, 18, 54 }
			, { 4, 12, 36, 29,   8, 24, 72, 58 }
			, { 16, 48, 65, 37,  32, 17, 51, 74 }
			, { 64, 34, 23, 69,  49, 68, 46, 59 }
			};
		/// <summary>
		/// Nine counter patterns of five widths, each summing to 15 modules.
		/// </summary>
		private static byte[,] _counter =
			{ { 3, 8, 2, 1, 1 }
			, { 3, 5, 5, 1, 1 }
			, { 3, 3, 7, 1, 1 }
			, { 3, 1, 9, 1, 1 }
			, { 2, 7, 4, 1, 1 }
			, { 2, 5, 6, 1, 1 }
			, { 2, 3, 8, 1, 1 }
			, { 1, 5, 7, 1, 1 }
			, { 1, 3, 9, 1, 1 }
			};

		public DataBarBase()
		{
		}

		private class ChecksumSubset
		{
			public ChecksumSubset(short maxValue, short modulus, short width, short oddWidth, short bars, short oddBars)
			{
				MaxValue = maxValue;
				Modulus = modulus;
				Width = width;
				Bars = bars;
				OddWidth = oddWidth;
				OddBars = oddBars;
			}

			/// <summary>
			/// Returns the first group whose MaxValue is at least value and sets its Offset to the
			/// previous MaxValue + 1 (0 for the first). Entries are static and shared, so Offset
			/// holds the latest lookup. Returns null above the last MaxValue.
			/// </summary>
			static public ChecksumSubset FindSubset(short value, ChecksumSubset[] list)
			{
				short off = 0;
				foreach (ChecksumSubset b in list)
				{
					if (value <= b.MaxValue)
					{
						b.Offset = off;
						return b;
					}
					off = (short)(b.MaxValue + 1);
				}
				return null;
			}

			public short MaxValue;
			public short Offset;
			public short Modulus;
			public short Width;
			public short Bars;
			public short OddWidth;
			public short OddBars;

			/// <summary>
			/// Width + OddWidth is 16 in every outer group and 15 in every inner group.
			/// </summary>
			static public ChecksumSubset[] OuterSubsets =
			{
			  new ChecksumSubset(  160,   1, 12, 4,  8, 1),
			  new ChecksumSubset(  960,  10, 10, 6,  6, 3),
			  new ChecksumSubset( 2014,  34,  8, 8,  4, 5),
			  new ChecksumSubset( 2714,  70,  6,10,  3, 6),
			  new ChecksumSubset( 2840, 126,  4,12,  1, 8),
			};
			static public ChecksumSubset[] InnerSubsets =
			{
			  new ChecksumSubset(  335,   4,  5,10,  2, 7),
			  new ChecksumSubset( 1035,  20,  7, 8,  4, 5),
			  new ChecksumSubset( 1515,  48,  9, 6,  6, 3),
			  new ChecksumSubset( 1596,  81, 11, 4,  8, 1),
			};
		}
		#endregion
	}
}
