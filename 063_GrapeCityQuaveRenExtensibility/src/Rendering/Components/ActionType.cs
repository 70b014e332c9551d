namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Enumerate set of actions can be applied to report item.
	/// </summary>
	public enum ActionType
	{
		/// <summary>
		/// There are no actions on report item.
		/// </summary>
		None,

		/// <summary>
		/// Follow hyperlink action.
		/// </summary>
		HyperLink,

		/// <summary>
		/// Render target report.
		/// </summary>
		DrillThrough,

		/// <summary>
		/// Navigate to bookmark.
		/// </summary>
		BookmarkLink,
	}
}
