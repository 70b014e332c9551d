using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.Xml;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FormattedText;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.InputField;
using GrapeCity.QuaveRen.Dashboard.Design;
using GrapeCity.QuaveRen.ReportsCore.Configuration;
using GrapeCity.QuaveRen.Rendering.Components.Map.TileProviders;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System.Reflection;
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    /// <summary>
    /// Provides a configuration for the designer that is surfaced through a different
    /// structure than the reporting configuration system. Ideally, the same configuration
    /// system would be used for both, but due to development timing, it is not. As a result,
    /// the need for the combined in-line configuration was needed, and this type was the
    /// answer why.
    /// </summary>
    /// <seealso cref="GrapeCity.QuaveRen.Configuration.IConfigurationManager" />
    /// <seealso cref="GrapeCity.QuaveRen.Design.DdrDesigner.Designers.IDesignConfiguration" />
    public class DesignReportingConfiguration : IConfigurationManager, IDesignConfiguration
    {
        private readonly IConfigurationManager _reportingConfiguration;
        private readonly IConfigurationProvider _provider;

        private CustomDesignerConfigurationDictionary _customDesignerConfigurationDictionary;

        private const string ReportItemDesignerSectionName = "Extensions/ReportItemDesigner";

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignReportingConfiguration"/> class.
        /// </summary>
        /// <param name="reportingConfiguration">
        /// The other, reporting configuration system.
        /// </param>
        /// <param name="provider">
        /// The configuration provider.
        /// </param>
        public DesignReportingConfiguration(
            IConfigurationManager reportingConfiguration,
            IConfigurationProvider provider)
        {
            _reportingConfiguration = reportingConfiguration;
            _provider = provider;
        }

        /// <summary>
        /// Gets the rendering extensions.
        /// </summary>
        public RenderingExtensionInfoCollection RenderingExtensions
        {
            get { return _reportingConfiguration.RenderingExtensions; }
        }

        /// <summary>
        /// Gets the report items.
        /// </summary>
        public ReportItemsConfigurationDictionary ReportItems
        {
            get { return _reportingConfiguration.ReportItems; }
        }

        /// <summary>
        /// Gets the data providers.
        /// </summary>
        public DataProviderInfoCollection DataProviders
        {
            get { return _reportingConfiguration.DataProviders; }
        }

        /// <summary>
        /// Gets the custom item designers.
        /// </summary>
        public CustomDesignerConfigurationDictionary CustomItemDesigners
        {
            get
            {
                // The section is parsed once and cached; a null result from a missing section, a
                // failed parse or a non-dictionary result all fall through to the built-in
                // defaults below.
                if (_customDesignerConfigurationDictionary == null)
                {
                    _customDesignerConfigurationDictionary =
                        GetSectionObject(
                            ReportItemDesignerSectionName,
                            typeof(ReportItemDesignerExtensionsConfigurationHandler))
                        as CustomDesignerConfigurationDictionary;

                    if (_customDesignerConfigurationDictionary == null)
                    {
                        Trace.TraceInformation(
                            "No configuration section for '{0}', using default configuration.",
                            ReportItemDesignerSectionName);
                        // Without a section, only the built-in designers are available; the
                        // configured path adds custom designers after these same defaults.
                        _customDesignerConfigurationDictionary =
                            new CustomDesignerConfigurationDictionary(GetDefaultConfigs());
                    }
                }

                return _customDesignerConfigurationDictionary;
            }
        }

        /// <summary>
        /// Gets the section object that corresponds to the passed name using the
        /// given type to parse the section content.
        /// </summary>
        /// <param name="sectionName">
        /// The section name to be found in the configuration.
        /// </param>
        /// <param name="sectionHandlerType">
        /// The <c>IConfigurationSectionHandler</c> type that will parse the section.
        /// </param>
        private object GetSectionObject(string sectionName, System.Type sectionHandlerType)
        {
            if (sectionHandlerType == null)
            {
                Trace.TraceError(
                    "Unable to determine section handler type for: '" + sectionName + "'");

                return null;
            }

            var node = GetNode(sectionName);
            if (node != null)
            {
                // The handler type must have a public parameterless constructor, and it must
                // implement IConfigurationSectionHandler, or the cast yields null and no section
                // object is returned.
                var obj = Activator.CreateInstance(sectionHandlerType) as IConfigurationSectionHandler;
                if (obj != null)
                {
                    // Parent and context are passed as null, so the handler may rely only on the
                    // section node itself.
                    return
                        obj.Create(null, null, node);
                }

                Trace.TraceError("Unable to create instance of section handler : '" + sectionHandlerType + "'");
            }
            else
            {
                Trace.TraceError("Unable to find configuration section: '" + sectionName + "'");
            }

            return null;
        }

        /// <summary>
        /// Gets the XML node that corresponds to the given node name.
        /// </summary>
        /// <param name="nodeName">Name of the xml node to be located.</param>
        /// <returns>The <c>XmlNode</c>.</returns>
        private XmlNode GetNode(string nodeName)
        {
            // A null provider and empty content are treated alike: there is nothing to parse, so
            // the caller falls back to defaults.
            if (_provider == null || string.IsNullOrEmpty(_provider.Content))
            {
                Trace.TraceWarning(
                    "No IConfigurationProvider available.  Not able to handle configuration.");

                return null;
            }

            // Get the XML for this configuration
            try
            {
                var xml = new XmlDocument();
                // The whole content is parsed again on every call; malformed XML is swallowed by
                // the catch below and reported to the caller as a missing node.
                xml.LoadXml(_provider.Content);

                // The "//" prefix matches the path anywhere in the document, and the first match
                // wins if several exist.
                return xml.SelectSingleNode("//" + nodeName);
            }
            catch (XmlException)
            {
            }

            return null;
        }

        /// <summary>
        /// Gets the collection of toolbox items for the report items.
        /// </summary>
        public ICollection ToolboxItems
        {
            // The first access to the toolbox list forces the custom designer section to be read
            // and cached.
            get { return CustomItemDesigners.GetToolboxItems(); }
        }

        /// <summary>
        /// Gets the settings.
        /// </summary>
        public NameValueCollection Settings
        {
            get { return _reportingConfiguration.Settings; }
        }

        /// <summary>
        /// Gets the map tile server configuration.
        /// </summary>
        /// <value>The map tile server configuration.</value>
        public MapTileServerConfiguration MapTileServerConfiguration
        {
            get
            {
                return _reportingConfiguration.MapTileServerConfiguration;
            }
        }

        /// <summary>
        /// Gets the tile providers.
        /// </summary>
        /// <value>The tile providers.</value>
        public System.Collections.Generic.IEnumerable<TileProviderInfo> TileProviders
        {
            get
            {
                return _reportingConfiguration.TileProviders;
            }
        }

        #region Fields

        /// <summary>
        /// Gets the default configs.
        /// </summary>
        /// <returns>IEnumerable{CustomDesignerConfig}.</returns>
        private static IEnumerable<CustomDesignerConfig> GetDefaultConfigs()
        {
            yield return new CustomDesignerConfig(
                    "FormattedText",
                    typeof(FormattedTextDesigner),
                    "",
		            null);
            yield return new CustomDesignerConfig(
                    "ContentPlaceHolder",
                    typeof(ContentPlaceHolderDesigner),
                    "",
		            null);
            yield return new CustomDesignerConfig(
                    "BandedList",
                    typeof(BandedListDesigner),
                    "",
		            null);
            // Barcode is the only default that carries style defaults; the others pass null.
            yield return new CustomDesignerConfig(
                    "Barcode",
                    typeof(BarcodeDesigner),
                    "",
                    BarcodeStyleDefaults);
            yield return new CustomDesignerConfig(
                    "Bullet",
                    typeof(BulletChartDesigner),
                    "",
                    null);
            yield return new CustomDesignerConfig(
                    "Sparkline",
                    typeof(SparklineChartDesigner),
                    "",
                    null);
            yield return new CustomDesignerConfig(
                    "InputField",
                    typeof(TextInputDesigner),
                    "",
                    null);
            yield return new CustomDesignerConfig(
                    "CheckBox",
                    typeof(CheckboxInputDesigner),
                    "",
                    null);
        }

        internal static System.Type TryGetType(string componentTypeName)
        {
            System.Type type = null;
            try
            {
                // With throwOnError false, an unresolvable name returns null; the catches cover
                // loader failures that still throw, such as a malformed name or a failing type
                // initializer.
                type = System.Type.GetType(componentTypeName, false, false);
            }
            catch (TargetInvocationException)
            {
            }
            catch (ArgumentException)
            {
            }
            return type;
        }

        /// <summary>
        /// The string values convert implicitly to ExpressionInfo; the dictionary is shared by
        /// every Barcode config that GetDefaultConfigs yields.
        /// </summary>
        private static IDictionary<string, ExpressionInfo> BarcodeStyleDefaults = new Dictionary<string, ExpressionInfo>
        {
            {"FontFamily", "Courier New"},
            {"FontSize", "8pt"}
        };
        #endregion

        /// <summary>
        /// Implementation of a configuration file section handler.
        /// </summary>
        /// <remarks>
        /// An XML snippet of the configuration looks like:
        /// <code>
        /// &lt;ReportItemDesigner&gt;
        ///   &lt;ReportItem Name=&quot;TestCustomItem&quot; Type=&quot;CustomItem4.TestCustomItemDesigner, CustomReportItem&quot;&gt;
        ///   &lt;/ReportItem&gt;
        /// &lt;/ReportItemDesigner&gt;
        /// </code>
        /// <para>
        ///   The handler is instantiated through its default constructor and its
        ///   'Create(object parent, object context, XmlNode section)' method returns
        ///   the default designers followed by the custom designers read from the section.
        /// </para>
        /// </remarks>
        internal sealed class ReportItemDesignerExtensionsConfigurationHandler : IConfigurationSectionHandler
        {
            // Default XML element values (normally, these are defined
            // in the corresponding .config file.
            private const string SectionName = "ReportItemDesigner";
            private const string NodeName = "ReportItem";
            private const string NameKey = "Name";
            private const string TypeKey = "Type";
            private const string BitmapResourceKey = "BitmapResource";

            /// <summary>
            /// Creates the specified parent.
            /// </summary>
            /// <param name="parent">The parent.</param>
            /// <param name="configContext">The configuration context.</param>
            /// <param name="section">The section.</param>
            /// <returns>System.Object.</returns>
            object IConfigurationSectionHandler.Create(object parent, object configContext, XmlNode section)
            {
                // Defaults come first and the custom entries follow, so the result depends on how
                // the dictionary handles a custom entry that reuses a default name.
                return
                    new CustomDesignerConfigurationDictionary(
                            GetDefaultConfigs()
                            .Concat(ReadCustomDesigners(section)));
            }

            /// <summary>
            /// Determines whether the passed attribute is valid.
            /// </summary>
            /// <param name="attribute">The attribute to check.</param>
            /// <returns>
            /// <c>true</c> if it's a valid attribute, otherwise, <c>false</c>.
            /// </returns>
            /// <remarks>
            /// A valid attribute is non-null and it's value is not null or empty.
            /// </remarks>
            private static bool IsValidAttribute(XmlAttribute attribute)
            {
                return attribute != null && !string.IsNullOrEmpty(attribute.Value);
            }

            /// <summary>
            /// Reads the custom designers and returns an IEnumerable of them.
            /// </summary>
            /// <param name="section">The section node.</param>
            /// <returns>IEnumerable{CustomDesignerConfig}.</returns>
            /// <remarks>
            /// This method reads each of the configuration items in the config file
            /// eagerly into a List, so the whole section is read in fully before returning.
            /// </remarks>
            private IEnumerable<CustomDesignerConfig> ReadCustomDesigners(XmlNode section)
            {
                // allow this to be enumerated
                var designers = new List<CustomDesignerConfig>();
                try
                {
                    // Only direct ReportItem children of the section are read; nested elements are
                    // ignored.
                    foreach (XmlNode node in section.SelectNodes(NodeName))
                    {
                        // Explicitly validate the two necessary attributes.
                        if (IsValidAttribute(node.Attributes[NameKey]) &&
                            IsValidAttribute(node.Attributes[TypeKey]))
                        {
                            // Both attributes were already validated above, so the string.Empty
                            // fallbacks are never taken for name and type.
                            var name = IsValidAttribute(node.Attributes[NameKey]) ? node.Attributes[NameKey].Value : string.Empty;
                            var type = IsValidAttribute(node.Attributes[TypeKey]) ? node.Attributes[TypeKey].Value : string.Empty;
                            // BitmapResource is optional and becomes an empty string when it is
                            // absent or empty.
                            var bitmapResource = IsValidAttribute(node.Attributes[BitmapResourceKey]) ? node.Attributes[BitmapResourceKey].Value : string.Empty;

                            var designerType = TryGetType(type);
                            if (designerType == null)
                            {
                                Trace.TraceError(
                                    "Custom Designer '{0}' could not be loaded. Please verify the assembly is available and the version is correct.",
                                    type);
                            }
                            else
                            {
                                // Style defaults are null for configured designers; only built-in
                                // entries supply them.
                                designers.Add(new CustomDesignerConfig(name, designerType, bitmapResource, null));
                                Trace.TraceInformation(
                                    "Custom report item designer '{0}' configured for ReportItem '{1}'.",
                                    type,
                                    name);
                            }
                        }
                    }
                }
                // Anything that can go wrong probably did, but we'll trap for
                // the sheer annoyance it would be to have all of your designers
                // fall over because the configuration section was messed up.
                catch (Exception ex)
                {
                    // Designers added before the failure are kept, so a partial list is returned
                    // rather than none.
                    Trace.TraceError(
                        "Failure while reading ReportItemDesigner configuration section: {0}",
                        ex.ToString());
                }
                return designers;
            }
        }
    }
}
