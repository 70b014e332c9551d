using System;
using GrapeCity.Viewer.Common.Model.Interactivity;

namespace GrapeCity.Viewer.Common.Model.Interactivity
{
	/// <summary>
	/// Defines types of changes made to model.
	/// </summary>
	public enum ChangeType
	{
		/// <summary>
		/// No changes
		/// </summary>
		None,
		/// <summary>
		/// Change requires full relayout.
		/// </summary>
		Relayout,
		/// <summary>
		/// Change requires only rerendering.
		/// </summary>
		Repaint,
		/// <summary>
		/// Change that is handled as an action rather than by relayout or repaint.
		/// </summary>
		Action,
	}
}
