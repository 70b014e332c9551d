using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Specifies the interactivity states of a visual object.
	/// </summary>
	[Flags]
	public enum InteractivityStates
	{
		/// <summary>
		/// The normal state.
		/// </summary>
		StateNormal = 1,
		/// <summary>
		/// The state when the mouse is over the object.
		/// </summary>
		StateRollover = 2,
		/// <summary>
		/// The state when the mouse button is down over the object.
		/// </summary>
		StateDown = 4
	}
}
