/*
 * Immutable carrier for the data source and data set that an UpdateStarted or UpdateStopped
 * notification refers to. DataSet is null when the notification came from data source validation.
 */
using GrapeCity.QuaveRen.PageReportModel;
using DataSource = GrapeCity.QuaveRen.PageReportModel.DataSource;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
	internal sealed class DataSourceSchemaUpdateEventArgs
	{
		private readonly DataSource _dataSource;
		private readonly IDataSet _dataSet;

		public DataSourceSchemaUpdateEventArgs(DataSource dataSource, IDataSet dataSet)
		{
			_dataSource = dataSource;
			_dataSet = dataSet;
		}

		public DataSource DataSource
		{
			get { return _dataSource; }
		}

		public IDataSet DataSet
		{
			get { return _dataSet; }
		}
	}
}
