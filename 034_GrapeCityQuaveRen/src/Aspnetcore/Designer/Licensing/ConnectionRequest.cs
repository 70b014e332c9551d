/*
 * Request body for a connection test, carrying a report identifier and data source under camelCase
 * JSON keys.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
	internal class ConnectionRequest
	{
		[JsonPropertyName("reportId")]
		public string ReportId { get; set; }

		[JsonPropertyName("dataSource")]
		public DataSource DataSource { get; set; }
	}
}
