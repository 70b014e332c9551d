/*
 * Its members are signed ints, so the negative codes compare directly with NMHDR.code.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs;

internal enum NotifyCode
{
	MOVE = -12,
	SIZE = -804
}
