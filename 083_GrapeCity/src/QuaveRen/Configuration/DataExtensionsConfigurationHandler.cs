/*
 * Builds the list of data providers that reports can use, starting from a built-in table of
 * provider descriptions keyed by name and merging in the Extension elements of a configuration
 * section. GetDefaultDataProviders fills a case-insensitive HybridDictionary with the built-in
 * factories, and adds the Oracle entry only when LoadDataProviderFactoryFromAssembly can load that
 * factory at run time. Create then resolves each configured Type attribute, and any editor type
 * attributes, with Type.GetType, and adds the result or replaces the default entry of the same
 * name. An element that fails to resolve is traced and skipped, which leaves the defaults intact.
 * The merged table is returned as a DataProviderInfoCollection.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Xml;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.ReportsCore;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.ReportsCore.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.Testing;
using GrapeCity.BI.Data.DataProviders.Csv;

namespace GrapeCity.QuaveRen.Configuration
{
    internal sealed class DataExtensionsConfigurationHandler : IConfigurationSectionHandler
    {
        #region ConfigFile XML Elementss and Attribute Names
        /// <summary>
        /// Matched against child node names with an ordinal, case-sensitive comparison, so
        /// "extension" or "EXTENSION" elements are ignored.
        /// </summary>
        private const string ExtensionNodeName = "Extension";
        private const string NameAttributeName = "Name";
        private const string TypeAttributeName = "Type";
        /// <summary>
        /// Parsed with Boolean.TryParse, so only "true" or "false" in any letter case counts; any
        /// other value falls back to the name-based default.
        /// </summary>
        private const string QueryDesignerSupportedAttributeName = "QueryDesignerSupported";
        private const string DisplayNameAttributeName = "DisplayName";
        // Keys used for caption text lookup
        private const string CommandTextEditorTypeName = "CommandTextEditorType";
        /// <summary>
        /// This attribute and the one above hold type names that Create resolves with Type.GetType
        /// and passes to DataProviderInfo as editor types.
        /// </summary>
        private const string ConnectStringEditorTypeName = "ConnectStringEditorType";
        #endregion ConfigFile XML Elementss and Attribute Names

        #region Registered DataExtensions names
        // any registered data extension type starts with one of these names
        private const string OdbcProviderName = "ODBC";
        /// <summary>
        /// These names are the keys of the default table, and configuration entries with the same
        /// Name override them regardless of letter case.
        /// </summary>
        private const string OracleProviderName = "ORACLE";
        private const string SqlProviderName = "SQL";
        private const string ObjectProviderName = "OBJECT";
        private const string DataSetProviderName = "DATASET";
        private const string OleDbProviderName = "OLEDB";
        private const string TestingProviderName = "TESTING";
        private const string XmlProviderName = "XML";
        private const string JsonProviderName = "JSON";
        private const string CsvProviderName = "CSV";
        #endregion

        #region IConfigurationSectionHandler Members
        /// <summary>
        /// Each call builds a fresh default table, so configured entries never leak between calls;
        /// parent and configContext are not read.
        /// </summary>
        public object Create(object parent, object configContext, XmlNode section)
        {
            DataProviderInfoCollection collection = new DataProviderInfoCollection();

            HybridDictionary defaultProviders = GetDefaultDataProviders();

            foreach (XmlNode extension in section.ChildNodes)
            {
                if (extension.Name != ExtensionNodeName)
                    continue;

                XmlAttribute nameNode = extension.Attributes[NameAttributeName];
                XmlAttribute typeNode = extension.Attributes[TypeAttributeName];
                XmlAttribute captionNode = extension.Attributes[DisplayNameAttributeName];
                XmlAttribute commandTextEditor = extension.Attributes[CommandTextEditorTypeName];
                XmlAttribute connectStringEditor = extension.Attributes[ConnectStringEditorTypeName];
                XmlAttribute queryDesignerSupported = extension.Attributes[QueryDesignerSupportedAttributeName];
                // Both Name and Type must be present and non-empty, otherwise the element is
                // dropped without any trace message.
                if (IsValidAttribute(nameNode) && IsValidAttribute(typeNode))
                {
                    var typeName = typeNode.Value;
                    var name = nameNode.Value;
                    var captionText = captionNode?.Value;

                    // The attribute wins when it parses, so QueryDesignerSupported="false" on SQL
                    // turns support off; "yes" fails TryParse and SQL falls back to
                    // IsQueryDesignerSupported("SQL"), which returns true.
                    bool queryDesignerSupport = (queryDesignerSupported != null && Boolean.TryParse(queryDesignerSupported.Value, out bool boolval)) ? boolval : IsQueryDesignerSupported(name);
                    
                    // A missing or empty DisplayName makes the provider's Name its caption, e.g.
                    // Name="MyDb" is shown as "MyDb".
                    if (string.IsNullOrEmpty(captionText))
                    {
                        captionText = name;
                    }
                    try
                    {
                        if (!string.IsNullOrEmpty(typeName))
                        {
                            // throwOnError is false and ignoreCase is true, so an unknown type
                            // yields null and is traced below, while a malformed name can still
                            // throw into the catch.
                            Type type = Type.GetType(typeName, false, true);
                            if (type != null)
                            {
                                DataProviderInfo info = null;
                                bool haveCommandTextEditorType = IsValidAttribute(commandTextEditor) &&
                                                                 !string.IsNullOrEmpty(commandTextEditor.Value);
                                bool haveConnectStringEditorType = IsValidAttribute(connectStringEditor) &&
                                                                   !string.IsNullOrEmpty(connectStringEditor.Value);
                                // The editor-aware constructor is used only when at least one
                                // editor attribute has a value.
                                if (haveCommandTextEditorType || haveConnectStringEditorType)
                                {
                                    Type commandTextEditorType = null;
                                    // An editor type name that does not resolve is passed on as
                                    // null; the provider itself is still registered.
                                    if (haveCommandTextEditorType)
                                        commandTextEditorType = Type.GetType(commandTextEditor.Value, false, true);

                                    Type connectStringEditorType = null;
                                    if (haveConnectStringEditorType)
                                        connectStringEditorType = Type.GetType(connectStringEditor.Value, false, true);

                                    // The resolved type's AssemblyQualifiedName is stored rather
                                    // than the raw string from configuration.
                                    info = new DataProviderInfo(name, type.AssemblyQualifiedName, captionText, commandTextEditorType, connectStringEditorType, queryDesignerSupport);
                                }
                                else
                                    info = new DataProviderInfo(name, type.AssemblyQualifiedName, captionText, queryDesignerSupport);

                                // Remove-then-add makes the configured entry replace any default
                                // or earlier entry with that key; since keys are case-insensitive,
                                // Name="Sql" replaces the built-in SQL provider.
                                if (defaultProviders.Contains(name))
                                    defaultProviders.Remove(name);
                                defaultProviders.Add(name, info);
                            }
                            else
                            {
                                DiagContext.Designer.TraceError("Could not load type for extension '{0}'.", name);
                            }
                        }
                        else
                        {
                            DiagContext.Designer.TraceError("Empty extension name.", name);
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception while resolving types or building the entry only skips
                        // this element, and the loop goes on with the next one.
                        DiagContext.Designer.TraceError("Could not load {0} extension type ", typeName);
                    }
                }
            }
            // Defaults that were not overridden and all configured providers end up in the
            // collection, in the dictionary's enumeration order.
            foreach (DataProviderInfo info in defaultProviders.Values)
                collection.Add(info);
            return collection;
        }
        #endregion IConfigurationSectionHandler Members
        /// <summary>
        /// A present attribute with an empty value is treated the same as a missing one.
        /// </summary>
        private static bool IsValidAttribute(XmlAttribute attribute)
        {
            return attribute != null && !string.IsNullOrEmpty(attribute.Value);
        }

        /// <summary>
        /// The comparison ignores case, so "oledb" or "Oracle" qualify; this is used only when the
        /// configuration gives no parsable QueryDesignerSupported value.
        /// </summary>
        private bool IsQueryDesignerSupported(string providerName)
        {
            return 
                string.Equals(providerName, SqlProviderName, StringComparison.InvariantCultureIgnoreCase) ||
                string.Equals(providerName, OracleProviderName, StringComparison.InvariantCultureIgnoreCase) ||
                string.Equals(providerName, OleDbProviderName, StringComparison.InvariantCultureIgnoreCase) 
                            ;
        }

        /// <summary>
        /// Capacity 8 and caseInsensitive true, so later lookups and replacements by provider name
        /// ignore letter case; it is internal static, so the defaults can be read without a
        /// configuration section.
        /// </summary>
        internal static HybridDictionary GetDefaultDataProviders()
        {
            HybridDictionary dataProviders = new HybridDictionary(8, true);
            dataProviders.Add(
                SqlProviderName,
                new DataProviderInfo(
                    SqlProviderName,
                    typeof(SqlClientDataProviderFactory).AssemblyQualifiedName,
                    AssemblyResources.DdrResources.GetString(AssemblyResources.DdrResources.ResourceKey.SqlDataProviderCaption),
                    true
                    ));

            dataProviders.Add(
                OleDbProviderName,
                new DataProviderInfo(
                    OleDbProviderName,
                    typeof(OleDbDataProviderFactory).AssemblyQualifiedName,
                    AssemblyResources.DdrResources.GetString(AssemblyResources.DdrResources.ResourceKey.OleDbDataProviderCaption),
                    true
                    ));

            dataProviders.Add(
                TestingProviderName,
                new DataProviderInfo(
                    TestingProviderName,
                    typeof(TestingDataProviderFactory).AssemblyQualifiedName,
                    "Testing",
                    false
            ));

            dataProviders.Add(
                OdbcProviderName,
                new DataProviderInfo(
                    OdbcProviderName,
                    typeof(OdbcDataProviderFactory).AssemblyQualifiedName,
                    AssemblyResources.DdrResources.GetString(AssemblyResources.DdrResources.ResourceKey.OdbcDataProviderCaption),
                    false
                    ));

            dataProviders.Add(
                XmlProviderName,
                new DataProviderInfo(
                    XmlProviderName,
                    typeof(XmlDataProviderFactory).AssemblyQualifiedName,
                    AssemblyResources.DdrResources.GetString(AssemblyResources.DdrResources.ResourceKey.XmlDataProviderCaption),
                    true
                    ));

            dataProviders.Add(
                JsonProviderName,
                new DataProviderInfo(
                    JsonProviderName,
                    typeof(JsonDataProviderFactory).AssemblyQualifiedName,
                    AssemblyResources.DdrResources.GetString(AssemblyResources.DdrResources.ResourceKey.JsonDataProviderCaption),
                    true
                    ));

            dataProviders.Add(
                DataSetProviderName,
                new DataProviderInfo(
                    DataSetProviderName,
                    typeof(DataSetDataProviderFactory).AssemblyQualifiedName,
                    AssemblyResources.DdrResources.GetString(AssemblyResources.DdrResources.ResourceKey.DatasetDataProviderCaption),
                    false
                    ));

            dataProviders.Add(
                ObjectProviderName,
                new DataProviderInfo(
                    ObjectProviderName,
                    typeof(ObjectDataProviderFactory).AssemblyQualifiedName,
                    AssemblyResources.DdrResources.GetString(AssemblyResources.DdrResources.ResourceKey.ObjectDataProviderCaption),
                    false
                    ));

            dataProviders.Add(
               CsvProviderName,
               new DataProviderInfo(
                   CsvProviderName,
                   typeof(CsvDataProviderFactory).AssemblyQualifiedName,
                   AssemblyResources.DdrResources.GetString(AssemblyResources.DdrResources.ResourceKey.CsvDataProviderCaption),
                   false
                   ));

            // The Oracle factory is looked up by assembly and type name at run time, so the build
            // does not depend on that assembly.
            Type oracleProviderFactory = LoadDataProviderFactoryFromAssembly("GrapeCity.QuaveRen.OracleClient.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
                "GrapeCity.BI.Data.DataProviders.OracleClientDataProviderFactory");
            // When the factory cannot be found, no ORACLE entry exists unless the configuration
            // supplies one.
            if (oracleProviderFactory != null)
                dataProviders.Add(
                    OracleProviderName,
                    new DataProviderInfo(
                        OracleProviderName,
                        oracleProviderFactory.AssemblyQualifiedName,
                        AssemblyResources.DdrResources.GetString(AssemblyResources.DdrResources.ResourceKey.OracleDataProviderCaption),
                        true
                        ));

            return dataProviders;
        }

        /// <summary>
        /// Returns null rather than throwing when the assembly is missing, cannot be loaded or has
        /// a bad image, or when it lacks the type; other exception types propagate to the caller.
        /// </summary>
        internal static Type LoadDataProviderFactoryFromAssembly(string assemblyName, string typeName)
        {
            Assembly assembly = null;
            try
            {
                assembly = Assembly.Load(assemblyName);
            }
            catch (FileNotFoundException)
            {
            }
            catch (FileLoadException)
            {
            }
            catch (BadImageFormatException)
            {
            }
            if (assembly == null)
                return null;
            Type type = null;
            try
            {
                // Assembly.GetType(string) returns null for a name that is not found, which the
                // caller treats as the factory being unavailable.
                type = assembly.GetType(typeName);
            }
            catch (FileNotFoundException)
            {
            }
            catch (FileLoadException)
            {
            }
            catch (BadImageFormatException)
            {
            }
            return type;
        }

    }
}
