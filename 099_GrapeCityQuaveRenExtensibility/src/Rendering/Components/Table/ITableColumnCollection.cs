using System.Collections;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table
{
	/// <summary>
	/// Defines a collection of table columns.
	/// </summary>
	public interface ITableColumnCollection : ICollection
	{
		/// <summary>
		/// Gets the column by index.
		/// </summary>
		ITableColumn this[int index] { get; }
	}
}
