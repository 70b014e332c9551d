using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents rendering time component of report definition.
	/// </summary>
	public interface IRenderComponent : IServiceProvider
	{
		/// <summary>
		/// Gets the parent report item containing this report item.
		/// </summary>
		IRenderComponent Parent { get; set; }

		/// <summary>
		/// Gets an enumerable object providing child renderer of each sub item.
		/// </summary>
		IEnumerable<IRenderComponent> RenderComponents { get; }
	}
}
