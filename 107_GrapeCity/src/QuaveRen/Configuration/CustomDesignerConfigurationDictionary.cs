using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Configuration
{
	/// <summary>
	/// Defines a mapping between ReportItem and Designer types. Provides a dictionary of 
	/// bitmap resources for Designer types.
	/// </summary>
	public sealed class CustomDesignerConfigurationDictionary
	{
        /// <summary>
        /// This is a marker entry that puts the toolbox "Clear" item first in the list instead of a
        /// real designer.
        /// </summary>
        private const string ClearToolboxItem = "Clear";

		/// <summary>
		/// These maps are kept as inverses of each other. A duplicate report item name or designer
		/// type in the configs overwrites the earlier entry, and the last one wins.
		/// </summary>
		private readonly IDictionary<string, Type> _reportItemTypeToDesignerTypeMap =
			new Dictionary<string, Type>();
		private readonly IDictionary<Type, string> _designerTypeToReportItemTypeMap =
			new Dictionary<Type, string>();
		/// <summary>
		/// A non-generic Hashtable returns null for a missing key instead of throwing, and that is
		/// relied on when the bitmap is read.
		/// </summary>
		private readonly IDictionary _designerTypeToBitmapMap = new Hashtable();
		private readonly IDictionary<Type, IDictionary<string, ExpressionInfo>> _designerTypeToStyleDefaultsMap =
			new Dictionary<Type, IDictionary<string, ExpressionInfo>>();
        /// <summary>
        /// This list keeps config order and may hold the same designer type more than once if it
        /// appears in several visible configs.
        /// </summary>
        private List<Type> _toolboxDesignerTypes = new List<Type>();

		/// <summary>
        /// Creates an empty configuration dictionary for custom types (report items and their designers)
        /// </summary>
		public CustomDesignerConfigurationDictionary()
		{
		}

        /// <summary>
        /// Creates a configuration dictionary for custom types (report items and their designers) based on the provided configs
        /// </summary>
        /// <param name="configs">The configurations of the custom designers.</param>
		public CustomDesignerConfigurationDictionary(IEnumerable<CustomDesignerConfig> configs)
		{
			// A null configs argument throws here when it is enumerated.
			foreach (var t in configs)
			{
				_reportItemTypeToDesignerTypeMap[t.ReportItemTypeName] = t.DesignerType;
				_designerTypeToReportItemTypeMap[t.DesignerType] = t.ReportItemTypeName;
				_designerTypeToBitmapMap[t.DesignerType] = t.BitmapResource;
				_designerTypeToStyleDefaultsMap[t.DesignerType] = t.StyleDefaults;
				// Hidden configs are still mapped, so they can be looked up but never appear in
				// the toolbox.
				if (t.ToolboxVisible)
                    _toolboxDesignerTypes.Add(t.DesignerType);
			}
		}

		/// <summary>
		/// Returns the Designer type by a ReportItem type name.
		/// </summary>
		/// <param name="customTypeName">
		/// The report item type name corresponding to a designer, as it appears in a report item resource file.
		/// </param>
		/// <returns>The Designer type for the name provided.</returns>
		public Type GetDesignerForCustomTypeName(string customTypeName)
		{
			// A missing name returns null instead of throwing; a null name throws from the
			// dictionary.
			_reportItemTypeToDesignerTypeMap.TryGetValue(customTypeName, out var designerType);
			return designerType;
		}

        /// <summary>
        /// Returns the report item type by a Designer type.
        /// </summary>
        /// <param name="designerType">
        /// The designer type name corresponding to a report item resource.
        /// </param>
        /// <returns>The report item type name for the designer provided.</returns>
        public string GetCustomTypeNameForDesigner(Type designerType)
		{
			// A missing designer returns null.
			_designerTypeToReportItemTypeMap.TryGetValue(designerType, out var customTypeName);
			return customTypeName;
		}

        /// <summary>
        /// Returns the style defaults for a Designer type.
        /// </summary>
        /// <param name="designerType">
        /// Type of the designer the style defaults should be taken for.
        /// </param>
        /// <returns>The style defaults for the designer provided, or null if there are none.</returns>
        public IDictionary<string, ExpressionInfo>? GetStyleDefaultsForDesigner(Type designerType)
		{
			return _designerTypeToStyleDefaultsMap.TryGetValue(designerType, out var defaults) ? defaults : null;
		}

		/// <summary>
		/// Provides all toolbox items from custom designer dictionary
		/// </summary>
		/// <returns>toolbox items from the configured custom designers</returns>
		public ToolboxItemConfigCollection GetToolboxItems()
		{
			var toolboxItems = new List<ToolboxItemConfig>();
			foreach (var toolboxDesignerType in _toolboxDesignerTypes)
			{
				// This indexer cannot miss, because every toolbox type was added to this map in
				// the same loop.
				var reportItemType = _designerTypeToReportItemTypeMap[toolboxDesignerType];

				var bitmap = _designerTypeToBitmapMap[toolboxDesignerType] as string;
				// All three conditions must match for the Clear item: the type name and bitmap
				// both equal "Clear" (case-sensitive) and the designer type is object. It is
				// inserted at index 0, so it leads the list.
				if (string.Compare(ClearToolboxItem, reportItemType, false, CultureInfo.InvariantCulture) == 0 &&
					string.Compare(ClearToolboxItem, bitmap, false, CultureInfo.InvariantCulture) == 0 &&
					toolboxDesignerType == typeof(object))
					toolboxItems.Insert(0, new ToolboxItemConfig(ClearToolboxItem, ClearToolboxItem, true));
				else
					toolboxItems.Add(
						new ToolboxItemConfig(toolboxDesignerType.AssemblyQualifiedName, bitmap, false));
			}

			return new ToolboxItemConfigCollection(toolboxItems.ToArray());
		}
	}
}
