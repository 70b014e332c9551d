/*
 * Static designer helpers for report components, grouped by concern. Structure helpers climb a
 * component's parent chain to find its page, section, section name or section index. Layer helpers
 * decide whether an item is on the active layer and shown in the designer. Smaller helpers
 * validate lengths, convert colors, parse repeat options, resolve the selected component and split
 * member paths. Localization helpers store values per language under "itemName.propertyName" keys.
 * The copy path is: GetSerializedLocalizationResources captures an item tree's values,
 * GetItemsMapForLocalizationResources maps the captured names to items, and
 * ApplyLocalizationResources writes each value back under that item's current Name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Interactivity;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design
{
	internal static partial class Utils
	{
		#region Components, Sections

		/// <summary>
		/// Climbs the parents until the next one is a FixedPage or null, and returns the last
		/// component reached. For item A inside B whose parent is a FixedPage, it returns B.
		/// Returns null for input that is not a ReportComponent.
		/// </summary>
		internal static ReportComponent GetPage(IComponent component)
		{
			var reportComponent = component as ReportComponent;
			if(reportComponent == null)
				return null;
			var parent = reportComponent.Parent;
			var page = reportComponent;
			while(parent != null && !(parent is FixedPage))
			{
				// Becomes null when this ancestor is not a ReportComponent.
				page = parent as ReportComponent;
				parent = parent.Parent;
			}
			return page;
		}

		/// <summary>
		/// Appends a part suffix to the owning section's name only when the component is exactly
		/// that part. For section "Section1" and its page header, this gives "Section1Header".
		/// Anything else yields an empty string.
		/// </summary>
		internal static string GetSectionName(ReportComponent component)
		{
			var section = GetReportSection(component);
			if(section != null)
			{
				if(section.Body == component)
					return section.Name + "Body";
				if(section.Page.PageHeader == component)
					return section.Name + "Header";
				if(section.Page.PageFooter == component)
					return section.Name + "Footer";
			}
			return string.Empty;
		}

		/// <summary>
		/// Order matters: an object that is both IReportComponent and IReportItemChild is resolved
		/// through its own parent chain, not through its item parent.
		/// </summary>
		internal static ReportSection GetReportSection(IComponent component)
		{
			if(component is ReportSection section)
				return section;
			if(component is IReportComponent reportComponent)
				return GetReportSection(reportComponent);
			if(component is IReportItemChild reportItemChild)
				return GetReportSection(reportItemChild.Parent);

			return null;
		}
		/// <summary>
		/// Starts from the parent rather than the component itself, and returns the nearest
		/// ReportSection ancestor or null.
		/// </summary>
		private static ReportSection GetReportSection(IReportComponent reportComponent)
		{
			if(reportComponent == null)
				return null;
			ReportSection section = null;
			for(IReportComponentContainer parent = reportComponent.Parent; parent != null; parent = parent.Parent)
			{
				if(parent is ReportSection s)
				{
					section = s;
					break;
				}
			}

			return section;
		}

		/// <summary>
		/// Climbs to the ancestor directly under the Report. It then counts the SectionDesigner
		/// controls that precede the one showing that ancestor, so the third section gives 2.
		/// Several cases also return 0, so 0 does not always mean the first section: a
		/// non-component, an ancestor that is neither Body nor PageHeaderFooter, or no definition
		/// designer.
		/// </summary>
		internal static int GetSectionIndex(IComponent component)
		{
			if(!(component is ReportComponent reportComponent))
				return 0;

			var parent = reportComponent.Parent;
			ReportComponent parentSection = reportComponent;

			while(parent != null && !(parent is Report))
			{
				parentSection = parent as ReportComponent;
				parent = parent.Parent;
			}

			if(!(parentSection is Body) && !(parentSection is PageHeaderFooter))
				return 0;

			var reportDefinitionDesigner = GetReportDefinitionDesigner(component);
			if(reportDefinitionDesigner == null)
				return 0;

			// If no designer matches, TakeWhile passes them all, and the result equals the total
			// number of section designers.
			return reportDefinitionDesigner.SectionsPanel.Controls
				.OfType<SectionDesigner>()
				.TakeWhile(d => d.Component != parentSection)
				.Count();
		}

		/// <summary>
		/// True only when more than one SectionDesigner exists; false when no definition designer
		/// is found.
		/// </summary>
		internal static bool IsMultiSectionReport(IComponent component)
		{
			var reportDefinitionDesigner = GetReportDefinitionDesigner(component);
			if(reportDefinitionDesigner == null)
				return false;

			return reportDefinitionDesigner.SectionsPanel.Controls
				.OfType<SectionDesigner>()
				.Count() > 1;
		}

		/// <summary>
		/// Compares against the enum names case-insensitively with the invariant culture, so
		/// "repeatx" gives RepeatX. Empty or unrecognized text falls back to NoRepeat.
		/// </summary>
		internal static BackgroundRepeat ParseRepeatOption(string value)
		{
			if(string.IsNullOrEmpty(value))
				return BackgroundRepeat.NoRepeat;

			var result = BackgroundRepeat.NoRepeat;

			if(string.Compare(value, BackgroundRepeat.NoRepeat.ToString(), true, CultureInfo.InvariantCulture) == 0)
				result = BackgroundRepeat.NoRepeat;
			else if(string.Compare(value, BackgroundRepeat.Repeat.ToString(), true, CultureInfo.InvariantCulture) == 0)
				result = BackgroundRepeat.Repeat;
			else if(string.Compare(value, BackgroundRepeat.RepeatX.ToString(), true, CultureInfo.InvariantCulture) == 0)
				result = BackgroundRepeat.RepeatX;
			else if(string.Compare(value, BackgroundRepeat.RepeatY.ToString(), true, CultureInfo.InvariantCulture) == 0)
				result = BackgroundRepeat.RepeatY;

			return result;
		}

		#endregion

		#region Validation

		/// <summary>
		/// Checks against the class's default LengthMin and LengthMax bounds.
		/// </summary>
		public static void ValidateLength(string name, Length value)
		{
			ValidateLength(name, value, LengthMin, LengthMax);
		}

		/// <summary>
		/// Length.Empty is accepted without checks. An invalid unit throws before the range test.
		/// Both bounds are inclusive and compared in twips, so lengths in different units compare
		/// by size. The name becomes the exception's parameter name.
		/// </summary>
		public static void ValidateLength(string name, Length value, Length min, Length max)
		{
			if(value == Length.Empty)
				return;

			if(!value.IsValid)
			{
				var message = CommonResources.InvalidLengthUnit;
				throw new ArgumentOutOfRangeException(name, message);
			}

			if(value.ToTwips() < min.ToTwips() || value.ToTwips() > max.ToTwips())
			{
				var message = string.Format(CommonResources.InvalidLengthUnitRange,
					min.ToString(CultureInfo.InvariantCulture),
					max.ToString(CultureInfo.InvariantCulture));
				throw new ArgumentOutOfRangeException(name, message);
			}
		}

		#endregion

		#region Colors

		/// <summary>
		/// Named colors return their name. For an unnamed color, Name is the ARGB value in hex.
		/// With eight characters, the leading two are alpha and are dropped, so "ff336699" gives
		/// "#336699". Any other length yields an empty string.
		/// </summary>
		public static string ToDdrColor(System.Drawing.Color color)
		{
			if(color.IsNamedColor)
				return color.Name;
			if(color.Name.Length != 8)
				return string.Empty;

			return "#" + color.Name.Substring(2, 6);
		}

		#endregion

		#region Visible

		/// <summary>
		/// An item is active only when it is on the active layer and its layer is visible in the
		/// designer.
		/// </summary>
		public static bool IsActiveItem(Glyph glyph)
		{
			return
				IsActiveLayerItem(glyph) &&
				GetDesignerVisible(glyph);
		}

		public static bool IsActiveItem(ReportItem item)
		{
			return
				IsActiveLayerItem(item) &&
				GetDesignerVisible(item);
		}

		/// <summary>
		/// A null glyph, or one whose component is not a ReportItem, counts as active.
		/// </summary>
		public static bool IsActiveLayerItem(Glyph glyph)
		{
			return glyph == null || IsActiveLayerItem(glyph.Component as ReportItem);
		}

		/// <summary>
		/// FixedPages and content placeholders belong to every layer. Other items match when their
		/// LayerName equals the active layer's name, ignoring case. With no active layer, the
		/// result is false.
		/// </summary>
		public static bool IsActiveLayerItem(ReportItem item)
		{
			if(item == null || item is FixedPage)
				return true;

			if(IsContentPlaceHolder(item))
				return true;

			var activeLayer = GetActiveLayer(item.Site);
			return activeLayer != null &&
				string.Equals(activeLayer.Name, item.LayerName, StringComparison.InvariantCultureIgnoreCase);
		}

		public static bool GetDesignerVisible(Glyph glyph)
		{
			return glyph == null || GetDesignerVisible(glyph.Component as ReportItem);
		}

		/// <summary>
		/// An unsited item is hidden. So is an item whose LayerName matches no layer in the report.
		/// </summary>
		public static bool GetDesignerVisible(ReportItem item)
		{
			if(item == null || item is FixedPage || IsContentPlaceHolder(item))
				return true;

			if(item.Site == null)
				return false;

			var layer = GetLayer(item.Site, item.LayerName);
			return layer != null && layer.DesignerVisible;
		}

		public static bool GetDesignerDataFieldVisible(Glyph glyph, PageReport report)
		{
			return glyph == null || report == null || GetDesignerDataFieldVisible(glyph.Component as ReportItem, report);
		}

		/// <summary>
		/// Below the Professional-or-trial license level, data fields always show. The report must
		/// be non-null here; the Glyph overload returns true for a null report before calling this.
		/// </summary>
		public static bool GetDesignerDataFieldVisible(ReportItem item, PageReport report)
		{
			if (!report.LicenseLevel.IsProfessionalOrTrial())
				return true;

			if (item == null || item is FixedPage || IsContentPlaceHolder(item))
				return true;

			if (item.Site == null)
				return false;

			var layer = GetLayer(item.Site, item.LayerName);
			return layer != null && layer.DesignerDataFieldVisible;
		}

		/// <summary>
		/// The active layer is found by the name stored on the ReportDesigner. The result is null
		/// when no definition designer exists or no layer has that name.
		/// </summary>
		private static Layer GetActiveLayer(IServiceProvider site)
		{
			var report = GetReportFromServiceProvider(site);
			var definitionDesigner = GetReportDefinitionDesigner(report);
			if(definitionDesigner == null)
				return null;

			return report.Layers.FirstOrDefault(x => string.Equals(
				x.Name, definitionDesigner.ReportDesigner.ActiveLayer, StringComparison.InvariantCultureIgnoreCase));
		}

		/// <summary>
		/// Returns the first layer whose name matches, ignoring case. Returns null when the site
		/// yields no report.
		/// </summary>
		private static Layer GetLayer(IServiceProvider site, string name)
		{
			var report = GetReportFromServiceProvider(site);
			if(report == null)
				return null;

			return report.Layers.FirstOrDefault(x => string.Equals(
				x.Name, name, StringComparison.InvariantCultureIgnoreCase));
		}

		/// <summary>
		/// Extension method that identifies a placeholder by the exact, case-sensitive Type string.
		/// </summary>
		public static bool IsContentPlaceHolder(this ReportItem reportItem)
		{
			return reportItem is CustomReportItem cri && cri.Type == "ContentPlaceHolder";
		}

		/// <summary>
		/// string.Equals without a comparison argument is ordinal, so the Type must match exactly.
		/// </summary>
		private static bool IsBandedList(CustomReportItem cri)
		{
			return cri != null && string.Equals(cri.Type, "BandedList");
		}

		private static bool IsCalendar(CustomReportItem cri)
		{
			return cri != null &&
				   string.Equals(cri.Type, "Calendar");
		}

		#endregion

		/// <summary>
		/// Returns null unless both the designer host and the selection service are available. The
		/// primary selection is tried in order: as an IReportComponent, then as an IReportItemChild
		/// whose Parent is taken, then as a TxMemberDesigner whose Component is taken.
		/// </summary>
		public static IReportComponent GetSelectedComponent(ITypeDescriptorContext context)
		{
			var designerHost = GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
			if(designerHost == null)
				return null;

			var selectionService = GetServiceFromTypeDescriptorContext(typeof(ISelectionService), context) as ISelectionService;
			if(selectionService == null)
				return null;

			var selectedComponent = selectionService.PrimarySelection as IReportComponent;
			if (selectedComponent == null)
			{
				var reportItemDesigner = selectionService.PrimarySelection as IReportItemChild;
				if (reportItemDesigner != null)
					selectedComponent = reportItemDesigner.Parent;

				if (selectedComponent == null)
				{
					if(selectionService.PrimarySelection is TxMemberDesigner tablixMargerDesigner)
						selectedComponent = tablixMargerDesigner.Component;
				}
			}
			return selectedComponent;
		}

		/// <summary>
		/// Builds a new collection and leaves the original unchanged. Names are matched
		/// case-sensitively through Equals, and names with no matching property are ignored.
		/// </summary>
		public static PropertyDescriptorCollection ExcludeByName(this PropertyDescriptorCollection collection, params string[] names)
		{
			var newPropertiesArray = new ArrayList();
			var excludedNames = new ArrayList(names);
			foreach(PropertyDescriptor descriptor in collection)
				if(!excludedNames.Contains(descriptor.Name))
					newPropertiesArray.Add(descriptor);
			return new PropertyDescriptorCollection((PropertyDescriptor[])newPropertiesArray.ToArray(typeof(PropertyDescriptor)));
		}

		/// <summary>
		/// Depth-first, parent before children. Returns the first node whose Text equals the name
		/// exactly, or null when there is none.
		/// </summary>
		public static TreeNode FindByText(this TreeNodeCollection treeNodes, string name)
		{
			foreach(TreeNode treeNode in treeNodes)
			{
				if(treeNode.Text == name)
					return treeNode;
				var childTreeNode = FindByText(treeNode.Nodes, name);
				if(childTreeNode != null)
					return childTreeNode;
			}
			return null;
		}

		/// <summary>
		/// Splits a member path at dots. Dots inside [...] are kept, and quotes stop a ']' inside a
		/// string from closing the bracket. A backslash makes the next character ordinary but stays
		/// in the output. Example: "A[b.c].d" gives "A", then "[b.c]" with separator ".", then "d".
		/// An empty string gives one node with an empty Name.
		/// </summary>
		internal static TreeNodeInfo[] SmartSplit(string value)
		{
			List<TreeNodeInfo> nodes = new List<TreeNodeInfo>();

			int pos = 0;
			// True while outside brackets; only then do dots split.
			bool hasPropertyIdentifierMarker = true;
			// True while outside a quoted string; quotes toggle it.
			bool hasStringMarker = true;

			bool hasEscapeMarker = false;

			for(int i = 0; i < value.Length; i++)
			{
				if(!hasEscapeMarker)
				{
					switch(value[i])
					{
						case '\\':
							{
								hasEscapeMarker = true;
								break;
							}
						case '[':
							{
								//string node
								if(hasPropertyIdentifierMarker && pos < i)
								{
									string nameTmp = value.Substring(pos, i - pos);

									nodes.Add(new TreeNodeInfo() { Name = nameTmp });

									pos = i;
								}

								hasPropertyIdentifierMarker = false;

								break;
							}

						case ']':
							{
								//end of string node
								if(hasStringMarker)
									hasPropertyIdentifierMarker = true;
								break;
							}

						case '\'':
							{
								//inside string
								hasStringMarker = !hasStringMarker;
								break;
							}

						case '.':
							{
								//end of from node
								if(hasPropertyIdentifierMarker)
								{
									string nameTmp = value.Substring(pos, i - pos);

									nodes.Add(new TreeNodeInfo() { Name = nameTmp, Separator = "." });

									// Skips the dot so the next node starts after it. A trailing
									// dot therefore leaves an empty final node.
									pos = i + 1;
								}

								break;
							}
					}
				}
				else
				{
					hasEscapeMarker = false;
				}

			}
			// The remainder after the last split is always added, even when it is empty.
			nodes.Add(new TreeNodeInfo() { Name = value.Substring(pos, value.Length - pos) });

			return nodes.ToArray();
		}

		#region Report Localization

		/// <summary>
		/// Uses the report's current Language. The converter runs only when a value is stored under
		/// "itemName.propertyName"; otherwise defaultValue is returned.
		/// </summary>
		internal static T GetLocalizedValue<T>(Report report, string itemName, string propertyName, T defaultValue, FromStringConverter<T> converter)
		{
			if(report == null || report.Language.IsEmptyExpression())
				return defaultValue;

			var value = report.LocalizationResources[report.Language].GetResourceValue($"{itemName}.{propertyName}");

			return value != null ? converter(value) : defaultValue;
		}

		//returns true if value was set
		internal static bool SetLocalizedValue(Report report, string itemName, string propertyName, object value)
		{
			if(report == null || report.Language.IsEmptyExpression())
				return false;

			// Returns false without writing when there is no report or its Language expression is
			// empty.
			return SetLocalizedValue(report, report.Language.ToString(), itemName, propertyName, value);
		}

		//returns true if value was set
		internal static bool SetLocalizedValue(Report report, string language, string itemName, string propertyName, object value)
		{
			if (report == null || string.IsNullOrEmpty(language))
				return false;

			report.LocalizationResources[language]
				.AddResourceValue($"{itemName}.{propertyName}", value.ToString());

			return true;
		}

		/// <summary>
		/// Removes the keys from every language in the report. The keys are built once before
		/// looping over the languages.
		/// </summary>
		internal static void RemoveLocalizedValues(Report report, string itemName, string[] propertyNames)
		{
			if(report == null || propertyNames.Length == 0)
				return;

			string[] resourceKeys = new string[propertyNames.Length];
			for (int propertyIndex = 0; propertyIndex < propertyNames.Length; propertyIndex++)
			{
				resourceKeys[propertyIndex] = $"{itemName}.{propertyNames[propertyIndex]}";
			}

			foreach(var localizationResourceItem in report.LocalizationResources)
			{
				LocalizationResource value = localizationResourceItem.Value;

				for (int propertyIndex = 0; propertyIndex < propertyNames.Length; propertyIndex++)
				{
					value.RemoveResourceValue(resourceKeys[propertyIndex]);
				}
			}
		}

		/// <summary>
		/// For every language, reads each key under the old name, removes it, then adds it under
		/// the new name. Because removal comes first, equal old and new names keep the value.
		/// </summary>
		internal static void MoveLocalizedValues(Report report, string oldItemName, string newItemName, string[] propertyNames)
		{
			if (report == null || propertyNames.Length == 0)
				return;

			string[] oldResourceKeys = new string[propertyNames.Length];
			string[] newResourceKeys = new string[propertyNames.Length];
			for (int propertyIndex = 0; propertyIndex < propertyNames.Length; propertyIndex++)
			{
				oldResourceKeys[propertyIndex] = $"{oldItemName}.{propertyNames[propertyIndex]}";
				newResourceKeys[propertyIndex] = $"{newItemName}.{propertyNames[propertyIndex]}";
			}

			foreach (var localizationResourceItem in report.LocalizationResources)
			{
				LocalizationResource value = localizationResourceItem.Value;

				for (int propertyIndex = 0; propertyIndex < propertyNames.Length; propertyIndex++)
				{
					string resourceValue = value.GetResourceValue(oldResourceKeys[propertyIndex]);

					value.RemoveResourceValue(oldResourceKeys[propertyIndex]);
					value.AddResourceValue(newResourceKeys[propertyIndex], resourceValue);
				}
			}
		}

		/// <summary>
		/// Removes the localized values of the item and all its descendants from every language.
		/// </summary>
		internal static void RemoveLocalizedResources(ReportItem item)
		{
			if(item == null)
				return;

			var reportDefinition = GetReportDefinition(item);
			if(reportDefinition == null)
				return;

			RemoveLocalizedResourcesRecursive(reportDefinition.Report, item);
		}

		/// <summary>
		/// Children are taken from ReportItems when the item is an IRdlContainer. Otherwise they
		/// come from Components when it is a generic component container.
		/// </summary>
		private static void RemoveLocalizedResourcesRecursive(Report report, ReportComponent item)
		{
			if(report == null || item == null)
				return;

			string[] itemLocalizedProperites = GetLocalizedPropertyNames(item);
			if(itemLocalizedProperites != null)
				RemoveLocalizedValues(report, (item as ReportItem).Name, itemLocalizedProperites);

			if (item is IRdlContainer reportItemContainer)
			{
				foreach (var childItem in reportItemContainer.ReportItems)
				{
					RemoveLocalizedResourcesRecursive(report, childItem);
				}
			}
			else if (item is IReportComponentContainer container)
			{
				foreach (var childItem in container.Components)
				{
					RemoveLocalizedResourcesRecursive(report, childItem);
				}
			}
		}

		/// <summary>
		/// Images carry three localized properties and TextItems carry only Value. Null means the
		/// item has no localized properties, so the callers skip it.
		/// </summary>
		private static string[] GetLocalizedPropertyNames(ReportComponent item)
		{
			if(item is Image)
			{
				return new string[] { "Value", "Source", "MIMEType" };
			}
			if(item is TextItem)
			{
				return new string[] { "Value" };
			}
			return null;
		}

		/// <summary>
		/// Returns null when there is no item or no report definition. Otherwise it returns a new
		/// container, which may be empty.
		/// </summary>
		internal static SerializedLocalizationResources GetSerializedLocalizationResources(ReportItem item)
		{
			if (item == null)
				return null;

			var reportDefinition = GetReportDefinition(item);
			if (reportDefinition == null)
				return null;

			var reportResources = new SerializedLocalizationResources();

			FillLocalizationResourcesRecursive(reportResources, reportDefinition.Report, item);

			return reportResources;
		}

		/// <summary>
		/// Unlike removal, this descends only through IRdlContainer children.
		/// </summary>
		private static void FillLocalizationResourcesRecursive(SerializedLocalizationResources reportResources, Report report, ReportItem item)
		{
			if(reportResources == null || report == null || item == null)
				return;

			var itemLocalizedProperties = GetLocalizedPropertyNames(item);
			if (itemLocalizedProperties != null)
			{
				var itemSerializedLocalizationResources = GetItemSerializedLocalizationResources(report, item.Name, itemLocalizedProperties);

				reportResources.Merge(itemSerializedLocalizationResources);
			}

			if(!(item is IRdlContainer reportItemContainer))
				return;

			foreach(var childItem in reportItemContainer.ReportItems)
			{
				FillLocalizationResourcesRecursive(reportResources, report, childItem);
			}
		}

		/// <summary>
		/// Collects, per language, only the keys that hold values. Languages without any are
		/// omitted, and the result is null when nothing was found.
		/// </summary>
		private static SerializedLocalizationResources GetItemSerializedLocalizationResources(Report report, string itemName, string[] propertyNames)
		{
			if(report == null)
				return null;

			var itemLocalizationResources = new SerializedLocalizationResources();

			foreach(var reportLocalizationResources in report.LocalizationResources)
			{
				Dictionary<string, string> itemResources = new Dictionary<string, string>();

				foreach(var propertyName in propertyNames)
				{
					var resourceKey = $"{itemName}.{propertyName}";

					var value = reportLocalizationResources.Value.GetResourceValue(resourceKey);
					if(value != null)
						itemResources[resourceKey] = value;
				}

				if(itemResources.Count > 0)
					itemLocalizationResources[reportLocalizationResources.Key] = itemResources;
			}

			return itemLocalizationResources.Count > 0 ? itemLocalizationResources : null;
		}

		/// <summary>
		/// Does nothing unless both the resources and the name map are non-empty.
		/// </summary>
		internal static void ApplyLocalizationResources(SerializedLocalizationResources resources, ReportItem item, IDictionary<string, ReportItem> itemsMap)
		{
			if(resources == null || resources.Count == 0 || item == null || itemsMap == null || itemsMap.Count == 0)
				return;

			var reportDefinition = GetReportDefinition(item);
			if(reportDefinition == null)
				return;

			ApplyLocalizationResourcesRecursive(resources, reportDefinition.Report, itemsMap);
		}

		/// <summary>
		/// Each key is split at its first dot: the part before is the old item name, the rest is
		/// the property name. "Text1.Value" gives item "Text1" and property "Value". Keys without a
		/// dot are skipped.
		/// </summary>
		private static void ApplyLocalizationResourcesRecursive(SerializedLocalizationResources resources, Report report, IDictionary<string, ReportItem> itemsMap)
		{
			if(resources == null || report == null || itemsMap == null)
				return;

			foreach(var reportItems in resources)
			{
				var language = reportItems.Key;

				foreach(var item in reportItems.Value)
				{
					var resourceKey = item.Key;

					var delimiterIndex = resourceKey.IndexOf(".", StringComparison.Ordinal);
					if(delimiterIndex == -1)
						continue;

					var oldItemName = resourceKey.Substring(0, delimiterIndex);
					var propertyName = resourceKey.Substring(delimiterIndex + 1);

					// Every old name in the resources must be present in the map. The map holds
					// item references, so an item renamed after the map was built receives the
					// values under its new Name.
					var newItemName = itemsMap[oldItemName].Name;

					SetLocalizedValue(report, language, newItemName, propertyName, item.Value);
				}
			}
		}

		/// <summary>
		/// Keys the items that the recursive fill collects from the item's tree by their Name at
		/// this moment. If two items share a name, the later one wins.
		/// </summary>
		internal static Dictionary<string, ReportItem> GetItemsMapForLocalizationResources(SerializedLocalizationResources resources, ReportItem item)
		{
			if(resources == null || item == null)
				return null;

			var reportNames = GetReportNamesInLocalizationResources(resources);

			var localizedItems = new List<ReportItem>();
			FillReportItemsInLocalizationResourcesRecursive(localizedItems, item, reportNames);

			return localizedItems.Aggregate(new Dictionary<string, ReportItem>(), (dic, localizedItem) =>
			{
				dic[localizedItem.Name] = localizedItem;

				return dic;
			});
		}

		/// <summary>
		/// Takes each key's text before the first dot. The HashSet collapses names repeated across
		/// properties and languages.
		/// </summary>
		private static string[] GetReportNamesInLocalizationResources(SerializedLocalizationResources resources)
		{
			if(resources == null)
				return null;

			var result = new HashSet<string>();

			foreach(var reportItems in resources)
			{
				foreach(var item in reportItems.Value)
				{
					var reportName = item.Key.Split('.')[0];
					result.Add(reportName);
				}
			}

			return result.ToArray();
		}

		#endregion
	}
}
