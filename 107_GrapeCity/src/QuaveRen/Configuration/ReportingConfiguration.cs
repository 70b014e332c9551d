/*
 * Reads report-engine settings from an XML string supplied by a configuration provider and exposes
 * each section as a lazily built, cached object. A static table maps each section path to the
 * handler type that turns its XML node into an object. On first read, a property looks up its
 * handler, GetNode reparses the provider's content and finds the node by XPath, and the handler
 * builds the object. Any failure along that path yields null, which most properties replace with
 * an empty or default collection. Results are cached per instance, so once a section has been
 * read, later changes to the provider's content are not seen.
 */
using GrapeCity.QuaveRen.Internal;
using GrapeCity.QuaveRen.Rendering.Components.Map.TileProviders;
using GrapeCity.QuaveRen.ReportsCore.Configuration;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml;

namespace GrapeCity.QuaveRen.Configuration
{
    /// <summary>
    /// Provides access to the control library's configuration settings
    /// </summary>
    public sealed class ReportingConfiguration : IConfigurationManager
    {
        /// <summary>
        /// Section names double as XPath paths after "//", so a name with a slash such as
        /// Extensions/Render matches a Render element directly under an Extensions element anywhere
        /// in the document.
        /// </summary>
        private const string ReportItemsSectionName = "Extensions/ReportItems";
        private const string AppSettingsSectionName = "appSettings";
        private const string RenderingExtensionsSectionName = "Extensions/Render";
        private const string DataExtensionsSectionName = "Extensions/Data";
        private const string MapTileServerSectionName = "MapTileServerConfiguration";
        private const string MapTileProvidersSectionName = "Extensions/MapTileProviders";
        private const string FontFactorySectionName = "Extensions/FontFactory";

        #region sections

        /// <summary>
        /// Maps each section path to its handler type; it is filled by the static constructor, only
        /// read afterwards, and shared by all instances.
        /// </summary>
        private static readonly Dictionary<string, Type> _configurationSections = new Dictionary<string, Type>();

        static ReportingConfiguration()
        {
            // If registration throws, the entries added before the failure stay, and missing names
            // make GetSectionObject return null, so the affected properties fall back to their
            // defaults.
            try
            {
                InitSections();
            }
            catch
            {
                // if loading fails then fallback to default configuration 
            }
        }

        private static void InitSections()
        {
            _configurationSections.Add(AppSettingsSectionName, typeof(DefaultNameValueSectionHandler));
            _configurationSections.Add(ReportItemsSectionName, typeof(ReportItemsSectionHandler));
            _configurationSections.Add(RenderingExtensionsSectionName, typeof(RenderingExtensionsSection));
            _configurationSections.Add(DataExtensionsSectionName, typeof(DataExtensionsSection));
            _configurationSections.Add(MapTileServerSectionName, typeof(MapTileServerSection));
            _configurationSections.Add(MapTileProvidersSectionName, typeof(MapTileProvidersSection));
            _configurationSections.Add(FontFactorySectionName, typeof(FontsConfigSectionHandler));
        }

        #endregion

        private readonly IConfigurationProvider _configurationProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportingConfiguration"/> class.  
        /// </summary>
        public ReportingConfiguration(IConfigurationProvider provider = null)
        {
            // A null provider is replaced here, so _configurationProvider is never null in later
            // calls.
            _configurationProvider = provider ?? new DefaultConfigurationProvider();
        }

        private RenderingExtensionInfoCollection _extensions;
        private ReportItemsConfigurationDictionary _reportItems;
        private MapTileServerConfiguration _mapTileServerConfiguration;
        private NameValueCollection _settings;
        private DataProviderInfoCollection _dataProviders;
        private IList<TileProviderInfo> _tileProviders;

        private FontsConfiguration _fonts;

        /// <summary>
        /// Gets a <see cref="ReportItemsConfigurationDictionary"/> object containing 
        /// report item classes specified in configuration file.
        /// </summary>
        public ReportItemsConfigurationDictionary ReportItems
        {
            // The fallback is an empty dictionary built from two empty arrays; once the field is
            // assigned, it is reused without rereading the XML.
            get => _reportItems ?? (_reportItems = GetSectionObject(ReportItemsSectionName) as ReportItemsConfigurationDictionary ?? new ReportItemsConfigurationDictionary(new string[] { }, new Type[] { }));
        }

        /// <summary>
        /// Gets the custom application settings that are defined in configuration.
        /// </summary>
        public NameValueCollection Settings
        {
            get => _settings ?? (_settings = GetSectionObject(AppSettingsSectionName) as NameValueCollection ?? new NameValueCollection());
        }

        /// <summary>
        /// Gets the list of rendering extensions supported by the control library.
        /// </summary>
        public RenderingExtensionInfoCollection RenderingExtensions
        {
            get => _extensions ?? (_extensions = GetSectionObject(RenderingExtensionsSectionName) as RenderingExtensionInfoCollection ?? new RenderingExtensionInfoCollection());
        }

