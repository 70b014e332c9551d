/*
 * Caches the reporting engine configuration in memory, parsing one section at a time on first use.
 * The constructor fixes the configuration provider and a table mapping each section path to its
 * handler type. Each property getter calls GetSectionObject, which looks up the handler type in
 * that table, finds the section node with GetNode in the provider's XML, creates the handler and
 * lets it turn the node into a typed object. Most getters store a fallback when a section is
 * missing or of the wrong type, so later reads return the cached value without parsing again.
 */
namespace GrapeCity.QuaveRen.Configuration
{
    using System;
    using System.Configuration;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.Xml;
    using GrapeCity.QuaveRen.Rendering.Components.Map.TileProviders;
    using GrapeCity.BI.Data.DataProviders;
    using GrapeCity.QuaveRen.ReportsCore.Configuration;

    /// <summary>
    /// The ReportingConfiguration class provides in-memory cache of the reporting engine configuration.
    /// </summary>
    public sealed class ReportingConfiguration : IConfigurationManager
    {
        /// <summary>
        /// Supplies the XML text that every section lookup parses again; it is set once in the
        /// constructor and never replaced.
        /// </summary>
        private readonly IConfigurationProvider _configurationProvider;
        private ReportItemsConfigurationDictionary _reportItems;

        private const string ReportItemsSectionName = "Extensions/ReportItems";
        private const string AppSettingsSectionName = "appSettings";
        private const string RenderingExtensionsSectionName = "Extensions/Render";
        private const string DataExtensionsSectionName = "Extensions/Data";
        private const string MapTileServerSectionName = "MapTileServerConfiguration";
        private const string MapTileProvidersSectionName = "Extensions/MapTileProviders";
        /// <summary>
        /// Maps a section path to the IConfigurationSectionHandler type that parses it; a path
        /// missing from this table cannot be read through GetSectionObject.
        /// </summary>
        private readonly Dictionary<string, Type> _configurationSections;
        private MapTileServerConfiguration _mapTileServerConfiguration = null;
        private NameValueCollection _settings;
        private RenderingExtensionInfoCollection extensions = null;
        private DataProviderInfoCollection dataProviders = null;
        private IList<TileProviderInfo> _tileProviders;

        /// <summary>
        /// Creates a new ReportingConfiguration given a IConfigurationProvider
        /// </summary>
        /// <param name="provider">The provider for this ReportingConfiguration.</param>
        public ReportingConfiguration(IConfigurationProvider provider)
        {
            // A null provider is replaced by DefaultConfigurationProvider, which reads the
            // engine's config file and yields an empty string when it cannot.
            _configurationProvider = provider ?? new DefaultConfigurationProvider();

            // The keys serve both as lookup keys and as the XPath fragments handed to GetNode, so
            // renaming one changes which XML element is read.
            _configurationSections = new Dictionary<string, Type>
            {
                { AppSettingsSectionName, typeof(AppSettingsConfigurationHandler) },
                { ReportItemsSectionName, typeof(ReportItemsConfigurationSectionHandler) },
                { RenderingExtensionsSectionName, typeof(RenderingExtensionsConfigurationHandler) },
                { DataExtensionsSectionName, typeof(DataExtensionsConfigurationHandler) },
                { MapTileServerSectionName, typeof(MapTileServerConfigurationHandler) },
                { MapTileProvidersSectionName, typeof(MapTileProvidersConfigurationHandler) }
            };
        }

        /// <summary>
        /// Gets a value indicating the report item name and type mappings.
        /// </summary>
        public ReportItemsConfigurationDictionary ReportItems
        {
            get
            {
                // Parses only on the first read. A missing section, or a handler result of another
                // type (the as-cast yields null), falls back to an empty dictionary that is then
                // cached, so later reads do not retry.
                if (_reportItems == null)
                {
                    _reportItems = GetSectionObject(ReportItemsSectionName) as ReportItemsConfigurationDictionary;
                    if (_reportItems == null)
                    {
                        Trace.TraceInformation(
                            "No configuration section for '{0}', using default configuration.",
                            ReportItemsSectionName);
                        _reportItems = new ReportItemsConfigurationDictionary(new string[0], new Type[0]);
                    }
                }

                return _reportItems;
            }
        }

        /// <summary>
        /// Gets a value indicating application name and value mappings.
        /// </summary>
        public NameValueCollection Settings
        {
            get
            {
                if (_settings == null)
                {
                    // The appSettings handler derives from NameValueSectionHandler, so a section
                    // that is found arrives as a NameValueCollection of its key/value entries.
                    _settings = GetSectionObject(AppSettingsSectionName) as NameValueCollection;
                    if (_settings == null)
                    {
                        Trace.TraceInformation(
                            "No configuration section for '{0}', using default configuration.",
                            AppSettingsSectionName);
                        _settings = new NameValueCollection();
                    }
                }

                return _settings;
            }
        }

