/*
 * A description attribute, allowed on any target, that reads its text from HtmlResources by the
 * stored name on every Description access, using the current UI culture.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Export.Html.AR;

namespace GrapeCity.QuaveRen.Export.Html.Section
{
    [AttributeUsage( AttributeTargets.All )]
    class DescriptionRes : DescriptionAttribute
	{
		readonly string _resourceName;
		internal DescriptionRes( string resourceName )		
		{
			_resourceName = resourceName;
		}
		public override string Description
		{
			get { return HtmlResources.ResourceManager.GetString(_resourceName); }
		}
	}
}
