/*
 * Read-only Codabar barcode settings taken from a BarcodeCaptionOptions held in the base class's
 * barcodeInfo, with the worksheet stored in barcode. Font values come from its Sizing part, and
 * the label flags come from Type and Data.
 */
namespace GrapeCity.Documents.Excel
{
	internal class CodabarBarcode : BarcodeBase, ICodabar, IBarcode, IFontOption, ILabelOption
	{
		public int NwRatio
		{
			get
			{
				// The ratio is stored as text in Checksum. Text that is not a whole number, or
				// null, reads as 0 because TryParse leaves the result at 0.
				int.TryParse(((BarcodeCaptionOptions)(object)base.barcodeInfo).Checksum, out var result);
				return result;
			}
		}

		public string FontStyle
		{
			get
			{
				return ((BarcodeCaptionOptions)(object)base.barcodeInfo).Sizing.FontStyle;
			}
		}

		public string FontWeight
		{
			get
			{
				return ((BarcodeCaptionOptions)(object)base.barcodeInfo).Sizing.FontWeight;
			}
		}

		public int FontSize
		{
			get
			{
				return ((BarcodeCaptionOptions)(object)base.barcodeInfo).Sizing.FontSize;
			}
		}

		public bool CheckDigit
		{
			get
			{
				// Caption holds this flag as text; anything bool.TryParse cannot read, including
				// null, gives false.
				bool.TryParse(((BarcodeCaptionOptions)(object)base.barcodeInfo).Caption, out var result);
				return result;
			}
		}

		public string FontFamily
		{
			get
			{
				return ((BarcodeCaptionOptions)(object)base.barcodeInfo).Sizing.FontFamily;
			}
		}

		public string FontTextDecoration
		{
			get
			{
				return ((BarcodeCaptionOptions)(object)base.barcodeInfo).Sizing.TextDecoration;
			}
		}

		public string FontTextAlign
		{
			get
			{
				return ((BarcodeCaptionOptions)(object)base.barcodeInfo).Sizing.TextAlign;
			}
		}

		public bool ShowLabel
		{
			get
			{
				return ((BarcodeCaptionOptions)(object)base.barcodeInfo).Type;
			}
		}

		public string LabelPosition
		{
			get
			{
				return ((BarcodeCaptionOptions)(object)base.barcodeInfo).Data;
			}
		}

		public CodabarBarcode(BarcodeCaptionOptions options, Worksheet2 worksheet)
		{
			barcodeInfo = options;
			barcode = worksheet;
		}
	}
}
