/*
 * Resolves the connection properties a data source uses. A data source with a reference loads the
 * shared data source through the resource locator and takes its connection properties; a data
 * source without one uses its own. A null or empty reference, or a load that returns null, yields
 * null.
 */
using System;
using DataSource = GrapeCity.QuaveRen.PageReportModel.DataSource;
using ConnectionProperties = GrapeCity.QuaveRen.PageReportModel.ConnectionProperties;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
	internal static class RefereneDataSourceHelper
	{
		internal static ConnectionProperties GetSharedDataSourceConnectionProperties(ResourceLocator resourceLocator, string dataSourceReference)
		{
			if (String.IsNullOrEmpty(dataSourceReference))
				return null;

			DataSource dataSource = GrapeCity.QuaveRen.Rendering.Tools.DataSourceTools.LoadSharedDataSource(resourceLocator, dataSourceReference);

			if (dataSource == null)
				return null;

			return dataSource.ConnectionProperties;
		}

		/// <summary>
		/// The connection a data source uses: a shared data source's (its reference loaded through the
		/// resource locator) or its own.
		/// </summary>
		internal static ConnectionProperties GetConnectionProperties(this DataSource dataSource, ResourceLocator resourceLocator)
		{
			// A non-empty reference never falls back to the data source's own properties, even
			// when loading the shared data source yields null.
			return string.IsNullOrEmpty(dataSource.DataSourceReference)
				? dataSource.ConnectionProperties
				: GetSharedDataSourceConnectionProperties(resourceLocator, dataSource.DataSourceReference);
		}
	}
}
