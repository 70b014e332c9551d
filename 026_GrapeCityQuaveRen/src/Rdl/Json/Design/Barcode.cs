/*
 * Design-time properties of a barcode item, with settings for particular symbologies split into
 * separate option objects. The barcode names its symbology as a plain string and holds one
 * reference per options class. Nothing here ties an option object to a symbology or checks which
 * ones are set. No class in this file has a constructor, so every unset option object and setting
 * stays null.
 */
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Json.Design
{
	sealed class Code49Options
	{
		public bool? Grouping { get; set; }
		public int? GroupNumber { get; set; }
	}

	sealed class DataMatrixOptions
	{
		public string EccMode { get; set; }
		public string Ecc200SymbolSize { get; set; }
		public string Ecc200EncodingMode { get; set; }
		public string Ecc000_140SymbolSize { get; set; }
		public bool? StructuredAppend { get; set; }
		public int? StructureNumber { get; set; }
		public int? FileIdentifier { get; set; }
		public string Encoding { get; set; }
	}

	sealed class Ean128Fnc1Options
	{
		public int? Resolution { get; set; }
		public int? ModuleSize { get; set; }
		public int? BarAdjust { get; set; }
	}

	/// <summary>
	/// Pairs a composite type name, kept as a plain string, with an expression for the composite
	/// value.
	/// </summary>
	sealed class GS1CompositeOptions
	{
		public string CompositeType { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Value { get; set; }
	}

	sealed class MaxiCodeOptions
	{
		public string Mode { get; set; }
	}

	sealed class MicroPDF417Options
	{
		public string CompactionMode { get; set; }
		public string Version { get; set; }
		public int? SegmentIndex { get; set; }
		public int? SegmentCount { get; set; }
		public int? FileID { get; set; }
	}

	sealed class MicroQRCodeOptions
	{
		public string Version { get; set; }
		public string ErrorLevel { get; set; }
		public string Mask { get; set; }
		public string Encoding { get; set; }
	}

	sealed class Pdf417Options
	{
		public int? Columns { get; set; }
		public int? Rows { get; set; }
		public string ErrorCorrectionLevel { get; set; }
		public string Pdf417Type { get; set; }
	}

	sealed class QRCodeOptions
	{
		public bool? Connection { get; set; }
		public int? ConnectionNumber { get; set; }
		public int? Version { get; set; }
		public string ErrorLevel { get; set; }
		public string Mask { get; set; }
		public string Model { get; set; }
		public string Encoding { get; set; }
	}

	/// <summary>
	/// Each side is its own nullable length, so an unset side can be told apart from a side set to
	/// zero.
	/// </summary>
	sealed class QuietZone
	{
		public PageReportModel.Length? Left { get; set; }
		public PageReportModel.Length? Right { get; set; }
		public PageReportModel.Length? Top { get; set; }
		public PageReportModel.Length? Bottom { get; set; }
	}

	sealed class RssExpandedStacked
	{
		public int? RowCount { get; set; }
	}

	/// <summary>
	/// Unlike Barcode.BarHeight, which is a string, BarHeight and Spacing here are typed lengths;
	/// CaptionLocation is still a string.
	/// </summary>
	sealed class SupplementOptions
	{
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Value { get; set; }
		public PageReportModel.Length? BarHeight { get; set; }
		public PageReportModel.Length? Spacing { get; set; }
		public string CaptionLocation { get; set; }
	}

	/// <summary>
	/// Several settings that look numeric or enumerated, such as BarHeight, NarrowBarWidth,
	/// Rotation and CaptionLocation, are held as strings, so no parsing or range check happens in
	/// this class. Each options property is independent of the others and stays null unless set.
	/// </summary>
	sealed class Barcode : ReportItem
	{
		public override string Type => "barcode";
		public PageReportModel.DataElementStyle DataElementStyle { get; set; }
		public bool? CheckSum { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo InvalidBarcodeText { get; set; }
		public string Symbology { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Value { get; set; }
		public string BarHeight { get; set; }
		public bool? CaptionGrouping { get; set; }
		public string CaptionLocation { get; set; }
		public Code49Options Code49Options { get; set; }
		public DataMatrixOptions DataMatrixOptions { get; set; }
		public Ean128Fnc1Options Ean128Fnc1Options { get; set; }
		public GS1CompositeOptions Gs1CompositeOptions { get; set; }
		public MaxiCodeOptions MaxiCodeOptions { get; set; }
		public MicroPDF417Options MicroPdf417Options { get; set; }
		public MicroQRCodeOptions MicroQrCodeOptions { get; set; }
		public string NarrowBarWidth { get; set; }
		public float? NWRation { get; set; }
		public Pdf417Options Pdf417Options { get; set; }
		public QRCodeOptions QrCodeOptions { get; set; }
		public QuietZone QuietZone { get; set; }
		public string Rotation { get; set; }
		public RssExpandedStacked RssExpandedStacked { get; set; }
		public SupplementOptions SupplementOptions { get; set; }
	}
}
