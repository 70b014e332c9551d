namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <seealso cref="T:GrapeCity.QuaveRen.Rendering.Components.Body"/>
	/// <summary>
	/// Represents a Body element that cotains the report items (reportitems) in the body section of a report.
	/// </summary>
	public interface IBody : IReportItemContainer 
	{
		/// <summary>
		/// Gets the Body height of the body section of the report.
		/// </summary>
		PageReportModel.Length Height { get; }

		/// <summary>
		/// Gets the number of columns in the body section of the report.
		/// </summary>
		int Columns { get; }

		/// <summary>
		/// Gets the width of the space between columns in the body section.
		/// </summary>
		PageReportModel.Length ColumnSpacing { get; }

		/// <summary>
		/// Gets the report item Style of the body section.
		/// </summary>
		IStyle Style { get; }
	}
}
