/*
 * Indexes custom report item designers so the designer can map a report item type name to its
 * designer type and back, and can look up each designer's bitmap name and style defaults. The
 * constructor fills all four maps in one pass over the configs. The three maps keyed by designer
 * type share their keys, so GetToolboxItems walks one of them and reads the others. Lookups return
 * null for keys that were never registered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Configuration
{
	public sealed class CustomDesignerConfigurationDictionary
	{
		#region Member Variables

		private const string ClearToolboxItem = "Clear";

		readonly IDictionary<string, Type> _reportItemTypeToDesignerTypeMap = new Dictionary<string, Type>();
		readonly IDictionary<Type, string> _designerTypeToReportItemTypeMap = new Dictionary<Type, string>();
		readonly IDictionary _designerTypeToBitmapMap = new Hashtable();
		readonly IDictionary<Type, IDictionary<string, ExpressionInfo>> _designerTypeToStyleDefaultsMap = new Dictionary<Type, IDictionary<string, ExpressionInfo>>();

		#endregion

		#region Constructors

		public CustomDesignerConfigurationDictionary()
		{
		}

		/// <summary>
		/// A later config with the same report item name overwrites the forward entry, but each
		/// designer type keeps its own reverse entry. For example, name A with type T1 and then
		/// name A with type T2 leaves A mapped to T2, while T1 and T2 both become toolbox items.
		/// </summary>
		public CustomDesignerConfigurationDictionary(IEnumerable<CustomDesignerConfig> configs)
		{
			foreach (var config in configs)
			{
				_reportItemTypeToDesignerTypeMap[config.ReportItemTypeName] = config.DesignerType;
				_designerTypeToReportItemTypeMap[config.DesignerType] = config.ReportItemTypeName;
				_designerTypeToBitmapMap[config.DesignerType] = config.BitmapResource;
				_designerTypeToStyleDefaultsMap[config.DesignerType] = config.StyleDefaults;
			}
		}

		#endregion

		#region Public methods

		public Type GetDesignerForCustomTypeName(string customTypeName)
		{
			Type designerType;
			_reportItemTypeToDesignerTypeMap.TryGetValue(customTypeName, out designerType);
			return designerType;
		}

		public string GetCustomTypeNameForDesigner(Type designerType)
		{
			string customTypeName;
			_designerTypeToReportItemTypeMap.TryGetValue(designerType, out customTypeName);
			return customTypeName;
		}

		/// <summary>
		/// Null means the designer type is not registered, or it was registered without style
		/// defaults.
		/// </summary>
		public IDictionary<string, ExpressionInfo> GetStyleDefaultsForDesigner(Type designerType)
		{
			IDictionary<string, ExpressionInfo> dic;
			if (!_designerTypeToStyleDefaultsMap.TryGetValue(designerType, out dic))
				return null;

			return dic;
		}

		/// <summary>
		/// A Clear entry needs the custom name and the bitmap both equal to Clear (case-sensitive,
		/// invariant culture) and the designer type object. Object can be a key only once, so there
		/// is at most one such entry, and it is inserted at the front. Every other entry uses the
		/// designer's assembly-qualified name and its bitmap name, in the order the map enumerates
		/// them.
		/// </summary>
		public ToolboxItemConfigCollection GetToolboxItems()
		{
			var toolboxItems = new List<ToolboxItemConfig>();
			foreach (var designerItemType in _designerTypeToReportItemTypeMap.Keys)
			{
				var customTypeName = _designerTypeToReportItemTypeMap[designerItemType];
				var smallBitmapName = _designerTypeToBitmapMap[designerItemType] as String;

				if (String.Compare(ClearToolboxItem, customTypeName, false, CultureInfo.InvariantCulture) == 0 && String.Compare(ClearToolboxItem, smallBitmapName, false, CultureInfo.InvariantCulture) == 0 && designerItemType == typeof(object))
				{
					toolboxItems.Insert(0, new ToolboxItemConfig(ClearToolboxItem, ClearToolboxItem, true));
				}
				else
				{
					toolboxItems.Add(new ToolboxItemConfig(designerItemType.AssemblyQualifiedName, smallBitmapName, false));
				}
			}
			return new ToolboxItemConfigCollection(toolboxItems.ToArray());
		}
		#endregion

	}

    public class CustomDesignerConfig
    {
        public readonly string ReportItemTypeName;
        public readonly Type DesignerType;
        public readonly string BitmapResource;
        public readonly IDictionary<string, ExpressionInfo> StyleDefaults;

        public CustomDesignerConfig(string reportItemTypeName, Type designerType, string bitmapResource, IDictionary<string, ExpressionInfo> styleDefaults = null)
        {
            ReportItemTypeName = reportItemTypeName;
            DesignerType = designerType;
            BitmapResource = bitmapResource;
            StyleDefaults = styleDefaults;
        }
    }
}
