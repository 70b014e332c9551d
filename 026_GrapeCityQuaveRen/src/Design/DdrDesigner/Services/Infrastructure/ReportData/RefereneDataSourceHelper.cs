using System;
using DataSource = GrapeCity.QuaveRen.PageReportModel.DataSource;
using ConnectionProperties = GrapeCity.QuaveRen.PageReportModel.ConnectionProperties;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
	internal static class RefereneDataSourceHelper
	{
		/// <summary>
		/// Returns null for an empty reference or when the shared data source cannot be loaded.
		/// </summary>
		internal static ConnectionProperties GetSharedDataSourceConnectionProperties(ResourceLocator resourceLocator, string dataSourceReference)
		{
			if (String.IsNullOrEmpty(dataSourceReference))
				return null;

			DataSource dataSource = GrapeCity.QuaveRen.Rendering.Tools.DataSourceTools.LoadSharedDataSource(resourceLocator, dataSourceReference);

			if (dataSource == null)
				return null;

			return dataSource.ConnectionProperties;
		}
	}
}
