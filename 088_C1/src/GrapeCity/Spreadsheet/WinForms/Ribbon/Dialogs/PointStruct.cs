namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs;

/// <summary>
/// The Win32 POINT as the dialogs' native structures (MINMAXINFO, MouseLLHookStruct) and messages carry it.
/// </summary>
internal struct PointStruct
{
	public int x;

	public int y;

	public PointStruct(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
}
