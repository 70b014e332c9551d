/*
 * Reads QuaveRen settings from XML text supplied by an IConfigurationProvider rather than from the
 * application's own config file. Each public property asks GetSectionObject for one section on
 * first use. That method looks up a handler type by section name, GetNode parses the provider
 * content and finds the matching element anywhere in the document, and a fresh handler instance
 * turns the node into the result. Results are cached in fields, and most properties substitute an
 * empty or built-in default when a section is absent. Custom item designers also get the product's
 * own designers added.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Xml;

using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.DataProcessing;
using GrapeCity.QuaveRen.ReportsCore.Configuration;
using Map = GrapeCity.QuaveRen.ReportsCore.Configuration;

namespace GrapeCity.QuaveRen.Configuration
{
    /// <summary>
    /// Provides access to the QuaveRen configuration section, i.e. "QuaveRen.Configuration".
    /// </summary>
    public sealed class ReportingConfiguration : IConfigurationManager
    {
        // section names
        private const string ReportItemsSectionName = "Extensions/ReportItems";
        /// <summary>
        /// Section names are XPath fragments: GetNode prefixes "//", so this matches an appSettings
        /// element at any depth in the provider content.
        /// </summary>
        private const string DesignerSettingsSectionName = "appSettings";
        /// <summary>
        /// A slash makes the match structural: "//Extensions/Render" finds a Render element that is
        /// a child of any Extensions element.
        /// </summary>
        private const string RenderingExtensionsSectionName = "Extensions/Render";
        private const string ReportItemDesignerSectionName = "Extensions/ReportItemDesigner";
        private const string DataExtensionsSectionName = "Extensions/Data";
        private const string MapTileServerSectionName = "MapTileServerConfiguration";
        private const string MapTileProvidersSectionName = "Extensions/MapTileProviders";

        /// <summary>
        /// May be null; GetNode then returns null for every section, so each property falls back to
        /// its default.
        /// </summary>
        private readonly IConfigurationProvider _configurationProvider;
        private ReportItemsConfigurationDictionary _reportItems;

        /// <summary>
        /// Maps section name to handler type; a name missing from this table makes GetSectionObject
        /// report "Unknown configuration section" and return null.
        /// </summary>
        private readonly System.Collections.Hashtable _configurationSections;
        /// <summary>
        /// Has no fallback value, so when the section is missing this stays null and the section is
        /// looked up and parsed again on every read.
        /// </summary>
        private MapTileServerConfiguration _mapTileServerConfiguration;
        private NameValueCollection _settings;
        private RenderingExtensionInfoCollection extensions;
        private DataProviderInfoCollection dataProviders;
        /// <summary>
        /// Cached list of tile providers; once it is set, even an empty list, it is reused on later
        /// reads.
        /// </summary>
        private System.Collections.Generic.IList<GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders.TileProviderInfo> _tileProviders;

        /// <summary>
        /// Static, so one dictionary instance is built on first use and then shared by every
        /// instance and every barcode designer registration.
        /// </summary>
        private static System.Collections.Generic.IDictionary<string, GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo> _barcodeDefaults;
        /// <summary>
        /// Holds the configured designers plus the built-in ones added by
        /// AddReportsCustomDesigners; it is built once per instance.
        /// </summary>
        private CustomDesignerConfigurationDictionary _customDesignerConfigurationDictionary;

        #region constructor
        /// <summary>
        /// Construct this configuration reader with configuration content from the provided IConfigurationProvider
        /// </summary>
        public ReportingConfiguration(IConfigurationProvider provider)
        {
            // Content is not read here; it is read the first time each section is requested, so
            // later provider changes only affect sections not yet cached.
            _configurationProvider = provider;
            _configurationSections = new System.Collections.Hashtable {
                { DesignerSettingsSectionName, typeof (DesignerSettingsConfigurationHandler) },
                { ReportItemsSectionName, typeof (ReportItemsConfigurationSectionHandler) },
                { RenderingExtensionsSectionName, typeof (RenderingExtensionsConfigurationHandler) },
                { ReportItemDesignerSectionName, typeof (ReportItemDesignerExtensionsConfigurationHandler) },
                { DataExtensionsSectionName, typeof (DataExtensionsConfigurationHandler) },
                { MapTileServerSectionName, typeof (Map.MapTileServerConfigurationHandler) },
                {MapTileProvidersSectionName, typeof (Map.MapTileProvidersConfigurationHandler)}
            };
        }
        #endregion

        #region IConfigurationManager implementation
        /// <summary>
        /// Get a read only collection of <see cref="ReportItemInfo"/>.
        /// </summary>
        public ReportItemsConfigurationDictionary ReportItems
        {
            get
            {
                if (_reportItems == null)
                {
                    // The "as" cast means a handler result of any other type is treated like a
                    // missing section and replaced by the empty default.
                    _reportItems = GetSectionObject(ReportItemsSectionName) as ReportItemsConfigurationDictionary;
                    if (_reportItems == null)
                    {
                        DiagContext.Data.TraceInformation("No configuration section for '{0}', using default configuration.", ReportItemsSectionName);
                        // An empty dictionary with zero names and zero types, cached so the
                        // section is not searched again.
                        _reportItems = new ReportItemsConfigurationDictionary(new string[0], new Type[] { });
                    }
                }

                return _reportItems;
            }
        }
        /// <summary>
        /// Gets a <see cref="NameValueCollection"/> containing designer settings from the configuration.
        /// </summary>
        public NameValueCollection Settings
        {
            get
            {
                if (_settings == null)
                {
                    // Any result that is not a NameValueCollection falls through to the empty
                    // collection below.
                    _settings = GetSectionObject(DesignerSettingsSectionName) as NameValueCollection;
                    if (_settings == null)
                    {
                        DiagContext.Designer.TraceVerbose("No configuration section for '{0}', using default configuration.", DesignerSettingsSectionName);
                        // An empty collection lets callers read keys without a null check; the
                        // NameValueCollection indexer returns null for an absent key.
                        _settings = new NameValueCollection();
                    }
                }
                return _settings;
            }
        }

        /// <summary>
        /// Get a read only collection of <see cref="RenderingExtensionInfo"/>.
        /// </summary>
        public RenderingExtensionInfoCollection RenderingExtensions
        {
            // Three-step fallback: cached field, else the parsed section, else a new empty
            // collection; the empty result is cached too.
            get { return this.extensions ?? (this.extensions = GetSectionObject(RenderingExtensionsSectionName) as RenderingExtensionInfoCollection ?? new RenderingExtensionInfoCollection()); }
        }

        /// <summary>
        /// Get a collection of <see cref="DataProviderInfo"/>.
        /// </summary>
        public DataProviderInfoCollection DataProviders
        {
            get
            {
                if (dataProviders == null)
                {
                    dataProviders = GetSectionObject(DataExtensionsSectionName) as DataProviderInfoCollection;
                    if (dataProviders == null)
                    {
                        // Fallback path: copies each value of the default provider set from
                        // DataExtensionsConfigurationHandler into a new collection.
                        dataProviders = new DataProviderInfoCollection();
                        var list = DataExtensionsConfigurationHandler.GetDefaultDataProviders();
                        // The foreach casts each value to DataProviderInfo at runtime, so a value
                        // of another type would throw InvalidCastException here.
                        foreach (GrapeCity.BI.Data.DataProviders.DataProviderInfo info in list.Values)
                            dataProviders.Add(info);
                    }
                }
                return dataProviders;
            }
        }

        /* QuaveRen custom tools requirements */
        /// <summary>
        /// Gets a collection of tool boxes when specified using <see cref="ToolBoxItemsAttribute"/>.
        /// </summary>
        public System.Collections.ICollection ToolboxItems { get { return this.CustomItemDesigners.GetToolboxItems(); } }

        /// <summary>
		/// This will get the MapTileServerConfiguration section of the configuration file, if it exists.
		/// </summary>
        [Obsolete("Use TileProviders instead")]
        public MapTileServerConfiguration MapTileServerConfiguration
        {
            // Unlike the other properties, this returns null when the section is absent instead of
            // substituting a default.
            get { return _mapTileServerConfiguration ?? (_mapTileServerConfiguration = GetSectionObject(MapTileServerSectionName) as MapTileServerConfiguration); }
        }

        /// <summary>
        /// Get a read only collection of <see cref="GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders.TileProviderInfo"/>.
        /// </summary>
        public System.Collections.Generic.IEnumerable<GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders.TileProviderInfo> TileProviders
        {
            get
            {
                // Uses the section result only if it is an IList of TileProviderInfo; otherwise an
                // empty List is cached.
                return this._tileProviders ?? (this._tileProviders = GetSectionObject(MapTileProvidersSectionName) as System.Collections.Generic.IList<GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders.TileProviderInfo> ?? new System.Collections.Generic.List<GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders.TileProviderInfo>());
            }
        }
        #endregion

        #region internal QuaveRen implementation for
        /// <summary>
        /// Gets custom report item designer configuration.
        /// </summary>
        public CustomDesignerConfigurationDictionary CustomItemDesigners
        {
            get
            {
                if (this._customDesignerConfigurationDictionary == null)
                {
                    this._customDesignerConfigurationDictionary = GetSectionObject(ReportItemDesignerSectionName) as CustomDesignerConfigurationDictionary;
                    if (this._customDesignerConfigurationDictionary == null)
                    {
                        DiagContext.Designer.TraceVerbose("No configuration section for '{0}', using default configuration.", ReportItemDesignerSectionName);
                        this._customDesignerConfigurationDictionary = new CustomDesignerConfigurationDictionary();
                    }
                    // Runs on both paths, configured or default, and only once per instance
                    // because the result is cached afterwards.
                    AddReportsCustomDesigners(this._customDesignerConfigurationDictionary);
                }
                return this._customDesignerConfigurationDictionary;
            }
        }
        #endregion

        #region private members

        /// <summary>
        /// The first four designers are registered unconditionally with whatever TryGetType
        /// returns, including null when the type does not resolve. The later ones are added only
        /// when their type resolves.
        /// </summary>
        internal static void AddReportsCustomDesigners(CustomDesignerConfigurationDictionary customDesignerConfigurationDictionary)
        {
            customDesignerConfigurationDictionary.AddDesigner("FormattedText", TryGetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FormattedText.FormattedTextDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"), "");
            customDesignerConfigurationDictionary.AddDesigner("ContentPlaceHolder", TryGetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ContentPlaceHolderDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"), "");
            customDesignerConfigurationDictionary.AddDesigner("BandedList", TryGetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.BandedListDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"), "");
            // Barcode is the only designer that also receives style defaults: Courier New at 8pt.
            customDesignerConfigurationDictionary.AddDesigner("Barcode", TryGetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.BarcodeDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"), "", BarcodeStyleDefaults);

            // Type.GetType with throwOnError false can still throw, for example when an assembly
            // is found but fails to load. Such an exception is traced at verbose level, and
            // registration of the remaining designers continues.
            try
            {
                var calendarDesignerType = Type.GetType("GrapeCity.QuaveRen.Calendar.Design.CalendarDesigner, GrapeCity.QuaveRen.Calendar.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", false);
                if (calendarDesignerType != null)
                    customDesignerConfigurationDictionary.AddDesigner("Calendar", calendarDesignerType, "");
            }
            catch (Exception ex)
            {
                DiagContext.Designer.TraceVerbose("Cannot load assembly: {0}", ex);
            }
            // Bullet and Sparkline share one try block, so an exception while resolving Bullet
            // also skips Sparkline.
            try
            {

                var bulletChartDesignerType = Type.GetType("GrapeCity.QuaveRen.Dashboard.Design.BulletChartDesigner, GrapeCity.QuaveRen.Dashboard.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", false);
                if (bulletChartDesignerType != null)
                    customDesignerConfigurationDictionary.AddDesigner("Bullet", bulletChartDesignerType, "");
                var sparklineChartDesignerType = Type.GetType("GrapeCity.QuaveRen.Dashboard.Design.SparklineChartDesigner, GrapeCity.QuaveRen.Dashboard.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", false);
                if (sparklineChartDesignerType != null)
                    customDesignerConfigurationDictionary.AddDesigner("Sparkline", sparklineChartDesignerType, "");
            }
            catch (Exception ex)
            {
                DiagContext.Designer.TraceVerbose("Cannot load assembly: {0}", ex);
            }
        }

        /// <summary>
        /// The string literals in the initializer compile only because string converts implicitly
        /// to ExpressionInfo. Because the instance is shared, a change made through one consumer is
        /// visible to all.
        /// </summary>
        private static System.Collections.Generic.IDictionary<string, GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo> BarcodeStyleDefaults
        {
            get
            {
                return _barcodeDefaults ?? (_barcodeDefaults = new System.Collections.Generic.Dictionary<string, GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo>
                {
                    {"FontFamily", "Courier New"},
                    {"FontSize", "8pt"}
                });
            }
        }

        /// <summary>
        /// This method provides a safe way to try to load a type by name. Exceptions are caught and result in a null reference.
        /// TargetInvocation exceptions are reported to the diagnostics context.
        /// </summary>
        /// <param name="componentTypeName">The fully qualified type name to load.</param>
        /// <returns>Returns null in the case of an exception, or when there is no known type by that name.</returns>
        internal static Type TryGetType(string componentTypeName)
        {
            // Stays null when either caught exception occurs or when the type is simply not found.
            Type componentToolType = null;

            try
            {
                // The second false disables throwing for a type that is not found; the third false
                // keeps the name match case-sensitive.
                componentToolType = Type.GetType(componentTypeName, false, false);
            }
            catch (System.Reflection.TargetInvocationException tiex)
            {
                DiagContext.Designer.Fail(
                    "Failed to load a type for '{0}': " + tiex, componentTypeName);
            }
            catch (ArgumentException aex)
            {
                // Raised, for example, when componentTypeName is null.
                DiagContext.Designer.Fail(
                    "Failed to load a type for '{0}'. Is the type name empty or null?: " + aex, componentTypeName);
            }

            return componentToolType;
        }

        /// <summary>
        /// Returns null in four traced cases: the name is not in the handler table, no node is
        /// found, the table entry is not a Type, or the handler cannot be created. Otherwise it
        /// returns whatever the handler's Create produces.
        /// </summary>
        private object GetSectionObject(string sectionName)
        {
            if (_configurationSections.ContainsKey(sectionName))
            {
                var config = GetNode(sectionName);
                if (config != null)
                {
                    var sectionType = _configurationSections[sectionName] as System.Type;
                    if (sectionType != null)
                    {
                        // Creates a new handler on every call through its parameterless
                        // constructor; the "as" cast yields null if the type does not implement
                        // IConfigurationSectionHandler.
                        var handler = Activator.CreateInstance(sectionType) as IConfigurationSectionHandler;
                        if (handler != null)
                            return handler.Create(null, null, config);
                        DiagContext.Designer.TraceError("Unable to create instance of section handler : '" + sectionType + "'");
                    }
                    else
                        DiagContext.Designer.TraceError("Unable to determine section handler type for: '" + sectionName + "'");
                }
                else
                    DiagContext.Designer.TraceError("Unable to find configuration section: '" + sectionName + "'");
            }
            else
                DiagContext.Designer.TraceError("Unknown configuration section: '" + sectionName + "'");

            return null;
        }

        private XmlNode GetNode(string nodeName)
        {
            // A null provider and empty content are treated alike: a warning is traced and no node
            // is returned.
            if (this._configurationProvider == null || string.IsNullOrEmpty(this._configurationProvider.Content))
            {
                DiagContext.Designer.TraceWarning("No IConfigurationProvider available.  Not able to handle configuration.");
                return null;
            }

            try
            {
                var xmlDocument = new XmlDocument();
                // With no resolver, external resources referenced by the XML, such as DTDs or
                // external entities, are not fetched during loading.
                xmlDocument.XmlResolver = null;
                // The whole content is parsed again on each call, that is, once per section the
                // first time that section is read.
                xmlDocument.LoadXml(this._configurationProvider.Content);
                // Returns the first match in document order, or null. For example,
                // "Extensions/Data" becomes "//Extensions/Data", which matches a Data child of any
                // Extensions element.
                return xmlDocument.SelectSingleNode("//" + nodeName);
            }
            catch (XmlException)
            {
                // Only malformed XML is caught; the trace includes the full provider content, and
                // the method then returns null.
                DiagContext.Designer.Fail("Failed to select section '{0}' from the xml content:'{1}'.", nodeName, this._configurationProvider.Content);
            }
            return null;
        }
        #endregion
    }
}
