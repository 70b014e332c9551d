/*
 * Turns the data-extensions configuration section into a DataProviderInfoCollection of data
 * providers. Create starts from the built-in providers returned by GetDefaultDataProviders, which
 * are keyed by name without regard to case. It then reads each Extension element and, when its
 * type resolves, stores that entry under its name, replacing any built-in or earlier entry with
 * the same name. Elements that fail to resolve or that throw are traced and skipped, so one bad
 * element does not stop the section from loading. The merged dictionary is then copied into the
 * returned collection.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.ReportsCore.Data.DataProviders;
using GrapeCity.BI.Data;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.Csv;
using GrapeCity.BI.Data.DataProviders.Json;
using GrapeCity.BI.Data.DataProviders.Testing;
using MssqlSchemaProvider = GrapeCity.BI.Data.DataProviders.MssqlSchemaProvider;


namespace GrapeCity.QuaveRen.Configuration
{
	internal sealed partial class DataExtensionsConfigurationHandler : IConfigurationSectionHandler
	{
		/// <summary>
		/// The element and attribute names below must match the configuration XML exactly, because
		/// XML names are case-sensitive.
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
		/// These are the provider keys. The dictionary ignores case when matching them, so an
		/// Extension named sql replaces the built-in SQL entry.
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

		/// <summary>
		/// Only child nodes named Extension are read, and other children are ignored without a
		/// trace. The parent and configContext arguments are not used.
		/// </summary>
		public object Create(object parent, object configContext, XmlNode section)
		{
			DataProviderInfoCollection providers = new DataProviderInfoCollection();
			// The built-ins go in first so that configured extensions can replace them by name.
			HybridDictionary providersToTest = GetDefaultDataProviders();

			foreach (XmlNode node in section.ChildNodes)
			{
				if (node.Name == ExtensionNodeName)
				{
					XmlAttribute nameAttribute = node.Attributes[NameAttributeName];
					XmlAttribute typeAttribute = node.Attributes[TypeAttributeName];
					XmlAttribute adapterTypeAttribute = node.Attributes[AdapterTypeAttributeName];
					XmlAttribute schemaProviderTypeAttribute = node.Attributes[SchemaProviderTypeAttributeName];
					XmlAttribute displayNameAttribute = node.Attributes[DisplayNameAttributeName];
                    XmlAttribute designerCommandTextEditorAttribute = node.Attributes[CommandTextEditorTypeName];
                    XmlAttribute designerConnectStringEditorAttribute = node.Attributes[ConnectStringEditorTypeName];
                    XmlAttribute queryDesignerSupportedAttribute = node.Attributes[QueryDesignerSupportedAttributeName];

                    // Elements that lack either required attribute, or have it empty, are dropped
                    // silently. Elements whose type does not resolve are traced instead.
                    if (IsValidAttribute(nameAttribute) && IsValidAttribute(typeAttribute))
					{
						string type = typeAttribute.Value;
						string adapterType = (adapterTypeAttribute == null) ? null : adapterTypeAttribute.Value;
						string schemaProviderType = (schemaProviderTypeAttribute == null) ? null :
							schemaProviderTypeAttribute.Value;
						string extensionName = nameAttribute.Value;
						string displayName = (displayNameAttribute == null) ? null : displayNameAttribute.Value;

						bool isQueryDesignerSupported;
						// An explicit QueryDesignerSupported value wins only if bool.TryParse
						// accepts it, which means true or false in any case. A missing or
						// unparseable value falls back to the name rule, so an extension named
						// OLEDB with the value yes still gets true.
						bool queryDesignerSupported = 
							queryDesignerSupportedAttribute != null && bool.TryParse(queryDesignerSupportedAttribute?.Value, out isQueryDesignerSupported) ? 
								isQueryDesignerSupported : IsQueryDesignerSupported(extensionName);

						// An absent or empty DisplayName falls back to the extension name.
						if (string.IsNullOrEmpty(displayName))
						{
							displayName = extensionName;
						}

                        try
                        {
                            if (!string.IsNullOrEmpty(type))
                            {
                                // Passing false for throwOnError makes an unknown type return null
                                // rather than throw, and passing true ignores case in the type
                                // name. The provider stores the resolved AssemblyQualifiedName,
                                // not the configured text.
                                Type loadedType = Type.GetType(type, false, true); 
                                if (loadedType != null)
                                {
                                    DataProviderInfo providerInfo;
                                    bool isValidCommandTextEditor =
                                        IsValidAttribute(designerCommandTextEditorAttribute) && !string.IsNullOrEmpty(designerCommandTextEditorAttribute.Value);
                                    bool isValidConnectStringEditor =
                                        IsValidAttribute(designerConnectStringEditorAttribute) && !string.IsNullOrEmpty(designerConnectStringEditorAttribute.Value);
                                    // The editor-aware constructor is used only when at least one
                                    // editor attribute is set. An editor type that fails to
                                    // resolve is passed on as null, and the provider itself is
                                    // still accepted.
                                    if (isValidCommandTextEditor || isValidConnectStringEditor)
                                    {
                                        Type designerCommandTextEditorType = null;
                                        if (isValidCommandTextEditor)
                                            designerCommandTextEditorType = Type.GetType(designerCommandTextEditorAttribute.Value, false, true);
                                        Type designerConnectStringEditorType = null;
                                        if (isValidConnectStringEditor)
                                            designerConnectStringEditorType = Type.GetType(designerConnectStringEditorAttribute.Value, false, true);

                                        providerInfo = new DataProviderInfo(extensionName, loadedType.AssemblyQualifiedName, displayName,
                                            designerCommandTextEditorType, designerConnectStringEditorType, 
                                            queryDesignerSupported, adapterType, schemaProviderType);
                                    }
                                    else
                                        providerInfo = new DataProviderInfo(extensionName, loadedType.AssemblyQualifiedName, displayName, 
                                            queryDesignerSupported, adapterType, schemaProviderType);

                                    // HybridDictionary.Add throws on an existing key, so any entry
                                    // with the same name, compared without regard to case, is
                                    // removed first. As a result, later Extension elements
                                    // override earlier ones and also override the defaults.
                                    if (providersToTest.Contains(extensionName))
                                    { 
                                        providersToTest.Remove(extensionName);
                                    }
                                    providersToTest.Add(extensionName, providerInfo);
                                }
                                else
                                {
                                    System.Diagnostics.Trace.TraceError("Could not load type for extension '{0}'.", extensionName);
                                }
                            }
                            else
                            {
                                System.Diagnostics.Trace.TraceError("Empty extension name.", extensionName);
                            }
                        }
						catch (Exception)
						{
							System.Diagnostics.Trace.TraceError("Could not load {0} extension type ", type);
						}
					}
				}
			}

			// Defaults that no element replaced are included alongside the configured providers.
			foreach (DataProviderInfo info in providersToTest.Values)
			{
				providers.Add(info);
			}

			return providers;
		}

		private static bool IsValidAttribute(XmlAttribute attribute)
		{
			return attribute != null && !string.IsNullOrEmpty(attribute.Value);
		}

		/// <summary>
		/// This is the fallback when no usable QueryDesignerSupported attribute is given. It
		/// returns true only for SQL and OLEDB, ignoring case, and false for every other name,
		/// including null.
		/// </summary>
		private bool IsQueryDesignerSupported(string providerName)
		{
			return String.Equals(providerName, SqlProviderName, StringComparison.InvariantCultureIgnoreCase) ||
					  String.Equals(providerName, OleDbProviderName, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// The second constructor argument makes key comparison ignore case. The value 9 matches
		/// the nine entries added here, although up to three of them may be skipped.
		/// </summary>
		internal static HybridDictionary GetDefaultDataProviders()
		{
			var defaultProviders = new HybridDictionary(9, true);

			// SQL, OLEDB and ODBC depend on provider assemblies that may fail to load. Each of
			// these entries is built inside a lambda so that the load error is raised within
			// Suppress and only that entry is left out. The other entries are added without that
			// guard.
			Suppress<TypeLoadException, System.IO.FileNotFoundException, System.IO.FileLoadException >(() => 
				defaultProviders.Add(SqlProviderName,
								 new DataProviderInfo(SqlProviderName, typeof(SqlClientFactory).AssemblyQualifiedName,
													  CommonResources.SqlDataProviderCaption, true, null, typeof (MssqlSchemaProvider).AssemblyQualifiedName)));

			Suppress<TypeLoadException, System.IO.FileNotFoundException, System.IO.FileLoadException >(() => 
				defaultProviders.Add(OleDbProviderName,
				                 new DataProviderInfo(OleDbProviderName, typeof (OleDbFactory).AssemblyQualifiedName,
				                                      CommonResources.OleDbDataProviderCaption, true, null, typeof (OleDbSchemaProvider).AssemblyQualifiedName)));

			// From here on, the fourth argument is false except for XML and JSON. Among all the
			// defaults, only SQL, OLEDB and XML name a schema provider type.
			defaultProviders.Add(TestingProviderName,
			                     new DataProviderInfo(TestingProviderName, typeof (TestingDataProviderFactory).AssemblyQualifiedName,
			                                          "Testing", false, null, null));

			Suppress<TypeLoadException, System.IO.FileNotFoundException, System.IO.FileLoadException >(() => 
				defaultProviders.Add(OdbcProviderName,
				                 new DataProviderInfo(OdbcProviderName, typeof (OdbcFactory).AssemblyQualifiedName, 
				                                      CommonResources.OdbcDataProviderCaption, false, null, null)));
			
			defaultProviders.Add(XmlProviderName,
				new DataProviderInfo(XmlProviderName, typeof (XmlDataProviderFactory).AssemblyQualifiedName,
					CommonResources.XmlDataProviderCaption, true, null, typeof (XmlSchemaProvider).AssemblyQualifiedName));
		    
            defaultProviders.Add(JsonProviderName,
		        new DataProviderInfo(JsonProviderName, typeof (JsonDataProviderFactory).AssemblyQualifiedName,
		            CommonResources.JsonDataProviderCaption, true, null, null));

		    defaultProviders.Add(DataSetProviderName,
				new DataProviderInfo(DataSetProviderName, typeof (DataSetDataProviderFactory).AssemblyQualifiedName,
					CommonResources.DatasetDataProviderCaption, false, null, null));

			defaultProviders.Add(ObjectProviderName,
				new DataProviderInfo(ObjectProviderName, typeof (ObjectDataProviderFactory).AssemblyQualifiedName,
					CommonResources.ObjectDataProviderCaption, false, null, null));

			defaultProviders.Add(CsvProviderName,
				new DataProviderInfo(CsvProviderName, typeof (CsvDataProviderFactory).AssemblyQualifiedName,
					CommonResources.CsvDataProviderCaption, false, null, null));
            return defaultProviders;
		}

		/// <summary>
		/// Runs the action and drops an exception of one of the given types (a provider whose
		/// assembly can't be loaded), tracing it; other exceptions pass on.
		/// </summary>
		private static void Suppress<T1, T2, T3>(Action action) where T1 : Exception where T2 : Exception where T3 : Exception
		{
			try
			{
				action();
			}
			catch (Exception e) when (e is T1 || e is T2 || e is T3)
			{
				System.Diagnostics.Trace.TraceError("Could not load a default data provider: {0}", e.Message);
			}
		}
	}
}
