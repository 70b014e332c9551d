using System.Collections;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines a list object Contents collection.
	/// </summary>
	public interface IListContentCollection : ICollection
	{
		/// <summary>
		/// Gets an <see cref="IListContent">IListContent</see> object by index number.
		/// </summary>
		/// <param name="index">
		/// Index number of the <see cref="IListContent">IListContent</see> object in the collection.
		/// </param>
		/// <value>An <see cref="IListContent">IListContent</see> object.</value>
		IListContent this[int index] {get;}
	}
}
