/*
 * Supplies page dimensions for the Word export from a paper kind. A static table holds one width
 * and height pair per kind, stored as Length values built from unit strings in millimetres or
 * inches, and is filled once in the static constructor. The one-argument GetPaperSize range-checks
 * the kind and returns the stored pair. The two-argument overload builds on it, returning the pair
 * as a tuple in portrait order or swapped for landscape. The table is not written after the static
 * constructor, so lookups need no further setup.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Settings
{
	/// <summary>
	/// Immutable width and height of one paper kind; being a value type, an unassigned table slot
	/// is default(LengthPair) holding two default Length values.
	/// </summary>
	internal struct LengthPair
	{
		readonly Length _width;
		readonly Length _height;

		/// <summary>
		/// Both strings become Length through an implicit conversion from string, so each value
		/// carries its own unit, such as "210mm" or "8.5in", and how it is parsed is up to Length.
		/// </summary>
		public LengthPair(string width, string height)
		{
			_width = width;
			_height = height;
		}

		public Length Width => _width;

		public Length Height => _height;

		/// <summary>
		/// Validity is judged from the width alone; the height is not checked.
		/// </summary>
		public bool IsValid => _width.IsValid;
	}

	/// <summary>
	/// Maps each WordPageSettings.PaperKind value to its physical dimensions. The enum's numeric
	/// code is the array index.
	/// </summary>
	internal static class PaperSizesProvider
	{
		/// <summary>
		/// Written only in the static constructor and read only through GetPaperSize.
		/// </summary>
		static readonly LengthPair[] Sizes;

		static PaperSizesProvider()
		{
			// Sized to the largest enum code plus one so every defined kind has a slot even if
			// codes are not contiguous; for example, codes 1, 2 and 5 would give 6 slots, with 0,
			// 3 and 4 left as default(LengthPair).
			Sizes = new LengthPair[Enum.GetValues(typeof(WordPageSettings.PaperKind)).Cast<int>().Max() + 1];
			// Each entry is width then height; any defined kind not assigned below keeps the
			// default pair.
			Sizes[(int)WordPageSettings.PaperKind.A2] = new LengthPair("420mm", "594mm");
			Sizes[(int)WordPageSettings.PaperKind.A3] = new LengthPair("297mm", "420mm");
			Sizes[(int)WordPageSettings.PaperKind.A3Extra] = new LengthPair("322mm", "445mm");
			// Like A3Extra above, this transverse kind keeps width smaller than height, while the
			// Rotated kinds, such as A3Rotated below, store the pair exchanged: A3 is 297mm by
			// 420mm and A3Rotated is 420mm by 297mm.
			Sizes[(int)WordPageSettings.PaperKind.A3ExtraTransverse] = new LengthPair("322mm", "445mm");
			Sizes[(int)WordPageSettings.PaperKind.A3Rotated] = new LengthPair("420mm", "297mm");
			Sizes[(int)WordPageSettings.PaperKind.A3Transverse] = new LengthPair("297mm", "420mm");
			Sizes[(int)WordPageSettings.PaperKind.A4] = new LengthPair("210mm", "297mm");
			Sizes[(int)WordPageSettings.PaperKind.A4Extra] = new LengthPair("236mm", "322mm");
			Sizes[(int)WordPageSettings.PaperKind.A4Plus] = new LengthPair("210mm", "330mm");
			Sizes[(int)WordPageSettings.PaperKind.A4Rotated] = new LengthPair("297mm", "210mm");
			// A4Small shares the A4 dimensions; several kinds map to identical pairs (for example
			// Letter, LetterSmall and Note), so a size cannot be turned back into a single kind
			// through this table.
			Sizes[(int)WordPageSettings.PaperKind.A4Small] = new LengthPair("210mm", "297mm");
			Sizes[(int)WordPageSettings.PaperKind.A4Transverse] = new LengthPair("210mm", "297mm");
			Sizes[(int)WordPageSettings.PaperKind.A5] = new LengthPair("148mm", "210mm");
			Sizes[(int)WordPageSettings.PaperKind.A5Extra] = new LengthPair("174mm", "235mm");
			Sizes[(int)WordPageSettings.PaperKind.A5Rotated] = new LengthPair("210mm", "148mm");
			Sizes[(int)WordPageSettings.PaperKind.A5Transverse] = new LengthPair("148mm", "210mm");
			Sizes[(int)WordPageSettings.PaperKind.APlus] = new LengthPair("227mm", "356mm");
			Sizes[(int)WordPageSettings.PaperKind.A6] = new LengthPair("105mm", "148mm");
			Sizes[(int)WordPageSettings.PaperKind.A6Rotated] = new LengthPair("148mm", "105mm");
			Sizes[(int)WordPageSettings.PaperKind.B4] = new LengthPair("250mm", "353mm");
			Sizes[(int)WordPageSettings.PaperKind.B4Envelope] = new LengthPair("250mm", "353mm");
			Sizes[(int)WordPageSettings.PaperKind.B4JisRotated] = new LengthPair("364mm", "257mm");
			Sizes[(int)WordPageSettings.PaperKind.B5] = new LengthPair("176mm", "250mm");
			Sizes[(int)WordPageSettings.PaperKind.B5Envelope] = new LengthPair("176mm", "250mm");
			Sizes[(int)WordPageSettings.PaperKind.B5Extra] = new LengthPair("201mm", "276mm");
			Sizes[(int)WordPageSettings.PaperKind.B5JisRotated] = new LengthPair("257mm", "182mm");
			Sizes[(int)WordPageSettings.PaperKind.B5Transverse] = new LengthPair("182mm", "257mm");
			// B6Envelope, like Ledger and JapaneseDoublePostcard, is stored wider than tall
			// without a Rotated name, so asking for landscape on it yields 125mm by 176mm.
			Sizes[(int)WordPageSettings.PaperKind.B6Envelope] = new LengthPair("176mm", "125mm");
			Sizes[(int)WordPageSettings.PaperKind.B6Jis] = new LengthPair("128mm", "182mm");
			Sizes[(int)WordPageSettings.PaperKind.B6JisRotated] = new LengthPair("182mm", "128mm");
			Sizes[(int)WordPageSettings.PaperKind.BPlus] = new LengthPair("305mm", "487mm");
			Sizes[(int)WordPageSettings.PaperKind.C3Envelope] = new LengthPair("324mm", "458mm");
			Sizes[(int)WordPageSettings.PaperKind.C4Envelope] = new LengthPair("229mm", "324mm");
			Sizes[(int)WordPageSettings.PaperKind.C5Envelope] = new LengthPair("162mm", "229mm");
			Sizes[(int)WordPageSettings.PaperKind.C6Envelope] = new LengthPair("114mm", "162mm");
			Sizes[(int)WordPageSettings.PaperKind.C65Envelope] = new LengthPair("114mm", "229mm");
			// From here on some entries use inches; each string keeps its unit, so one table mixes
			// "mm" and "in" values.
			Sizes[(int)WordPageSettings.PaperKind.CSheet] = new LengthPair("17in", "22in");
			Sizes[(int)WordPageSettings.PaperKind.DLEnvelope] = new LengthPair("110mm", "220mm");
			Sizes[(int)WordPageSettings.PaperKind.DSheet] = new LengthPair("22in", "34in");
			Sizes[(int)WordPageSettings.PaperKind.ESheet] = new LengthPair("34in", "44in");
			Sizes[(int)WordPageSettings.PaperKind.Executive] = new LengthPair("7.25in", "10.5in");
			Sizes[(int)WordPageSettings.PaperKind.Folio] = new LengthPair("8.5in", "13in");
			Sizes[(int)WordPageSettings.PaperKind.GermanLegalFanfold] = new LengthPair("8.5in", "13in");
			Sizes[(int)WordPageSettings.PaperKind.GermanStandardFanfold] = new LengthPair("8.5in", "12in");
			Sizes[(int)WordPageSettings.PaperKind.InviteEnvelope] = new LengthPair("220mm", "220mm");
			Sizes[(int)WordPageSettings.PaperKind.IsoB4] = new LengthPair("250mm", "353mm");
			Sizes[(int)WordPageSettings.PaperKind.ItalyEnvelope] = new LengthPair("110mm", "230mm");
			Sizes[(int)WordPageSettings.PaperKind.JapaneseDoublePostcard] = new LengthPair("200mm", "148mm");
			Sizes[(int)WordPageSettings.PaperKind.JapaneseDoublePostcardRotated] = new LengthPair("148mm", "200mm");
			Sizes[(int)WordPageSettings.PaperKind.JapaneseEnvelopeChouNumber3] = new LengthPair("120mm", "235mm");
			Sizes[(int)WordPageSettings.PaperKind.JapaneseEnvelopeChouNumber3Rotated] = new LengthPair("235mm", "120mm");
			Sizes[(int)WordPageSettings.PaperKind.JapaneseEnvelopeChouNumber4] = new LengthPair("90mm", "205mm");
			Sizes[(int)WordPageSettings.PaperKind.JapaneseEnvelopeChouNumber4Rotated] = new LengthPair("205mm", "90mm");
			Sizes[(int)WordPageSettings.PaperKind.JapaneseEnvelopeKakuNumber2] = new LengthPair("240mm", "332mm");
			Sizes[(int)WordPageSettings.PaperKind.JapaneseEnvelopeKakuNumber2Rotated] = new LengthPair("332mm", "240mm");
			Sizes[(int)WordPageSettings.PaperKind.JapaneseEnvelopeKakuNumber3] = new LengthPair("216mm", "277mm");
			Sizes[(int)WordPageSettings.PaperKind.JapaneseEnvelopeKakuNumber3Rotated] = new LengthPair("277mm", "216mm");
			Sizes[(int)WordPageSettings.PaperKind.JapaneseEnvelopeYouNumber4] = new LengthPair("105mm", "235mm");
			Sizes[(int)WordPageSettings.PaperKind.JapaneseEnvelopeYouNumber4Rotated] = new LengthPair("235mm", "105mm");
			Sizes[(int)WordPageSettings.PaperKind.JapanesePostcard] = new LengthPair("100mm", "148mm");
			Sizes[(int)WordPageSettings.PaperKind.JapanesePostcardRotated] = new LengthPair("148mm", "100mm");
			// Ledger and Tabloid hold the same two lengths in opposite order: 17in by 11in here
			// versus 11in by 17in for Tabloid.
			Sizes[(int)WordPageSettings.PaperKind.Ledger] = new LengthPair("17in", "11in");
			Sizes[(int)WordPageSettings.PaperKind.Legal] = new LengthPair("8.5in", "14in");
			Sizes[(int)WordPageSettings.PaperKind.LegalExtra] = new LengthPair("9.275in", "15in");
			Sizes[(int)WordPageSettings.PaperKind.Letter] = new LengthPair("8.5in", "11in");
			Sizes[(int)WordPageSettings.PaperKind.LetterExtra] = new LengthPair("9.275in", "12in");
			Sizes[(int)WordPageSettings.PaperKind.LetterExtraTransverse] = new LengthPair("9.275in", "12in");
			Sizes[(int)WordPageSettings.PaperKind.LetterPlus] = new LengthPair("8.5in", "12.69in");
			Sizes[(int)WordPageSettings.PaperKind.LetterRotated] = new LengthPair("11in", "8.5in");
			Sizes[(int)WordPageSettings.PaperKind.LetterSmall] = new LengthPair("8.5in", "11in");
			Sizes[(int)WordPageSettings.PaperKind.LetterTransverse] = new LengthPair("8.275in", "11in");
			Sizes[(int)WordPageSettings.PaperKind.MonarchEnvelope] = new LengthPair("3.875in", "7.5in");
			Sizes[(int)WordPageSettings.PaperKind.Note] = new LengthPair("8.5in", "11in");
			Sizes[(int)WordPageSettings.PaperKind.Number10Envelope] = new LengthPair("4.125in", "9.5in");
			Sizes[(int)WordPageSettings.PaperKind.Number11Envelope] = new LengthPair("4.5in", "10.375in");
			Sizes[(int)WordPageSettings.PaperKind.Number12Envelope] = new LengthPair("4.75in", "11in");
			Sizes[(int)WordPageSettings.PaperKind.Number14Envelope] = new LengthPair("5in", "11.5in");
			Sizes[(int)WordPageSettings.PaperKind.Number9Envelope] = new LengthPair("3.875in", "8.875in");
			Sizes[(int)WordPageSettings.PaperKind.PersonalEnvelope] = new LengthPair("3.625in", "6.5in");
			Sizes[(int)WordPageSettings.PaperKind.Prc16K] = new LengthPair("146mm", "215mm");
			Sizes[(int)WordPageSettings.PaperKind.Prc16KRotated] = new LengthPair("215mm", "146mm");
			Sizes[(int)WordPageSettings.PaperKind.Prc32K] = new LengthPair("97mm", "151mm");
			Sizes[(int)WordPageSettings.PaperKind.Prc32KBig] = new LengthPair("97mm", "151mm");
			Sizes[(int)WordPageSettings.PaperKind.Prc32KBigRotated] = new LengthPair("151mm", "97mm");
			Sizes[(int)WordPageSettings.PaperKind.Prc32KRotated] = new LengthPair("151mm", "97mm");
			Sizes[(int)WordPageSettings.PaperKind.PrcEnvelopeNumber1] = new LengthPair("102mm", "165mm");
			Sizes[(int)WordPageSettings.PaperKind.PrcEnvelopeNumber10] = new LengthPair("324mm", "458mm");
			Sizes[(int)WordPageSettings.PaperKind.PrcEnvelopeNumber10Rotated] = new LengthPair("458mm", "324mm");
			Sizes[(int)WordPageSettings.PaperKind.PrcEnvelopeNumber1Rotated] = new LengthPair("165mm", "102mm");
			Sizes[(int)WordPageSettings.PaperKind.PrcEnvelopeNumber2] = new LengthPair("102mm", "176mm");
			Sizes[(int)WordPageSettings.PaperKind.PrcEnvelopeNumber2Rotated] = new LengthPair("176mm", "102mm");
			Sizes[(int)WordPageSettings.PaperKind.PrcEnvelopeNumber3] = new LengthPair("125mm", "176mm");
			Sizes[(int)WordPageSettings.PaperKind.PrcEnvelopeNumber3Rotated] = new LengthPair("176mm", "125mm");
			Sizes[(int)WordPageSettings.PaperKind.PrcEnvelopeNumber4] = new LengthPair("110mm", "208mm");
			Sizes[(int)WordPageSettings.PaperKind.PrcEnvelopeNumber4Rotated] = new LengthPair("208mm", "110mm");
			Sizes[(int)WordPageSettings.PaperKind.PrcEnvelopeNumber5] = new LengthPair("110mm", "220mm");
			Sizes[(int)WordPageSettings.PaperKind.PrcEnvelopeNumber5Rotated] = new LengthPair("220mm", "110mm");
			Sizes[(int)WordPageSettings.PaperKind.PrcEnvelopeNumber6] = new LengthPair("120mm", "230mm");
			Sizes[(int)WordPageSettings.PaperKind.PrcEnvelopeNumber6Rotated] = new LengthPair("230mm", "120mm");
			Sizes[(int)WordPageSettings.PaperKind.PrcEnvelopeNumber7] = new LengthPair("160mm", "230mm");
			Sizes[(int)WordPageSettings.PaperKind.PrcEnvelopeNumber7Rotated] = new LengthPair("230mm", "160mm");
			Sizes[(int)WordPageSettings.PaperKind.PrcEnvelopeNumber8] = new LengthPair("120mm", "309mm");
			Sizes[(int)WordPageSettings.PaperKind.PrcEnvelopeNumber8Rotated] = new LengthPair("309mm", "120mm");
			Sizes[(int)WordPageSettings.PaperKind.PrcEnvelopeNumber9] = new LengthPair("229mm", "324mm");
			Sizes[(int)WordPageSettings.PaperKind.PrcEnvelopeNumber9Rotated] = new LengthPair("324mm", "229mm");
			Sizes[(int)WordPageSettings.PaperKind.Quarto] = new LengthPair("215mm", "275mm");
			// In the Standard kinds the name gives width by height in inches, e.g. Standard10x14
			// is 10in by 14in.
			Sizes[(int)WordPageSettings.PaperKind.Standard10x11] = new LengthPair("10in", "11in");
			Sizes[(int)WordPageSettings.PaperKind.Standard10x14] = new LengthPair("10in", "14in");
			Sizes[(int)WordPageSettings.PaperKind.Standard11x17] = new LengthPair("11in", "17in");
			Sizes[(int)WordPageSettings.PaperKind.Standard12x11] = new LengthPair("12in", "11in");
			Sizes[(int)WordPageSettings.PaperKind.Standard15x11] = new LengthPair("15in", "11in");
			Sizes[(int)WordPageSettings.PaperKind.Standard9x11] = new LengthPair("9in", "11in");
			Sizes[(int)WordPageSettings.PaperKind.Statement] = new LengthPair("5.5in", "8.5in");
			Sizes[(int)WordPageSettings.PaperKind.USStandardFanfold] = new LengthPair("14.875in", "11in");
			Sizes[(int)WordPageSettings.PaperKind.Tabloid] = new LengthPair("11in", "17in");
			// Last entry; a new PaperKind needs a line here, otherwise GetPaperSize returns the
			// default pair for it without throwing.
			Sizes[(int)WordPageSettings.PaperKind.TabloidExtra] = new LengthPair("11.69in", "18in");
		}

		/// <summary>
		/// Returns the stored pair for a kind; the cast lets an undefined enum value through, so
		/// the range check is what stops codes outside the table.
		/// </summary>
		public static LengthPair GetPaperSize(WordPageSettings.PaperKind paperSizes)
		{
			var index = (int)paperSizes;
			// A negative code or one above the largest defined code throws
			// ArgumentOutOfRangeException; an in-range code with no entry returns
			// default(LengthPair) instead.
			if (index >= Sizes.Length || index < 0)
				throw new ArgumentOutOfRangeException(nameof(paperSizes));
			return Sizes[index];
		}

		/// <summary>
		/// Selects the order of the tuple returned by the two-argument GetPaperSize; Portrait is
		/// the default value 0.
		/// </summary>
		internal enum PageOrientation
		{
			Portrait,
			Landscape
		}

		/// <summary>
		/// The size of a named paper in the given orientation: landscape swaps width and height.
		/// </summary>
		public static (Length, Length) GetPaperSize(WordPageSettings.PaperKind paperKind, PageOrientation orientation)
		{
			// Out-of-range kinds throw the same ArgumentOutOfRangeException as in the one-argument
			// overload.
			var size = GetPaperSize(paperKind);
			// Any orientation other than Landscape, including undefined values, gives the stored
			// order; e.g. A4 gives (210mm, 297mm) in portrait and (297mm, 210mm) in landscape,
			// while A4Rotated in landscape gives (210mm, 297mm).
			return orientation == PageOrientation.Landscape ? (size.Height, size.Width) : (size.Width, size.Height);
		}
	}
}
