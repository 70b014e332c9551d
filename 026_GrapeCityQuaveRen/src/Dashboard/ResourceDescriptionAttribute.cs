/*
 * Property attribute whose Description is fetched from the dashboard resource table by the key
 * passed to the constructor, on every read.
 */
using System;

namespace GrapeCity.QuaveRen.Dashboard
{
	[AttributeUsage(AttributeTargets.Property)]
	internal sealed class ResourceDescriptionAttribute : System.ComponentModel.DescriptionAttribute
	{
		readonly string _resourceKey;

		public ResourceDescriptionAttribute(string resourceKey)
		{
			_resourceKey = resourceKey;
		}

		public override string Description => QuaveRen.Design.Resources.Dashboard.Resources.ResourceManager.GetString(_resourceKey);
	}
}
