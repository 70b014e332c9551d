#if !ND
using System.Drawing.Printing;

#endif
#if !ND
namespace GrapeCity.QuaveRen.Win.Printing
{
	internal class VirtualPrinter : PrinterImpl
	{
		private static PrinterSettings.PaperSizeCollection _virtualPaperSizes;

		public override PaperSize DefaultPaperSize => _defaultPaperSize ?? (_defaultPaperSize = PaperSizes[0]);

		public override PrinterSettings.PaperSizeCollection PaperSizes => _virtualPaperSizes ?? (_virtualPaperSizes = new PrinterSettings.PaperSizeCollection(GetVirtualPaperSizes()));

		public override float PaperWidth => _virtualPaperSize.Width / 100f;

		public override float PaperHeight => _virtualPaperSize.Height / 100f;

		public override PaperSize PaperSize
		{
			get { return _virtualPaperSize; }
			set { _virtualPaperSize = value; }
		}

		private static PaperSize[] GetVirtualPaperSizes()
		{
			return new PaperSize[]
			{
				new DDPaperSize(PaperKind.Letter, PrintingResources.Letter, 850, 1100),
				new DDPaperSize(PaperKind.LetterSmall, PrintingResources.LetterSmall, 850, 1100),
				new DDPaperSize(PaperKind.Tabloid, PrintingResources.Tabloid, 1100, 1700),
				new DDPaperSize(PaperKind.Ledger, PrintingResources.Ledger, 1700, 1100),
				new DDPaperSize(PaperKind.Legal, PrintingResources.Legal, 850, 1400),
				new DDPaperSize(PaperKind.Statement, PrintingResources.Statement, 550, 850),
				new DDPaperSize(PaperKind.Executive, PrintingResources.Executive, 725, 1050),
				new DDPaperSize(PaperKind.A3, PrintingResources.A3, 1169, 1654),
				new DDPaperSize(PaperKind.A4, PrintingResources.A4, 827, 1169),
				new DDPaperSize(PaperKind.A4Small, PrintingResources.A4Small, 827, 1169),
				new DDPaperSize(PaperKind.A5, PrintingResources.A5, 583, 827),
				new DDPaperSize(PaperKind.B4, PrintingResources.B4, 1012, 1433),
				new DDPaperSize(PaperKind.B5, PrintingResources.B5, 717, 1012),
				new DDPaperSize(PaperKind.Folio, PrintingResources.Folio, 850, 1300),
				new DDPaperSize(PaperKind.Quarto, PrintingResources.Quarto, 846, 1083),
				new DDPaperSize(PaperKind.Standard10x14, PrintingResources.Standard10x14, 1000, 1400),
				new DDPaperSize(PaperKind.Standard11x17, PrintingResources.Standard11x17, 1100, 1700),
				new DDPaperSize(PaperKind.Note, PrintingResources.Note, 850, 1100),
				new DDPaperSize(PaperKind.Number9Envelope, PrintingResources.Number9Envelope, 388, 888),
				new DDPaperSize(PaperKind.Number10Envelope, PrintingResources.Number10Envelope, 413, 950),
				new DDPaperSize(PaperKind.Number11Envelope, PrintingResources.Number11Envelope, 450, 1038),
				new DDPaperSize(PaperKind.Number12Envelope, PrintingResources.Number12Envelope, 450, 1100),
				new DDPaperSize(PaperKind.Number14Envelope, PrintingResources.Number14Envelope, 500, 1150),
				new DDPaperSize(PaperKind.CSheet, PrintingResources.CSheet, 0, 0),
				new DDPaperSize(PaperKind.DSheet, PrintingResources.DSheet, 0, 0),
				new DDPaperSize(PaperKind.ESheet, PrintingResources.ESheet, 0, 0),
				new DDPaperSize(PaperKind.DLEnvelope, PrintingResources.DLEnvelope, 433, 866),
				new DDPaperSize(PaperKind.C5Envelope, PrintingResources.C5Envelope, 638, 902),
				new DDPaperSize(PaperKind.C3Envelope, PrintingResources.C3Envelope, 1276, 1803),
				new DDPaperSize(PaperKind.C4Envelope, PrintingResources.C4Envelope, 902, 1276),
				new DDPaperSize(PaperKind.C6Envelope, PrintingResources.Envelope6, 449, 638),
				new DDPaperSize(PaperKind.C65Envelope, PrintingResources.Envelope65, 449, 902),
				new DDPaperSize(PaperKind.B4Envelope, PrintingResources.B4Envelope, 984, 1390),
				new DDPaperSize(PaperKind.B5Envelope, PrintingResources.B5Envelope, 693, 984),
				new DDPaperSize(PaperKind.B6Envelope, PrintingResources.B6Envelope, 693, 492),
				new DDPaperSize(PaperKind.ItalyEnvelope, PrintingResources.ItalyEnvelope, 433, 906),
				new DDPaperSize(PaperKind.MonarchEnvelope, PrintingResources.MonarchEnvelope, 388, 750),
				new DDPaperSize(PaperKind.PersonalEnvelope, PrintingResources.PersonalEnvelope, 362, 650),
				new DDPaperSize(PaperKind.USStandardFanfold, PrintingResources.USStandardFanfold, 1487, 1100),
				new DDPaperSize(PaperKind.GermanStandardFanfold, PrintingResources.GermanStandardFanfold, 850, 1200),
				new DDPaperSize(PaperKind.GermanLegalFanfold, PrintingResources.GermanLegalFanfold, 850, 1300),
				new DDPaperSize(PaperKind.IsoB4, PrintingResources.IsoB4, 984, 1390),
				new DDPaperSize(PaperKind.JapanesePostcard, PrintingResources.JapanesePostcard, 394, 583),
				new DDPaperSize(PaperKind.JapanesePostcardRotated, PrintingResources.JapanesePostcardRotated, 583, 394),
				new DDPaperSize(PaperKind.Standard9x11, PrintingResources.Standard9x11, 900, 1100),
				new DDPaperSize(PaperKind.Standard10x11, PrintingResources.Standard10x11, 1000, 1100),
				new DDPaperSize(PaperKind.Standard15x11, PrintingResources.Standard15x11, 1500, 1100),
				new DDPaperSize(PaperKind.InviteEnvelope, PrintingResources.InviteEnvelope, 866, 866),
				new DDPaperSize(PaperKind.LetterExtra, PrintingResources.LetterExtra, 950, 1200),
				new DDPaperSize(PaperKind.LegalExtra, PrintingResources.LegalExtra, 950, 1500),
				new DDPaperSize(PaperKind.TabloidExtra, PrintingResources.TabloidExtra, 1169, 1800),
				new DDPaperSize(PaperKind.A4Extra, PrintingResources.A4Extra, 927, 1269),
				new DDPaperSize(PaperKind.LetterTransverse, PrintingResources.LetterTransverse, 850, 1100),
				new DDPaperSize(PaperKind.A4Transverse, PrintingResources.A4Transverse, 827, 1169),
				new DDPaperSize(PaperKind.LetterExtraTransverse, PrintingResources.LetterExtraTransverse, 950, 1200),
				new DDPaperSize(PaperKind.APlus, PrintingResources.APlus, 893, 1401),
				new DDPaperSize(PaperKind.BPlus, PrintingResources.BPlus, 1200, 1917),
				new DDPaperSize(PaperKind.LetterPlus, PrintingResources.LetterPlus, 850, 1269),
				new DDPaperSize(PaperKind.A4Plus, PrintingResources.A4Plus, 826, 1300),
				new DDPaperSize(PaperKind.A5Transverse, PrintingResources.A5Transverse, 583, 827),
				new DDPaperSize(PaperKind.B5Transverse, PrintingResources.B5Transverse, 717, 1012),
				new DDPaperSize(PaperKind.A3Extra, PrintingResources.A3Extra, 1269, 1753),
				new DDPaperSize(PaperKind.A3Rotated, PrintingResources.A3Rotated, 1654, 1169),
				new DDPaperSize(PaperKind.A5Extra, PrintingResources.A5Extra, 683, 926),
				new DDPaperSize(PaperKind.B5Extra, PrintingResources.B5Extra, 793, 1085),
				new DDPaperSize(PaperKind.A2, PrintingResources.A2, 1653, 2339),
				new DDPaperSize(PaperKind.A3Transverse, PrintingResources.A3Transverse, 1169, 1654),
				new DDPaperSize(PaperKind.A3ExtraTransverse, PrintingResources.A3ExtraTransverse, 1269, 1753),
				new DDPaperSize(PaperKind.A6, PrintingResources.A6, 413, 582),
				new DDPaperSize(PaperKind.A6Rotated, PrintingResources.A6Rotated, 582, 413),
				new DDPaperSize(PaperKind.A5Rotated, PrintingResources.A5Rotated, 827, 583),
				new DDPaperSize(PaperKind.B4JisRotated, PrintingResources.B4JisRotated, 1433, 1012),
				new DDPaperSize(PaperKind.B5JisRotated, PrintingResources.B5JisRotated, 1012, 717),
				new DDPaperSize(PaperKind.B6Jis, PrintingResources.B6Jis, 504, 717),
				new DDPaperSize(PaperKind.B6JisRotated, PrintingResources.B6JisRotated, 717, 504),
				new DDPaperSize(PaperKind.Standard12x11, PrintingResources.Standard12x11, 1200, 1100),
				new DDPaperSize(PaperKind.Custom, "ARCustomForm", 1200, 1100)
			};
		}

		#region Fields

		private PaperSize _virtualPaperSize = new DDPaperSize(PaperKind.Letter, "Letter", 850, 1100);

		#endregion

		#region Constructors

		public VirtualPrinter()
		{
		}

		#endregion
	}
}
#endif
