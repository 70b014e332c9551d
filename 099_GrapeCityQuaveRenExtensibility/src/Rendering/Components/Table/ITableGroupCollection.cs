using System.Collections;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table
{
	/// <summary>
	/// Defines a collection of table groups.
	/// </summary>
	public interface ITableGroupCollection : ICollection
	{
		/// <summary>
		/// Gets the group by index.
		/// </summary>
		ITableGroup this[int index] { get; }
	}
}
