/*
 * Shared CategoryAttribute instances for grouping designer properties in the property grid, each
 * showing a localized name taken from CommonResources.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Each field is a single static instance that is built once and reused wherever that category
	/// is applied.
	/// </summary>
	internal static class Categories
	{
		/// <summary>
		/// The fields are public and not readonly, so any code in the assembly can replace them.
		/// </summary>
		public static CategoryAttribute Appearance = new CategoryAttribute(CommonResources.CategoryAppearance);
		public static CategoryAttribute Behavior = new CategoryAttribute(CommonResources.CategoryBehavior);
		public static CategoryAttribute Layout = new CategoryAttribute(CommonResources.CategoryLayout);
		public static CategoryAttribute General = new CategoryAttribute(CommonResources.CategoryGeneral);
		public static CategoryAttribute Misc = new CategoryAttribute(CommonResources.CategoryMisc);
		public static CategoryAttribute Data = new CategoryAttribute(CommonResources.CategoryData);
		public static CategoryAttribute Design = new CategoryAttribute(CommonResources.CategoryDesign);
		public static CategoryAttribute Spatial = new CategoryAttribute(CommonResources.CategorySpatial);
		public static CategoryAttribute Elements = new CategoryAttribute(CommonResources.CategoryElements);
		public static CategoryAttribute International = new CategoryAttribute(CommonResources.CategoryInternational);
		public static CategoryAttribute View = new CategoryAttribute(CommonResources.CategoryView);

		#region 1.3.10 Categories

		public static CategoryAttribute Common = new CategoryAttribute(CommonResources.CategoryCommon);
		public static CategoryAttribute Config = new CategoryAttribute(CommonResources.CategoryConfig);
		public static CategoryAttribute Border = new CategoryAttribute(CommonResources.CategoryBorder);
		/// <summary>
		/// The field is named Encoding but reads the CategoryEncodings resource.
		/// </summary>
		public static CategoryAttribute Encoding = new CategoryAttribute(CommonResources.CategoryEncodings);
		public static CategoryAttribute Line = new CategoryAttribute(CommonResources.CategoryLine);
		public static CategoryAttribute Labels = new CategoryAttribute(CommonResources.CategoryLabels);

		/// <summary>
		/// Major and Minor take their text from the grid resources, CategoryMajorGrid and
		/// CategoryMinorGrid.
		/// </summary>
		public static CategoryAttribute Major = new CategoryAttribute(CommonResources.CategoryMajorGrid);
		public static CategoryAttribute Minor = new CategoryAttribute(CommonResources.CategoryMinorGrid);
		public static CategoryAttribute Scale = new CategoryAttribute(CommonResources.CategoryScale);
		public static CategoryAttribute Symbols = new CategoryAttribute(CommonResources.CategorySymbols);
		public static CategoryAttribute Title = new CategoryAttribute(CommonResources.CategoryTitle);

		#endregion
	}
}
