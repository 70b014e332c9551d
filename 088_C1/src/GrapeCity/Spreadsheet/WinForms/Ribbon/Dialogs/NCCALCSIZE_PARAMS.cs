/*
 * Three RECT values and then one pointer-sized field whose size follows the process bitness.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs;

internal struct NCCALCSIZE_PARAMS
{
	public RECT rgrc1;

	public RECT rgrc2;

	public RECT rgrc3;

	public nint lppos;
}
