/*
 * Attributes that resolve property descriptions and categories from the Tiff section's resource
 * set, looked up by name in the current UI culture each time they are read.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace GrapeCity.QuaveRen.Export.Image.Tiff.Section
{
	[AttributeUsage(System.AttributeTargets.All)]
	internal class DescriptionRes : DescriptionAttribute
	{
		readonly string _resourceName;
		internal DescriptionRes(string resourceName)
		{
			_resourceName = resourceName;
		}

		public override string Description
		{
			get
			{
				// Returns null when the resource set has no entry with this name.
				return Resources.ResourceManager.GetString(_resourceName);
			}
		}
	}

	[AttributeUsage(AttributeTargets.All)]
	internal sealed class ResCategoryAttribute : CategoryAttribute
	{
		public ResCategoryAttribute(string category)
			: base(category)
		{
		}

		protected override string GetLocalizedString(string value)
		{
			// Built-in category names are localized by the base class; any other name falls
			// through to the resource set.
			string str = base.GetLocalizedString(value);
			if (str == null)
			{
				str = Resources.ResourceManager.GetString(value);
			}
			return str;
		}
	}
}
