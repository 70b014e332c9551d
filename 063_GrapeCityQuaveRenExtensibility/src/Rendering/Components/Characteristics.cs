using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Specifies the characteristics of a report item.
	/// </summary>
	[Flags]
	public enum Characteristics
	{
		/// <summary>
		/// No characteristics.
		/// </summary>
		None = 0,

		/// <summary>
		/// The content is delayed.
		/// </summary>
		HasDelayedContent = 1,

		/// <summary>
		/// The item is cumulative.
		/// </summary>
		IsCumulative = 2,

		/// <summary>
		/// The visibility is delayed.
		/// </summary>
		HasDelayedVisibility = 4,

		/// <summary>
		/// The item has a document map path (set with AlwaysEvaluate, as 068's copy of this enum holds it).
		/// </summary>
		HasDocumentMapPath = 8
	}
}
