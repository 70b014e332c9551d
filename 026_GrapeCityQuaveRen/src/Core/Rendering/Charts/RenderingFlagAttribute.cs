using System;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Marks a property getter as one the rendering reads. A marker only: it carries no data.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	internal sealed class RenderingFlagAttribute : Attribute
	{
	}
}
