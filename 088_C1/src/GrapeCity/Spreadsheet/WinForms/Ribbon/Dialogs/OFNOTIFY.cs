/*
 * Starts with an embedded NMHDR header, followed by two pointer-sized fields.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs;

internal struct OFNOTIFY
{
	public NMHDR hdr;

	public nint OPENFILENAME;

	public nint fileNameShareViolation;
}
