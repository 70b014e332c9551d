/*
 * Wraps an IConfigurationManager, forwarding most settings to it unchanged, and adds
 * designer-specific sections read from XML text supplied by an IConfigurationProvider. The data
 * provider list is filtered: four providers are dropped unless a package service is registered or
 * the provider has content. Report types, data source types and custom item designers are built
 * lazily by GetSectionObject, which parses the provider XML, finds the named node and passes it to
 * a section handler; the results are cached in fields. Toolbox items come from the custom designer
 * dictionary, which falls back to built-in defaults when the XML yields nothing.
 */
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Dashboard.Design;
using GrapeCity.QuaveRen.ReportsCore.Configuration;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FormattedText;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.InputField;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Represents the configuration settings QuaveRen designer.
	/// </summary>
	public class DesignReportingConfiguration : IConfigurationManager, IDesignConfiguration
	{
		/// <summary>
		/// Wrapped manager; every pass-through member below reads from it on each access.
		/// </summary>
		IConfigurationManager _reportingConfiguration;
		/// <summary>
		/// Source of the XML text for the designer sections; GetNode treats a null provider or
		/// empty content as "no section".
		/// </summary>
		IConfigurationProvider _provider;
		/// <summary>
		/// Constructor
		/// </summary>
		public DesignReportingConfiguration(IConfigurationManager reportingConfiguration, IConfigurationProvider provider)
		{
			// Neither argument is checked for null here.
			_reportingConfiguration = reportingConfiguration;
			_provider = provider;
		}
		/// <summary>
		/// Gets rendering extensions.
		/// </summary>
		public RenderingExtensionInfoCollection RenderingExtensions => _reportingConfiguration.RenderingExtensions;
		/// <summary>
		/// Gets report item extentions.
		/// </summary>
		public ReportItemsConfigurationDictionary ReportItems => _reportingConfiguration.ReportItems;
		/// <summary>
		/// Gets data provider extentions.
		/// </summary>
		public DataProviderInfoCollection DataProviders
		{
			get
			{
				// A registered package service means the full, unfiltered list is returned.
				if (GlobalServices.Instance.GetService(typeof(IPackageService)) != null)
					return _reportingConfiguration.DataProviders;

				// Non-empty provider content also returns the full list.
				if (!string.IsNullOrEmpty(_provider.Content))
					return _reportingConfiguration.DataProviders;

				// Otherwise a new collection omits entries whose InvariantName equals one of the
				// four constants. string.Equals is ordinal and case-sensitive, so "EXCEL" is
				// removed but "Excel" would be kept.
				return new DataProviderInfoCollection().AddRange(
					_reportingConfiguration.DataProviders.Where(
						x => !x.InvariantName.Equals(ExcelProviderName) &&
									!x.InvariantName.Equals(MySqlProviderName) &&
									!x.InvariantName.Equals(PgProviderName) &&
									!x.InvariantName.Equals(SqliteProviderName)));
			}
		}

		/// <summary>
		/// Lazily filled caches. If parsing yields null, the field stays null and the next access
		/// repeats the lookup.
		/// </summary>
		private ReportTypesConfiguration _reportTypesConfiguration;
		private DataSourceTypesConfiguration _dataSourceTypesConfiguration;
		/// <summary>
		/// Element names looked up anywhere in the provider XML.
		/// </summary>
		private const string ReportTypesSectionName = "ReportTypes";
		private const string DataSourceTypesSectionName = "DataSourceTypes";
		private const string ExcelProviderName = "EXCEL";
		private const string MySqlProviderName = "MYSQL";
		private const string PgProviderName = "POSTGRESQL";
		private const string SqliteProviderName = "SQLITE";
		/// <summary>
		/// Gets the report type configuration.
		/// </summary>
		public ReportTypesConfiguration ReportTypesConfiguration => _reportTypesConfiguration ??= GetSectionObject(ReportTypesSectionName, typeof(ReportTypesConfigurationHandler)) as ReportTypesConfiguration;

		/// <summary>
		/// Gets the data source type configuration.
		/// </summary>
		public DataSourceTypesConfiguration DataSourceTypesConfiguration => _dataSourceTypesConfiguration ??= GetSectionObject(DataSourceTypesSectionName, typeof(DataSourceTypesConfigurationHandler)) as DataSourceTypesConfiguration;

		/// <summary>
		/// Returns null at the first failing step: no handler type, no matching node, or a type
		/// that does not implement IConfigurationSectionHandler. Parent and context are passed as
		/// null; the handlers in this class ignore them.
		/// </summary>
		private object GetSectionObject(string sectionName, Type sectionHandlerType)
		{
			if (sectionHandlerType == null)
				return null;

			var node = GetNode(sectionName);
			if (node == null)
				return null;

			var handler = Activator.CreateInstance(sectionHandlerType) as IConfigurationSectionHandler;
			if (handler == null)
				return null;

			return handler.Create(null, null, node);
		}

		/// <summary>
		/// Parses the whole provider content on every call, so each section lookup reloads the
		/// document. Malformed XML gives null rather than an exception.
		/// </summary>
		private XmlNode GetNode(string nodeName)
		{
			if (_provider == null || string.IsNullOrEmpty(_provider.Content))
				return null;

			try
			{
				var document = new XmlDocument();
				// With no resolver, external DTDs or entities referenced by the XML are not
				// fetched during loading.
				document.XmlResolver = null;
				document.LoadXml(_provider.Content);
				// The "//" prefix returns the first match at any depth in document order; the name
				// may be a path, as with "Extensions/ReportItemDesigner".
				return document.SelectSingleNode("//" + nodeName);
			}
			catch (XmlException)
			{
			}
			return null;
		}

		/// <summary>
		/// Turns each ReportType child element into a ReportTypes value taken from its Name
		/// attribute.
		/// </summary>
		internal sealed class ReportTypesConfigurationHandler : IConfigurationSectionHandler
		{
			private const string ReportTypeSectionName = "ReportType";
			private const string ReportTypeNameAttribute = "Name";

			public object Create(object parent, object configContext, XmlNode section)
			{
				var reportTypesConfiguration = new ReportTypesConfiguration();
				// Starts with an empty list, so callers get an empty collection rather than null
				// when nothing is configured.
				reportTypesConfiguration.ReportTypes = new List<ReportTypes>();
				if (section != null)
				{
					var reportsTypes = this.GetSequenceReportTypes(section);
					// Count() runs the iterator once. The lazy sequence itself is then stored, so
					// every later enumeration re-reads the XML node.
					if (reportsTypes != null && reportsTypes.Count() > 0)
					{
						reportTypesConfiguration.ReportTypes = reportsTypes;
					}
				}
				return reportTypesConfiguration;
			}

			private IEnumerable<ReportTypes> GetSequenceReportTypes(XmlNode node)
			{
				// A bare name matches direct children only, not deeper descendants.
				var nodes = node.SelectNodes(ReportTypeSectionName);
				if (nodes != null && nodes.Count > 0)
				{
					for (var index = 0; index < nodes.Count; index++)
					{
						// A missing attribute gives null, which TryParse rejects, so that element
						// is skipped. Parsing ignores case and also accepts numeric strings. For
						// example, Name="5" yields (ReportTypes)5 even if no member has that
						// value. Duplicate elements produce duplicate values.
						var nameAttributeValue = nodes[index]?.Attributes[ReportTypeNameAttribute]?.Value;
						if (ParseEnumeration<ReportTypes>(nameAttributeValue, out ReportTypes value))
						{
							yield return value;
						}
					}
				}
			}

			private bool ParseEnumeration<T>(string value, out T result)
			 where T : struct
			{
				return Enum.TryParse<T>(value, ignoreCase: true, out result);
			}
		}

		/// <summary>
		/// Same scheme as the report type handler, applied to DataSourceType elements and the
		/// DataSourceType enum.
		/// </summary>
		internal sealed class DataSourceTypesConfigurationHandler : IConfigurationSectionHandler
		{
			private const string DataSourceTypeSectionName = "DataSourceType";
			private const string DataSourceTypeNameAttribute = "Name";

			public object Create(object parent, object configContext, XmlNode section)
			{
				var dataSourceTypesConfiguration = new DataSourceTypesConfiguration();
				// Empty by default, so a missing or unparseable section still yields a non-null
				// list.
				dataSourceTypesConfiguration.DataSourceTypes = new List<DataSourceType>();
				if (section != null)
				{
					var dataSourceTypes = GetSequenceReportTypes(section);
					// As with report types, the stored sequence is lazy and re-evaluated on each
					// enumeration.
					if (dataSourceTypes != null && dataSourceTypes.Count() > 0)
					{
						dataSourceTypesConfiguration.DataSourceTypes = dataSourceTypes;
					}
				}
				return dataSourceTypesConfiguration;
			}

			private IEnumerable<DataSourceType> GetSequenceReportTypes(XmlNode node)
			{
				var nodes = node.SelectNodes(DataSourceTypeSectionName);
				if (nodes != null && nodes.Count > 0)
				{
					for (var index = 0; index < nodes.Count; index++)
					{
						var nameAttributeValue = nodes[index]?.Attributes[DataSourceTypeNameAttribute]?.Value;
						if (ParseEnumeration<DataSourceType>(nameAttributeValue, out DataSourceType value))
						{
							yield return value;
						}
					}
				}
			}

			private bool ParseEnumeration<T>(string value, out T result)
			 where T : struct
			{
				return Enum.TryParse<T>(value, ignoreCase: true, out result);
			}
		}
		#region Report Item Designers

		/// <summary>
		/// Never null after first access, because the property falls back to a dictionary built
		/// from the defaults.
		/// </summary>
		private CustomDesignerConfigurationDictionary _customDesignerConfigurationDictionary;
		private const string ReportItemDesignerSectionName = "Extensions/ReportItemDesigner";

		/// <summary>
		/// Gets the <see cref="CustomDesignerConfigurationDictionary"/> for custom report item designers.
		/// </summary>
		public CustomDesignerConfigurationDictionary CustomItemDesigners =>
					_customDesignerConfigurationDictionary ??=
					(GetSectionObject(ReportItemDesignerSectionName, typeof(ReportItemDesignerExtensionsConfigurationHandler)) as CustomDesignerConfigurationDictionary) ??
					 new CustomDesignerConfigurationDictionary(GetDefaultConfigs());

		/// <summary>
		/// Built-in designers, used alone when no section is found and placed ahead of configured
		/// entries by the handler. Each call creates new config objects. Only CheckBox passes false
		/// as the last argument, and only Barcode gets style defaults.
		/// </summary>
		private static IEnumerable<CustomDesignerConfig> GetDefaultConfigs()
		{
			//used as default in case no designers are specified in config file
			yield return new CustomDesignerConfig("FormattedText", typeof(FormattedTextDesigner), "", null, true);
			yield return new CustomDesignerConfig("ContentPlaceHolder", typeof(ContentPlaceHolderDesigner), "", null, true);
			yield return new CustomDesignerConfig("BandedList", typeof(BandedListDesigner), "", null, true);
			yield return new CustomDesignerConfig("Barcode", typeof(BarcodeDesigner), "", BarcodeStyleDefaults, true);
			yield return new CustomDesignerConfig("Bullet", typeof(BulletChartDesigner), "", null, true);
			yield return new CustomDesignerConfig("Sparkline", typeof(SparklineChartDesigner), "", null, true);
			yield return new CustomDesignerConfig("InputField", typeof(TextInputDesigner), "", null, true);
			yield return new CustomDesignerConfig("CheckBox", typeof(CheckboxInputDesigner), "", null, false);
		}

		/// <summary>
		/// One static dictionary instance, passed to every Barcode default config that is created.
		/// </summary>
		private static IDictionary<string, ExpressionInfo> BarcodeStyleDefaults = new Dictionary<string, ExpressionInfo>
				{
					{ "FontFamily", (ExpressionInfo)"Courier New" },
					{ "FontSize", (ExpressionInfo)"8pt" }
				};
		#endregion

		/// <summary>
		/// Builds the designer dictionary from the defaults followed by ReportItem children that
		/// name a resolvable type.
		/// </summary>
		internal sealed class ReportItemDesignerExtensionsConfigurationHandler : IConfigurationSectionHandler
		{
			private const string SectionName = "ReportItemDesigner";
			private const string NodeName = "ReportItem";
			private const string NameKey = "Name";
			private const string TypeKey = "Type";
			private const string BitmapResourceKey = "BitmapResource";

			object IConfigurationSectionHandler.Create(object parent, object configContext, XmlNode section)
			{
				// Configured entries come after the defaults, so a configured name that repeats a
				// default appears twice in the sequence given to the dictionary.
				return new CustomDesignerConfigurationDictionary(GetDefaultConfigs().Concat(ReadCustomDesigners(section)));
			}

			private static bool IsValidAttribute(XmlAttribute attribute)
			{
				return attribute != null && !String.IsNullOrEmpty(attribute.Value);
			}

			private IEnumerable<CustomDesignerConfig> ReadCustomDesigners(XmlNode section)
			{
#pragma warning disable CS0168 // The variable 'ex' is declared but never used
				// Filled eagerly. If an exception occurs, reading stops and the entries added so
				// far are still returned.
				List<CustomDesignerConfig> result = new List<CustomDesignerConfig>();
				try
				{
					foreach (XmlNode node in section.SelectNodes(NodeName))
					{
						//Check valid attribute values
						if (!IsValidAttribute(node.Attributes[NameKey]))
							continue;

						// Entries without a non-empty Name or Type are skipped.
						if (!IsValidAttribute(node.Attributes[TypeKey]))
							continue;

						//Prepare values attributes to create new CustomDesignerConfig entry
						string name = IsValidAttribute(node.Attributes[NameKey]) ? node.Attributes[NameKey].Value : "";
						string typeName = IsValidAttribute(node.Attributes[TypeKey]) ? node.Attributes[TypeKey].Value : "";
						// BitmapResource is optional and becomes an empty string when absent or
						// empty.
						string resourceName = IsValidAttribute(node.Attributes[BitmapResourceKey]) ? node.Attributes[BitmapResourceKey].Value : "";

						// Type.GetType needs an assembly-qualified name for types outside the
						// calling assembly and the core library. Names that do not resolve are
						// skipped.
						Type designerType = DesignReportingConfiguration.TryGetType(typeName);
						if (designerType == null)
							continue;

						//add new entry
						result.Add(new CustomDesignerConfig(name, designerType, resourceName, null, true));
					}
				}
				catch (Exception ex)
				{
				}
				return result;
#pragma warning restore CS0168 // The variable 'ex' is declared but never used
			}
		}

		/// <summary>
		/// Returns null instead of throwing for names that cannot be resolved. Lookup is
		/// case-sensitive. Exceptions other than the two caught types propagate to the caller.
		/// </summary>
		internal static Type TryGetType(string componentTypeName)
		{
			Type result = null;

			try
			{
				// throwOnError false makes a type that is simply not found return null; malformed
				// names or failing resolvers can still throw.
				result = Type.GetType(componentTypeName, throwOnError: false, ignoreCase: false);
			}
			catch (TargetInvocationException)
			{
				//skip the type if type resolver throw internal exceptions (may happen for 'add-in' based types, for example)
			}
			catch (ArgumentException)
			{
				//Type resolver may throw ArgumentException if we specify incorrect type name
			}

			return result;
		}

		/// <summary>
		/// Gets toolbox items of the custom report item designers.
		/// </summary>
		public ICollection ToolboxItems => CustomItemDesigners.GetToolboxItems();

		/// <summary>
		/// This member and the ones below forward directly to the wrapped manager.
		/// </summary>
		public NameValueCollection Settings => _reportingConfiguration.Settings;

		public MapTileServerConfiguration MapTileServerConfiguration => _reportingConfiguration.MapTileServerConfiguration;

		public IEnumerable<Rendering.Components.Map.TileProviders.TileProviderInfo> TileProviders => _reportingConfiguration.TileProviders;

		public FontsConfiguration FontFactory => _reportingConfiguration.FontFactory;
	}
}
