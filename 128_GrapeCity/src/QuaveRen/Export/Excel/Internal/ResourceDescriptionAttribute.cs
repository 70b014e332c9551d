/*
 * Gives a property a description looked up by key from ExcelTdResources, in that class's Culture.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Export.Excel.Page.AssemblyResources;

namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
	[AttributeUsage(AttributeTargets.Property)]
	class ResourceDescriptionAttribute : DescriptionAttribute
	{
		private readonly string _resourceKey;

		public ResourceDescriptionAttribute(string resourceKey)
		{
			_resourceKey = resourceKey;
		}

		/// <summary>
		/// Looked up on each read; an unknown key yields null.
		/// </summary>
		public override string Description =>
			ExcelTdResources.ResourceManager.GetString(_resourceKey, ExcelTdResources.Culture);
	}
}
