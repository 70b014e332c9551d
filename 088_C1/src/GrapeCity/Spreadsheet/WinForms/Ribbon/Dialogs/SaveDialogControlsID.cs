/*
 * Here ComboFileName is 1001, unlike OpenDialogControlsID's value of 1148.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs;

internal enum SaveDialogControlsID
{
	ButtonCancel = 2,
	ButtonSave = 1,
	ComboFileName = 1001
}
