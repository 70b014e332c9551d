/*
 * Read-only Code 128 barcode settings over a BarcodeImageOptions in the base class's barcodeInfo,
 * together with the worksheet passed at construction. Font values are read from its Checksum part,
 * the code set from Caption, and the label flags from Type and Data.
 */
namespace GrapeCity.Documents.Excel
{
	internal class Code128Barcode : BarcodeBase, ICode128, IBarcode, ILabelOption, IFontOption
	{
		public string FontStyle
		{
			get
			{
				// Every getter casts barcodeInfo back to BarcodeImageOptions, and the constructor
				// stores that type there. Any other type in the field makes the cast throw.
				return ((BarcodeImageOptions)(object)base.barcodeInfo).Checksum.FontStyle;
			}
		}

		public string FontWeight
		{
			get
			{
				return ((BarcodeImageOptions)(object)base.barcodeInfo).Checksum.FontWeight;
			}
		}

		public int FontSize
		{
			get
			{
				return ((BarcodeImageOptions)(object)base.barcodeInfo).Checksum.FontSize;
			}
		}

		public string CodeSet
		{
			get
			{
				return ((BarcodeImageOptions)(object)base.barcodeInfo).Caption;
			}
		}

		public bool ShowLabel
		{
			get
			{
				return ((BarcodeImageOptions)(object)base.barcodeInfo).Type;
			}
		}

		public string LabelPosition
		{
			get
			{
				return ((BarcodeImageOptions)(object)base.barcodeInfo).Data;
			}
		}

		public string FontFamily
		{
			get
			{
				return ((BarcodeImageOptions)(object)base.barcodeInfo).Checksum.FontFamily;
			}
		}

		public string FontTextDecoration
		{
			get
			{
				return ((BarcodeImageOptions)(object)base.barcodeInfo).Checksum.TextDecoration;
			}
		}

		public string FontTextAlign
		{
			get
			{
				return ((BarcodeImageOptions)(object)base.barcodeInfo).Checksum.TextAlign;
			}
		}

		public Code128Barcode(BarcodeImageOptions options, Worksheet2 worksheet)
		{
			barcodeInfo = options;
			barcode = worksheet;
		}
	}
}
