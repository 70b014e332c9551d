namespace GrapeCity.QuaveRen.Export.Excel.Page
{
	/// <summary>
	/// Paper size of the exported sheets. Written from its callers, which cast it to
	/// <see cref="GrapeCity.SharpCells.PaperSize"/>: each size has the sheet format's value, and
	/// Default (0) leaves the size to the report's page (A4 when that gives none).
	/// </summary>
	public enum PaperSizes
	{
		Default = 0,
		Letter = 1,
		LetterSmall = 2,
		Tabloid = 3,
		Ledger = 4,
		Legal = 5,
		Statement = 6,
		Executive = 7,
		A3 = 8,
		A4 = 9,
		A4Small = 10,
		A5 = 11,
		B4 = 12,
		B5 = 13,
		Folio = 14,
		Quarto = 15,
		Paper10x14 = 16,
		Paper11x17 = 17,
		Note = 18,
		Envelope9 = 19,
		Envelope10 = 20,
		Envelope11 = 21,
		Envelope12 = 22,
		Envelope14 = 23,
		PaperCSheet = 24,
		PaperDSheet = 25,
		PaperESheet = 26,
		EnvelopeDL = 27,
		EnvelopeC5 = 28,
		EnvelopeC3 = 29,
		EnvelopeC4 = 30,
		EnvelopeC6 = 31,
		EnvelopeC65 = 32,
		EnvelopeB4 = 33,
		EnvelopeB5 = 34,
		EnvelopeB6 = 35,
		EnvelopeItaly = 36,
		EnvelopeMonarch = 37,
		EnvelopePersonal = 38,
		FanfoldUS = 39,
		FanfoldStdGerman = 40,
		FanfoldLegalGerman = 41
	}
}
