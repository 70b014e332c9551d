/*
 * Combinable filter bits; CWP_ALL is zero and adds no filtering when ORed in.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs;

internal enum ChildFromPointFlags
{
	CWP_ALL = 0,
	CWP_SKIPINVISIBLE = 1,
	CWP_SKIPDISABLED = 2,
	CWP_SKIPTRANSPARENT = 4
}