        /// <summary>
        /// Gets a list of rendering extensions.  
        /// </summary>
        public RenderingExtensionInfoCollection RenderingExtensions
        {
            get
            {
                // Uses the same lazy pattern in one expression: the section result, or an empty
                // collection when that is null or not a RenderingExtensionInfoCollection, is
                // stored in extensions and returned on later reads.
                return extensions ??
                       (extensions = GetSectionObject(RenderingExtensionsSectionName) as RenderingExtensionInfoCollection ??
                              new RenderingExtensionInfoCollection());
            }
        }

        /// <summary>
        /// Provides information on standard GrapeCity Data Providers
        /// </summary>
        public DataProviderInfoCollection DataProviders
        {
            get
            {
                if (dataProviders == null)
                {
                    // Without a usable Data section, the collection is filled with the handler's
                    // built-in providers instead of being left empty.
                    dataProviders = GetSectionObject(DataExtensionsSectionName) as DataProviderInfoCollection;
                    if (dataProviders == null)
                    {
                        dataProviders = new DataProviderInfoCollection();

                        foreach (DataProviderInfo dataProviderInfo in DataExtensionsConfigurationHandler.GetDefaultDataProviders().Values)
                            dataProviders.Add(dataProviderInfo);
                    }
                }
                return dataProviders;
            }
        }

        /// <summary>
        /// Gets a collection of toolbox items.
        /// </summary>
        public System.Collections.ICollection ToolboxItems
        {
            get
            {
                // Yields an empty ToolboxItemConfigCollection whenever CustomItemDesigners has no
                // dictionary to ask.
                return CustomItemDesigners?.GetToolboxItems() ?? new ToolboxItemConfigCollection(new ToolboxItemConfig[0]);
            }
        }

        /// <summary>
        /// Gets the updated map tile server configuration.
        /// </summary>
        [Obsolete("Use TileProviders instead")]
        public MapTileServerConfiguration MapTileServerConfiguration
        {
            get
            {
                // Unlike the other getters, this one has no fallback, so a missing section leaves
                // the field null and each later read parses the XML again and returns null.
                return _mapTileServerConfiguration ??
                       (_mapTileServerConfiguration = GetSectionObject(MapTileServerSectionName) as MapTileServerConfiguration);
            }
        }

        /// <summary>
        /// Gets writable tile providers.
        /// </summary>
        public IEnumerable<TileProviderInfo> TileProviders
        {
            get
            {
                // A section result that does not implement IList<TileProviderInfo> is treated like
                // a missing section and replaced by an empty list, which is cached.
                return _tileProviders ??
                      (_tileProviders = GetSectionObject(MapTileProvidersSectionName) as IList<TileProviderInfo> ?? new List<TileProviderInfo>());
            }
        }

        /// <summary>
        /// Gets a collection of custom item designers.
        /// </summary>
        public CustomDesignerConfigurationDictionary CustomItemDesigners
        {
            get
            {
                return null;
            }
        }

        private object GetSectionObject(string sectionName)
        {
            // Unknown names are logged and yield null, which the getters handle as a missing
            // section.
            if (_configurationSections.TryGetValue(sectionName, out var type))
            {
                return GetSectionObject(sectionName, type);
            }
            else
            {
                Trace.TraceError("Unknown configuration section: '{0}'", sectionName);
                return null;
            }
        }

        private object GetSectionObject(string sectionName, Type sectionHandlerType)
        {
            if (sectionHandlerType == null)
            {
                Trace.TraceError("Unable to determine section handler type for: '{0}'", sectionName);
                return null;
            }

            // The node is looked up before the handler is created, so no handler instance is made
            // for an absent section.
            XmlNode section = GetNode(sectionName);
            if (section != null)
            {
                // Activator needs a public parameterless constructor. A type that does not
                // implement IConfigurationSectionHandler yields null from the as-cast and is
                // logged.
                var sectionHandler = Activator.CreateInstance(sectionHandlerType) as IConfigurationSectionHandler;
                if (sectionHandler != null)
                {
                    // Passes null for both parent and context, so the handler builds its object
                    // from this node alone.
                    return sectionHandler.Create(null, null, section);
                }
                else
                {
                    Trace.TraceError("Unable to create instance of section handler : '{0}'", sectionHandlerType);
                }
            }
            else
            {
                Trace.TraceError("Unable to find configuration section: '{0}'", sectionName);
            }

            return null;
        }

        private XmlNode GetNode(string nodeName)
        {
            // An empty Content means there is no configuration at all, so every section is
            // reported missing without parsing.
            if (_configurationProvider == null || string.IsNullOrEmpty(_configurationProvider.Content))
            {
                Trace.TraceWarning("No IConfigurationProvider available.  Not able to handle configuration.");
                return null;
            }

            try
            {
                var document = new XmlDocument();
                // The whole Content string is parsed on every call, once per section read;
                // malformed XML is swallowed and yields null.
                document.LoadXml(_configurationProvider.Content);
                // The leading // searches the whole document. For "Extensions/Render", the first
                // Render element directly under an Extensions element at any depth is chosen, in
                // document order.
                return document.SelectSingleNode("//" + nodeName);
            }
            catch (XmlException)
            {
            }

            return null;
        }
    }
}
