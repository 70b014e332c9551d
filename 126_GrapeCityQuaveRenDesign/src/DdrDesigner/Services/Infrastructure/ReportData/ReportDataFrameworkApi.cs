namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
	/// <summary>
	/// Return value of the IReportDataProvider.QueryValidate method
	/// </summary>
	internal enum QueryValidationResult
	{
		/// <summary>
		/// ValidWithoutFields means the query is valid but no field list was obtained.
		/// </summary>
		Valid,
		Invalid,
		NotSupported,
		NoDataSourceConnection,
		ValidWithoutFields
	}

	/// <summary>
	/// Return value of the IReportDataProvider.DataSourceValidate method
	/// </summary>
	internal enum DataSourceValidationResult
	{
		Valid,
		Invalid,
		NotSupported,
		NoConnection
	}
}
