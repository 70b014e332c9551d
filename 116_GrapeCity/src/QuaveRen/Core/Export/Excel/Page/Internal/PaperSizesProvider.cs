using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	/// <summary>
	/// The standard paper sizes by their Excel paper codes, and the ones a page's width and height
	/// match (written from its callers). Sizes are portrait; a match allows half a millimetre.
	/// </summary>
	internal static class PaperSizesProvider
	{
		internal enum PaperSizes
		{
			Custom = 0, Letter = 1, LetterSmall = 2, Tabloid = 3, Ledger = 4, Legal = 5, Statement = 6, Executive = 7, A3 = 8,
			A4 = 9, A4Small = 10, A5 = 11, B4 = 12, B5 = 13, Folio = 14, Quarto = 15, Paper10x14 = 16, Paper11x17 = 17,
			Note = 18, Envelope9 = 19, Envelope10 = 20, Envelope11 = 21, Envelope12 = 22, Envelope14 = 23, PaperCSheet = 24,
			PaperDSheet = 25, PaperESheet = 26, EnvelopeDL = 27, EnvelopeC5 = 28, EnvelopeC3 = 29, EnvelopeC4 = 30,
			EnvelopeC6 = 31, EnvelopeC65 = 32, EnvelopeB4 = 33, EnvelopeB5 = 34, EnvelopeB6 = 35, EnvelopeItaly = 36,
			EnvelopeMonarch = 37, EnvelopePersonal = 38, FanfoldUS = 39, FanfoldStdGerman = 40, FanfoldLegalGerman = 41
		}

		private const float ToleranceTwips = 28f;

		private static readonly ValueTuple<PaperSizes, Length, Length>[] Sizes =
		{
			Size(PaperSizes.Letter, "8.5in", "11in"), Size(PaperSizes.LetterSmall, "8.5in", "11in"), Size(PaperSizes.Tabloid, "11in", "17in"),
			Size(PaperSizes.Ledger, "17in", "11in"), Size(PaperSizes.Legal, "8.5in", "14in"), Size(PaperSizes.Statement, "5.5in", "8.5in"),
			Size(PaperSizes.Executive, "7.25in", "10.5in"), Size(PaperSizes.A3, "297mm", "420mm"), Size(PaperSizes.A4, "210mm", "297mm"),
			Size(PaperSizes.A4Small, "210mm", "297mm"), Size(PaperSizes.A5, "148mm", "210mm"), Size(PaperSizes.B4, "250mm", "354mm"),
			Size(PaperSizes.B5, "182mm", "257mm"), Size(PaperSizes.Folio, "8.5in", "13in"), Size(PaperSizes.Quarto, "215mm", "275mm"),
			Size(PaperSizes.Paper10x14, "10in", "14in"), Size(PaperSizes.Paper11x17, "11in", "17in"), Size(PaperSizes.Note, "8.5in", "11in"),
			Size(PaperSizes.Envelope9, "3.875in", "8.875in"), Size(PaperSizes.Envelope10, "4.125in", "9.5in"),
			Size(PaperSizes.Envelope11, "4.5in", "10.375in"), Size(PaperSizes.Envelope12, "4.75in", "11in"), Size(PaperSizes.Envelope14, "5in", "11.5in"),
			Size(PaperSizes.PaperCSheet, "17in", "22in"), Size(PaperSizes.PaperDSheet, "22in", "34in"), Size(PaperSizes.PaperESheet, "34in", "44in"),
			Size(PaperSizes.EnvelopeDL, "110mm", "220mm"), Size(PaperSizes.EnvelopeC5, "162mm", "229mm"), Size(PaperSizes.EnvelopeC3, "324mm", "458mm"),
			Size(PaperSizes.EnvelopeC4, "229mm", "324mm"), Size(PaperSizes.EnvelopeC6, "114mm", "162mm"), Size(PaperSizes.EnvelopeC65, "114mm", "229mm"),
			Size(PaperSizes.EnvelopeB4, "250mm", "353mm"), Size(PaperSizes.EnvelopeB5, "176mm", "250mm"), Size(PaperSizes.EnvelopeB6, "176mm", "125mm"),
			Size(PaperSizes.EnvelopeItaly, "110mm", "230mm"), Size(PaperSizes.EnvelopeMonarch, "3.875in", "7.5in"),
			Size(PaperSizes.EnvelopePersonal, "3.625in", "6.5in"), Size(PaperSizes.FanfoldUS, "14.875in", "11in"),
			Size(PaperSizes.FanfoldStdGerman, "8.5in", "12in"), Size(PaperSizes.FanfoldLegalGerman, "8.5in", "13in")
		};

		private static ValueTuple<PaperSizes, Length, Length> Size(PaperSizes paper, string width, string height) =>
			new ValueTuple<PaperSizes, Length, Length>(paper, new Length(width), new Length(height));

		/// <summary>
		/// The standard sizes of the given width and height, in code order (Letter before its
		/// repeats); none when the size is no standard one.
		/// </summary>
		public static IEnumerable<ValueTuple<PaperSizes, Length, Length>> GetAllSizes(Length width, Length height)
		{
			return Sizes.Where(s => Math.Abs(s.Item2.ToTwips() - width.ToTwips()) <= ToleranceTwips && Math.Abs(s.Item3.ToTwips() - height.ToTwips()) <= ToleranceTwips);
		}
	}
}
