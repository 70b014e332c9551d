using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table
{
	/// <summary>
	/// Defines a column of a table.
	/// </summary>
	public interface ITableColumn
	{
		/// <summary>
		/// Gets the width of the column.
		/// </summary>
		Length Width { get; }
	}
}
