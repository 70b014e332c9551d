/*
 * Encodes a number of up to 14 digits as the 42 element widths of an RSS-14 symbol and draws it in
 * four layouts. InnerRSS14.OnConvertCode checks and pads the text, splits the number into four
 * character values, turns each into eight widths through MakeBits and getRSSwidths, and inserts
 * two finder patterns picked by a mod-79 checksum, all into the shared bkf array. The size methods
 * set InnerModuleSize, m_yModule and MinHeight, which OnRender reads along with bkf, and bkf is
 * only filled by OnConvertCode. The truncated subclass changes only sizing, while the two stacked
 * subclasses also redraw bkf as a 21-element upper row and a 21-element lower row.
 */
using System;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
#region Rss14
	/// <summary>
	/// The barcode class to encode characters to RSS-14 code
	/// </summary>
	/// <remarks>
	/// The data is numeric only, up to 14 digits, padded with leading 0's to a total of 14 digits;
	/// the first digit must be 0 or 1. A value of the form [0|1] + 1 + 13 or 14 digits is accepted too.
	/// </remarks>
	internal class InnerRSS14 : InnerBarCodeBase
	{
		#region Constructor
		/// <summary>
		/// One row of eight weights per data character, selected by dataNo - 1 in MakeBits; within
		/// a row the weights multiply the character's widths in odd, even, odd, even order before
		/// summing.
		/// </summary>
		static int[,] CHECKSUM_WEIGHT = new int[,] {
			{1, 3, 9, 27, 2, 6, 18, 54}, {4, 12, 36, 29, 8, 24, 72, 58}, {16, 48, 65, 37, 32, 17, 51, 74},
			{64, 34, 23, 69, 49, 68, 46, 59}
		};

		/// <summary>
		/// Nine five-element finder width sequences, each summing to 15 modules; OnConvertCode
		/// takes row checkSum / 9 for the left finder and row checkSum % 9 for the right one.
		/// </summary>
		static byte[,] FINDER_PATTERN = {
			{3, 8, 2, 1, 1}, {3, 5, 5, 1, 1}, {3, 3, 7, 1, 1}, { 3, 1, 9, 1, 1}, 
			{2, 7, 4, 1, 1}, {2, 5, 6, 1, 1}, {2, 3, 8, 1, 1}, {1, 5, 7, 1, 1}, {1, 3, 9, 1, 1}
		};

		/// <summary>
		/// Group of characters for RSS code
		/// </summary>
		private class CHAR_GROUP
		{
		    /// <summary>
		    /// Inclusive upper bound of this group's value range; the groups in each table are
		    /// listed in ascending RangeTo, which GetGroup depends on.
		    /// </summary>
		    public short RangeTo = 0;
			/// <summary>
			/// Not set by the constructor; GetGroup writes the previous group's RangeTo + 1 (or 0
			/// for the first group) into the shared static instance.
			/// </summary>
			public short RangeFrom = 0;
			public short Subset = 0;
			public short OddModules = 0;
			public short OddElements = 0;
			public short EvenModules = 0;
			public short EvenElements = 0;

			/// <summary>
			/// Arguments run odd modules, even modules, then odd and even maximum widths, so the
			/// row (160, 1, 12, 4, 8, 1) means 12 odd modules, 4 even modules, odd maximum width 8
			/// and even maximum width 1.
			/// </summary>
			public CHAR_GROUP(short range, short subset, short oddModules, short evenModules, short oddElements, short evenElements)
			{
				RangeTo = range;
				Subset = subset;
				OddModules = oddModules;
				OddElements = oddElements;
				EvenModules = evenModules;
				EvenElements = evenElements;
			}

			/// <summary>
			/// Scans groups in order and returns the first whose RangeTo is at least val, after
			/// storing its lower bound; for val 500 in OutsideDatas the 160 group fails, from
			/// becomes 161, and the 960 group is returned with RangeFrom 161. Returns null when val
			/// exceeds the last RangeTo.
			/// </summary>
			public static CHAR_GROUP GetGroup(short val, CHAR_GROUP[] groups)
			{
				short from = 0;
				foreach(CHAR_GROUP group in groups)
				{
					if (val <= group.RangeTo)
					{
						group.RangeFrom = from;
						return group;
					}
					from = (short)(group.RangeTo + 1);
				}
				return null;
			}

			// Outside Modules Patterns
			public static CHAR_GROUP[] OutsideDatas =  new CHAR_GROUP[] {
				new CHAR_GROUP(160,		1,		12, 4,	8, 1),
				new CHAR_GROUP(960,		10,		10, 6,	6, 3),
				new CHAR_GROUP(2014,	34,		8, 8,	4, 5),
				new CHAR_GROUP(2714,	70,		6, 10,	3, 6),
				new CHAR_GROUP(2840,	126,	4, 12,	1, 8)
			};
			// Inside Modules Patterns
			public static CHAR_GROUP[] InsideDatas = new CHAR_GROUP[] {
				new CHAR_GROUP(335,		4,		5, 10,	2, 7),
				new CHAR_GROUP(1035,	20,     7, 8,	4, 5),
				new CHAR_GROUP(1515,	48,	    9, 6,	6, 3),
				new CHAR_GROUP(1596,	81,     11, 4,	8, 1)
			};

		};
		#endregion

		#region Implementation

		/// <summary>
		/// Human-readable label built at the end of OnConvertCode; while it is null, Label falls
		/// back to the base label.
		/// </summary>
		string m_Message;

		/// <summary>
		/// Finds the value's group, splits its offset within the group into an odd and an even
		/// value, turns each into four widths, writes the eight widths into buf from pos, and
		/// returns their weighted sum for the checksum. Outside example: val 500 gives offset 339
		/// in the group with Subset 10, so odd value 33 and even value 9; inside groups swap the
		/// roles of division and remainder.
		/// </summary>
		int MakeBits(byte[] buf, int pos, int val, bool inside, bool orderLeftToRight, int dataNo)
		{
			CHAR_GROUP grp = inside ? CHAR_GROUP.GetGroup((short)val, CHAR_GROUP.InsideDatas) : CHAR_GROUP.GetGroup((short)val, CHAR_GROUP.OutsideDatas);
			int oddVal = val - grp.RangeFrom;
			oddVal = inside ? oddVal % grp.Subset : oddVal / grp.Subset;
			int evenVal = val - grp.RangeFrom;
			evenVal = inside ? evenVal / grp.Subset : evenVal % grp.Subset;

			// The noNarrow flag is set for the odd widths of outer characters and for the even
			// widths of inner characters.
			int[] oddDatas = getRSSwidths(oddVal, grp.OddModules, 4, grp.OddElements, !inside);
			int[] evenDatas = getRSSwidths(evenVal, grp.EvenModules, 4, grp.EvenElements, inside);
			int check = 0;

			// dataNo is 1-based, so 1..4 map to weight rows 0..3.
			int dataIndx = (dataNo - 1);
			int weightIndx = 0;
			// Left-to-right order writes odd[0], even[0], odd[1] ... while right-to-left writes
			// even[3], odd[3], even[2] ...; the checksum always walks the unreversed order, so
			// each weight stays tied to the same width whichever direction is written.
			for (int i = 0; i < 4; i++)
			{
				if (orderLeftToRight)
				{
					buf[pos++] = (byte)oddDatas[i];
					buf[pos++] = (byte)evenDatas[i];
				}
				else
				{
					buf[pos++] = (byte)evenDatas[3 - i];
					buf[pos++] = (byte)oddDatas[3 - i];
				}
				check += oddDatas[i] * CHECKSUM_WEIGHT[dataIndx, weightIndx++];
				check += evenDatas[i] * CHECKSUM_WEIGHT[dataIndx, weightIndx++];
			}
			return check;
		}

		/// <summary>
		/// Copies finder row val (0..8) into five slots of buf, reversed when orderLeftToRight is
		/// false.
		/// </summary>
		void MakeFinder(byte[] buf, int pos, int val, bool orderLeftToRight)
		{
			for (int i = 0; i < 5; i++)
				buf[pos++] = FINDER_PATTERN[val, orderLeftToRight ? i : 4 - i];
		}

	    /// <summary>
	    /// Converts input code
	    /// </summary>
        protected override void OnConvertCode()
		{
			base.OnConvertCode();

			// m_Symbol and Encoding come from the base class; the decoded text is what the
			// patterns below test.
			string code = Encoding.GetString(m_Symbol);

			Match match = null;
			// Accepts a leading 0 or 1, a literal 1, and 13 or 14 digits; the literal 1 is dropped
			// and the rest cut to 14 digits. Example: "0112345678901231" becomes "012345678901231"
			// and then "01234567890123".
			if((match = Regex.Match(code, "^([01])1([0-9]{13,14})$")).Success)
			{
				code = match.Groups[1].Value + match.Groups[2].Value;
				if (code.Length > 14)
					code = code.Substring(0, 14);
			}
			else
			{
				// Plain digit strings over 14 characters are rejected; shorter ones are
				// left-padded with zeros to exactly 14, so "123" becomes "00000000000123". The
				// first-digit check can therefore only fail on a 14-digit input.
				if (Regex.IsMatch(code, @"^[0-9]+$"))
				{
					if (code.Length > 14)
						throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);

					code = ("00000000000000" + code);
					code = code.Substring(code.Length - 14);

					if (code[0] != '0' && code[0] != '1')
						throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
				}
				else
				{
					throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
				}
			}

			// Layout of the 42 widths: character 1 at 0..7, left finder at 8..12, character 2 at
			// 13..20, character 4 at 21..28, right finder at 29..33, character 3 at 34..41, giving
			// 16+15+15+15+15+16 = 92 modules.
			bkf = new byte[42];

			// At most 14 digits, so the value fits in a long; with Linkage the added flag value is
			// checked so that val / 4537077 stays below 4537077.
			long val = long.Parse(code);
			if (this.Linkage)
			{
				const long LinkFlagValue = 10000000000000L;
				val += LinkFlagValue;
				if (val >= 4537077L * 4537077L)
					throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
			}

			// Example: val 1234567890 gives left 272 and right 482946, then left1 0, right1 272,
			// left2 302, right2 652; the inner parts are always 0..1596, matching the last
			// InsideDatas RangeTo.
			int left = (int)(val / 4537077L);
			int right = (int)(val % 4537077L);

			int left1 = left / 1597; int right1 = left % 1597;
			int left2 = right / 1597; int right2 = right % 1597;

			// Characters 1 and 3 use the outside tables and characters 2 and 4 the inside ones;
			// the order of these calls only fixes the checksum sum, while each buffer position is
			// given explicitly.
			int checkSum = 0;
			checkSum += MakeBits(bkf, 0, left1, false, true, 1);
			checkSum += MakeBits(bkf, 13, right1, true, false, 2);
			checkSum += MakeBits(bkf, 34, left2, false, false, 3);
			checkSum += MakeBits(bkf, 21, right2, true, true, 4);

			// The mod gives 0..78, and the two increments skip the results 8 and 72, so the final
			// value is 0..80. For example 8 becomes 9 (left finder row 1, right row 0), 71 becomes
			// 72 and then 73, and 78 becomes 80 (rows 8 and 8).
			checkSum = checkSum % 79;
			if (checkSum >= 8) checkSum++;
			if (checkSum >= 72) checkSum++;

			MakeFinder(bkf, 8, checkSum / 9, true);
			MakeFinder(bkf, 29, checkSum % 9, false);
			// Builds the label as the first digit and a 1 in parentheses, then the remaining 13
			// digits, then a check digit from RssExpandedOptions; "00000000000123" gives
			// "(01)0000000000123" followed by that digit.
			if (!string.IsNullOrEmpty(code))
				m_Message = "(" + code[0].ToString() + "1)" + code.Substring(1) + RssExpandedOptions.GetCheckDigit(code).ToString();
		}

		/// <summary>
		/// The label value to be shown;
		/// </summary>
		public override string Label
		{
			get
			{
				return (m_Message == null) ? base.Label : m_Message;
			}
		}

		/// <summary>
		/// 96 = one space module, one start bar, the 92 data modules, one space and one stop bar; a
		/// composite adds 5 modules, matching the compSepWidth of 5 modules in OnRender.
		/// </summary>
		private double GetElementCount()
		{
			return ((GS1CompositeType == eCompositeType.NoGS1) ? 96 : 101);
		}

	    /// <summary>
	    /// Calculates auto module size
	    /// </summary>
        protected override void CalculateAutoModuleSize()
		{
			// Starts from 250, converts it when DpiX is set, then widens the module to
			// ClipSize.Width / elements when that is larger; the * 10 and / 10 cancel. A clip
			// width of 48000 over 96 elements gives a candidate of 500. A width of -1 keeps the
			// current size, and other negative widths become 0 and so also keep it.
			double elements = GetElementCount();
		    InnerModuleSize = 250;
			if (this.DpiX != -1)
				ConvertModuleSize();
			double m_newModule = ClipSize.Width < 0 ? 0 : ClipSize.Width;

			m_newModule = (this.ClipSize.Width != -1f) ? (m_newModule * 10 / elements) / 10 : this.InnerModuleSize;
			if (m_newModule < InnerModuleSize)
				m_newModule = InnerModuleSize;
			this.InnerModuleSize = m_newModule;
		}

	    /// <summary>
	    /// Calculates size
	    /// </summary>
	    /// <returns>the calculated size</returns>
        protected override SizeF OnCalculateSize()
		{
			// Width is the element count times the module size, truncated to an int.
			double width, height;
			double elements = GetElementCount();
			int newLine = GS1CompositeType == eCompositeType.NoGS1 ? 0 : 1;

			m_DataWidth = elements * InnerModuleSize;
			width = m_DataWidth;

			m_yModule = InnerModuleSize;

			// Scales the vertical module by DpiY / DpiX so modules keep the same physical height
			// on devices with unequal resolutions, with a floor of 1.
			if (DpiX != -1)
				m_yModule = m_yModule * DpiY / DpiX;
			if (m_yModule < 1)
				m_yModule = 1;

			// An unset MinHeight defaults to 33 module rows, and any height is raised to at least
			// 10; a composite adds one row to both.
			if (MinHeight == -1)
				MinHeight = m_yModule * (33 + newLine);
			if (MinHeight < m_yModule * (10 + newLine))
				MinHeight = m_yModule * (10 + newLine);

			height = MinHeight;

			return new SizeF((float)(int)width, (float)(int)height);
		}

		/// <summary>
		/// Renders symbol to drawing device context
		/// </summary>
		/// <param name="dc">Drawing device context</param>
		protected override void OnRender(IDrawingDevice dc)
		{
			// Elements alternate space and bar starting with a space at bkf[0]. With a composite,
			// everything shifts right by compSepWidth and down by one module, and each space gets
			// a separator segment above it, broken into alternating one-module bars over the
			// finder indices.
			double height = MinHeight;
			double left = 0;

			double compSepWidth = (GS1CompositeType == eCompositeType.NoGS1) ? 0 : InnerModuleSize * 5;
			double compSepPos = (GS1CompositeType == eCompositeType.NoGS1) ? 0 : CalcBarRatio(InnerModuleSize);

			double leftPos = InnerModuleSize;
			DrawBar(dc, left + leftPos + compSepWidth, compSepPos, left + leftPos + CalcBarRatio(InnerModuleSize) + compSepWidth, height);  // Start
			leftPos += InnerModuleSize;
			bool PaintOrBlank = false;
			// Every character's widths sum to its module count and each finder to 15, so this
			// total is 92.
			int total = bkf.Sum(module => module);
			int symbol = 0;
			for(int i = 0, len = bkf.Length; i < len; i++)
			{
				byte module = bkf[i];
				
				if (PaintOrBlank)	// Drawing
					DrawBar(dc, left + leftPos + compSepWidth, compSepPos, left + leftPos + CalcBarRatio(InnerModuleSize * module) + compSepWidth, height);
				else if (GS1CompositeType != eCompositeType.NoGS1)	// Seperator
				{
					byte h = 2;
					byte h_long = 2;
					if ((i >= 8 && i < 13) || (i >= 29 && i < 33))
					{
						double cLeft = leftPos;
						bool bar = true;
						for (int j = 0; j < module; j++)
						{
							if (bar)
								DrawCompositeSeperatorBar(dc, left + cLeft + compSepWidth, compSepPos - CalcBarRatio(InnerModuleSize), left + cLeft + CalcBarRatio(InnerModuleSize) + compSepWidth, compSepPos, total, symbol + j, 1, h, h_long);
							bar = !bar;
							cLeft += CalcBarRatio(InnerModuleSize);
						}
					}
					else
						DrawCompositeSeperatorBar(dc, left + leftPos + compSepWidth, compSepPos - CalcBarRatio(InnerModuleSize), left + leftPos + CalcBarRatio(InnerModuleSize * module) + compSepWidth, compSepPos, total, symbol, module, h, h_long);
				}
				// symbol counts modules consumed so far and gives the separator its offset within
				// total.
				leftPos += InnerModuleSize * module;
				symbol += module;
				PaintOrBlank = !PaintOrBlank;
			}
			// One space module sits between the last data bar, bkf[41], and the stop bar.
			leftPos += InnerModuleSize;

			DrawBar(dc, left + leftPos + compSepWidth, compSepPos, left + leftPos + CalcBarRatio(InnerModuleSize) + compSepWidth, height); // Stop			
		}

		#region RSS Algorythm

		/// <summary>
		/// Computes the binomial coefficient C(n, r) by multiplying n down to maxDenom + 1 while
		/// dividing by 1, 2, ... so each intermediate value is an integer. Example C(5, 2):
		/// minDenom 2, maxDenom 3; 5 / 1 = 5, then 5 * 4 / 2 = 10. With r 0 or n equal to r both
		/// loops are skipped and 1 is returned.
		/// </summary>
		static int combins(int n, int r)
		{
		    int i, maxDenom, minDenom;

		    if (n - r > r)
		    {
				minDenom = r;
				maxDenom = n - r; // implied: n-maxDenom=r.  NOTE: this can be zero
			}
			else
			{
				minDenom = n - r;
				maxDenom = r; // implied: n-minDenom=r (this can be 0)
			}
			int val = 1;
			int j = 1;
			for (i = n; i > maxDenom; i--) // Compute factors in the numerator (numerator is r!/maxDenom!)
			{
				val *= i;
				if (j <= minDenom)
				{ // Compute factors in the denominator
					val /= j;
					++j;
				}
			}
			while (j <= minDenom)  // If there were common factors in the numerator and denominator then simplify
			{
				val /= j;
				++j; // This also handles case where r is 0 and the result is not yet computed
			}
		    return val;
		}

		/// <summary>
		/// Converts value [val] to R.S.S widths sequences for data string converting
		/// </summary>
		/// <param name="val">current value need to be converted to widths</param>
		/// <param name="n">The number of modules of the elements</param>
		/// <param name="elements">The number of elements being symbolized, always 4</param>
		/// <param name="maxWidth">The maximum width of an element.</param>
		/// <param name="noNarrow">True if no element of less than the minimum width is allowed.</param>
		///  <returns></returns>
		internal static int[] getRSSwidths(int val, int n, int elements, int maxWidth, bool noNarrow)
		{
			// For each of the first three elements it tries widths 1, 2, ... and subtracts from
			// val the count of valid patterns starting with that width until val goes negative;
			// that width is kept and val restored. The last element takes the remaining modules,
			// so the widths always sum to n. Example: getRSSwidths(0, 8, 4, 4, true) returns 1, 1,
			// 2, 4, because 1, 1, 1, 5 exceeds maxWidth.
			int[] widths = new int[elements];
			// Holds a bit for each earlier element left one module wide, plus the current element
			// while width 1 is being tried.
			int narrowMask = 0;
			int bar;
			for (bar = 0; bar < elements - 1; bar++)
			{ // Element width
				int elmWidth = 1;
				int subVal;
				narrowMask |= (1 << bar);
				while (true)
				{ // Subtract the combinations of the current element width
					// Number of ways to split the remaining n - elmWidth modules into the
					// remaining elements with every width at least 1.
					subVal = combins(n - elmWidth - 1, elements - bar - 2);
					// When noNarrow is false and no element so far is one module wide, patterns
					// whose remaining elements are all at least two modules wide are not counted.
					if (!noNarrow && 0 == narrowMask && (n - elmWidth - (elements - bar - 1)) >= (elements - bar - 1))
						subVal -= combins(n - elmWidth - (elements - bar), elements - bar - 2);
					// Removes patterns in which one of the remaining elements would exceed
					// maxWidth, once for each position it could take; with a single element left
					// it is one pattern, dropped when the leftover exceeds maxWidth.
					if ((elements - bar - 1) > 1)
					{
						int lessVal = 0;
						for (int mxwElement = n - elmWidth - (elements - bar - 2); mxwElement > maxWidth; mxwElement--)
							lessVal += combins(n - elmWidth - mxwElement - 1, elements - bar - 3);
						subVal -= lessVal * (elements - 1 - bar);
					}
					else if ((n - elmWidth) > maxWidth)
						subVal--;
					val -= subVal;
					if (val < 0) break;
					elmWidth++;
					narrowMask &= ~(1 << bar);
				}
				val += subVal;
				n -= elmWidth;
				widths[bar] = elmWidth;
			}
			widths[bar] = n;
			return widths;
		}

		#endregion

		#endregion
	}
	#endregion

	#region RSS14Truncated
	/// <summary>
	/// Implements code Truncated RSS-14 (CC-A, CC-B Linear Component of Composite Symbol)
	/// </summary>
	internal class InnerRSS14Truncated : InnerRSS14
	{
		/// <summary>
		/// Same 96 or 101 element count as the full-height symbol; drawing is inherited from
		/// InnerRSS14.
		/// </summary>
		private double GetElementCount()
		{
			return ((GS1CompositeType == eCompositeType.NoGS1) ? 96 : 101);
		}
	    
        protected override void CalculateAutoModuleSize()
		{
			double elements = GetElementCount();
			double m_newModule;
			int newLine = GS1CompositeType == eCompositeType.NoGS1 ? 0 : 1;
			// MinHeight is fixed at 13 module rows (14 with a composite), using the module size
			// after DPI conversion but before the clip width can widen it.
			InnerModuleSize = 250;

			if (DpiX != -1)
				ConvertModuleSize();

			MinHeight = InnerModuleSize * (13 + newLine);
			double widthToCalc = ClipSize.Width < 0 ? 0 : ClipSize.Width;

			m_newModule = (this.ClipSize.Width != -1f) ? (widthToCalc * 10 / elements) / 10 : this.InnerModuleSize;

			if (m_newModule < InnerModuleSize)
				m_newModule = InnerModuleSize;

			this.InnerModuleSize = m_newModule;
		}
		protected override SizeF OnCalculateSize()
		{
			double width, height;
			double elements = GetElementCount();
			int newLine = GS1CompositeType == eCompositeType.NoGS1 ? 0 : 1;

			m_DataWidth = elements * InnerModuleSize;
			width = m_DataWidth;

			m_yModule = InnerModuleSize;

			if (DpiX != -1)
				m_yModule = m_yModule * DpiY / DpiX;
			if (m_yModule < 1)
				m_yModule = 1;

			// Height is at least 13 vertical module rows (14 with a composite), whatever MinHeight
			// was before.
			double cmpnt_h = m_yModule * (13 + newLine);

			if (MinHeight == -1)
				MinHeight = cmpnt_h;
			if (MinHeight < cmpnt_h)
				MinHeight = cmpnt_h;

			height = MinHeight;

			return new SizeF((float)(int)width, (float)(int)height);
		}
	}
	#endregion

	#region RSS14Stacked
	/// <summary>
	/// Implements code RSS-14 Stacked
	/// </summary>
	internal class InnerRSS14Stacked : InnerRSS14
	{
		/// <summary>
		/// Each stacked row holds 46 data modules between its guard bars.
		/// </summary>
		private double GetElementCount()
		{
			return ((GS1CompositeType == eCompositeType.NoGS1) ? 50 : 57);
		}
	    
        protected override void CalculateAutoModuleSize()
		{
			double elements = GetElementCount();
			this.InnerModuleSize = 250;

			if (DpiX != -1)
				ConvertModuleSize();

			double m_newModule = ClipSize.Width < 0 ? 0 : ClipSize.Width;

			m_newModule = (this.ClipSize.Width != -1f) ? (m_newModule * 10 / elements) / 10 : this.InnerModuleSize;

			if (m_newModule < InnerModuleSize)
				m_newModule = InnerModuleSize;

			this.InnerModuleSize = m_newModule;
		}
	    
        protected override SizeF OnCalculateSize()
		{
			double width, height, h;
			double elements = GetElementCount();
			int newLine = GS1CompositeType == eCompositeType.NoGS1 ? 0 : 1;

			m_DataWidth = elements * InnerModuleSize;
			width = m_DataWidth;

			m_yModule = InnerModuleSize;

			if (DpiX != -1)
				m_yModule = m_yModule * DpiY / DpiX;
			if (m_yModule < 1)
				m_yModule = 1;

			// The height is always 13 module rows (14 with a composite) of InnerModuleSize;
			// MinHeight is not used.
			h = InnerModuleSize * (13 + newLine);
			height = h;

			return new SizeF((float)(int)width, (float)(int)height);
		}

		/// <summary>
		/// Draws bkf[0..20] as a 5-row upper block and bkf[21..41] as a 7-row lower block, one
		/// module apart, with a computed separator between them. With a composite, everything is
		/// moved down one module to leave room for the composite separator above.
		/// </summary>
		protected override void OnRender(IDrawingDevice dc)
		{
			double left = 0;
			double top = 0;

			double compSepWidth = 0;
			double compSepPos = (GS1CompositeType == eCompositeType.NoGS1) ? 0 : InnerModuleSize;	// top of left-right separator

			double leftPos = InnerModuleSize;
			double topPos = 0;
			double highPos = m_yModule * 5;

			// upper data block
			DrawBar(dc, left + leftPos + compSepWidth, top + compSepPos, left + leftPos + CalcBarRatio(InnerModuleSize) + compSepWidth, topPos + highPos + compSepPos); // Start

			leftPos += InnerModuleSize;
			int symbol = 0;
			// Marks bar modules of the upper row by module offset from the first data element; the
			// separator compares it with lower.
			byte[] upper = new byte[46];
			bool PaintOrBlank = false;	// then switched to Paint first
			int total = bkf.Take(21).Sum(module => module);       // modules of the upper row

			for (int i = 0; i < 21; i++)
			{
				// "upper" marks the bar modules of the upper row
				byte block = bkf[i];
				if (PaintOrBlank)	// Drawing
				{
					for (int j = 0; j < block; j++)
						upper[symbol + j] = 1;
					DrawBar(dc, left + leftPos + compSepWidth, top + compSepPos, left + leftPos + CalcBarRatio(InnerModuleSize * block) + compSepWidth, topPos + highPos + compSepPos);							
				}
				else if (GS1CompositeType != eCompositeType.NoGS1)
				{
					byte h = 2;    // shorter height for top/bottom patterns
					byte h_long = 3;		// longer height for side patterns
					// Indices 8..12 are the left finder, whose composite separator is broken into
					// alternating one-module bars.
					if (i >= 8 && i < 13)	// 8 ~ 12
					{
						double cLeft = leftPos;
						bool bar = true;
						for (int j = 0; j < block; j++)
						{
							if (bar)
								DrawCompositeSeperatorBar(dc, left + cLeft + compSepWidth, top + compSepPos - CalcBarRatio(InnerModuleSize), left + cLeft + CalcBarRatio(InnerModuleSize) + compSepWidth, top + compSepPos, total, symbol + j, 1, h, h_long);
							bar = !bar;
							cLeft += CalcBarRatio(InnerModuleSize);
						}
					}
					else
						DrawCompositeSeperatorBar(dc, left + leftPos + compSepWidth, top + compSepPos - CalcBarRatio(InnerModuleSize), left + leftPos + CalcBarRatio(InnerModuleSize * block) + compSepWidth, top + compSepPos, total, symbol, block, h, h_long);
				}
				leftPos += InnerModuleSize * block;
				symbol += block;
				PaintOrBlank = !PaintOrBlank;
			}
			DrawBar(dc, left + leftPos + compSepWidth, top + compSepPos, left + leftPos + CalcBarRatio(InnerModuleSize) + compSepWidth, topPos + highPos + compSepPos); // Stop

			// lower data block
			leftPos = 0;
			// The lower block starts one module below the 5-row upper block and is 7 rows tall.
			topPos = highPos + InnerModuleSize;
			highPos = topPos + m_yModule * 7;
			DrawBar(dc, left + leftPos + compSepWidth, topPos + compSepPos, left + leftPos + CalcBarRatio(InnerModuleSize) + compSepWidth, highPos + compSepPos);

			leftPos += InnerModuleSize * 2;
			symbol = 0;
			byte[] lower = new byte[46];

			// PaintOrBlank is not reset: after 21 toggles it is true, so bkf[21] starts the lower
			// row as a bar.
			for (int i = 21; i < 42; i++) // 42 = (21 + 21)
			{
				if (PaintOrBlank)	// Drawing
				{
					for (int j = 0; j < bkf[i]; j++)
						lower[symbol + j] = 1;
					DrawBar(dc, left + leftPos + compSepWidth, topPos + compSepPos, left + leftPos + CalcBarRatio(InnerModuleSize * bkf[i]) + compSepWidth, highPos + compSepPos);
				}
				symbol += bkf[i];
				leftPos += InnerModuleSize * bkf[i];
				PaintOrBlank = !PaintOrBlank;
			}
			leftPos += InnerModuleSize;
			DrawBar(dc, left + leftPos + compSepWidth, topPos + compSepPos, left + leftPos + CalcBarRatio(InnerModuleSize) + compSepWidth, highPos + compSepPos); // Stop

			// separator row between the upper and lower rows
			topPos = m_yModule * 5;
			highPos = (topPos + m_yModule);
			PaintOrBlank = false;

			// At x = i + 2 modules the separator is dark where both rows are light, light where
			// both are dark, and alternates where they differ, with the phase reset by each module
			// where the rows agree.
			for (int i = 2; i < upper.Length - 2; i++) 
			{
				leftPos = (i + 2) * InnerModuleSize;
				if (!Convert.ToBoolean(upper[i]) && !Convert.ToBoolean(lower[i]))	// both blank
				{
					PaintOrBlank = true;
					DrawBar(dc, left + leftPos + compSepWidth, topPos + compSepPos, left + leftPos + CalcBarRatio(InnerModuleSize) + compSepWidth, highPos + compSepPos);
				}
				else if (Convert.ToBoolean(upper[i]) && Convert.ToBoolean(lower[i]))// both bars
					PaintOrBlank = false;
				else
				{
					PaintOrBlank = !PaintOrBlank;
					if (PaintOrBlank)
						DrawBar(dc, left + leftPos + compSepWidth, topPos + compSepPos, left + leftPos + CalcBarRatio(InnerModuleSize) + compSepWidth, highPos + compSepPos);
				}
			}
		}
	}
	#endregion

	#region RSS14StackedOmnidirectional
	/// <summary>
	/// Implements code RSS-14 Stacked Omnidirectional
	/// </summary>
	internal class InnerRSS14StackedOmnidirectional : InnerRSS14
	{
		/// <summary>
		/// Same 50 or 57 element count as the stacked layout.
		/// </summary>
		private double GetElementCount()
		{
			return ((GS1CompositeType == eCompositeType.NoGS1) ? 50 : 57);
		}
	    
        protected override void CalculateAutoModuleSize()
		{
			double elements = GetElementCount();
		    InnerModuleSize = 250;

			if (DpiX != -1)
				ConvertModuleSize();

			double m_newModule = ClipSize.Width < 0 ? 0 : ClipSize.Width;

			m_newModule = (this.ClipSize.Width != -1f) ? (m_newModule * 10 / elements) / 10 : this.InnerModuleSize;

			if (m_newModule < InnerModuleSize)
				m_newModule = InnerModuleSize;

			this.InnerModuleSize = m_newModule;
		}
	    
        protected override SizeF OnCalculateSize()
		{
			double width, height;
			double elements = GetElementCount();
			int newLine = GS1CompositeType == eCompositeType.NoGS1 ? 0 : 1;

			m_DataWidth = elements * InnerModuleSize;
			width = m_DataWidth;

			m_yModule = InnerModuleSize;

			if (DpiX != -1)
				m_yModule = m_yModule * DpiY / DpiX;
			if (m_yModule < 1)
				m_yModule = 1;

			if (MinHeight == -1)
				MinHeight = m_yModule * 33;
			if (MinHeight < m_yModule * 10)
				MinHeight = m_yModule * 10;

			// Two rows of MinHeight each, plus three module rows of separators, plus one more with
			// a composite.
			height = MinHeight * 2 + m_yModule * 3 + newLine * m_yModule;

			return new SizeF((float)(int)width, (float)(int)height);
		}

		/// <summary>
		/// Draws the upper row MinHeight tall, a separator strip below it, a middle pattern, then
		/// the lower row with its own separator strip above it. In space elements the strips are
		/// filled but clipped to modules 4..46, except over the finder elements, where every second
		/// module is drawn.
		/// </summary>
		protected override void OnRender(IDrawingDevice dc)
		{
			double leftDlt = m_yModule;

			double left = 0;
			double top = 0;

			double compSepWidth = 0;
			double compSepPos = (GS1CompositeType == eCompositeType.NoGS1) ? 0 : InnerModuleSize;	// top of left-right separator

			double leftPos = InnerModuleSize;
			double topPos = 0;
			double highPos = MinHeight;
			
			DrawBar(dc, left + leftPos + compSepWidth, top + compSepPos, left + leftPos + CalcBarRatio(InnerModuleSize) + compSepWidth, highPos + compSepPos);  // Start
			leftPos += InnerModuleSize;
			bool PaintOrBlank = false;
			int total = bkf.Take(21).Sum(module => module);   // modules of the upper row
			int symbol = 0;
			for(int i = 0; i < 21; i++)
			{
				byte block = bkf[i];
				if (PaintOrBlank)	// Drawing
					DrawBar(dc, left + leftPos + compSepWidth, top + compSepPos, left + leftPos + CalcBarRatio(InnerModuleSize * bkf[i]) + compSepWidth, topPos + highPos + compSepPos);
				else
				{
					byte h = 2;    // shorter height for top/bottom patterns
					byte h_long = 3;		// longer height for side patterns
					// An absStart of 0 marks that this space needs no strip; subStart and
					// paint_counter are module offsets passed to the composite separator.
					int subStart = 0;
					int paint_counter = 0;
					double absStart = 0;
					double absEnd = 0;
					if (i < 8)
					{
						absStart = leftPos;
						subStart = symbol;
						absEnd = leftPos + InnerModuleSize * block;
						paint_counter = symbol + block;
						// Clipping the strip to start at module 4 corresponds to data module
						// offset 2, as data begins 2 modules in.
						if (absStart < InnerModuleSize * 4)
						{
							absStart = InnerModuleSize * 4;
							subStart = 2;
						}
						if (absEnd <= absStart)
						{
							absStart = 0;
							subStart = 0;
						}
					}
					else if (i < 11)	// 8 ~ 10
					{
						double cLeft = leftPos;
						for (int j = 0; j < block; j += 2)  // drawing every second module
						{
							DrawBar(dc, left + cLeft + compSepWidth, topPos + highPos + compSepPos, left + cLeft + InnerModuleSize + compSepWidth, topPos + highPos + leftDlt + compSepPos);
							if (GS1CompositeType != eCompositeType.NoGS1)
								DrawCompositeSeperatorBar(dc, left + cLeft + compSepWidth, top + compSepPos - CalcBarRatio(InnerModuleSize), left + cLeft + InnerModuleSize + compSepWidth, top + compSepPos, total, symbol + j, 1, h, h_long);
							cLeft += InnerModuleSize * 2;
						}
					}
					else
					{
						absStart = leftPos;
						subStart = symbol;
						absEnd = leftPos + InnerModuleSize * block;
						paint_counter = symbol + block;
						// Clipping the end at module 46 corresponds to data module offset 44.
						if (absEnd > InnerModuleSize * 46)
						{
							absEnd = InnerModuleSize * 46;
							paint_counter = 44;
						}
						if (absEnd <= absStart)
						{
							absStart = 0;
							subStart = 0;
						}
					}
					if (absStart != 0)
					{
						DrawBar(dc, left + absStart + compSepWidth, topPos + highPos + compSepPos, left + absEnd + compSepWidth, topPos + highPos + leftDlt + compSepPos);
						if (GS1CompositeType != eCompositeType.NoGS1)
							DrawCompositeSeperatorBar(dc, left + absStart + compSepWidth, top + compSepPos - CalcBarRatio(InnerModuleSize), left + absEnd + compSepWidth, top + compSepPos, total, subStart, paint_counter - subStart + 1, h, h_long);
					}
				}
				leftPos += InnerModuleSize * bkf[i];
				symbol += bkf[i];
				PaintOrBlank = !PaintOrBlank;
			}
			DrawBar(dc, left + leftPos + compSepWidth, top + compSepPos, left + leftPos + CalcBarRatio(InnerModuleSize) + compSepWidth, highPos + compSepPos); // Stop

			// middle separator pattern
			leftPos = InnerModuleSize * 5;
			topPos = highPos + InnerModuleSize;
			for (int i = 4; i < 46; i += 2)  // drawing every second module
			{
				DrawBar(dc, left + leftPos + compSepWidth, topPos + compSepPos, left + leftPos + InnerModuleSize + compSepWidth, topPos + leftDlt + compSepPos);
				leftPos += InnerModuleSize * 2;
			}

			// lower row
			leftPos = 0;
			// The lower row starts two modules below the middle pattern; PaintOrBlank still holds
			// true from the upper loop, so bkf[21] is drawn as a bar.
			topPos += InnerModuleSize * 2;
			
			DrawBar(dc, left + leftPos + compSepWidth, topPos + compSepPos, left + leftPos + CalcBarRatio(InnerModuleSize) + compSepWidth, topPos + highPos + compSepPos);
			leftPos += InnerModuleSize * 2;
			for(int i = 21; i < 42; i++)
			{
				if (PaintOrBlank)	// Drawing
				{
					DrawBar(dc, left + leftPos + compSepWidth, topPos + compSepPos, left + leftPos + CalcBarRatio(InnerModuleSize * bkf[i]) + compSepWidth, topPos + highPos + compSepPos);
				}
				else
				{
					double absStart = 0;
					double absEnd = 0;
					// Mirrors the upper strip, but drawn above the lower row: clipped from module
					// 4 for elements before 31, alternating over 31..33, and clipped at module 46
					// from 34 on.
					if (i < 31)
					{
						absStart = leftPos;
						absEnd = leftPos + InnerModuleSize * bkf[i];
						if (absStart < InnerModuleSize * 4)
							absStart = InnerModuleSize * 4;
						if (absEnd <= absStart)
							absStart = 0;
					}
					else if (i < 34)
					{
						double cLeft = leftPos;
						for (int j = 0; j < bkf[i]; j += 2)  // drawing every second module
						{
							DrawBar(dc, left + cLeft + compSepWidth, topPos - leftDlt + compSepPos, left + cLeft + InnerModuleSize + compSepWidth, topPos + compSepPos);
							cLeft += InnerModuleSize * 2;
						}
					}
					else
					{
						absStart = leftPos;
						absEnd = leftPos + InnerModuleSize * bkf[i];
						if (absEnd > InnerModuleSize * (46))
							absEnd = InnerModuleSize * (46);
						if (absEnd <= absStart)
							absStart = 0;
					}
					if (absStart != 0)
						DrawBar(dc, left + absStart + compSepWidth, topPos - leftDlt + compSepPos, left + absEnd + compSepWidth, topPos + compSepPos);
				}
				leftPos += InnerModuleSize * bkf[i];
				PaintOrBlank = !PaintOrBlank;
			}
			// One space module separates the last element from the stop bar, as in the full-height
			// layout.
			leftPos += InnerModuleSize;
			DrawBar(dc, left + leftPos + compSepWidth, topPos + compSepPos, left + leftPos + CalcBarRatio(InnerModuleSize) + compSepWidth, topPos + highPos + compSepPos); // Stop
			
		}
	}
	#endregion
}
