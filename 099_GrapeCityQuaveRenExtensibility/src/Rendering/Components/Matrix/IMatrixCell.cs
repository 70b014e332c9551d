namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix
{
	/// <summary>
	/// Defines a cell of a matrix.
	/// </summary>
	public interface IMatrixCell : IReportItemContainer
	{
		/// <summary>
		/// Gets the label of the cell.
		/// </summary>
		string CellLabel { get; }

		/// <summary>
		/// Gets the XML Data Element name.
		/// </summary>
		string DataElementName { get; }

		/// <summary>
		/// Gets the value specifying whether to include the cell in the XML output.
		/// </summary>
		DataElementOutput DataElementOutput { get; }

		/// <summary>
		/// Gets the report item of the cell.
		/// </summary>
		IReportItem ReportItem { get; }
	}
}
