namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Represents a single cell of a grid.
	/// </summary>
	public interface IGridCell
	{
		/// <summary>
		/// Gets the number of rows that the cell spans.
		/// </summary>
		CellSpan RowSpan { get; }

		/// <summary>
		/// Gets The number of columns that the cell spans.
		/// </summary>
		CellSpan ColumnSpan { get; }

		/// <summary>
		/// Gets the layout area to be displayed within a cell.
		/// </summary>
		ILayoutArea Content { get; }

		/// <summary>
		/// Border styles for this cell.
		/// </summary>
		IBorders EffectiveBorders { get; }
	}
}
