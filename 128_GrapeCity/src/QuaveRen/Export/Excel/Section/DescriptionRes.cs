/*
 * Attribute whose description text is fetched by resource name from the section-export resources
 * on every read.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Export.Excel.AR;

namespace GrapeCity.QuaveRen.Export.Excel.Section
{
	/// <summary>
	/// Attribute with the description defined in resource.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	internal class DescriptionRes : DescriptionAttribute
	{
		string _resourceName;

		internal DescriptionRes(string resourceName)
		{
			_resourceName = resourceName;
		}

		public override string Description
		{
			get
			{
				// With no culture passed, the current UI culture picks the text; an unknown name
				// returns null.
				return GrapeCity.QuaveRen.Export.Excel.AR.Resources.ResourceManager.GetString(_resourceName);
			}
		}
	}
}
