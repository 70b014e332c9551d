using System.Collections;
using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Represents a collection of IImageMapArea objects which may be added to 
    /// the composite image map, available in some rendering extensions.
    /// </summary>
    public abstract class ImageMapAreaCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Adds a new image map area object to the collection.
		/// </summary>
		/// <param name="imageMapArea"><see cref="IImageMapArea"/> instance to be added.</param>
		/// <returns>Zero-based index of an added image map area.</returns>
		public abstract int Add(IImageMapArea imageMapArea);

		/// <summary>
		/// Gets or sets the image map area at the specified index.
		/// </summary>
		public abstract IImageMapArea this[int index] { get; set; }
	}
}
