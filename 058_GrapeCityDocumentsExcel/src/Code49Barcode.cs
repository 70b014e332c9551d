/*
 * Read-only Code 49 barcode settings over a BarcodeBorderOptions in barcodeInfo, with the
 * worksheet from the constructor. Grouping and GroupNo are parsed from the text in Caption and
 * Checksum. Font values come from Sizing, and the label flags come from Type and Data.
 */
namespace GrapeCity.Documents.Excel
{
	internal class Code49Barcode : BarcodeBase, ICode49, IBarcode, IFontOption, ILabelOption
	{
		public bool Grouping
		{
			get
			{
				// Text that bool.TryParse cannot read, including null, gives false.
				bool.TryParse(((BarcodeBorderOptions)(object)base.barcodeInfo).Caption, out var result);
				return result;
			}
		}

		public int GroupNo
		{
			get
			{
				// Text that is not a whole number gives group 0.
				int.TryParse(((BarcodeBorderOptions)(object)base.barcodeInfo).Checksum, out var result);
				return result;
			}
		}

		public string FontStyle
		{
			get
			{
				return ((BarcodeBorderOptions)(object)base.barcodeInfo).Sizing.FontStyle;
			}
		}

		public string FontWeight
		{
			get
			{
				return ((BarcodeBorderOptions)(object)base.barcodeInfo).Sizing.FontWeight;
			}
		}

		public int FontSize
		{
			get
			{
				return ((BarcodeBorderOptions)(object)base.barcodeInfo).Sizing.FontSize;
			}
		}

		public string FontFamily
		{
			get
			{
				return ((BarcodeBorderOptions)(object)base.barcodeInfo).Sizing.FontFamily;
			}
		}

		public string FontTextDecoration
		{
			get
			{
				return ((BarcodeBorderOptions)(object)base.barcodeInfo).Sizing.TextDecoration;
			}
		}

		public string FontTextAlign
		{
			get
			{
				return ((BarcodeBorderOptions)(object)base.barcodeInfo).Sizing.TextAlign;
			}
		}

		public bool ShowLabel
		{
			get
			{
				return ((BarcodeBorderOptions)(object)base.barcodeInfo).Type;
			}
		}

		public string LabelPosition
		{
			get
			{
				return ((BarcodeBorderOptions)(object)base.barcodeInfo).Data;
			}
		}

		public Code49Barcode(BarcodeBorderOptions options, Worksheet2 worksheet)
		{
			barcodeInfo = options;
			barcode = worksheet;
		}
	}
}
