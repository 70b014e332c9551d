namespace GrapeCity.QuaveRen.Layout.GridStructs
{
	/// <summary>
	/// Whether a grid element list holds the cells of a row or the rows of a column.
	/// </summary>
	internal enum GridDirection
	{
		Row,
		Column
	}
}
