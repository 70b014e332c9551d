using System.Collections;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table
{
	/// <summary>
	/// Defines a collection of table cells.
	/// </summary>
	public interface ITableCellCollection : ICollection
	{
		/// <summary>
		/// Gets the cell by index.
		/// </summary>
		ITableCell this[int index] { get; }
	}
}
