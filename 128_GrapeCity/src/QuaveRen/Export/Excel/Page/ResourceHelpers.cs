/*
 * Four property attributes whose description or display name is looked up by key each time a
 * designer reads it, rather than fixed text, so the shown text follows the resource culture. The
 * two ExcelRe attributes read from the rendering-extension resources and the two ExcelTd ones from
 * the transformation-device resources; they differ only in which resource class they query.
 */
using System;
using GrapeCity.QuaveRen.Export.Excel.Page.AssemblyResources;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelRe;

namespace GrapeCity.QuaveRen.Export.Excel.Page
{
	/// <summary>
	/// Localizable description of a Design common properties.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	internal class ResourceDescriptionAttribute : System.ComponentModel.DescriptionAttribute
	{
		private readonly string _resourceKey;

		public ResourceDescriptionAttribute(string resourceKey)
		{
			_resourceKey = resourceKey;
		}

		public override string Description
		{
			get
			{
				// Passing the resource class's Culture lets a null value fall back to the current
				// UI culture; a key absent from the resources yields null rather than an
				// exception.
				return ExcelREResources.ResourceManager.GetString(_resourceKey, ExcelREResources.Culture);
			}
		}
	}

	/// <summary>
	/// Localizable display name of a Design common properties.
	/// </summary>
	internal sealed class ResourceDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
	{
		private readonly string _resourceKey;

		public ResourceDisplayNameAttribute(string resourceKey)
		{
			_resourceKey = resourceKey;
		}

		public override string DisplayName
		{
			get
			{
				return ExcelREResources.ResourceManager.GetString(_resourceKey, ExcelREResources.Culture);
			}
		}
	}

	/// <summary>
	/// Localizable description of a transformation device property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	internal class ExcelTdResourceDescriptionAttribute : System.ComponentModel.DescriptionAttribute
	{
		private readonly string _resourceKey;

		public ExcelTdResourceDescriptionAttribute(string resourceKey)
		{
			_resourceKey = resourceKey;
		}

		public override string Description
		{
			get
			{
				// Same lookup as the rendering-extension attributes, but against the
				// transformation-device resource set.
				return ExcelTdResources.ResourceManager.GetString(_resourceKey, ExcelTdResources.Culture);
			}
		}
	}

	/// <summary>
	/// Localizable display name of a transformation device property.
	/// </summary>
	internal sealed class ExcelTdResourceDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
	{
		private readonly string _resourceKey;

		public ExcelTdResourceDisplayNameAttribute(string resourceKey)
		{
			_resourceKey = resourceKey;
		}

		public override string DisplayName
		{
			get
			{
				return ExcelTdResources.ResourceManager.GetString(_resourceKey, ExcelTdResources.Culture);
			}
		}
	}

}
