using GrapeCity.QuaveRen.PageReportModel;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Internal
{
	/// <summary>
	/// Body of the data set schema request: the data source and the data set whose query is read.
	/// </summary>
	internal class DataSetRequest
	{
		[JsonPropertyName("dataSource")]
		public DataSource DataSource { get; set; }

		[JsonPropertyName("dataSet")]
		public DataSet DataSet { get; set; }
	}
}
