using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Export.Xml.DDR.AssemblyResources
{
	/// <summary>
	/// The description of an export setting, read by its resource key as ResourceDisplayNameAttribute reads names;
	/// the export's texts are not in the sources, so a missing one reads as its key. Written from its callers (the XML,
	/// CSV and text settings).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	internal sealed class ResourceDescriptionAttribute : DescriptionAttribute
	{
		private readonly string _resourceKey;

		public ResourceDescriptionAttribute(string resourceKey)
		{
			_resourceKey = resourceKey;
		}

		public override string Description => Resources.ResourceManager.GetString(_resourceKey);
	}

	/// <summary>
	/// The display name of an export setting, read by its resource key (a missing text reads as its key).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	internal sealed class ResourceNameAttribute : DisplayNameAttribute
	{
		private readonly string _resourceKey;

		public ResourceNameAttribute(string resourceKey)
		{
			_resourceKey = resourceKey;
		}

		public override string DisplayName => Resources.ResourceManager.GetString(_resourceKey);
	}
}

namespace GrapeCity.QuaveRen.Export.Xml.DDR.AssemblyResources
{
	/// <summary>
	/// Marks a setting whose value is no text to translate (the text export's line ending).
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Property)]
	internal sealed class NotLocalizableAttribute : System.Attribute
	{
	}
}
