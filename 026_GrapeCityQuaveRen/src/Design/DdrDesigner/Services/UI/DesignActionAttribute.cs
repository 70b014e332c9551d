using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
	/// <summary>Where a host shows a design action.</summary>
	internal enum DesignActionLocation
	{
		ToolStrip
	}

	/// <summary>
	/// Marks a method as a design action a host may offer (written from its caller, the preview's refresh): its
	/// name, its caption's resource name, its group, where it shows and its order there.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	internal sealed class DesignActionAttribute : Attribute
	{
		public DesignActionAttribute(string name, string captionResource, string group, DesignActionLocation location, int order)
		{
			Name = name;
			CaptionResource = captionResource;
			Group = group;
			Location = location;
			Order = order;
		}

		public string Name { get; }

		public string CaptionResource { get; }

		public string Group { get; }

		public DesignActionLocation Location { get; }

		public int Order { get; }
	}
}
