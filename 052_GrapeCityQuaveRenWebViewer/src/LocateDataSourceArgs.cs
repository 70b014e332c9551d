/*
 * Carries the inputs for locating a data source for one data set: the report, that data set, its
 * query parameters and the report parameters, all read-only after construction.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;

namespace GrapeCity.QuaveRen.Web.Viewer
{
	public sealed class LocateDataSourceArgs
	{
		public IDataSet DataSet
		{
			get;
		}

		public Report Report
		{
			get;
		}

		public IReadOnlyList<DataParameter> Parameters
		{
			get;
		}

		public IReadOnlyList<DataParameter> ReportParameters
		{
			get;
		}

		public LocateDataSourceArgs(IReadOnlyList<DataParameter> reportParameters, IReadOnlyList<DataParameter> queryParameters, Report report, IDataSet dataSet)
		{
			DataSet = dataSet;
			Report = report;
			Parameters = queryParameters;
			ReportParameters = reportParameters;
		}
	}
}
