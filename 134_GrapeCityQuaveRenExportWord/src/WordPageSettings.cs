/*
 * Maps paper-size enum members to their physical width and height. A static constructor builds one
 * array indexed by the enum's integer value and sized to the largest value plus one. It fills the
 * known slots with width-height pairs written as length strings in millimetres or inches.
 * GetPaperSize converts the enum to its integer, rejects values outside the array, and returns the
 * stored pair. For any slot the table never assigns, that pair is default(LengthPair).
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Export.Word
{
	/// <summary>
	/// Immutable width and height; the strings become Length values through an implicit conversion
	/// from string.
	/// </summary>
	internal struct LengthPair
	{
		private readonly Length _width;
		private readonly Length _height;

		public LengthPair(string width, string height)
		{
			_width = width;
			_height = height;
		}

		public Length Width
		{
			get
			{
				return _width;
			}
		}

		public Length Height
		{
			get
			{
				return _height;
			}
		}

		/// <summary>
		/// Only the width is checked, so a valid width with an invalid height still reports as
		/// valid.
		/// </summary>
		public bool IsValid
		{
			get
			{
				return _width.IsValid;
			}
		}
	}

	internal static class PaperSizesProvider
	{
		/// <summary>
		/// Indexed by the integer value of WordPageSettings.PaperSizes; unassigned slots keep
		/// default(LengthPair).
		/// </summary>
		private static readonly LengthPair[] Sizes;

		static PaperSizesProvider()
		{
			// Length is the highest enum value plus 1 so that each value indexes directly.
			// Cast<int> requires the enum's underlying type to be int.
			Sizes = new LengthPair[
				Enum.GetValues(typeof(WordPageSettings.PaperSizes)).
					Cast<int>().Max() + 1];

			// Slots are set by raw integer, so the order of these lines does not matter. Several
			// slots share the same dimensions, and some store a width larger than the height.
			// Every index used here must be below the array length, so the enum needs a member
			// valued at least 118; otherwise the static constructor throws and the type cannot be
			// used.
			Sizes[66] = new LengthPair("420mm", "594mm");
			Sizes[8] = new LengthPair("297mm", "420mm");
			Sizes[63] = new LengthPair("322mm", "445mm");
			Sizes[68] = new LengthPair("322mm", "445mm");
			Sizes[76] = new LengthPair("420mm", "297mm");
			Sizes[67] = new LengthPair("297mm", "420mm");
			Sizes[9] = new LengthPair("210mm", "297mm");
			Sizes[53] = new LengthPair("236mm", "322mm");
			Sizes[60] = new LengthPair("210mm", "330mm");
			Sizes[77] = new LengthPair("297mm", "210mm");
			Sizes[10] = new LengthPair("210mm", "297mm");
			Sizes[55] = new LengthPair("210mm", "297mm");
			Sizes[11] = new LengthPair("148mm", "210mm");
			Sizes[64] = new LengthPair("174mm", "235mm");
			Sizes[78] = new LengthPair("210mm", "148mm");
			Sizes[61] = new LengthPair("148mm", "210mm");
			Sizes[57] = new LengthPair("227mm", "356mm");
			Sizes[70] = new LengthPair("105mm", "148mm");
			Sizes[83] = new LengthPair("148mm", "105mm");
			Sizes[12] = new LengthPair("250mm", "353mm");
			Sizes[33] = new LengthPair("250mm", "353mm");
			Sizes[79] = new LengthPair("364mm", "257mm");
			Sizes[13] = new LengthPair("176mm", "250mm");
			Sizes[34] = new LengthPair("176mm", "250mm");
			Sizes[65] = new LengthPair("201mm", "276mm");
			Sizes[80] = new LengthPair("257mm", "182mm");
			Sizes[62] = new LengthPair("182mm", "257mm");
			Sizes[35] = new LengthPair("176mm", "125mm");
			Sizes[88] = new LengthPair("128mm", "182mm");
			Sizes[89] = new LengthPair("182mm", "128mm");
			Sizes[58] = new LengthPair("305mm", "487mm");
			Sizes[29] = new LengthPair("324mm", "458mm");
			Sizes[30] = new LengthPair("229mm", "324mm");
			Sizes[28] = new LengthPair("162mm", "229mm");
			Sizes[31] = new LengthPair("114mm", "162mm");
			Sizes[32] = new LengthPair("114mm", "229mm");
			Sizes[24] = new LengthPair("17in", "22in");
			Sizes[27] = new LengthPair("110mm", "220mm");
			Sizes[25] = new LengthPair("22in", "34in");
			Sizes[26] = new LengthPair("34in", "44in");
			Sizes[7] = new LengthPair("7.25in", "10.5in");
			Sizes[14] = new LengthPair("8.5in", "13in");
			Sizes[41] = new LengthPair("8.5in", "13in");
			Sizes[40] = new LengthPair("8.5in", "12in");
			Sizes[47] = new LengthPair("220mm", "220mm");
			Sizes[42] = new LengthPair("250mm", "353mm");
			Sizes[36] = new LengthPair("110mm", "230mm");
			Sizes[69] = new LengthPair("200mm", "148mm");
			Sizes[82] = new LengthPair("148mm", "200mm");
			Sizes[73] = new LengthPair("120mm", "235mm");
			Sizes[86] = new LengthPair("235mm", "120mm");
			Sizes[74] = new LengthPair("90mm", "205mm");
			Sizes[87] = new LengthPair("205mm", "90mm");
			Sizes[71] = new LengthPair("240mm", "332mm");
			Sizes[84] = new LengthPair("332mm", "240mm");
			Sizes[72] = new LengthPair("216mm", "277mm");
			Sizes[85] = new LengthPair("277mm", "216mm");
			Sizes[91] = new LengthPair("105mm", "235mm");
			Sizes[92] = new LengthPair("235mm", "105mm");
			Sizes[43] = new LengthPair("100mm", "148mm");
			Sizes[81] = new LengthPair("148mm", "100mm");
			Sizes[4] = new LengthPair("17in", "11in");
			Sizes[5] = new LengthPair("8.5in", "14in");
			Sizes[51] = new LengthPair("9.275in", "15in");
			Sizes[1] = new LengthPair("8.5in", "11in");
			Sizes[50] = new LengthPair("9.275in", "12in");
			Sizes[56] = new LengthPair("9.275in", "12in");
			Sizes[59] = new LengthPair("8.5in", "12.69in");
			Sizes[75] = new LengthPair("11in", "8.5in");
			Sizes[2] = new LengthPair("8.5in", "11in");
			Sizes[54] = new LengthPair("8.275in", "11in");
			Sizes[37] = new LengthPair("3.875in", "7.5in");
			Sizes[18] = new LengthPair("8.5in", "11in");
			Sizes[20] = new LengthPair("4.125in", "9.5in");
			Sizes[21] = new LengthPair("4.5in", "10.375in");
			Sizes[22] = new LengthPair("4.75in", "11in");
			Sizes[23] = new LengthPair("5in", "11.5in");
			Sizes[19] = new LengthPair("3.875in", "8.875in");
			Sizes[38] = new LengthPair("3.625in", "6.5in");
			Sizes[93] = new LengthPair("146mm", "215mm");
			Sizes[106] = new LengthPair("215mm", "146mm");
			Sizes[94] = new LengthPair("97mm", "151mm");
			Sizes[95] = new LengthPair("97mm", "151mm");
			Sizes[108] = new LengthPair("151mm", "97mm");
			Sizes[107] = new LengthPair("151mm", "97mm");
			Sizes[96] = new LengthPair("102mm", "165mm");
			Sizes[105] = new LengthPair("324mm", "458mm");
			Sizes[118] = new LengthPair("458mm", "324mm");
			Sizes[109] = new LengthPair("165mm", "102mm");
			Sizes[97] = new LengthPair("102mm", "176mm");
			Sizes[110] = new LengthPair("176mm", "102mm");
			Sizes[98] = new LengthPair("125mm", "176mm");
			Sizes[111] = new LengthPair("176mm", "125mm");
			Sizes[99] = new LengthPair("110mm", "208mm");
			Sizes[112] = new LengthPair("208mm", "110mm");
			Sizes[100] = new LengthPair("110mm", "220mm");
			Sizes[113] = new LengthPair("220mm", "110mm");
			Sizes[101] = new LengthPair("120mm", "230mm");
			Sizes[114] = new LengthPair("230mm", "120mm");
			Sizes[102] = new LengthPair("160mm", "230mm");
			Sizes[115] = new LengthPair("230mm", "160mm");
			Sizes[103] = new LengthPair("120mm", "309mm");
			Sizes[116] = new LengthPair("309mm", "120mm");
			Sizes[104] = new LengthPair("229mm", "324mm");
			Sizes[117] = new LengthPair("324mm", "229mm");
			Sizes[15] = new LengthPair("215mm", "275mm");
			Sizes[45] = new LengthPair("10in", "11in");
			Sizes[16] = new LengthPair("10in", "14in");
			Sizes[17] = new LengthPair("11in", "17in");
			Sizes[90] = new LengthPair("12in", "11in");
			Sizes[46] = new LengthPair("15in", "11in");
			Sizes[44] = new LengthPair("9in", "11in");
			Sizes[6] = new LengthPair("5.5in", "8.5in");
			Sizes[39] = new LengthPair("14.875in", "11in");
			Sizes[3] = new LengthPair("11in", "17in");
			Sizes[52] = new LengthPair("11.69in", "18in");
		}

		public static LengthPair GetPaperSize(WordPageSettings.PaperSizes paperSizes)
		{
			// Example: a value of 0, never assigned above, passes the range check and returns
			// default(LengthPair). A negative value, or one past the largest member, throws
			// ArgumentOutOfRangeException.
			var index = (int)paperSizes;
			if (index >= Sizes.Length || index < 0)
			{
				throw new ArgumentOutOfRangeException("paperSizes");
			}

			return Sizes[index];
		}
	}
}
