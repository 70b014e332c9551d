/*
 * Category attribute whose display name is looked up in the Win strings resources whenever the
 * framework's own category lookup returns null.
 */
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using System;
using System.ComponentModel;
using System.Text;

namespace GrapeCity.QuaveRen.Chart.Win.Support
{
	[System.AttributeUsage(System.AttributeTargets.All)]
	internal sealed class LocalizedCategoryAttribute : System.ComponentModel.CategoryAttribute
	{
		static LocalizedCategoryAttribute()
		{
			// Runs once before the first attribute instance, registering the strings type with the
			// satellite resource manager.
			SatelliteResourceManager.AssignResourceManager(typeof(strings));
		}

		public LocalizedCategoryAttribute(string value)
			:base(value)
		{
		}
		
		protected override string GetLocalizedString(string value)
		{
			return base.GetLocalizedString(value) ?? strings.Resources.GetString(value);
		}
	}
}
