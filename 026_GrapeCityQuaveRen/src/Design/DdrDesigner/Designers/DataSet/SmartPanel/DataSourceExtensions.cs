using System;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Extensions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel
{
	using DataSource = GrapeCity.QuaveRen.PageReportModel.DataSource;
	/// <summary>
	/// What the data set query page may offer for a data source, by its data provider (a shared
	/// data source's provider is read from the referenced file).
	/// </summary>
	internal static class DataSourceExtensions
	{
		/// <summary>
		/// The providers with a query designer: the visual one for SQL, OLE DB and Oracle (the query
		/// designer's own provider list) and the XML and JSON designers.
		/// </summary>
		private static readonly string[] DesignerProviders = { "SQL", "OLEDB", "ORACLE", "XML", "JSON" };

		public static bool IsVqdSupported(this DataSource dataSource, IServiceProvider serviceProvider)
		{
			var provider = GetDataProvider(dataSource, serviceProvider);
			return DesignerProviders.Any(p => string.Equals(p, provider, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// True when the designer's schema service lists the data source's provider.
		/// </summary>
		public static bool IsSupportedDataProvider(DataSource dataSource, IServiceProvider serviceProvider)
		{
			var schemaProvider = serviceProvider?.GetService(typeof(IDataSourceSchemaProvider)) as IDataSourceSchemaProvider;
			if (schemaProvider?.AvailableDataProviders == null)
				return false;
			var provider = GetDataProvider(dataSource, serviceProvider);
			return schemaProvider.AvailableDataProviders.Any(p => string.Equals(p.InvariantName, provider, StringComparison.OrdinalIgnoreCase));
		}

		private static string GetDataProvider(DataSource dataSource, IServiceProvider serviceProvider)
		{
			if (dataSource == null)
				return string.Empty;
			var resourceLocator = serviceProvider?.GetService<ResourceLocator>();
			return RefereneDataSourceHelper.GetConnectionProperties(dataSource, resourceLocator)?.DataProvider ?? string.Empty;
		}
	}
}
