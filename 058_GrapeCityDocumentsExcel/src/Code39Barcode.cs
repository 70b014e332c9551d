/*
 * Read-only Code 39 barcode settings over a BarcodeLayoutOptions in barcodeInfo, plus the
 * worksheet from the constructor. Font values come from its Font part. The ratio and three flags
 * are kept as text in Sizing, Caption, Checksum and Right, and they are parsed on every read.
 */
namespace GrapeCity.Documents.Excel
{
	internal class Code39Barcode : BarcodeBase, ICode39, IBarcode, IFontOption, ILabelOption
	{
		public int NwRatio
		{
			get
			{
				// Text that is not a whole number, or null, reads as 0.
				int.TryParse(((BarcodeLayoutOptions)(object)base.barcodeInfo).Sizing, out var result);
				return result;
			}
		}

		public string FontStyle
		{
			get
			{
				return ((BarcodeLayoutOptions)(object)base.barcodeInfo).Font.FontStyle;
			}
		}

		public string FontWeight
		{
			get
			{
				return ((BarcodeLayoutOptions)(object)base.barcodeInfo).Font.FontWeight;
			}
		}

		public int FontSize
		{
			get
			{
				return ((BarcodeLayoutOptions)(object)base.barcodeInfo).Font.FontSize;
			}
		}

		public bool LabelWithStartAndStopCharacter
		{
			get
			{
				// Text that bool.TryParse cannot read, including null, gives false. CheckDigit and
				// FullASCII follow the same rule.
				bool.TryParse(((BarcodeLayoutOptions)(object)base.barcodeInfo).Caption, out var result);
				return result;
			}
		}

		public bool CheckDigit
		{
			get
			{
				bool.TryParse(((BarcodeLayoutOptions)(object)base.barcodeInfo).Checksum, out var result);
				return result;
			}
		}

		public bool FullASCII
		{
			get
			{
				bool.TryParse(((BarcodeLayoutOptions)(object)base.barcodeInfo).Right, out var result);
				return result;
			}
		}

		public string FontFamily
		{
			get
			{
				return ((BarcodeLayoutOptions)(object)base.barcodeInfo).Font.FontFamily;
			}
		}

		public string FontTextDecoration
		{
			get
			{
				return ((BarcodeLayoutOptions)(object)base.barcodeInfo).Font.TextDecoration;
			}
		}

		public string FontTextAlign
		{
			get
			{
				return ((BarcodeLayoutOptions)(object)base.barcodeInfo).Font.TextAlign;
			}
		}

		public bool ShowLabel
		{
			get
			{
				return ((BarcodeLayoutOptions)(object)base.barcodeInfo).Type;
			}
		}

		public string LabelPosition
		{
			get
			{
				return ((BarcodeLayoutOptions)(object)base.barcodeInfo).Data;
			}
		}

		public Code39Barcode(BarcodeLayoutOptions options, Worksheet2 worksheet)
		{
			barcodeInfo = options;
			barcode = worksheet;
		}
	}
}
