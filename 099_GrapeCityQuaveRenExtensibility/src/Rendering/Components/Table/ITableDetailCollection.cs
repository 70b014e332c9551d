using System.Collections;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table
{
	/// <summary>
	/// Defines a collection of table details.
	/// </summary>
	public interface ITableDetailCollection : ICollection
	{
		/// <summary>
		/// Gets the detail by index.
		/// </summary>
		ITableDetail this[int index] { get; }
	}
}
