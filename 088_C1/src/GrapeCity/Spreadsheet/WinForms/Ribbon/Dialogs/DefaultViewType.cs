/*
 * Each value equals its FolderViewMode counterpart, with Tiles matching Title.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs;

internal enum DefaultViewType
{
	Icons = 28713,
	List = 28715,
	Details = 28716,
	Thumbnails = 28717,
	Tiles = 28718
}
