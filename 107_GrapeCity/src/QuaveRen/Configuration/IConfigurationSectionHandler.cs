/*
 * Turns two configuration sections into runtime objects. DataExtensionsConfigurationHandler starts
 * from a built-in table of nine data providers keyed by name, lays each valid Extension element
 * from the section over that table, and returns the merged set as a DataProviderInfoCollection.
 * MapTileServerConfigurationHandler copies the AppID, MaxConnections and Timeout child elements
 * into a MapTileServerConfiguration. Neither handler reads the parent or configContext arguments,
 * so each result is built from the section alone.
 */
namespace GrapeCity.QuaveRen.Configuration
{
	using System;
	using System.Collections.Specialized;
	using System.Xml;
	using GrapeCity.BI.Data.DataProviders;
	using AssemblyResources = GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

	internal sealed partial class DataExtensionsConfigurationHandler : System.Configuration.IConfigurationSectionHandler
	{
		/// <summary>
		/// Element and attribute names are matched against the XML case-sensitively, so an element
		/// named extension is not read.
		/// </summary>
		private const string ExtensionNodeName = "Extension";
		private const string NameAttributeName = "Name";
		private const string TypeAttributeName = "Type";
		private const string AdapterTypeAttributeName = "AdapterType";
		private const string SchemaProviderTypeAttributeName = "SchemaProviderType";
		private const string QueryDesignerSupportedAttributeName = "QueryDesignerSupported";
		private const string DisplayNameAttributeName = "DisplayName";
		private const string CommandTextEditorTypeName = "CommandTextEditorType";
		private const string ConnectStringEditorTypeName = "ConnectStringEditorType";
		/// <summary>
		/// Keys of the built-in entries; because the table ignores case, a configured Name of sql
		/// replaces the SQL entry.
		/// </summary>
		private const string OdbcProviderName = "ODBC";
		private const string SqlProviderName = "SQL";
		private const string ObjectProviderName = "OBJECT";
		private const string DataSetProviderName = "DATASET";
		private const string OleDbProviderName = "OLEDB";
		private const string TestingProviderName = "TESTING";
		private const string XmlProviderName = "XML";
		private const string JsonProviderName = "JSON";
		private const string CsvProviderName = "CSV";

		#region IConfigurationSectionHandler Members
		public object Create(object parent, object configContext, XmlNode section)
		{
			// default  to failback values
			HybridDictionary providers = GetDefaultDataProviders();

			// Only direct children are visited, and any child not named Extension, comment and
			// whitespace nodes included, is skipped.
			foreach (XmlNode node in section.ChildNodes)
			{
				if (node.Name != ExtensionNodeName) continue;
				var nameAttr = node.Attributes[NameAttributeName];
				var typeAttr = node.Attributes[TypeAttributeName];
				var adapterTypeAttr = node.Attributes[AdapterTypeAttributeName];
				var schemaProviderTypeAttr = node.Attributes[SchemaProviderTypeAttributeName];
				var displayNameAttr = node.Attributes[DisplayNameAttributeName];
				var commandTextEditorAttr = node.Attributes[CommandTextEditorTypeName];
				var connectStringEditorAttr = node.Attributes[ConnectStringEditorTypeName];
				var queryDesignerSupportedAttr = node.Attributes[QueryDesignerSupportedAttributeName];
				// Name and Type must both be present and non-empty; every other attribute is
				// optional and reads as null when absent.
				if (!IsValidAttribute(nameAttr) || !IsValidAttribute(typeAttr)) continue;

				string type = typeAttr.Value;
				string adapterType = adapterTypeAttr?.Value;
				string schemaProviderType = schemaProviderTypeAttr?.Value;
				string name = nameAttr.Value;
				string displayName = displayNameAttr?.Value;
				// An explicit QueryDesignerSupported value is used only if bool.TryParse accepts
				// it, such as true or False; otherwise, for example yes or a missing attribute,
				// the name check decides, and it is true only for SQL and OLEDB. A configured XML
				// entry without the attribute therefore gets false, while the built-in XML entry
				// passes true in that slot.
				var queryDesignerSupportedValue = queryDesignerSupportedAttr != null && bool.TryParse(queryDesignerSupportedAttr.Value, out var isQueryDesignerSupportedValue) ? isQueryDesignerSupportedValue : IsQueryDesignerSupported(name);

				if (string.IsNullOrEmpty(displayName))
					displayName = name;
				try
				{
					if (!string.IsNullOrEmpty(type))
					{
						DataProviderInfo info;
						var hasCommandTextEditor = IsValidAttribute(commandTextEditorAttr);
						var hasConnectStringEditor = IsValidAttribute(connectStringEditorAttr);
						// The editor overload is used when at least one editor attribute is
						// non-empty; Type.GetType with throwOnError false and ignoreCase true
						// gives null for a name it cannot resolve, and the entry is then
						// registered without that editor.
						if (hasCommandTextEditor || hasConnectStringEditor)
						{
							Type commandTextEditorType = null;
							if (hasCommandTextEditor)
							{
								commandTextEditorType = Type.GetType(commandTextEditorAttr.Value, false, true);
							}

							Type connectStringEditorType = null;
							if (hasConnectStringEditor)
							{
								connectStringEditorType = Type.GetType(connectStringEditorAttr.Value, false, true);
							}

							info = new DataProviderInfo(name, type, displayName, commandTextEditorType, connectStringEditorType, queryDesignerSupportedValue, adapterType, schemaProviderType, true);
						}
						else
						{
							info = new DataProviderInfo(name, type, displayName, queryDesignerSupportedValue, adapterType, schemaProviderType, true);
						}
						// A same-named entry is replaced, which lets configuration override a
						// built-in provider; because the table ignores case, oledb removes OLEDB
						// before the new info is added under the configured spelling.
						if (providers.Contains(name))
						{
							providers.Remove(name);
						}
						providers.Add(name, info);
					}
				}
				catch (Exception)
				{
					// An exception while building or storing this entry drops only this element,
					// and the remaining elements are still read.
					continue;
				}
			}

