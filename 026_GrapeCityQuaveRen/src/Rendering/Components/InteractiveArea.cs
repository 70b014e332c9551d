using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// A clickable region on the rendered output, with its action and optional tooltip.
	/// </summary>
	public sealed class InteractiveArea
	{
		public readonly string Id;

		public readonly RegionEx Region;

		public readonly IAction Action;

		public readonly string ControllerState;

		public readonly Tooltip Tooltip;

		/// <summary>
		/// What the area reacts to: the layout gives toggle areas the id ".toggle" and sorting areas ".sorting";
		/// every other area (actions, chart data points) answers the mouse.
		/// </summary>
		public InteractiveEventTypes EventType => Id == ".toggle" ? InteractiveEventTypes.Visibility : Id == ".sorting" ? InteractiveEventTypes.Sorting : InteractiveEventTypes.Mouse;

		public InteractiveArea(string id, string stateName, RegionEx shape, IAction action, Tooltip tooltip = null)
		{
			Id = id;
			ControllerState = stateName;
			Action = action;
			Region = shape;
			Tooltip = tooltip;
		}

		/// <summary>
		/// This overload leaves ControllerState null.
		/// </summary>
		public InteractiveArea(string id, RegionEx shape, IAction action, Tooltip tooltip = null)
		{
			Id = id;
			Action = action;
			Region = shape;
			Tooltip = tooltip;
		}
	}

	/// <summary>
	/// The kinds of interactive areas.
	/// </summary>
	public enum InteractiveEventTypes
	{
		Mouse,
		Visibility,
		Sorting
	}
}
