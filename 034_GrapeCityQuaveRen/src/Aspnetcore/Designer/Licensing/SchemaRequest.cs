/*
 * Request body for a schema lookup, carrying the data source and data set under camelCase JSON
 * keys.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
	internal class SchemaRequest
	{
		[JsonPropertyName("dataSource")]
		public DataSource DataSource { get; set; }
		[JsonPropertyName("dataSet")]
		public DataSet DataSet { get; set; }
	}
}
