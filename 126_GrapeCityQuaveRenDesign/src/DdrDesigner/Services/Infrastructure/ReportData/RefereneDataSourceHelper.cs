/*
 * Resolves a shared data source reference into its connection properties by loading the shared
 * definition through a resource locator.
 */
using System.ComponentModel.Design;

using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
    internal static class RefereneDataSourceHelper
    {
        /// <summary>
        /// Returns null for a null or empty reference or when nothing loads; otherwise returns the
        /// loaded source's connection properties.
        /// </summary>
        internal static ConnectionProperties GetSharedDataSourceConnectionProperties(ResourceLocator resourceLocator, string dataSourceReference)
        {
            if (string.IsNullOrEmpty(dataSourceReference))
            {
                return null;
            }

            var dataSource = DataSourceTools.LoadSharedDataSource(resourceLocator, dataSourceReference);

            if (dataSource == null)
            {
                return null;
            }

            return dataSource.ConnectionProperties;
        }
    }
}
