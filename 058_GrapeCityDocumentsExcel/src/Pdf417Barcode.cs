namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Read-only view over the PDF417 options; each property reads a differently named field of
	/// BarcodeSizeOptions, so the mapping is by position, not by name.
	/// </summary>
	internal class Pdf417Barcode : BarcodeBase, IPDF417, IBarcode
	{
		public int ErrorCorrectionLevel
		{
			get
			{
				return ((BarcodeSizeOptions)(object)base.barcodeInfo).Data;
			}
		}

		public int Rows
		{
			get
			{
				return ((BarcodeSizeOptions)(object)base.barcodeInfo).Caption;
			}
		}

		public int Columns
		{
			get
			{
				return ((BarcodeSizeOptions)(object)base.barcodeInfo).Checksum;
			}
		}

		public bool Compact
		{
			get
			{
				return ((BarcodeSizeOptions)(object)base.barcodeInfo).Sizing;
			}
		}

		/// <summary>
		/// The options object and worksheet are stored as given; later changes to them show through
		/// these getters.
		/// </summary>
		public Pdf417Barcode(BarcodeSizeOptions options, Worksheet2 worksheet)
		{
			barcodeInfo = options;
			barcode = worksheet;
		}
	}
}
