namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines major action types triggered by reportitems in interactive viewer.
	/// </summary>
	public enum ActionType
	{
		/// <summary>
		/// No action type defined.
		/// </summary>
		None,

		/// <summary>
		/// Open uri action type triggered.
		/// </summary>
		HyperLink,

		/// <summary>
		/// Drillthrough action type triggered.
		/// </summary>
		DrillThrough,

		/// <summary>
		/// Toc action type triggered.
		/// </summary>
		BookmarkLink
	}

	/// <summary>
	/// Defines action of the report item.
	/// </summary>
	public interface IAction
	{
		/// <summary>
		/// Gets the value of element <c>&lt;BookmarkLink&gt;</c> for this report item.
		/// </summary>
		string BookmarkLink { get; }

		/// <summary>
		/// Gets the value of element <c>&lt;HyperLink&gt;</c> for this report item.
		/// </summary>
		string HyperLink { get; }

		/// <summary>
		/// Gets the value of element &lt;Drillthrough&gt; for this report item.
		/// </summary>
		IDrillthrough Drillthrough { get; }

		/// <summary>
		/// Gets the action of this report item.
		/// </summary>
		ActionType ActionType { get; }
	}
}
