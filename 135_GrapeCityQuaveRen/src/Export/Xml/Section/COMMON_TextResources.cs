/*
 * Two attributes that resolve description and category text through the TextResources resource
 * manager, so the metadata is read as localized strings when it is asked for.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Export.Xml.AR;

namespace GrapeCity.QuaveRen.Export.Xml.Section
{
	[AttributeUsage( AttributeTargets.All )]
	internal class DescriptionRes : DescriptionAttribute
	{
		private readonly string _resourceName;

		internal DescriptionRes( string resourceName )
		{
			_resourceName = resourceName;
		}

		public override string Description
		{
			get
			{
				return TextResources.ResourceManager.GetString( _resourceName );
			}
		}
	}

	[AttributeUsage( AttributeTargets.All )]
	sealed internal class ResCategoryAttribute : CategoryAttribute
	{
		public ResCategoryAttribute( string category )
			: base( category )
		{ }

		protected override string GetLocalizedString( string value )
		{
			// Standard category names are resolved by the base class first; only when that yields
			// null is the value used as a TextResources key, which can itself return null.
			string result = base.GetLocalizedString( value );
			if ( result == null )
				result = TextResources.ResourceManager.GetString( value );
			return result;
		}
	}
}
