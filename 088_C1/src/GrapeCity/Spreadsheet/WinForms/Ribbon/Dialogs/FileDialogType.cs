/*
 * Selects an open dialog, a save dialog or none, valued 0, 1 and 2.
 */
#nullable disable

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs;

internal enum FileDialogType
{
	Open,
	Save,
	None
}
