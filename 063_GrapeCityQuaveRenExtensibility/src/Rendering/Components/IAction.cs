namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents an action applied to a report item.
	/// </summary>
	public interface IAction
	{
		/// <summary>
		/// Gets the bookmark to navigate to.
		/// </summary>
		string BookmarkLink { get; }

		/// <summary>
		/// Gets the hyperlink to follow.
		/// </summary>
		string HyperLink { get; }

		/// <summary>
		/// Gets the drillthrough information.
		/// </summary>
		IDrillthrough Drillthrough { get; }

		/// <summary>
		/// Gets the type of the action.
		/// </summary>
		ActionType ActionType { get; }
	}
}
