using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Svg.Page
{
	/// <summary>
	/// Gives the links the SVG export writes for bookmarks, hyperlinks, drill-throughs and toggles.
	/// Written from its callers (the SVG interactivity renderer and generator) and its default
	/// implementation.
	/// </summary>
	public interface ILinkProvider
	{
		string BookmarkLink(string id, int pageNumber);

		string BookmarkLinkTarget(string targetName);

		string Hyperlink(string link);

		string DrillthroughLink(string reportName, DrillthroughParameter[] parameters);

		string VisibilityToggleLink(string toggleUrl);

		string SortingToggleLink(string sortUrl);
	}

	/// <summary>
	/// A link provider that gives one link for the viewer's interactive keys (toggles, sorting).
	/// </summary>
	public interface IInteractiveLinkProvider
	{
		string GetInteractiveLink(string[] keys);
	}
}
