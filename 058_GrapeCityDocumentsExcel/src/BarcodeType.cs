using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>但表示条形码的类型。</summary>
	[GcPublicEnum]
	public enum BarcodeType
	{
		/// <summary>QR Code。</summary>
		QRCode,
		/// <summary>DataMatrix。</summary>
		DataMatrix,
		/// <summary>PDF417。</summary>
		PDF417,
		/// <summary>EAN-8。</summary>
		EAN8,
		/// <summary>EAN-13。</summary>
		EAN13,
		/// <summary>Code39。</summary>
		Code39,
		/// <summary>Code93。</summary>
		Code93,
		/// <summary>Code49。</summary>
		Code49,
		/// <summary>Code128。</summary>
		Code128,
		/// <summary>Codabar。</summary>
		Codabar,
		/// <summary>GS1-128。</summary>
		GS1_128
	}
}
