/*
 * Five PointStruct fields in default sequential layout, so reordering them changes the struct's
 * memory shape.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs;

internal struct MINMAXINFO
{
	public PointStruct ptReserved;

	public PointStruct ptMaxSize;

	public PointStruct ptMaxPosition;

	public PointStruct ptMinTrackSize;

	public PointStruct ptMaxTrackSize;
}
