/*
 * Folder view codes that fill the contiguous range 28712 to 28719, one per member.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs;

internal enum FolderViewMode
{
	Default = 28712,
	Icon = 28713,
	SmallIcon = 28714,
	List = 28715,
	Details = 28716,
	Thumbnails = 28717,
	Title = 28718,
	Thumbstrip = 28719
}
