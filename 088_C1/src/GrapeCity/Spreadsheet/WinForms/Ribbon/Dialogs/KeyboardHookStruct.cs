/*
 * Five consecutive 32-bit fields in default sequential layout, so their order fixes the memory
 * shape.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs;

internal struct KeyboardHookStruct
{
	public int VirtualKeyCode;

	public int ScanCode;

	public int Flags;

	public int Time;

	public int ExtraInfo;
}
