/*
 * Finds a report's data source that uses the semantic provider and reads the model id and version
 * from its connection string. ResolveSemanticModelId calls GetSemanticDataSource and then
 * ParseConnectionString, which splits the string into key=value pairs and keeps the catalog and
 * version values.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace QuaveRen.Server.RestApi.SemanticTransform
{
    internal static class ReportExtensions
    {
        private const string SemanticDataProviderName = "SemanticDP";
        private const string InitialCatalogProperty = "Initial Catalog";
        private const string VersionProperty = "Version";

        /// <summary>
        /// When several data sources use the semantic provider, the first one wins; when none does,
        /// the result is null.
        /// </summary>
        private static DataSource GetSemanticDataSource(this Report report)
        {
            return report.DataSources.FirstOrDefault(x => x.ConnectionProperties.DataProvider == SemanticDataProviderName);
        }

        /// <summary>
        /// Both outputs are null only when there is no semantic data source. Otherwise parsing
        /// either sets a non-null id and version or throws.
        /// </summary>
        public static void ResolveSemanticModelId(this Report report, out string modelId, out int? modelVersion)
        {
            DataSource dataSource = report.GetSemanticDataSource();
            if (dataSource == null)
            {
                modelId = null;
                modelVersion = null;
                return;
            }

            int tempModelVersion;
            ParseConnectionString(dataSource.ConnectionProperties.ConnectString, out modelId, out tempModelVersion);
            modelVersion = tempModelVersion;
        }

        /// <summary>
        /// Keys are trimmed and matched without regard to case, so "initial catalog = M1 ;
        /// VERSION=3" gives id "M1" and version 3. A pair whose value contains '=' splits into more
        /// than two parts and is dropped. A repeated key overwrites the earlier value.
        /// </summary>
        private static void ParseConnectionString(string connectionString, out string modelId, out int modelVersion)
        {
            var properties = connectionString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            var catalog = string.Empty;
            var version = string.Empty;
            var pairs = properties
                .Select(property => property.Trim().Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries))
                .Where(x => x.Length == 2);
            foreach (var pair in pairs)
            {
                var key = pair[0].Trim();
                var value = pair[1].Trim();
                if (string.Compare(key, InitialCatalogProperty, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    catalog = value;
                }
                else if (string.Compare(key, VersionProperty, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    version = value;
                }
            }

            if (string.IsNullOrEmpty(catalog) || string.IsNullOrEmpty(version))
            {
                throw new ArgumentException("The input string was not in correct format.", "connectionString");
            }

            modelId = catalog;
            // Throws when the version is not a whole number, e.g. "3.0".
            modelVersion = int.Parse(version);
        }
    }
}