			// Every value in the table is a DataProviderInfo, so the as cast below never yields
			// null; entries are added in the table's enumeration order.
			var dataProviders = new DataProviderInfoCollection();
			foreach (var provider in providers.Values)
			{
				dataProviders.Add(provider as DataProviderInfo);
			}

			return dataProviders;
		}

		static bool IsValidAttribute(XmlAttribute attribute) => !string.IsNullOrEmpty(attribute?.Value);

		bool IsQueryDesignerSupported(string providerName) => string.Equals(providerName, SqlProviderName, StringComparison.InvariantCultureIgnoreCase) || string.Equals(providerName, OleDbProviderName, StringComparison.InvariantCultureIgnoreCase);

		/// <summary>
		/// Gets the default set of Data Providers
		/// </summary>
		internal static HybridDictionary GetDefaultDataProviders()
		{
			// Nine slots for the nine entries below; the true argument makes Contains, Remove and
			// key lookups ignore case, and the override step in Create depends on that.
			var defaultProviders = new HybridDictionary(9, true);
			// SQL, OLEDB and ODBC are added inside lambdas passed to Suppress with three
			// assembly-load exception types; the other six entries are added directly.
			Suppress<TypeLoadException, System.IO.FileNotFoundException, System.IO.FileLoadException>(() =>

				defaultProviders.Add(SqlProviderName,
										  new DataProviderInfo(SqlProviderName,
																	typeof(System.Data.SqlClient.SqlClientFactory).AssemblyQualifiedName,
																	AssemblyResources.CommonResources.SqlDataProviderCaption,
																	true,
																	null,
																	typeof(BI.Data.DataProviders.MssqlSchemaProvider).AssemblyQualifiedName,
																	false)
							)
			);

			Suppress<TypeLoadException, System.IO.FileNotFoundException, System.IO.FileLoadException>(() =>
				defaultProviders.Add(OleDbProviderName,
										  new DataProviderInfo(OleDbProviderName,
																		typeof(System.Data.OleDb.OleDbFactory).AssemblyQualifiedName,
																		GrapeCity.QuaveRen.ReportsCore.AssemblyResources.CommonResources.OleDbDataProviderCaption,
																		true,
																		null,
																		typeof(GrapeCity.QuaveRen.ReportsCore.Data.DataProviders.OleDbSchemaProvider).AssemblyQualifiedName,
																		false)
								)
			);
			// Built-in entries pass false as the last argument, where Create passes true; the
			// Testing caption is a literal string rather than a resource.
			defaultProviders.Add(TestingProviderName,
										  new DataProviderInfo(TestingProviderName,
																		typeof(BI.Data.DataProviders.Testing.TestingDataProviderFactory).AssemblyQualifiedName,
																		"Testing",
																		false,
																		null,
																		null,
																		false));
			Suppress<TypeLoadException, System.IO.FileNotFoundException, System.IO.FileLoadException>(() =>
				defaultProviders.Add(OdbcProviderName,
										  new DataProviderInfo(OdbcProviderName,
																		typeof(System.Data.Odbc.OdbcFactory).AssemblyQualifiedName,
																		AssemblyResources.CommonResources.OdbcDataProviderCaption,
																		false,
																		null,
																		null,
																		false)
										)
			);
			// XML and JSON, like SQL and OLEDB, pass true in the slot that Create fills with the
			// query-designer flag; XML, SQL and OLEDB also name a schema provider type.
			defaultProviders.Add(XmlProviderName,
								  new DataProviderInfo(XmlProviderName,
															typeof(BI.Data.DataProviders.Xml.XmlDataProviderFactory).AssemblyQualifiedName,
															AssemblyResources.CommonResources.XmlDataProviderCaption,
															true,
															null,
															typeof(GrapeCity.QuaveRen.ReportsCore.Data.DataProviders.XmlSchemaProvider).AssemblyQualifiedName,
															false));
			defaultProviders.Add(JsonProviderName,
								  new DataProviderInfo(JsonProviderName,
															typeof(BI.Data.DataProviders.Json.JsonDataProviderFactory).AssemblyQualifiedName,
															AssemblyResources.CommonResources.JsonDataProviderCaption,
															true,
															null,
															null,
															false));
			defaultProviders.Add(DataSetProviderName,
								  new DataProviderInfo(DataSetProviderName,
															typeof(BI.Data.DataProviders.DataSet.DataSetDataProviderFactory).AssemblyQualifiedName,
															AssemblyResources.CommonResources.DatasetDataProviderCaption,
															false,
															null,
															null,
															false));
			defaultProviders.Add(ObjectProviderName,
								  new DataProviderInfo(ObjectProviderName,
															typeof(BI.Data.DataProviders.ObjectDataSource.ObjectDataProviderFactory).AssemblyQualifiedName,
															AssemblyResources.CommonResources.ObjectDataProviderCaption,
															false,
															null,
															null,
															false));
			defaultProviders.Add(CsvProviderName,
								  new DataProviderInfo(CsvProviderName,
															typeof(BI.Data.DataProviders.Csv.CsvDataProviderFactory).AssemblyQualifiedName,
															AssemblyResources.CommonResources.CsvDataProviderCaption,
															false,
															null,
															null,
															false));
			return defaultProviders;
		}

