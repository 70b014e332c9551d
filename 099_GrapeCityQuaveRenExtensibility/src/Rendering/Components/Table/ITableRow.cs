using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table
{
	/// <summary>
	/// Defines a row of a table.
	/// </summary>
	public interface ITableRow
	{
		/// <summary>
		/// Gets the cells of the row.
		/// </summary>
		ITableCellCollection Cells { get; }

		/// <summary>
		/// Gets the height of the row.
		/// </summary>
		Length Height { get; }

		/// <summary>
		/// Gets a value indicating whether the row is hidden.
		/// </summary>
		bool Hidden { get; }

		/// <summary>
		/// Gets the name of the item that toggles the row.
		/// </summary>
		string ToggleItem { get; }

		/// <summary>
		/// Gets the label of the row.
		/// </summary>
		string Label { get; }
	}
}
