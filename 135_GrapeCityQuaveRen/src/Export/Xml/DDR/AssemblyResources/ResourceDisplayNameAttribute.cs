/*
 * Supplies a property's display name by looking up the stored resource key in the assembly's
 * Resources manager each time DisplayName is read, instead of returning fixed text.
 */
using System;
using System.ComponentModel;
using System.Text;

namespace GrapeCity.QuaveRen.Export.Xml.DDR.AssemblyResources
{
	[AttributeUsage( AttributeTargets.Property )]
	sealed internal class ResourceDisplayNameAttribute : DisplayNameAttribute
	{
		private readonly string _resourceKey;

		public ResourceDisplayNameAttribute( string resourceKey )
		{
			_resourceKey = resourceKey;
		}

		public override string DisplayName
		{
			get
			{
				return Resources.ResourceManager.GetString( _resourceKey );
			}
		}
	}
}
