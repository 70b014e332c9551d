/*
 * Contract for building link and target strings for document map entries, bookmarks, hyperlinks,
 * drillthrough actions, and the visibility and sorting toggles of layout areas. Each toggle kind
 * has a separate image-link method, and DataAttributeName supplies an attribute name to use
 * alongside these links.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
	using GrapeCity.QuaveRen.Extensibility.Layout;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

	public interface ILinkProvider
	{
		string DataAttributeName { get; }

		string DocumentMapLink(IMetadataDictionaryEntry dictionaryEntry);

		string DocumentMapTarget(string targetName);

		string BookmarkLink(IMetadataDictionaryEntry dictionaryEntry);

		string BookmarkLinkTarget(string targetName);

		string Hyperlink(IAction action);

		string DrillthroughLink(IAction action);

		string VisibilityToggleLink(ILayoutArea layoutArea);

		string VisibilityToggleImageLink(ILayoutArea layoutArea);

		string SortingToggleLink(ILayoutArea layoutArea);

		string SortingToggleImageLink(ILayoutArea layoutArea);
	}
}
