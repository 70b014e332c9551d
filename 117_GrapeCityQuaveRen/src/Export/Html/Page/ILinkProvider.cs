using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Html.Page
{
	/// <summary>
	/// Provides a way to provide links for Html export.
	/// </summary>
	public interface ILinkProvider
	{
		/// <summary>
		/// Returns an attribute name to use to uniquely identify an element in exported document.
		/// </summary>
		string DataAttributeName { get; }

		/// <summary>
		/// Creates a link for DocumentMapLabel.
		/// </summary>
		/// <param name="dictionaryEntry">Document map label.</param>
		/// <returns></returns>
		string DocumentMapLink(IMetadataDictionaryEntry dictionaryEntry);
		/// <summary>
		/// Creates a target name for DocumentMapLabel.
		/// </summary>
		/// <param name="targetName">Internal target name.</param>
		/// <returns></returns>
		string DocumentMapTarget(string targetName);
		/// <summary>
		/// Creates a link for Bookmark.
		/// </summary>
		/// <param name="dictionaryEntry">Bookmark.</param>
		/// <returns></returns>
		string BookmarkLink(IMetadataDictionaryEntry dictionaryEntry);
		/// <summary>
		/// Creates a target name for Bookmark
		/// </summary>
		/// <param name="targetName">Internal target name.</param>
		/// <returns></returns>
		string BookmarkLinkTarget(string targetName);
		/// <summary>
		/// Creates a link for Hyperlink.
		/// </summary>
		/// <param name="action">Hyperlink action.</param>
		/// <returns></returns>
		string Hyperlink(IAction action);
		/// <summary>
		/// Creates a link for Drill-through.
		/// </summary>
		/// <param name="action">Drill-through action.</param>
		/// <returns></returns>
		string DrillthroughLink(IAction action);
		/// <summary>
		/// Creates a link for Visibility toggles (TextBox, TablixCell).
		/// </summary>
		/// <param name="layoutArea"><see cref="ILayoutArea"/> for visibility toggle.</param>
		/// <returns></returns>
		string VisibilityToggleLink(ILayoutArea layoutArea);
		/// <summary>
		/// Creates a link for image of the Visibility toggle (TextBox, TablixCell).
		/// </summary>
		/// <param name="layoutArea"><see cref="ILayoutArea"/> for visibility toggle.</param>
		/// <returns></returns>
		string VisibilityToggleImageLink(ILayoutArea layoutArea);
		/// <summary>
		/// Creates a link for Sorting toggle.
		/// </summary>
		/// <param name="layoutArea"><see cref="ILayoutArea"/> for sorting toggle.</param>
		/// <returns></returns>
		string SortingToggleLink(ILayoutArea layoutArea);
		/// <summary>
		/// Creates a link for image of the Sorting toggle.
		/// </summary>
		/// <param name="layoutArea"><see cref="ILayoutArea"/> for sorting toggle.</param>
		/// <returns></returns>
		string SortingToggleImageLink(ILayoutArea layoutArea);
	}
}
