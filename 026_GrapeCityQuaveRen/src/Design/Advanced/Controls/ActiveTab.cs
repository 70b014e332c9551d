/*
 * Names the designer tab that is active, or None when no tab is.
 */
namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
	internal enum ActiveTab
	{
		None,
		PropertyGrid,
		LayersEditor,
		LibraryEditor,
		ReportExplorer,
		GroupsEditor
	}
}
