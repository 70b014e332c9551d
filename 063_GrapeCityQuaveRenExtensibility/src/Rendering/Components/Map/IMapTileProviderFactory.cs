namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
	/// <summary>
	/// Represents a map tile provider factory.
	/// </summary>
	public interface IMapTileProviderFactory
	{
		/// <summary>
		/// Create a new provider.
		/// </summary>
		/// <param name="layer">Provider data is taken from this layer.</param>
		IMapTileProviderInternal CreateProvider(IMapTileLayer layer);
    }

	/// <summary>
	/// Provide tile data.
	/// </summary>
	public interface IMapTileProviderInternal
	{
		/// <summary>
		/// Return a tile.
		/// Can return null.
		/// </summary>
		/// <param name="key">Tile unique identifier.</param>
		IMapTile GetTile(MapTileKey key);

		/// <summary>
		/// Gets the copyright text shown with the tiles.
		/// </summary>
		string Copyright { get; }
	}
}
