/*
 * Gives any target a description read by name from the AR Resources manager.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Export.Excel.AR;

namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
	[AttributeUsage(AttributeTargets.All)]
	class ResourceManagerDescriptionAttribute : DescriptionAttribute
	{
		private readonly string _resourceName;

		internal ResourceManagerDescriptionAttribute(string resourceName)
		{
			_resourceName = resourceName;
		}
		/// <summary>
		/// No culture is passed, so the current UI culture is used.
		/// </summary>
		public override string Description => Resources.ResourceManager.GetString(_resourceName);
	}
}
