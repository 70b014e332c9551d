/*
 * Maps a page's width and height to a spreadsheet paper size and reports whether the page is
 * portrait or landscape. A fixed table pairs each paper size with its portrait width and height,
 * and GetPaperSize compares the page against every entry both as given and with the two sides
 * swapped. A page with a zero side falls back to Letter, and a page matching no entry gives
 * Undefined.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelGenerator;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core
{
	/// <summary>
	/// Key for the size table: a portrait width and height built from unit strings such as "210mm"
	/// or "8.5in".
	/// </summary>
	struct LengthPair
	{
		readonly Length _width;
		readonly Length _height;

		/// <summary>
		/// Both strings go through the explicit string-to-Length conversion, so units in the table
		/// are kept as written and not converted by hand.
		/// </summary>
		public LengthPair(string width, string height)
		{
			_width = (Length)width;
			_height = (Length)height;
		}

		public Length Width
		{
			get { return _width; }
		}

		public Length Height
		{
			get { return _height; }
		}
	}

	/// <summary>
	/// Maps PageSize to PaperSize
	/// </summary>
	internal static class PaperSizeProvider
	{
		/// <summary>
		/// Each key is written portrait-first, though a few entries such as EnvelopeB6, FanfoldUS
		/// and Ledger are wider than tall. Because lookup also tries the swapped sides, mirrored
		/// pairs such as Ledger (17in x 11in) and Paper11x17 (11in x 17in) both match an 11in x
		/// 17in page, and whichever key is enumerated first wins.
		/// </summary>
		private static readonly Dictionary<LengthPair, PaperSize> Sizes
			= new Dictionary<LengthPair, PaperSize>
				{
					{new LengthPair("297mm", "420mm"), PaperSize.A3},
					{new LengthPair("210mm", "297mm"), PaperSize.A4},
					{new LengthPair("148mm", "210mm"), PaperSize.A5},
					{new LengthPair("250mm", "353mm"), PaperSize.B4},
					{new LengthPair("176mm", "250mm"), PaperSize.B5},
					{new LengthPair("17in", "22in"), PaperSize.PaperCSheet},
					{new LengthPair("22in", "34in"), PaperSize.PaperDSheet},
					{new LengthPair("4.125in", "9.5in"), PaperSize.Envelope10},
					{new LengthPair("4.5in", "10.375in"), PaperSize.Envelope11},
					{new LengthPair("4.75in", "11in"), PaperSize.Envelope12},
					{new LengthPair("5in", "11.5in"), PaperSize.Envelope14},
					{new LengthPair("3.875in", "8.875in"), PaperSize.Envelope9},
					{new LengthPair("176mm", "125mm"), PaperSize.EnvelopeB6},
					{new LengthPair("324mm", "458mm"), PaperSize.EnvelopeC3},
					{new LengthPair("229mm", "324mm"), PaperSize.EnvelopeC4},
					{new LengthPair("162mm", "229mm"), PaperSize.EnvelopeC5},
					{new LengthPair("114mm", "162mm"), PaperSize.EnvelopeC6},
					{new LengthPair("114mm", "229mm"), PaperSize.EnvelopeC65},
					{new LengthPair("110mm", "220mm"), PaperSize.EnvelopeDL},
					{new LengthPair("110mm", "230mm"), PaperSize.EnvelopeItaly},
					{new LengthPair("3.875in", "7.5in"), PaperSize.EnvelopeMonarch},
					{new LengthPair("3.625in", "6.5in"), PaperSize.EnvelopePersonal},
					{new LengthPair("34in", "44in"), PaperSize.PaperESheet},
					{new LengthPair("7.25in", "10.5in"), PaperSize.Executive},
					{new LengthPair("8.5in", "13in"), PaperSize.FanfoldLegalGerman},
					{new LengthPair("8.5in", "12in"), PaperSize.FanfoldStdGerman},
					{new LengthPair("14.875in", "11in"), PaperSize.FanfoldUS},
					{new LengthPair("17in", "11in"), PaperSize.Ledger},
					{new LengthPair("8.5in", "14in"), PaperSize.Legal},
					{new LengthPair("8.5in", "11in"), PaperSize.Letter},
					{new LengthPair("10in", "14in"), PaperSize.Paper10x14},
					{new LengthPair("11in", "17in"), PaperSize.Paper11x17},
					{new LengthPair("215mm", "275mm"), PaperSize.Quarto},
					{new LengthPair("5.5in", "8.5in"), PaperSize.Statement}
				};

		/// <summary>
		/// Returned only when the page has a zero width or height, not when a size is unknown.
		/// </summary>
		private const PaperSize DefaultPaperSize = PaperSize.Letter;

		/// <summary>
		/// Gets PaperSize for the given width and height of page.
		/// </summary>
		/// <param name="width">Page width</param>
		/// <param name="height">Page height</param>
		/// <param name="orientation">Page orientation to be gotten</param>
		/// <returns>PaperSize instance</returns>
		public static PaperSize GetPaperSize(Length width, Length height, out PageOrientation orientation)
		{
			// Portrait is assigned first so the out value is set on every return path, including
			// the zero-size and no-match returns.
			orientation = PageOrientation.Portrait;

			if ((width.ToInches() == 0) || (height.ToInches() == 0))
				return DefaultPaperSize;

			// Each key is tried in enumeration order: first as an exact match (portrait), then
			// with width and height swapped (landscape). For example, 297mm x 210mm fails the A4
			// exact test, matches it swapped, and returns A4 with Landscape.
			foreach (LengthPair lSize in Sizes.Keys)
			{
				if (lSize.Width == width && (lSize.Height == height))
				{
					return Sizes[lSize];
				}
			    if (lSize.Width != height || lSize.Height != width)
			        continue;
			    orientation = PageOrientation.Landscape;
			    return Sizes[lSize];
			}

			// Undefined, not the Letter default, tells the caller that a non-zero page size
			// matched no known paper.
			return PaperSize.Undefined;
		}
	}
}
