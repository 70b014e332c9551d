namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
	using System;
	using System.Collections.Specialized;

	/// <summary>
	/// Represent a component that should return tiles.
	/// </summary>
	public interface IMapTileProvider
	{
		/// <summary>
		/// Gets provider specific settings defined by user.
		/// </summary>
		NameValueCollection Settings { get; }
        
		/// <summary>
		/// Method to request a tile by the map.
		/// </summary>
		/// <param name="key">Tile unique identifier.</param>
		/// <param name="success">Success callback.</param>
		/// <param name="error">Error callback.</param>
		void GetTile(MapTileKey key, Action<IMapTile> success, Action<Exception> error);

		/// <summary>
		/// Gets a copyright text required by the provider terms of use.
		/// </summary>
		string Copyright { get; }
	}
}
