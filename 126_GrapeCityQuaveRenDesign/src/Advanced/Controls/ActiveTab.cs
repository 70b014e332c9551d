/*
 * Three states for the active pane; None means no pane is active.
 */
namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
	internal enum ActiveTab
	{
		None,
		PropertyGrid,
		LibraryEditor
	}
}
