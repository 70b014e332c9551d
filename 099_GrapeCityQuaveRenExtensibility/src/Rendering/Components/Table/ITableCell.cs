namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table
{
	/// <summary>
	/// Defines a cell of a table.
	/// </summary>
	public interface ITableCell : IReportItemContainer
	{
		/// <summary>
		/// Gets the number of columns the cell spans.
		/// </summary>
		int ColSpan { get; }

		/// <summary>
		/// Gets the index of the column the cell starts at.
		/// </summary>
		int StartColumn { get; }

		/// <summary>
		/// Gets the row of the cell.
		/// </summary>
		ITableRow ParentRow { get; }
	}
}
