using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Provides information to the event handler that locates a data source.
	/// </summary>
	public sealed class LocateDataSourceEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LocateDataSourceEventArgs"/> class.
		/// </summary>
		/// <param name="report">The <see cref="PageReportModel.Report"/> to evaluate.</param>
		/// <param name="dataSet">The data set to locate the data for.</param>
		/// <param name="parameters">Optional list of <see cref="DataParameter"/> available to the data engine.</param>
		internal LocateDataSourceEventArgs(
			Report report,
			IDataSet dataSet,
			IReadOnlyList<DataParameter> parameters)
		{
			// Arguments are stored without checks, so DataSet, Report and Parameters may each be
			// null; Parameters in particular is optional.
			this.DataSet = dataSet;
			this.Report = report;
			this.Parameters = parameters;
		}

		/// <summary>
		/// Gets or sets the located data.
		/// </summary>
		public object Data { get; set; }

		/// <summary>
		/// Gets the data set to locate the data for.
		/// </summary>
		public IDataSet DataSet { get; }

		/// <summary>
		/// Gets the <see cref="PageReportModel.Report"/> to evaluate.
		/// </summary>
		public Report Report { get; }

		/// <summary>
		/// Gets list of <see cref="DataParameter"/> that are available to data engine. 
		/// </summary>
		public IReadOnlyList<DataParameter> Parameters { get; }
	}
}
