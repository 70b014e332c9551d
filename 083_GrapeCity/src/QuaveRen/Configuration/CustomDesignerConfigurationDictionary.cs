namespace GrapeCity.QuaveRen.Configuration
{
    using GrapeCity.QuaveRen.Diagnostics;
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Contains custom designers for custom report items.
    /// </summary>
    public sealed class CustomDesignerConfigurationDictionary
    {
        #region Private Constants
        /// <summary>
        /// Sentinel name for the toolbox separator or reset entry. It is matched case-sensitively
        /// against both the item type name and the bitmap name.
        /// </summary>
        private const string ClearToolboxItem = "Clear";
        #endregion

        #region Private Fields

        /// <summary>
        /// The first two maps are meant as inverses of each other. Re-adding a type name with a
        /// different designer overwrites only the forward entry. The old designer keeps its reverse
        /// entry, so it still appears in the toolbox items.
        /// </summary>
        private readonly IDictionary _reportItemTypeToDesignerTypeMap = new Hashtable();
        private readonly IDictionary _designerTypeToReportItemTypeMap = new Hashtable();
        private readonly IDictionary _designerTypeToBitmapMap = new Hashtable();
        private readonly IDictionary<Type, IDictionary<string, ExpressionInfo>> _designerTypeToStyleDefaultsMap = new Dictionary<Type, IDictionary<string, ExpressionInfo>>();
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomDesignerConfigurationDictionary"/> class.
        /// </summary>
        public CustomDesignerConfigurationDictionary()
        { }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Gets the designer for custom type name.
        /// </summary>
        /// <param name="customTypeName">Name of the custom type.</param>
        /// <returns>Type of designer for this type or <see langword="null" /> if it is not configured.</returns>
        public Type GetDesignerForCustomTypeName(string customTypeName)
        {
            // The lookup is case-sensitive. A null name throws ArgumentNullException from
            // Hashtable.
            var type = _reportItemTypeToDesignerTypeMap[customTypeName] as Type;
            // The assert reports an unconfigured name but does not stop the call, so callers still
            // receive null.
            DiagContext.Designer.Assert(type != null, "Designer for custom type name '{0}' is not configured..", customTypeName);
            return type;
        }

        public string GetCustomTypeNameForDesigner(Type designerType)
        {
            return _designerTypeToReportItemTypeMap[designerType] as string;
        }

        public IDictionary<string, ExpressionInfo> GetStyleDefaultsForDesigner(Type designerType)
        {
            // Also returns null when the designer was registered without style defaults, because
            // that null is stored.
            if (!_designerTypeToStyleDefaultsMap.TryGetValue(designerType, out var styleDefaults))
                return null;
            return styleDefaults;
        }

        /// <summary>
        /// Adds the designer.
        /// </summary>
        /// <param name="reportItemTypeName">Name of the report item type.</param>
        /// <param name="designerType">Type of the designer.</param>
        /// <param name="bitmapResource">The bitmap resource.</param>
        internal void AddDesigner(string reportItemTypeName, Type designerType, string bitmapResource)
        {
            AddDesigner(reportItemTypeName, designerType, bitmapResource, null);
        }

        /// <summary>
        /// Adds the designer and style defaults.
        /// </summary>
        /// <param name="reportItemTypeName">Name of the report item type.</param>
        /// <param name="designerType">Type of the designer.</param>
        /// <param name="bitmapResource">The bitmap resource.</param>
        /// <param name="styleDefaults">Style defaults.</param>
        internal void AddDesigner(string reportItemTypeName, Type designerType, string bitmapResource, IDictionary<string, ExpressionInfo> styleDefaults)
        {
            // Later calls for the same key replace earlier values. Nothing here rejects a null
            // type name or a null designer type.
            _reportItemTypeToDesignerTypeMap[reportItemTypeName] = designerType;
            _designerTypeToReportItemTypeMap[designerType] = reportItemTypeName;
            _designerTypeToBitmapMap[designerType] = bitmapResource;
            _designerTypeToStyleDefaultsMap[designerType] = styleDefaults;
        }

        /// <summary>
        /// Gets the toolbox items.
        /// </summary>
        /// <returns>Array of <see cref="ToolboxItemConfig"></see> structures.</returns>
        internal ToolboxItemConfigCollection GetToolboxItems()
        {
            var arr = new List<ToolboxItemConfig>();
            string reportItemTypeName, bitmap;
            // Hashtable gives no ordering guarantee, so item order may differ between runs. Only
            // the Clear entry has a fixed position.
            foreach (Type designerType in _designerTypeToReportItemTypeMap.Keys)
            {
                reportItemTypeName = _designerTypeToReportItemTypeMap[designerType] as string;
                bitmap = _designerTypeToBitmapMap[designerType] as string;
                // An entry counts as Clear only when the type name and bitmap are both exactly
                // "Clear" and the designer is typeof(object). Any other combination is treated as
                // a normal designer.
                if (
                    0 == string.Compare(ClearToolboxItem, reportItemTypeName, false, CultureInfo.InvariantCulture) &&
                    0 == string.Compare(ClearToolboxItem, bitmap, false, CultureInfo.InvariantCulture) &&
                    designerType == typeof(object))
                {
                    // Inserted at the front regardless of when it is met in the loop. Registering
                    // Clear twice is not possible, since typeof(object) is a single key.
                    arr.Insert(0, new ToolboxItemConfig(ClearToolboxItem, ClearToolboxItem, true));
                }
                else
                {
                    // The assembly-qualified name lets the toolbox load the designer type from its
                    // own assembly. The bitmap may be null if none was given.
                    arr.Add(new ToolboxItemConfig(designerType.AssemblyQualifiedName, bitmap, false));
                }
            }

            return new ToolboxItemConfigCollection(arr.ToArray());
        }
        #endregion
    }
}
