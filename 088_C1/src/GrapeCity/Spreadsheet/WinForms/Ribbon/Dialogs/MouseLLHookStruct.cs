/*
 * A PointStruct followed by four 32-bit integers, all in sequential layout.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs;

internal struct MouseLLHookStruct
{
	public PointStruct Point;

	public int MouseData;

	public int Flags;

	public int Time;

	public int ExtraInfo;
}
