using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Export.Text.Page
{
	/// <summary>
	/// Represent settings for export to CSV format
	/// </summary>
	public class CsvExportSettings
	{
		/// <summary>
		/// Specifies does the header row  should not be exported.
		/// </summary>
		public bool NoHeader { get; set; }

		/// <summary>
		/// Specifies delimiter between columns. Default value is ','.
		/// </summary>
		public string ColumnsDelimiter { get; set; } = ",";

		/// <summary>
		/// Specifies delimiter between rows. Default value is "\r\n".
		/// </summary>
		public string RowsDelimiter { get; set; } = "\r\n";

		/// <summary>
		/// Specifies quotation symbol. Default value is '"'.
		/// </summary>
		public char QuotationSymbol { get; set; } = '"';

		/// <summary>
		/// Specifies quotation mode. Default value is <see cref="QuotationMode.Auto"/>.
		/// </summary>
		public QuotationMode QuotationMode { get; set; }

		/// <summary>
		/// Specifies format for date and time. Default value is <see cref="string.Empty"/>
		/// </summary>
		public string DateTimeFormat { get; set; } = string.Empty;

		/// <summary>
		/// Specifies format for numeric. Default value is <see cref="string.Empty"/>
		/// </summary>
		public string NumericFormat { get; set; } = string.Empty;

		/// <summary>
		/// Specifies the output display target device.
		/// </summary>
		public TargetDeviceKind Target { get; set; } = TargetDeviceKind.Export;
	}
}
