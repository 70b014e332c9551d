using System.Collections;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines a BandedList object Details collection.
	/// </summary>
	public interface IDetailBandCollection : ICollection
	{
        /// <summary>
        /// Gets an <see cref="IBand">IBand</see> object by name.
        /// </summary>
        /// <param name="name">
        /// Name of the <see cref="IBand">IBand</see> object in the collection.
        /// </param>
        /// <value>
        /// An <see cref="IBand">IBand</see> object that is represented by the name.
        /// </value>
		IBand this[string name] {get;}
        /// <summary>
        /// Gets an <see cref="IBand">IBand</see> object by index number.
        /// </summary>
        /// <param name="index">
        /// Index number of the <see cref="IBand">IBand</see> object in the collection.
        /// </param>
        /// <value>
        /// An <see cref="IBand">IBand</see> object that is represented by the index number.
        /// </value>
		IBand this[int index] {get;}
	}
}
