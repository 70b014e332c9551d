/*
 * Stores a data source name, a data set name and a report so that LocateDataSource can later pass
 * those three values to the wrapped locator.
 */
using GrapeCity.QuaveRen.Extensibility.Data;

namespace GrapeCity.BI.Data.Definition.RelationalModel
{
	internal class DataSourceLocator
	{
		public DataSourceLocator(IDataSourceLocator dataSourceLocator, string dataSourceName, string dataSetName, object report)
		{
			Locator = dataSourceLocator;
			DataSourceName = dataSourceName;
			DataSetName = dataSetName;
			Report = report;
		}

		private IDataSourceLocator Locator { get; set; }

		private string DataSourceName { get; set; }

		private string DataSetName { get; set; }

		private object Report { get; set; }

		public object LocateDataSource()
		{
			return Locator.LocateDataSource(DataSourceName, DataSetName, Report);
		}
	}
}
