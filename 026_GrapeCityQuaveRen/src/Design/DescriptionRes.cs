using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design
{
	/// <summary>
	/// This Class Provides testual descriptions in propertygrid control based on resource manager
	/// </summary>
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
			get
			{
				// The text is looked up on every read, so it follows the resource manager's
				// current UI culture.
				return CommonResources.ResourceManager.GetString(_resourceName);
			}
		}
	}
}
