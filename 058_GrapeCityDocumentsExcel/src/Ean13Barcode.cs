/*
 * Read-only EAN-13 barcode settings over a BarcodeLabelOptions in barcodeInfo, with the worksheet
 * given to the constructor. The add-on text and its label position are the Caption and Checksum
 * strings, returned without parsing. Font values come from Sizing, and the label flags come from
 * Type and Data.
 */
namespace GrapeCity.Documents.Excel
{
	internal class Ean13Barcode : BarcodeBase, IEAN13, IBarcode, IFontOption, ILabelOption
	{
		public string AddOn
		{
			get
			{
				return ((BarcodeLabelOptions)(object)base.barcodeInfo).Caption;
			}
		}

		public string AddOnLabelPosition
		{
			get
			{
				return ((BarcodeLabelOptions)(object)base.barcodeInfo).Checksum;
			}
		}

		public string FontStyle
		{
			get
			{
				return ((BarcodeLabelOptions)(object)base.barcodeInfo).Sizing.FontStyle;
			}
		}

		public string FontWeight
		{
			get
			{
				return ((BarcodeLabelOptions)(object)base.barcodeInfo).Sizing.FontWeight;
			}
		}

		public int FontSize
		{
			get
			{
				return ((BarcodeLabelOptions)(object)base.barcodeInfo).Sizing.FontSize;
			}
		}

		public string FontFamily
		{
			get
			{
				return ((BarcodeLabelOptions)(object)base.barcodeInfo).Sizing.FontFamily;
			}
		}

		public string FontTextDecoration
		{
			get
			{
				return ((BarcodeLabelOptions)(object)base.barcodeInfo).Sizing.TextDecoration;
			}
		}

		public string FontTextAlign
		{
			get
			{
				return ((BarcodeLabelOptions)(object)base.barcodeInfo).Sizing.TextAlign;
			}
		}

		public bool ShowLabel
		{
			get
			{
				return ((BarcodeLabelOptions)(object)base.barcodeInfo).Type;
			}
		}

		public string LabelPosition
		{
			get
			{
				return ((BarcodeLabelOptions)(object)base.barcodeInfo).Data;
			}
		}

		/// <summary>
		/// Both arguments are stored on the base class, and every getter casts barcodeInfo back to
		/// BarcodeLabelOptions.
		/// </summary>
		public Ean13Barcode(BarcodeLabelOptions options, Worksheet2 worksheet)
		{
			barcodeInfo = options;
			barcode = worksheet;
		}
	}
}
