/*
 * Description attribute that keeps only a resource name and fetches the description text from the
 * resource manager each time it is read.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen
{
	[AttributeUsage(AttributeTargets.All)]
	internal class DescriptionRes : DescriptionAttribute
	{
		private readonly string _resourceName;

		internal DescriptionRes(string resourceName)
		{
			_resourceName = resourceName;
		}

		public override string Description
		{
			get { return Resources.ResourceManager.GetString(_resourceName); }
		}
	}
}
