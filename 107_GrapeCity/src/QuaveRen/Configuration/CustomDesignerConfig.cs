using System;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Configuration
{
	/// <summary>
	/// Defines a mapping between ReportItem and ReportItemDesigner types and related info.
	/// </summary>
	public class CustomDesignerConfig
	{
        /// <summary>
		/// Type of the report item that the designer is used for.
		/// This type should be the same as the custom report item type in RDL and RPX files.
		/// </summary>
        public readonly string ReportItemTypeName;
        
        /// <summary>
		/// Type of the custom designer.
		/// </summary>
        public readonly Type DesignerType;
        
        /// <summary>
		/// Bitmap resource to be used as the Logo image for the toolbox icon in QuaveRen Designer.
		/// </summary>
        public readonly string BitmapResource;

		/// <summary>
		/// Defines which property values should use extended editors.
		/// </summary>
		public readonly IDictionary<string, ExpressionInfo> StyleDefaults;

		/// <summary>
		/// Whether the custom report item should be added to toolbox.
		/// </summary>
		internal readonly bool ToolboxVisible;

		/// <summary>
		/// Creates a new instance of CustomDesignerConfig
		/// </summary>
		/// <param name="reportItemTypeName">Custom report item type name</param>
		/// <param name="designerType">Designer type name</param>
		/// <param name="bitmapResource">Bitmap resource name for the toolbox icon.</param>
		/// <param name="styleDefaults">Defines the report item properties to use extended editors</param>
		/// <param name="toolboxVisible">Whether the custom report item should be added to toolbox</param>
		public CustomDesignerConfig(string reportItemTypeName, Type designerType, string bitmapResource,
			IDictionary<string, ExpressionInfo>? styleDefaults = null, bool toolboxVisible = true)
		{
			// No argument is validated. A null DesignerType throws later when the dictionary uses
			// it as a key.
			ReportItemTypeName = reportItemTypeName;
			DesignerType = designerType;
			BitmapResource = bitmapResource;
			// This may be null; the dictionary then stores null, and GetStyleDefaultsForDesigner
			// returns null for that designer.
			StyleDefaults = styleDefaults;
			// ToolboxVisible is internal, so only this assembly reads it; it controls whether the
			// item is listed in the toolbox.
			ToolboxVisible = toolboxVisible;
		}
	}
}
