using System.Data;
using System.Data.Common;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Fills a chart's data table from a data reader (the adapter's own Fill, which a data adapter
	/// keeps protected).
	/// </summary>
	internal sealed class ChartDataAdapter : DbDataAdapter
	{
		public int FillFromDataReader(DataTable table, IDataReader reader)
		{
			return Fill(table, reader);
		}
	}
}
