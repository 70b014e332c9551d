using System.Collections;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table
{
	/// <summary>
	/// Defines a collection of table rows.
	/// </summary>
	public interface ITableRowCollection : ICollection
	{
		/// <summary>
		/// Gets the row by index.
		/// </summary>
		ITableRow this[int index] { get; }
	}
}
