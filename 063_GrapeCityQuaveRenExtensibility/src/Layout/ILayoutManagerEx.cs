using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

	/// <summary>
	/// Used by the QuaveRen SDK and is not intended to be called directly from your code
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface ILayoutManagerEx : ILayoutManager
	{
		/// <summary>
		/// Gets or sets a value indicating whether the layout is an overflow layout.
		/// </summary>
		bool IsOverflowLayout { get; set; }

		/// <summary>
		/// Rolls back the layout for report items matching the condition.
		/// </summary>
		/// <param name="condition">Condition to check.</param>
		/// <returns>True if rollback was performed; false otherwise.</returns>
		bool ConditionalRollback(Func<IReportItem, bool> condition);
	}
}
