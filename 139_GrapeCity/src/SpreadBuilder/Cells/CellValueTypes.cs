namespace GrapeCity.SpreadBuilder.Cells
{
	/// <summary>
	/// Kinds of value a cell holds. OpenXmlExport indexes its table of Open XML data types by
	/// this value, so the numbers are fixed; older code names some kinds Empty, Text and Double.
	/// </summary>
	internal enum CellValueTypes : byte
	{
		Blank = 0,
		Empty = Blank,
		SharedString = 1,
		Text = SharedString,
		Number = 2,
		Double = Number,
		Boolean = 4,
		Error = 5
	}
}
