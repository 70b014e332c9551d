/*
 * Builds shared CategoryAttribute instances whose names come from localized CommonResources
 * strings, for grouping designer properties. The hidden flag's initializer calls InjectResources,
 * which passes CommonResources to EmbeddedResourceManager.InjectTo. C# runs static field
 * initializers in textual order, so this happens before any category text below is read.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	static internal class Categories
	{
		// Declared first so that it runs before the category field initializers below.
		private static readonly bool resourcesInjected = InjectResources();
		/// <summary>
		/// Each resource string is read once, when the type is first initialized, and every
		/// attribute keeps that text from then on.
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
		public static CategoryAttribute Common = new CategoryAttribute(CommonResources.CategoryCommon);
		public static CategoryAttribute Config = new CategoryAttribute(CommonResources.CategoryConfig);
		public static CategoryAttribute Border = new CategoryAttribute(CommonResources.CategoryBorder);
		public static CategoryAttribute Encoding = new CategoryAttribute(CommonResources.CategoryEncodings);
		public static CategoryAttribute Line = new CategoryAttribute(CommonResources.CategoryLine);
		public static CategoryAttribute Labels = new CategoryAttribute(CommonResources.CategoryLabels);
		public static CategoryAttribute Major = new CategoryAttribute(CommonResources.CategoryMajorGrid);
		public static CategoryAttribute Minor = new CategoryAttribute(CommonResources.CategoryMinorGrid);
		public static CategoryAttribute Scale = new CategoryAttribute(CommonResources.CategoryScale);
		public static CategoryAttribute Symbols = new CategoryAttribute(CommonResources.CategorySymbols);
		public static CategoryAttribute Title = new CategoryAttribute(CommonResources.CategoryTitle);
		/// <summary>
		/// An explicit static constructor, even an empty one, stops the type being marked
		/// beforefieldinit. Initialization then happens exactly at the first access to a member,
		/// not at an earlier, runtime-chosen point.
		/// </summary>
		static Categories()
		{
			// The embedded resources are registered by the first field initializer, before any
			// localized category text is read.
		}

		/// <summary>
		/// The result is always true and only exists so the call can be written as a field
		/// initializer. Reordering the fields above would let category text be read before this
		/// runs.
		/// </summary>
		private static bool InjectResources()
		{
			EmbeddedResourceManager.InjectTo(typeof(CommonResources));
			return true;
		}
	}
}
