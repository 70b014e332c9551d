/*
 * Z-order positions that include two negative members, so the underlying type must stay signed.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs;

internal enum ZOrderPos
{
	HWND_TOP = 0,
	HWND_BOTTOM = 1,
	HWND_TOPMOST = -1,
	HWND_NOTOPMOST = -2
}
