namespace Infragistics.Documents.Excel.Serialization
{
	/// <summary>
	/// The filter of a table column, by the column's index, for the table records (FEAT11, FEAT12)
	/// that save it. The table model holds no column filters yet, so the save manager hands the
	/// records an empty list of them.
	/// </summary>
	internal sealed class TableColumnFilterData
	{
	}
}
