/*
 * Design-time helpers tie report items to the designer's section panels, layers, selection and
 * localization resources. The localization helpers store each property value under the key
 * "itemName.propertyName" in every language of the report's LocalizationResources. Snapshots of
 * those values can be taken from an item and its contained items into
 * SerializedLocalizationResources and written back later. GetItemsMapForLocalizationResources
 * builds the name-to-item map that ApplyLocalizationResources needs. The layer helpers decide
 * whether an item is editable (on the active layer) and shown (its layer is DesignerVisible), and
 * FixedPage and ContentPlaceHolder items always pass both checks.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GCEnums = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using Enum = System.Enum;

namespace GrapeCity.QuaveRen.Design
{
	internal static partial class Utils
	{
		/// <summary>
		/// Returns the zero-based position of the item's top-level Body or PageHeaderFooter among
		/// the SectionDesigner controls of the sections panel. It returns 0 when the component is
		/// not a ReportComponent, sits under another kind of section, or has no definition
		/// designer. If the section is not found among the designers, the count of all designers is
		/// returned.
		/// </summary>
		internal static int GetSectionIndex(IComponent component)
		{
			var target = component as ReportComponent;
			if (target == null)
			{
				return 0;
			}

			// Walks up until the next parent is the Report (or null), so parentSection ends as the
			// item's outermost ancestor just below the report. If a parent is not a
			// ReportComponent, parentSection becomes null and the section check below returns 0.
			var parent = target.Parent;
			var parentSection = target;
			while (parent != null && !(parent is Report))
			{
				parentSection = parent as ReportComponent;
				parent = parent.Parent;
			}

			if (!(parentSection is Body || parentSection is PageHeaderFooter))
			{
				return 0;
			}

			var reportDefinitionDesigner = GetReportDefinitionDesigner(component);
			if (reportDefinitionDesigner == null)
			{
				return 0;
			}

			// TakeWhile counts the designers before the matching one; for designers [Body1, Body2,
			// Body3] and a section of Body3, the result is 2.
			return reportDefinitionDesigner.SectionsPanel.Controls.OfType<SectionDesigner>()
				.TakeWhile(d => d.Component != parentSection).Count();
		}

		/// <summary>
		/// A report counts as multi-section only when its definition designer shows more than one
		/// SectionDesigner.
		/// </summary>
		internal static bool IsMultiSectionReport(IComponent component)
		{
			var reportDefinitionDesigner = GetReportDefinitionDesigner(component);
			if (reportDefinitionDesigner == null)
			{
				return false;
			}

			return reportDefinitionDesigner.SectionsPanel.Controls.OfType<SectionDesigner>().Count() > 1;
		}

		/// <summary>
		/// Matches the enum names case-insensitively with invariant culture, so "repeatx" gives
		/// RepeatX; null, empty or unknown text all give NoRepeat.
		/// </summary>
		internal static GCEnums.BackgroundRepeat ParseRepeatOption(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return GCEnums.BackgroundRepeat.NoRepeat;
			}

			var result = GCEnums.BackgroundRepeat.NoRepeat;
			if (string.Compare(value, GCEnums.BackgroundRepeat.NoRepeat.ToString(), true, CultureInfo.InvariantCulture) == 0)
			{
				result = GCEnums.BackgroundRepeat.NoRepeat;
			}
			else if (string.Compare(value, GCEnums.BackgroundRepeat.Repeat.ToString(), true, CultureInfo.InvariantCulture) == 0)
			{
				result = GCEnums.BackgroundRepeat.Repeat;
			}
			else if (string.Compare(value, GCEnums.BackgroundRepeat.RepeatX.ToString(), true, CultureInfo.InvariantCulture) == 0)
			{
				result = GCEnums.BackgroundRepeat.RepeatX;
			}
			else if (string.Compare(value, GCEnums.BackgroundRepeat.RepeatY.ToString(), true, CultureInfo.InvariantCulture) == 0)
			{
				result = GCEnums.BackgroundRepeat.RepeatY;
			}
			return result;
		}

		public static void ValidateLength(string name, Length value)
		{
			ValidateLength(name, value, LengthMin, LengthMax);
		}

		/// <summary>
		/// Length.Empty is accepted without checks. Both bounds are inclusive and are compared
		/// after converting all three lengths to twips, so values in different units can be
		/// compared.
		/// </summary>
		public static void ValidateLength(string name, Length value, Length min, Length max)
		{
			if (value == Length.Empty)
			{
				return;
			}

			if (!value.IsValid)
			{
				var text = CommonResources.InvalidLengthUnit;
				throw new ArgumentOutOfRangeException(name, text);
			}

			if (value.ToTwips() < min.ToTwips() || value.ToTwips() > max.ToTwips())
			{
				var text = string.Format(CommonResources.InvalidLengthUnitRange,
					min.ToString(CultureInfo.InvariantCulture), max.ToString(CultureInfo.InvariantCulture));
				throw new ArgumentOutOfRangeException(name, text);
			}
		}

		/// <summary>
		/// Named colors keep their name, such as "Red". Other colors use Name's hex ARGB digits:
		/// "ff112233" drops the two alpha digits and becomes "#112233". Any name that is not
		/// exactly eight characters yields an empty string.
		/// </summary>
		public static string ToDdrColor(Color color)
		{
			if (color.IsNamedColor)
			{
				return color.Name;
			}

			if (color.Name.Length != 8)
			{
				return string.Empty;
			}

			return '#' + color.Name.Substring(2, 6);
		}

		/// <summary>
		/// An item is active only when it is on the active layer and its layer is visible in the
		/// designer.
		/// </summary>
		public static bool IsActiveItem(Glyph glyph)
		{
			return IsActiveLayerItem(glyph) && GetDesignerVisible(glyph);
		}

		public static bool IsActiveItem(ReportItem item)
		{
			return IsActiveLayerItem(item) && GetDesignerVisible(item);
		}

		/// <summary>
		/// A null glyph, or a glyph whose component is not a ReportItem, counts as being on the
		/// active layer.
		/// </summary>
		public static bool IsActiveLayerItem(Glyph glyph)
		{
			return glyph == null || IsActiveLayerItem(glyph.Component as ReportItem);
		}

		public static bool IsActiveLayerItem(ReportItem item)
		{
			if (item == null || item is FixedPage || item.IsContentPlaceHolder())
			{
				return true;
			}

			// Layer names are compared case-insensitively. If no active layer can be found, the
			// item is not on the active layer.
			var activeLayer = GetActiveLayer(item.Site);
			return activeLayer != null &&
				   string.Equals(activeLayer.Name, item.LayerName, StringComparison.InvariantCultureIgnoreCase);
		}

		public static bool GetDesignerVisible(Glyph glyph)
		{
			return glyph == null || GetDesignerVisible(glyph.Component as ReportItem);
		}

		/// <summary>
		/// An item without a site, or one whose layer name matches no layer in the report, is
		/// treated as hidden.
		/// </summary>
		public static bool GetDesignerVisible(ReportItem item)
		{
			if (item == null || item is FixedPage || item.IsContentPlaceHolder())
			{
				return true;
			}

			return item.Site != null && GetLayer(item.Site, item.LayerName)?.DesignerVisible == true;
		}

		/// <summary>
		/// Finds the report's layer whose name matches, case-insensitively, the ActiveLayer name
		/// held by the report designer. It returns null when there is no definition designer or no
		/// layer matches.
		/// </summary>
		private static Layer GetActiveLayer(IServiceProvider site)
		{
			var report = GetReportFromServiceProvider(site);
			var definitionDesigner = GetReportDefinitionDesigner(report);
			if (definitionDesigner == null)
			{
				return null;
			}

			return report.Layers.FirstOrDefault(x =>
				string.Equals(x.Name, definitionDesigner.ReportDesigner.ActiveLayer,
					StringComparison.InvariantCultureIgnoreCase));
		}

		private static Layer GetLayer(IServiceProvider site, string name)
		{
			var report = GetReportFromServiceProvider(site);
			if (report == null)
			{
				return null;
			}

			return report.Layers.FirstOrDefault(x =>
				string.Equals(x.Name, name, StringComparison.InvariantCultureIgnoreCase));
		}

		public static bool IsContentPlaceHolder(this ReportItem reportItem)
		{
			// Content placeholders are custom report items whose Type is exactly
			// "ContentPlaceHolder"; the match is case-sensitive.
			return reportItem is CustomReportItem cri && cri.Type == "ContentPlaceHolder";
		}

		/// <summary>
		/// Checks type of the ReportItem
		/// </summary>
		/// <param name="cri">ReportItem for checking</param>
		/// <returns>Return a value indicating whether the cri of BandedList type</returns>
		private static bool IsBandedList(CustomReportItem cri)
		{
			// string.Equals here is ordinal and case-sensitive.
			return cri != null && string.Equals(cri.Type, "BandedList");
		}

		/// <summary>
		/// Checks type of the ReportItem
		/// </summary>
		/// <param name="cri">ReportItem for checking</param>
		/// <returns>Return a value indicating whether the cri of Calendar type</returns>
		private static bool IsCalendar(CustomReportItem cri)
		{
			return cri != null && string.Equals(cri.Type, "Calendar");
		}

		/// <summary>
		/// Gets selected component
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that represents the current context.</param>
		/// <returns>Selected <see cref="IReportComponent"/> or <see langword="null"/> if any</returns>
		public static IReportComponent GetSelectedComponent(ITypeDescriptorContext context)
		{
			// Both the designer host and the selection service must be available from the context;
			// without either, no component is returned.
			var host = GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
			if (host == null)
			{
				return null;
			}

			var selectionService = GetServiceFromTypeDescriptorContext(typeof(ISelectionService), context) as ISelectionService;
			if (selectionService == null)
			{
				return null;
			}

			// If the primary selection is not itself a report component, the parent of a selected
			// IReportItemChild is tried, then the Component of a selected TxMemberDesigner.
			var component = selectionService.PrimarySelection as IReportComponent;
			if (component == null)
			{
				if (selectionService.PrimarySelection is IReportItemChild child)
				{
					component = child.Parent;
				}

				if (component == null)
				{
					if (selectionService.PrimarySelection is TxMemberDesigner member)
					{
						component = member.Component;
					}
				}
			}

			return component;
		}

		/// <summary>
		/// Keeps the remaining descriptors in their original order. Names are matched exactly and
		/// case-sensitively, and names that match no property are ignored.
		/// </summary>
		public static PropertyDescriptorCollection ExcludeByName(this PropertyDescriptorCollection collection, params string[] names)
		{
			var result = new ArrayList();
			var excludeProps = new ArrayList(names);
			foreach (PropertyDescriptor propDesc in collection)
			{
				if (!excludeProps.Contains(propDesc.Name))
				{
					result.Add(propDesc);
				}
			}
			return new PropertyDescriptorCollection((PropertyDescriptor[])result.ToArray(typeof(PropertyDescriptor)));
		}

		/// <summary>
		/// Searches depth-first in pre-order: each node is tested before its children, so the first
		/// exact, case-sensitive match wins.
		/// </summary>
		public static TreeNode FindByText(this TreeNodeCollection treeNodes, string name)
		{
			foreach (TreeNode child in treeNodes)
			{
				if (child.Text == name)
					return child;

				var node = FindByText(child.Nodes, name);
				if (node != null)
					return node;
			}

			return null;
		}

		/// <summary>
		/// Splits string value by dots and square brackets
		/// </summary>
		/// <param name="value">String value for splitting</param>
		/// <returns><see cref="TreeNodeInfo"/> array</returns>
		internal static TreeNodeInfo[] SmartSplit(string value)
		{
			var result = new List<TreeNodeInfo>();
			var position = 0;
			var outBrackets = true;
			var outQuotes = true;
			var escape = false;
			for (var i = 0; i < value.Length; i++)
			{
				if (escape)
				{
					escape = false;
					continue;
				}

				switch (value[i])
				{
					case '\\':
						escape = true;
						break;

					// An opening bracket ends the pending name, without a separator, and starts a
					// new one at the bracket; "[a].b" has no pending name and yields "[a]" (".")
					// and "b".
					case '[':
						if (outBrackets && position < i)
						{
							var name = value.Substring(position, i - position);
							result.Add(new TreeNodeInfo { Name = name });
							position = i;
						}
						outBrackets = false;
						break;

					case ']':
						if (!outQuotes)
						{
							break;
						}
						outBrackets = true;
						break;

					case '\'':
						outQuotes = !outQuotes;
						break;

					// A dot outside brackets ends the current part, and the next part starts after
					// the dot.
					case '.':
						if (!outBrackets)
						{
							break;
						}
						string nm = value.Substring(position, i - position);
						result.Add(new TreeNodeInfo { Name = nm, Separator = "." });
						position = i + 1;
						break;
				}
			}

			// The remaining text always becomes the last part, so an empty string yields one part
			// with an empty name.
			result.Add(new TreeNodeInfo { Name = value.Substring(position, value.Length - position) });
			return result.ToArray();
		}

		// Получает значение свойства для текущего языка
		internal static T GetLocalizedValue<T>(Report report, string itemName, string propertyName, T defaultValue,
			FromStringConverter<T> converter)
		{
			// The resource key is "itemName.propertyName" in the resources of the report's current
			// language. When there is no language or no stored text, defaultValue is returned and
			// the converter is not called.
			if (report == null || IsEmptyExpression(report.Language))
			{
				return defaultValue;
			}

			var txt = report.LocalizationResources[(string)report.Language].GetResourceValue(string.Format("{0}.{1}", itemName,
				propertyName));
			return txt == null ? defaultValue : converter(txt);
		}

		/// <summary>
		/// Sets localized value using current language
		/// </summary>
		internal static bool SetLocalizedValue(Report report, string itemName, string propertyName, object value)
		{
			// Returns false and stores nothing when the report has no current language.
			if (report == null || IsEmptyExpression(report.Language))
			{
				return false;
			}

			return SetLocalizedValue(report, report.Language.ToString(), itemName, propertyName, value);
		}

		/// <summary>
		/// Sets localized value using the language
		/// </summary>
		internal static bool SetLocalizedValue(Report report, string language, string itemName, string propertyName, object value)
		{
			if (report == null || string.IsNullOrEmpty(language))
			{
				return false;
			}

			// Adds or replaces the value's text under "itemName.propertyName" for this language
			// only.
			report.LocalizationResources[language].AddResourceValue(string.Format("{0}.{1}", itemName, propertyName),
				value.ToString());
			return true;
		}

		/// <summary>
		/// Removes all localized values with specified item and property names
		/// </summary>
		internal static void RemoveLocalizedValues(Report report, string itemName, string[] propertyNames)
		{
			// Keys are built once and then removed from the resources of every language in the
			// report.
			if (report == null || propertyNames.Length == 0)
			{
				return;
			}

			var names = new string[propertyNames.Length];
			for (var i = 0; i < propertyNames.Length; i++)
			{
				names[i] = string.Format("{0}.{1}", itemName, propertyNames[i]);
			}

			foreach (var language in report.LocalizationResources)
			{
				var resource = language.Value;
				for (var i = 0; i < propertyNames.Length; i++)
				{
					resource.RemoveResourceValue(names[i]);
				}
			}
		}

		/// <summary>
		/// Moves all localized values with specified old item name to new one
		/// </summary>
		internal static void MoveLocalizedValues(Report report, string oldItemName, string newItemName, string[] propertyNames)
		{
			// For each language, the old key's value is read before it is removed and then stored
			// under the new item name's key. Other properties and other items are left as they
			// are.
			if (report == null || propertyNames.Length == 0)
			{
				return;
			}

			var names = new string[propertyNames.Length];
			var newNames = new string[propertyNames.Length];
			for (var i = 0; i < propertyNames.Length; i++)
			{
				names[i] = string.Format("{0}.{1}", oldItemName, propertyNames[i]);
				newNames[i] = string.Format("{0}.{1}", newItemName, propertyNames[i]);
			}

			foreach (var language in report.LocalizationResources)
			{
				var resource = language.Value;
				for (var i = 0; i < propertyNames.Length; i++)
				{
					var s = resource.GetResourceValue(names[i]);
					resource.RemoveResourceValue(names[i]);
					resource.AddResourceValue(newNames[i], s);
				}
			}
		}

		/// <summary>
		/// Removes all localized values with the item and its children in the localization resource
		/// </summary>
		internal static void RemoveLocalizedResources(ReportItem item)
		{
			// Removes values for the item and every item it contains, using the report found
			// through the item's report definition. Nothing is removed if the definition cannot be
			// found.
			if (item == null)
			{
				return;
			}

			var reportDefinition = GetReportDefinition(item);
			if (reportDefinition == null)
			{
				return;
			}

			RemoveLocalizedResourcesRecursive(reportDefinition.Report, item);
		}

		/// <summary>
		/// Collects all localized values with the item and its children from the localization resource
		/// </summary>
		internal static SerializedLocalizationResources GetSerializedLocalizationResources(ReportItem item)
		{
			// Returns an empty collection when no item in the subtree has stored values, and null
			// only for a null item or a missing report definition.
			if (item == null)
			{
				return null;
			}

			var reportDefinition = GetReportDefinition(item);
			if (reportDefinition == null)
			{
				return null;
			}

			var reportResources = new SerializedLocalizationResources();
			FillLocalizationResourcesRecursive(reportResources, reportDefinition.Report, item);
			return reportResources;
		}

		/// <summary>
		/// Apply specified localiztion data to the item and its children
		/// </summary>
		internal static void ApplyLocalizationResources(SerializedLocalizationResources resources, ReportItem item, IDictionary<string, ReportItem> itemsMap)
		{
			// Nothing is applied for empty resources or an empty itemsMap, because every key needs
			// a mapped item to name its target.
			if (resources == null || resources.Count == 0 || item == null || itemsMap == null || itemsMap.Count == 0)
			{
				return;
			}

			var reportDefinition = GetReportDefinition(item);
			if (reportDefinition == null)
			{
				return;
			}

			ApplyLocalizationResourcesRecursive(resources, reportDefinition.Report, itemsMap);
		}

		/// <summary>
		/// Collects items by names from localization data
		/// </summary>
		internal static Dictionary<string, ReportItem> GetItemsMapForLocalizationResources(SerializedLocalizationResources resources, ReportItem item)
		{
			// Item names are the key text before the first dot. The item and its contained items
			// are searched, and matches are keyed by their Name; a later item with the same name
			// replaces an earlier one.
			if (resources == null || item == null)
			{
				return null;
			}

			var names = GetReportNamesInLocalizationResources(resources);

			var reportItems = new List<ReportItem>();
			FillReportItemsInLocalizationResourcesRecursive(reportItems, item, names);

			return reportItems.Aggregate(new Dictionary<string, ReportItem>(),
				(dic, localizedItem) =>
				{
					dic[localizedItem.Name] = localizedItem;
					return dic;
				});
		}

		#region private methods for localization resources
		/// <summary>
		/// Only images (Value, Source, MIMEType) and text items (Value) have localized properties;
		/// null means the item has none.
		/// </summary>
		private static string[] GetLocalizedPropertyNames(ReportComponent item)
		{
			switch (item)
			{
				case PageReportModel.Image _:
					return new string[] { "Value", "Source", "MIMEType" };
				case TextItem _:
					return new string[] { "Value" };
				default:
					return null;
			}
		}

		private static void RemoveLocalizedResourcesRecursive(Report report, ReportComponent item)
		{
			if (report == null || item == null)
			{
				return;
			}

			var propertyNames = GetLocalizedPropertyNames(item);
			if (propertyNames != null)
			{
				RemoveLocalizedValues(report, (item as ReportItem).Name, propertyNames);
			}

			// Descends through ReportItems of RDL containers and otherwise through Components of
			// component containers, so the values of nested items are removed as well.
			if (item is IRdlContainer cont)
			{
				foreach (ReportItem innerItem in cont.ReportItems)
				{
					RemoveLocalizedResourcesRecursive(report, innerItem);
				}
			}
			else if (item is IReportComponentContainer contComp)
			{
				foreach (ReportComponent innerItem in contComp.Components)
				{
					RemoveLocalizedResourcesRecursive(report, innerItem);
				}
			}
		}

		/// <summary>
		/// Builds, for each language, a dictionary of this item's keys that have a stored value.
		/// Languages with no values are left out, and null is returned when no language has any.
		/// </summary>
		private static SerializedLocalizationResources GetItemSerializedLocalizationResources(Report report, string itemName,
			string[] propertyNames)
		{
			if (report == null)
			{
				return null;
			}

			var res = new SerializedLocalizationResources();
			foreach (KeyValuePair<string, LocalizationResource> langRes in report.LocalizationResources)
			{
				var strings = new Dictionary<string, string>();
				foreach (string propName in propertyNames)
				{
					var resourceName = string.Format("{0}.{1}", itemName, propName);
					var str = langRes.Value.GetResourceValue(resourceName);
					if (str != null)
					{
						strings[resourceName] = str;
					}
				}

				if (strings.Count > 0)
				{
					res[langRes.Key] = strings;
				}
			}

			return res.Count == 0 ? null : res;
		}

		private static void FillLocalizationResourcesRecursive(SerializedLocalizationResources reportResources,
			Report report, ReportItem item)
		{
			if (reportResources == null || report == null || item == null)
			{
				return;
			}

			var propertyNames = GetLocalizedPropertyNames(item);
			if (propertyNames != null)
			{
				var itemResources = GetItemSerializedLocalizationResources(report, item.Name, propertyNames);
				reportResources.Merge(itemResources);
			}

			// Only RDL containers are searched for nested items when collecting.
			if (!(item is IRdlContainer cont))
			{
				return;
			}

			foreach (ReportItem innerItem in cont.ReportItems)
			{
				FillLocalizationResourcesRecursive(reportResources, report, innerItem);
			}
		}

		private static string[] GetReportNamesInLocalizationResources(SerializedLocalizationResources resources)
		{
			if (resources == null)
			{
				return null;
			}

			var names = new HashSet<string>();
			foreach (var languageRes in resources)
			{
				foreach (var resource in languageRes.Value)
				{
					// A key with no dot yields the whole key as the item name; the HashSet keeps
					// each name once.
					var itemName = resource.Key.Split('.')[0];
					names.Add(itemName);
				}
			}

			return names.ToArray();
		}

		private static void FillReportItemsInLocalizationResourcesRecursive(IList<ReportItem> items, ReportItem item, string[] names)
		{
			if (item == null || names == null)
			{
				return;
			}

			// The item is collected when its name is in the list; its children are still searched
			// either way.
			if (names.Contains(item.Name))
			{
				items.Add(item);
			}

			if (!(item is IRdlContainer cont))
			{
				return;
			}

			foreach (ReportItem innerItem in cont.ReportItems)
			{
				FillReportItemsInLocalizationResourcesRecursive(items, innerItem, names);
			}
		}

		private static void ApplyLocalizationResourcesRecursive(SerializedLocalizationResources resources, Report report,
			IDictionary<string, ReportItem> itemsMap)
		{
			if (resources == null || report == null || itemsMap == null)
			{
				return;
			}

			foreach (KeyValuePair<string, Dictionary<string, string>> language in resources)
			{
				var languageName = language.Key;

				foreach (KeyValuePair<string, string> resource in language.Value)
				{
					var localResourceFullName = resource.Key;
					// The key is split at its first dot: "TextBox1.Value" gives item "TextBox1"
					// and property "Value". Keys without a dot, and item names not in the map, are
					// skipped.
					var pointPos = localResourceFullName.IndexOf(".", StringComparison.Ordinal);
					if (pointPos == -1)
					{
						continue;
					}
					var localItemName = localResourceFullName.Substring(0, pointPos);
					var localResourceName = localResourceFullName.Substring(pointPos + 1);
					if (!itemsMap.TryGetValue(localItemName, out var mappedItem))
					{
						continue;
					}
					// The value is written under the mapped item's current name, in the same
					// language. With "TextBox1" mapped to an item named "TextBox2",
					// "TextBox1.Value" is stored as "TextBox2.Value".
					var report1ItemName = mappedItem.Name;
					SetLocalizedValue(report, languageName, report1ItemName, localResourceName, resource.Value);
				}
			}
		}
		#endregion
	}
}
