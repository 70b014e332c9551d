/*
 * Turns a 13–14 digit value into 42 element widths and draws them as one row. PrepareValue
 * normalises the value to 14 digits and splits the number into four parts. Column converts each
 * part into 8 widths at positions 0, 13, 34 and 21 and adds up a weighted checksum. Width then
 * fills the two 5-width groups at 8 and 29 from that checksum. DecodeElbisWord, Permutation and
 * the EncodingGroup tables supply the number-to-width conversion, and the derived classes reuse
 * RawBytes with other layouts.
 */
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class Rss14Barcode : BarcodeBase
	{
		private string humanReadableLabel;

		private int Column(byte[] buf, int pos, int val, bool inside, bool orderLeftToRight, int dataNo)
		{
			// Inside parts use InsideDatas and outside parts use OutsideDatas. GetGroup also sets
			// the group's RangeFrom, which the next lines rely on.
			var group = EncodingGroup.GetGroup((short)val, inside ? EncodingGroup.InsideDatas : EncodingGroup.OutsideDatas);

			int odd = val - group.RangeFrom;
			// The offset is split by Subset, with inside and outside swapping quotient and
			// remainder. For example, inside value 400 falls in the second group (336–1035, subset
			// 20), giving an offset of 64, so odd = 4 and even = 3.
			odd = inside ? odd % group.Subset : odd / group.Subset;
			int even = val - group.RangeFrom;
			even = inside ? even / group.Subset : even % group.Subset;
			int[] a = DecodeElbisWord(odd, group.OddModules, 4, group.OddElements, !inside);
			int[] b = DecodeElbisWord(even, group.EvenModules, 4, group.EvenElements, inside);

			int sum = 0;
			int k = dataNo - 1;
			int m = 0;

			// The widths are written interleaved as a0 b0 a1 b1…, or b3 a3 b2 a2… when the order
			// is reversed. The checksum weights always follow the a0 b0 order, using row dataNo −
			// 1.
			for (int p = 0; p < 4; p++)
			{
				if (orderLeftToRight)
				{
					buf[pos++] = (byte)a[p];
					buf[pos++] = (byte)b[p];
				}
				else
				{
					buf[pos++] = (byte)b[3 - p];
					buf[pos++] = (byte)a[3 - p];
				}
				sum += a[p] * finderPatterns[k, m++];
				sum += b[p] * finderPatterns[k, m++];
			}
			return sum;
		}

		private void Width(byte[] buf, int pos, int val, bool orderLeftToRight)
		{
			// Copies row val of finderModulesC, either forward or reversed.
			for (int i = 0; i < 5; i++)
				buf[pos++] = finderModulesC[val, orderLeftToRight ? i : 4 - i];
		}

		protected override void PrepareValue()
		{
			base.PrepareValue();

			string value = Encoding.GetString(EncodedBytes);
			Match e;

			// Takes a leading 0 or 1, then a '1', then 13–14 digits, and keeps the first digit
			// plus the rest. For example, "0112345678901231" becomes "012345678901231", which is
			// cut to "01234567890123".
			if ((e = Regex.Match(value, "^([01])1([0-9]{13,14})$")).Success)
			{
				value = e.Groups[1].Value + e.Groups[2].Value;

				if (value.Length > 14)
					value = value.Substring(0, 14);
			}
			else
				if (Regex.IsMatch(value, "^[0-9]+$"))
				{
					if (value.Length > 14)
						throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
					// Left-pads with zeros to 14 digits, so "123" becomes "00000000000123".
					value = "00000000000000" + value;
					value = value.Substring(value.Length - 14);
					if (value[0] != '0' && value[0] != '1')
						throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
				}
				else
					throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);

			RawBytes = new byte[42];

			long label = long.Parse(value);
			if (CompositeSymbolUsed)
				label += 10000000000000L;
			if (label >= 4537077L * 4537077L)
				throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);

			// Despite the names, divisorL is the quotient and divisorH the remainder. Each is
			// split again by 1597. For example, label 4537078 gives the parts 0, 1, 0 and 1.
			int divisorL = (int)(label / 4537077);
			int divisorH = (int)(label % 4537077);

			int divisorLH = divisorL / 1597;
			int modulusLH = divisorL % 1597;
			int divisorHH = divisorH / 1597;
			int modulusHH = divisorH % 1597;

			// The four 8-width columns and the two 5-width groups fill all 42 slots exactly once.
			int checkSum = 0;
			checkSum += Column(RawBytes, 0, divisorLH, false, true, 1);
			checkSum += Column(RawBytes, 13, modulusLH, true, false, 2);
			checkSum += Column(RawBytes, 34, divisorHH, false, false, 3);
			checkSum += Column(RawBytes, 21, modulusHH, true, true, 4);

			// The checksum is reduced to 0–78, then shifted past 8 and past 72, so 8 becomes 9 and
			// 71 becomes 73. The result (0–80) splits into two row indexes, 0–8, for
			// finderModulesC.
			checkSum %= 79;
			if (checkSum >= 8)
				checkSum++;
			if (checkSum >= 72)
				checkSum++;
			Width(RawBytes, 8, checkSum / 9, true);
			Width(RawBytes, 29, checkSum % 9, false);

			if (!string.IsNullOrEmpty(value))
				humanReadableLabel = "(" + value[0] + "1)" + value.Substring(1) + EanCheckDigit.GetCheckDigit(value);
		}

		public override string Label
		{
			// Falls back to the base label until PrepareValue has run.
			get { return humanReadableLabel ?? base.Label; }
		}

		private double TotalModules()
		{
			return GS1CompositeType == GS1CompositeType.None ? 96 : 101;
		}

		protected override void ComputeModules()
		{
			double totalModules = TotalModules();
			InnerModuleSize = 250;
			if (DpiX != -1)
				ApplyDpiScaling();
			double clipWidth = ClipSize.Width;
			if (clipWidth < 0)
				clipWidth = 0;
			double maximumInnerModuleSize = ClipSize.Width != -1 ?
				clipWidth * 10 / totalModules / 10 : InnerModuleSize;
			if (maximumInnerModuleSize < InnerModuleSize)
				maximumInnerModuleSize = InnerModuleSize;
			InnerModuleSize = maximumInnerModuleSize;
		}

		protected override SizeF ComputeBarcodeSize()
		{
			double totalModules = TotalModules();
			int composite = GS1CompositeType == GS1CompositeType.None ? 0 : 1;
			NominalBarWidth = totalModules * InnerModuleSize;
			double width = NominalBarWidth;
			BarHeight = InnerModuleSize;
			if (DpiX != -1)
				BarHeight = BarHeight * DpiY / DpiX;
			if (BarHeight < 1)
				BarHeight = 1;
			// The height defaults to 33 bar heights and has a floor of 10, each plus one for a
			// composite part.
			if (MinHeight == -1)
				MinHeight = BarHeight * (33 + composite);
			if (MinHeight < BarHeight * (10 + composite))
				MinHeight = BarHeight * (10 + composite);
			return new SizeF((int)width, (int)MinHeight);
		}

		protected override void DrawBarcode(IDrawingDevice dc)
		{
			double bottom = MinHeight;
			// With a composite part, the row moves 5 modules right and one module down, leaving
			// the strip that DrawModuleBar fills above the bars.
			double veryLeft = GS1CompositeType == GS1CompositeType.None ? 0 : InnerModuleSize * 5;
			double top = GS1CompositeType == GS1CompositeType.None ? 0 : ApplyBarRatio(InnerModuleSize);
			double left = InnerModuleSize;
			DrawBar(dc, left + veryLeft, top, left + ApplyBarRatio(InnerModuleSize) + veryLeft, bottom);
			left += InnerModuleSize;

			bool isBar = false;
			int nRow = RawBytes.Sum(module => module);
			int digitOrder = 0;
			for (int i = 0; i < RawBytes.Length; i++)
			{
				byte moduleLength = RawBytes[i];
				if (isBar)
				{
					DrawBar(dc, left + veryLeft, top,
						left + ApplyBarRatio(InnerModuleSize * moduleLength) + veryLeft, bottom);
				}
				else
				{
					if (GS1CompositeType != GS1CompositeType.None)
					{
						int leftMarginInRow = 2;
						int rightMarginInRow = 2;

						// The checksum-group spaces get a one-on one-off strip, while other spaces
						// get one strip as wide as the element.
						if (i >= 8 && i < 13 || i >= 29 && i < 33)
						{
							double currentLeft = left;
							var visible = true;
							for (int j = 0; j < moduleLength; j++)
							{
								if (visible)
									DrawModuleBar(dc,
										currentLeft + veryLeft,
										top - ApplyBarRatio(InnerModuleSize),
										currentLeft + ApplyBarRatio(InnerModuleSize) + veryLeft,
										top,
										nRow,
										digitOrder + j, 1, leftMarginInRow, rightMarginInRow);
								visible = !visible;
								currentLeft += ApplyBarRatio(InnerModuleSize);
							}
						}
						else
							DrawModuleBar(dc, left + veryLeft,
								top - ApplyBarRatio(InnerModuleSize),
								left + ApplyBarRatio(InnerModuleSize * moduleLength) + veryLeft,
								top,
								nRow,
								digitOrder, moduleLength, leftMarginInRow, rightMarginInRow);
					}
				}
				left += InnerModuleSize * moduleLength;
				digitOrder += moduleLength;
				isBar = !isBar;
			}

			left += InnerModuleSize;
			DrawBar(dc, left + veryLeft, top, left + ApplyBarRatio(InnerModuleSize) + veryLeft, bottom);
		}

		/// <summary>
		/// Returns the binomial coefficient C(n, r). It multiplies from n down past max(r, n − r)
		/// and divides by 1, 2, … as it goes, which keeps every step exact. For example, n = 5 and
		/// r = 2: 5/1 = 5, then 20/2 = 10.
		/// </summary>
		private static int Permutation(int n, int r)
		{
			int dest = n - r;
			int lessNR = (dest > r ? r : dest);
			int moreNR = (dest > r ? dest : r);

			int d = 1, n1 = 1;
			for (int i = n; i > moreNR; i--)
			{
				d *= i;
				if (n1 <= lessNR)
				{
					d /= n1;
					n1++;
				}
			}
			while (n1 <= lessNR)
			{
				d /= n1;
				n1++;
			}
			return d;
		}

		/// <summary>
		/// Maps val to elements widths that sum to n. For each element but the last, it steps
		/// narrowWidth up, subtracting k (the count of sequences starting with that width, less
		/// those above maxWidth) until val goes negative. The last element takes the remaining n.
		/// For example, with n = 4, elements = 2, maxWidth = 3 and noNarrow true, val 0, 1 and 2
		/// give [1,3], [2,2] and [3,1].
		/// </summary>
		internal static int[] DecodeElbisWord(int val, int n, int elements, int maxWidth, bool noNarrow)
		{
			var dest = new int[elements];
			int e = 0;
			int width;
			for (width = 0; width < elements - 1; width++)
			{
				int narrowWidth = 1;
				int k;
				// Bit width stays set only while this element is still narrow, and e == 0 feeds
				// the noNarrow adjustment.
				e |= 1 << width;
				while (true)
				{
					k = Permutation(n - narrowWidth - 1, elements - width - 2);
					if (!noNarrow && e == 0 && n - narrowWidth - (elements - width - 1) >= elements - width - 1)
						k -= Permutation(n - narrowWidth - (elements - width), elements - width - 2);
					if (elements - width - 1 > 1)
					{
						int i = 0;
						for (int j = n - narrowWidth - (elements - width - 2); j > maxWidth; j--)
							i += Permutation(n - narrowWidth - j - 1, elements - width - 3);
						k -= i * (elements - 1 - width);
					}
					else
						if (n - narrowWidth > maxWidth)
							k--;
					val -= k;
					if (val < 0)
						break;
					narrowWidth++;
					e &= ~(1 << width);
				}
				val += k;
				n -= narrowWidth;
				dest[width] = narrowWidth;
			}
			dest[width] = n;
			return dest;
		}

		private static int[,] finderPatterns = new int[,]{{1,3,9,27,2,6,18,54}, {4,12,36,29,8,24,72,58}, {16,48,65,37,32,17,51,74}, {64,34,23,69,49,68,46,59}};
		private static byte[,] finderModulesC = new byte[,]{{3,8,2,1,1}, {3,5,5,1,1}, {3,3,7,1,1}, {3,1,9,1,1}, {2,7,4,1,1}, {2,5,6,1,1}, {2,3,8,1,1}, {1,5,7,1,1}, {1,3,9,1,1}};

		private class EncodingGroup
		{
			/// <summary>
			/// The fifth and sixth arguments go to OddElements and EvenElements, which Column
			/// passes on as the maximum width.
			/// </summary>
			public EncodingGroup(short range, short subset, short oddModules, short evenModules, short oddElements, short evenElements)
			{
				this.RangeTo = range;
				this.Subset = subset;
				this.OddModules = oddModules;
				this.OddElements = oddElements;
				this.EvenModules = evenModules;
				this.EvenElements = evenElements;
			}

			public short RangeTo;
			public short RangeFrom;
			public short Subset;
			public short OddModules;
			public short OddElements;
			public short EvenModules;
			public short EvenElements;

			/// <summary>
			/// RangeTo bounds are inclusive, and RangeFrom is written onto the shared static
			/// instance before it is returned. A value above the last RangeTo gives null.
			/// </summary>
			public static EncodingGroup GetGroup(short val, EncodingGroup[] groups)
			{
				short rangeFrom = 0;
				foreach (var groupDesc in groups)
				{
					if (val <= groupDesc.RangeTo)
					{
						groupDesc.RangeFrom = rangeFrom;
						return groupDesc;
					}
					rangeFrom = (short)(groupDesc.RangeTo + 1);
				}

				return null;
			}

			/// <summary>
			/// Five groups cover 0–2840 for outside parts.
			/// </summary>
			public static EncodingGroup[] OutsideDatas = {
													  new EncodingGroup(160, 1, 12, 4, 8, 1),
													  new EncodingGroup(960, 10, 10, 6, 6, 3),
													  new EncodingGroup(2014, 34, 8, 8, 4, 5),
													  new EncodingGroup(2714, 70, 6, 10, 3, 6),
													  new EncodingGroup(2840, 126, 4, 12, 1, 8)
												  };

			/// <summary>
			/// Four groups cover 0–1596, matching the remainders of division by 1597.
			/// </summary>
			public static EncodingGroup[] InsideDatas = {
													  new EncodingGroup(335, 4, 5, 10, 2, 7),
													  new EncodingGroup(1035, 20, 7, 8, 4, 5),
													  new EncodingGroup(1515, 48, 9, 6, 6, 3),
													  new EncodingGroup(1596, 81, 11, 4, 8, 1),
												  };
		}
	}
}
