/*
 * Class attribute, allowed once per class and not inherited, whose DisplayName is fetched from the
 * dashboard resource table by the stored key on every read.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Dashboard
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	internal sealed class ResourceDisplayNameAttribute : DisplayNameAttribute
	{
		readonly string _resourceKey;

		public ResourceDisplayNameAttribute(string resourceKey)
		{
			_resourceKey = resourceKey;
		}

		public override string DisplayName => QuaveRen.Design.Resources.Dashboard.Resources.ResourceManager.GetString(_resourceKey);
	}
}
