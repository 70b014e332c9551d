/*
 * Read-only GS1-128 font and label settings over a BarcodeFontOptions in barcodeInfo, with the
 * worksheet stored alongside. Font values are read through its Caption part, ShowLabel from Type,
 * and LabelPosition from Data.
 */
namespace GrapeCity.Documents.Excel
{
	internal class Gs1128Barcode : BarcodeBase, IGS1128, IBarcode, ILabelOption, IFontOption
	{
		public string FontStyle
		{
			get
			{
				return ((BarcodeFontOptions)(object)base.barcodeInfo).Caption.FontStyle;
			}
		}

		public string FontWeight
		{
			get
			{
				return ((BarcodeFontOptions)(object)base.barcodeInfo).Caption.FontWeight;
			}
		}

		public int FontSize
		{
			get
			{
				return ((BarcodeFontOptions)(object)base.barcodeInfo).Caption.FontSize;
			}
		}

		public bool ShowLabel
		{
			get
			{
				return ((BarcodeFontOptions)(object)base.barcodeInfo).Type;
			}
		}

		public string LabelPosition
		{
			get
			{
				return ((BarcodeFontOptions)(object)base.barcodeInfo).Data;
			}
		}

		public string FontFamily
		{
			get
			{
				return ((BarcodeFontOptions)(object)base.barcodeInfo).Caption.FontFamily;
			}
		}

		public string FontTextDecoration
		{
			get
			{
				return ((BarcodeFontOptions)(object)base.barcodeInfo).Caption.TextDecoration;
			}
		}

		public string FontTextAlign
		{
			get
			{
				return ((BarcodeFontOptions)(object)base.barcodeInfo).Caption.TextAlign;
			}
		}

		/// <summary>
		/// Stores both arguments on the base class; every getter casts barcodeInfo back to
		/// BarcodeFontOptions.
		/// </summary>
		public Gs1128Barcode(BarcodeFontOptions options, Worksheet2 worksheet)
		{
			barcodeInfo = options;
			barcode = worksheet;
		}
	}
}
