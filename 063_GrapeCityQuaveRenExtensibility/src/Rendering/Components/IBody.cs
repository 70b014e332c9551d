namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	using GrapeCity.QuaveRen.Extensibility.Definition.Components;

	/// <summary>
	/// Represents the body of a report.
	/// </summary>
	public interface IBody : IReportItemContainer
	{
		/// <summary>
		/// Gets the report containing the body.
		/// </summary>
		IReport ParentReport { get; }

		/// <summary>
		/// Gets the height of the body.
		/// </summary>
		Length Height { get; }

		/// <summary>
		/// Gets the number of columns.
		/// </summary>
		int Columns { get; }

		/// <summary>
		/// Gets the spacing between columns.
		/// </summary>
		Length ColumnSpacing { get; }

		/// <summary>
		/// Gets the style information for the body.
		/// </summary>
		IStyle Style { get; }
	}
}
