namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Defines simple array object.
    /// </summary>
	public interface IValueCollection
	{
        /// <summary>
        /// Gets the number of objects in the collection.
        /// </summary>
		int Count { get; }

        /// <summary>
        /// Gets the object by index number.
        /// </summary>
        /// <param name="index">
        /// Index number.
        /// </param>
        /// <value>
        /// Object.
        /// </value>
		 object this[int index]{ get;}
	}
}
