using System.Collections;
using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Defines a collection of <see cref="IImageMapArea"/> instances.
	/// </summary>
	public abstract class ImageMapAreaCollection : CollectionBase
	{
		/// <summary>
		/// Gets or sets the <see cref="IImageMapArea">IImageMapArea</see> at the specified zero-based index in the collection.
		/// </summary>
		/// <param name="index">An integer representing the zero-based index.</param>
		/// <returns>An instance of <see cref="IImageMapArea">IImageMapArea</see> at the specified index.</returns>
		public abstract IImageMapArea this[int index] { get; set; }

		/// <summary>
		/// Adds the specified image map area instance to the collection.
		/// </summary>
		/// <param name="imageMapArea"><see cref="IImageMapArea">IImageMapArea</see> to add.</param>
		/// <returns>The index location of the added image map area.</returns>
		public abstract int Add(IImageMapArea imageMapArea);
	}
}
