/*
 * Sorts data provider invariant names into SmartPanelProviderType values. Create builds an
 * instance that gets IDataSourceSchemaProvider from the service provider and maps each available
 * provider name once. XML, JSON, SQL, OLEDB, CSV and ODBC are matched ignoring case, and every
 * other name maps to Other. GetSmartPanelProviderType then looks names up in that map, treating
 * null or empty as "SQL" and any name not in the map as Other.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using BIData = GrapeCity.BI.Data.DataProviders;
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	#region class SmartPanelDataProviderManager
	internal sealed class SmartPanelDataProviderManager
	{
		private const string XmlProviderTypeName = "XML";
		private const string JsonProviderTypeName = "JSON";
		private const string SqlProviderTypeName = "SQL";
		private const string OleDbProviderTypeName = "OLEDB";
		private const string OdbcProviderTypeName = "ODBC";
		private const string CsvProviderTypeName = "CSV";
		private const string DefaultProviderTypeName = SqlProviderTypeName;

		private readonly HybridDictionary _providerTypeMap;
		/// <summary>
		/// This is only an initial capacity for the HybridDictionary; more entries than this can
		/// still be added.
		/// </summary>
		private const int ProviderTypeCount = 5;
		private readonly IDataSourceSchemaProvider _schemaProvider;

		private SmartPanelDataProviderManager(IServiceProvider serviceProvider)
		{
			// The service must be registered, because PopulateProviderList reads
			// AvailableDataProviders from it straight away.
			_schemaProvider = serviceProvider.GetService(typeof(IDataSourceSchemaProvider)) as IDataSourceSchemaProvider;
			_providerTypeMap = new HybridDictionary(ProviderTypeCount);
			PopulateProviderList();
		}
		
		
		private void PopulateProviderList()
		{
			foreach (BIData.DataProviderInfo dataProvider in _schemaProvider.AvailableDataProviders)
			{
				AddDictionaryEntry(dataProvider.InvariantName);
			}

		}

		/// <summary>
		/// The entry is keyed by the name as spelled by the provider, even though the match against
		/// the constants ignores case.
		/// </summary>
		private void AddDictionaryEntry(string providerType)
		{
			if (string.Equals(providerType, XmlProviderTypeName, StringComparison.InvariantCultureIgnoreCase))
			{
				_providerTypeMap[providerType] = SmartPanelProviderType.Xml;
			}
			else if (string.Equals(providerType, JsonProviderTypeName, StringComparison.InvariantCultureIgnoreCase))
			{
				_providerTypeMap[providerType] = SmartPanelProviderType.Json;
			}
			else if (string.Equals(providerType, SqlProviderTypeName, StringComparison.InvariantCultureIgnoreCase))
			{
				_providerTypeMap[providerType] = SmartPanelProviderType.SqlClient;
			}
			else if (string.Equals(providerType, OleDbProviderTypeName, StringComparison.InvariantCultureIgnoreCase))
			{
				_providerTypeMap[providerType] = SmartPanelProviderType.OleDb;
			}
			else if (string.Equals(providerType, CsvProviderTypeName, StringComparison.InvariantCultureIgnoreCase))
			{
				_providerTypeMap[providerType] = SmartPanelProviderType.Csv;
			}
			else if (string.Equals(providerType, OdbcProviderTypeName, StringComparison.InvariantCultureIgnoreCase))
			{
				_providerTypeMap[providerType] = SmartPanelProviderType.Odbc;
			}
			else
			{
				_providerTypeMap[providerType] = SmartPanelProviderType.Other;
			}
		}

		/// <summary>
		/// This is read live from the schema provider on each call, while the type map holds the
		/// list as it was at construction.
		/// </summary>
		public BIData.DataProviderInfo[] AvailableDataProviders
		{
			get
			{
				return _schemaProvider.AvailableDataProviders;
			}
		}

		public SmartPanelProviderType GetSmartPanelProviderType(string dataProvider)
		{
			if(string.IsNullOrEmpty(dataProvider))
			{
				// "SQL" resolves to SqlClient only if the schema provider listed a name spelled
				// exactly "SQL"; otherwise the result is Other.
				dataProvider = DefaultProviderTypeName;
			}

			// A HybridDictionary built with only a capacity compares keys case-sensitively. For
			// example, when the provider is listed as "SQL", "sql" finds nothing here and returns
			// Other.
			if(_providerTypeMap.Contains(dataProvider))
			{
				return (SmartPanelProviderType)_providerTypeMap[dataProvider];
			}

			return SmartPanelProviderType.Other;
		}

		/// <summary>
		/// The constructor is private, so this is the only way to get an instance.
		/// </summary>
		public static SmartPanelDataProviderManager Create(IServiceProvider serviceProvider)
		{
			return new SmartPanelDataProviderManager(serviceProvider);
		}
	}
	#endregion
}