        /// <summary>
        /// Gets the list of data providers which are supported by the control library.
        /// </summary>
        public DataProviderInfoCollection DataProviders
        {
            // A missing or unparsable Data section falls back to the built-in providers instead of
            // an empty collection.
            get => _dataProviders ?? (_dataProviders = GetSectionObject(DataExtensionsSectionName) as DataProviderInfoCollection ?? LoadDefaultDataProviders());
        }

        private DataProviderInfoCollection LoadDefaultDataProviders()
        {
            // Assigns the field itself; the getter then stores the same returned instance again.
            _dataProviders = new DataProviderInfoCollection();
            // Empty content means there is no configuration at all, so the additional providers
            // are included with the defaults; when content exists but the Data section yields
            // nothing, only the defaults are loaded.
            var section = string.IsNullOrEmpty(_configurationProvider.Content) ?
                DataExtensionsSection.GetDefaultAndAdditionalDataProviders() :
                DataExtensionsSection.GetDefaultDataProviders();
            foreach (DataProviderInfo d in section.Values)
            {
                _dataProviders.Add(d);

            }
            return _dataProviders;
        }

        /// <summary>
        /// Gets the list of ToolboxItemConfig exported by CustomItemDesignerSection
        /// </summary>
        public ICollection ToolboxItems =>
            (CustomItemDesigners?.GetToolboxItems()) ?? new ToolboxItemConfigCollection(new ToolboxItemConfig[0]);

        /// <summary>
        /// Gets the map tile server Configuration object containing
        /// tile-server-name:value pairs specified in configuration file.
        /// </summary>
        [System.Obsolete("Use TileProviders instead")]
        public MapTileServerConfiguration MapTileServerConfiguration =>
            _mapTileServerConfiguration ?? (_mapTileServerConfiguration = GetSectionObject(MapTileServerSectionName) as MapTileServerConfiguration);

        /// <summary>
        /// Gets the dictionary object containing tile-server-name:value pairs 
        /// specified with tileProvider tag in configuration file.
        /// </summary>
        public IEnumerable<TileProviderInfo> TileProviders =>
            _tileProviders ?? (_tileProviders = GetSectionObject(MapTileProvidersSectionName) as IList<TileProviderInfo> ?? new List<TileProviderInfo>());

        /// <summary>
        /// As with MapTileServerConfiguration, a null result is not stored, so each read repeats
        /// the lookup and XML parse until a section is found.
        /// </summary>
        public FontsConfiguration FontFactory => 
            _fonts ?? (_fonts = GetSectionObject(FontFactorySectionName) as FontsConfiguration);

        private static object CreateConfigurationSection(Type sectionHandlerType, XmlNode node)
        {
            // The handler is built through its parameterless constructor. A type that does not
            // implement IConfigurationSectionHandler yields null instead of throwing, and the
            // handler receives only the node, with null parent and context.
            return (Activator.CreateInstance(sectionHandlerType) as System.Configuration.IConfigurationSectionHandler)?.Create(null, null, node);
        }

        private XmlNode GetNode(string nodeName)
        {
            // With no content, parsing is skipped entirely, so every section resolves to null.
            if (string.IsNullOrEmpty(_configurationProvider.Content))
            {
                return null;
            }
            try
            {
                // The whole document is reparsed on every call, which means once for each section
                // read.
                XmlDocument document = new XmlDocument();
                // Clearing the resolver stops the parser from fetching external DTDs or entities
                // during LoadXml.
                document.XmlResolver = null;
                document.LoadXml(_configurationProvider.Content);
                // Returns the first match in document order, or null when there is none.
                return document.SelectSingleNode("//" + nodeName);
            }
            catch (XmlException)
            { }
            // Malformed XML is swallowed above and treated like an absent section.
            return null;
        }

        private object GetSectionObject(string sectionName)
        {
            // Names not in the table, for example after a failed static registration, return null.
            if (_configurationSections.TryGetValue(sectionName, out System.Type section))
            {
                return GetSectionObject(sectionName, section);
            }
            return null;
        }

        private object GetSectionObject(string sectionName, Type sectionHandlerType)
        {
            if (sectionHandlerType == null)
            {
                return null;
            }
            var section = GetNode(sectionName);
            if (section != null)
            {
                // Any exception from the handler is discarded, so a bad section behaves like a
                // missing one and the caller's fallback applies.
                try
                {
                    return CreateConfigurationSection(sectionHandlerType, section);
                }
                catch { }
            }
            return null;
        }

        /// <summary>
        /// Gets the custom toolbox item designer configuration dictionary object.
        /// </summary>
        public CustomDesignerConfigurationDictionary CustomItemDesigners =>
            null;
    }
}
