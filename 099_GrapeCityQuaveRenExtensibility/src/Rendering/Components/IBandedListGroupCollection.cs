using System.Collections;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines a Banded List's Group collection.
	/// </summary>
	public interface IBandedListGroupCollection : ICollection
	{
		/// <summary>
		/// Gets an <see cref="IBandedListGroup">IBandedListGroup</see> object by name.
		/// </summary>
		/// <param name="name">
		/// Name of the <see cref="IBandedListGroup">IBandedListGroup</see> object in the collection.
		/// </param>
		/// <value>
		/// An <see cref="IBandedListGroup">IBandedListGroup</see> object that is represented by the name.
		/// </value>
		IBandedListGroup this[string name] {get;}

		/// <summary>
        /// Gets an <see cref="IBandedListGroup">IBandedListGroup</see> object by index number.
		/// </summary>
		/// <param name="index">
		/// Index number of the <see cref="IBandedListGroup">IBandedListGroup</see> object in the collection.
		/// </param>
		/// <value>
		/// An <see cref="IBandedListGroup">IBandedListGroup</see> object that is represented by the index number.
		/// </value>
		IBandedListGroup this[int index] {get;}
	}
}
