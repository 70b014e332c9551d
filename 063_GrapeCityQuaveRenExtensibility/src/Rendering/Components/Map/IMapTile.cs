using System.IO;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
	/// <summary>
	/// Represent a map tile item used in tiled layers.
	/// </summary>
	public interface IMapTile
    {
		/// <summary>
		/// Gets a unique tile identifier.
		/// </summary>
		MapTileKey Id { get; }

		/// <summary>
		/// Gets tile image.
		/// </summary>
		ImageInfo Image { get; }
	}
}
