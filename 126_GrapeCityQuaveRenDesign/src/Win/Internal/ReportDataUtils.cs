/*
 * Reads the connection settings of a shared data source from its reference.
 */
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal static class ReportDataUtils
    {
        /// <summary>
        /// Returns null when the reference is null or empty or when LoadSharedDataSource returns
        /// null; otherwise returns the loaded source's ConnectionProperties.
        /// </summary>
        internal static ConnectionProperties GetSharedDataSourceConnectionProperties(ResourceLocator resourceLocator, string dataSourceReference)
        {
            if (string.IsNullOrEmpty(dataSourceReference))
                return null;

            var dataSource = DataSourceTools.LoadSharedDataSource(resourceLocator, dataSourceReference);
            if (dataSource == null)
                return null;

            return dataSource.ConnectionProperties;
        }
    }
}
