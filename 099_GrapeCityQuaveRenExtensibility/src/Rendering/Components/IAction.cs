using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines an action that associated with a report item when a user clicks the item in a rendered report.
	/// </summary>
	public interface IAction
	{
		/// <summary>
		/// Gets the bookmark link that is associated with action.
		/// </summary>
		/// <value>
		/// The bookmark link associated with the action.
		/// </value>
		string BookmarkLink { get; }
		/// <summary>
		/// Gets the hyperlink address that is associated with the action.
		/// </summary>
		/// <value>
		/// A System.String that represents the URL of the hyperlink.
		/// </value>
		string HyperLink { get; }
		
        /// <summary>
		/// Gets the drill-through. If the action does not have the drill-through setting, 
        /// it will be <c>null</c>.
		/// </summary>
		/// <value>
		/// The <see cref="IDrillthrough">IDrillthrough</see> instance
        /// that represents the drill-through setting associated with the action.
		/// </value>
        IDrillthrough Drillthrough { get; }
		
        /// <summary>
		/// Gets the type of the action.
		/// </summary>
		/// <value>One of the <see cref="ActionType">ActionType</see> values.</value>
		ActionType ActionType { get; }
	}
}
