/*
 * Supplies category names for component metadata, using the chart's string resources when the
 * framework has no built-in translation.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class LocalizedCategoryAttribute : CategoryAttribute
	{
		public LocalizedCategoryAttribute(string category)
			: base(category)
		{
		}

		protected override string GetLocalizedString(string category)
		{
			// The base lookup returns null for names it doesn't know, so only those names are
			// looked up in the resources.
			return base.GetLocalizedString(category) ?? GrapeCity.QuaveRen.Chart.Globalization.strings.ResourceManager.GetString(category);
		}
	}
}
