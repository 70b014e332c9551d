using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.General
{
	/// <summary>
	/// When dealing with the dynamic creation of Style and StyleItem 
	/// propertybags, the groups are localized.  In order to maintain
	/// the groups in both cases, we aren't relying on the PropertybagHelper's
	/// group names anymore.
	/// </summary>
	[AttributeUsage (AttributeTargets.All)]
	internal sealed class LocalizedCategoryAttribute : CategoryAttribute
	{
		public LocalizedCategoryAttribute(string category)
			: base(category)
		{ }

		/// <summary>
		/// Falls back to this assembly's resources when the base lookup yields null; the result may
		/// still be null if the key is missing.
		/// </summary>
		protected override string GetLocalizedString(string value)
		{
			string result = base.GetLocalizedString(value);
			if (result == null)
			{
				result = Resources.ResourceManager.GetString(value);
			}
			return result;
		}
	}
}
