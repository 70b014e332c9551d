/*
 * Supplies property-grid category names: when the base class finds no localized text for a
 * category, it looks one up in the designer resources under "Category" plus the category name.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using System;
	using System.ComponentModel;

	[AttributeUsage(AttributeTargets.All)]
	internal sealed class LocalizedCategoryAttribute : CategoryAttribute
	{
		public LocalizedCategoryAttribute(string category)
			: base(category)
		{
		}

		protected override string GetLocalizedString(string value)
		{
			return base.GetLocalizedString(value) ?? QuaveRen.Design.Resources.Ddr.Resources.GetString("Category" + value);
		}
	}
}
