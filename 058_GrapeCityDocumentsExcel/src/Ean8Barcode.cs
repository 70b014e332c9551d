/*
 * Read-only EAN-8 barcode settings over a BarcodeFooterOptions in barcodeInfo, with the worksheet
 * passed in. Font values come from its Caption part, and the label flags come from Type and Data.
 * It exposes only font and label settings.
 */
namespace GrapeCity.Documents.Excel
{
	internal class Ean8Barcode : BarcodeBase, IEAN8, IFontOption, IBarcode, ILabelOption
	{
		public string FontStyle
		{
			get
			{
				return ((BarcodeFooterOptions)(object)base.barcodeInfo).Caption.FontStyle;
			}
		}

		public string FontWeight
		{
			get
			{
				return ((BarcodeFooterOptions)(object)base.barcodeInfo).Caption.FontWeight;
			}
		}

		public int FontSize
		{
			get
			{
				return ((BarcodeFooterOptions)(object)base.barcodeInfo).Caption.FontSize;
			}
		}

		public string FontFamily
		{
			get
			{
				return ((BarcodeFooterOptions)(object)base.barcodeInfo).Caption.FontFamily;
			}
		}

		public string FontTextDecoration
		{
			get
			{
				return ((BarcodeFooterOptions)(object)base.barcodeInfo).Caption.TextDecoration;
			}
		}

		public string FontTextAlign
		{
			get
			{
				return ((BarcodeFooterOptions)(object)base.barcodeInfo).Caption.TextAlign;
			}
		}

		public bool ShowLabel
		{
			get
			{
				return ((BarcodeFooterOptions)(object)base.barcodeInfo).Type;
			}
		}

		public string LabelPosition
		{
			get
			{
				return ((BarcodeFooterOptions)(object)base.barcodeInfo).Data;
			}
		}

		/// <summary>
		/// Stores the options and the worksheet on the base class; the getters require barcodeInfo
		/// to be a BarcodeFooterOptions.
		/// </summary>
		public Ean8Barcode(BarcodeFooterOptions options, Worksheet2 worksheet)
		{
			barcodeInfo = options;
			barcode = worksheet;
		}
	}
}
