/*
 * Read-only Code 93 barcode settings over a BarcodeQuietZoneOptions in barcodeInfo, with the
 * worksheet from the constructor. Font values come from its Sizing part, and the label flags come
 * from Type and Data. The two symbology flags are parsed from text on every read.
 */
namespace GrapeCity.Documents.Excel
{
	internal class Code93Barcode : BarcodeBase, ICode93, IBarcode, IFontOption, ILabelOption
	{
		public string FontStyle
		{
			get
			{
				return ((BarcodeQuietZoneOptions)(object)base.barcodeInfo).Sizing.FontStyle;
			}
		}

		public string FontWeight
		{
			get
			{
				return ((BarcodeQuietZoneOptions)(object)base.barcodeInfo).Sizing.FontWeight;
			}
		}

		public int FontSize
		{
			get
			{
				return ((BarcodeQuietZoneOptions)(object)base.barcodeInfo).Sizing.FontSize;
			}
		}

		public bool CheckDigit
		{
			get
			{
				// CheckDigit is parsed from Caption and FullASCII from Checksum. Text that
				// bool.TryParse rejects, including null, gives false.
				bool.TryParse(((BarcodeQuietZoneOptions)(object)base.barcodeInfo).Caption, out var result);
				return result;
			}
		}

		public bool FullASCII
		{
			get
			{
				bool.TryParse(((BarcodeQuietZoneOptions)(object)base.barcodeInfo).Checksum, out var result);
				return result;
			}
		}

		public string FontFamily
		{
			get
			{
				return ((BarcodeQuietZoneOptions)(object)base.barcodeInfo).Sizing.FontFamily;
			}
		}

		public string FontTextDecoration
		{
			get
			{
				return ((BarcodeQuietZoneOptions)(object)base.barcodeInfo).Sizing.TextDecoration;
			}
		}

		public string FontTextAlign
		{
			get
			{
				return ((BarcodeQuietZoneOptions)(object)base.barcodeInfo).Sizing.TextAlign;
			}
		}

		public bool ShowLabel
		{
			get
			{
				return ((BarcodeQuietZoneOptions)(object)base.barcodeInfo).Type;
			}
		}

		public string LabelPosition
		{
			get
			{
				return ((BarcodeQuietZoneOptions)(object)base.barcodeInfo).Data;
			}
		}

		/// <summary>
		/// Stores the options in barcodeInfo and the worksheet in barcode; every getter depends on
		/// the options set here.
		/// </summary>
		public Code93Barcode(BarcodeQuietZoneOptions options, Worksheet2 worksheet)
		{
			barcodeInfo = options;
			barcode = worksheet;
		}
	}
}
