/*
 * Notification header of two pointer-sized fields and an int code; the EditorBrowsable attribute
 * hides it from editor completion.
 */
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs;

[EditorBrowsable(EditorBrowsableState.Never)]
internal struct NMHDR
{
	public nint hwndFrom;

	public nint idFrom;

	public int code;
}