		#endregion
	}

	/// <summary>
	/// Copies three child elements, matched by exact name, into a new MapTileServerConfiguration;
	/// other children are ignored, and a repeated element overwrites the earlier value.
	/// </summary>
	internal sealed class MapTileServerConfigurationHandler : System.Configuration.IConfigurationSectionHandler
	{
		private const string AppIdPropertyName = "AppID";
		private const string MaxConnectionsPropertyName = "MaxConnections";
		private const string TimeoutPropertyName = "Timeout";

		#region IConfigurationSectionHandler Members
		public object Create(object parent, object configContext, XmlNode section)
		{
			// Settings missing from the section keep whatever values this constructor sets.
			var mapTileServerConfiguration = new QuaveRen.ReportsCore.Configuration.MapTileServerConfiguration();
			foreach (XmlNode node in section.ChildNodes)
			{
				switch (node.Name)
				{
					case AppIdPropertyName:
						mapTileServerConfiguration.AppID = node.InnerText;
						break;
					case MaxConnectionsPropertyName:
						// Text that is not an integer or out of range, such as ten, becomes 0 and
						// does not fail the section.
						mapTileServerConfiguration.MaxConnections = TryParseAsInt(node.InnerText, 0);
						break;
					case TimeoutPropertyName:
						mapTileServerConfiguration.Timeout = TryParseAsInt(node.InnerText, 0);
						break;
				}
			}

			return mapTileServerConfiguration;
		}

		/// <summary>
		/// Returns defaultValue whenever int.TryParse rejects the text, including null: 5 gives 5,
		/// while 5s gives defaultValue.
		/// </summary>
		private static int TryParseAsInt(string content, int defaultValue)
		{
			return !int.TryParse(content, out var value) ? defaultValue : value;
		}

		#endregion
	}
}
