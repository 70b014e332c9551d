using GrapeCity.QuaveRen.PageReportModel;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Internal
{
	/// <summary>
	/// Body of the data source test: the data source, and the report whose resources it may name.
	/// </summary>
	internal class DataSourceRequest
	{
		[JsonPropertyName("reportId")]
		public string ReportId { get; set; }

		[JsonPropertyName("dataSource")]
		public DataSource DataSource { get; set; }
	}
}
