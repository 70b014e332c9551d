namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Linq;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

	/// <summary>
	/// Allows to combine several tile providers into one
	/// </summary>
	internal class CompositeTileProvider : IMapTileProviderInternal
	{
		/// <summary>
		/// List for combining tile providers
		/// </summary>
		private readonly IList<IMapTileProviderInternal> _providers;

		/// <summary>
		/// Storage for settings
		/// </summary>
		private NameValueCollection _settings;

		/// <summary>
		/// Copyright for the map displayed
		/// </summary>
		private readonly string _copyright;

		/// <summary>
		/// Initializes a new instance of the <see cref="CompositeTileProvider"/> class
		/// </summary>
		/// <param name="providers">
		/// Tile providers for combining into a list.
		/// </param>
		/// <param name="tileProviderCopyright">
		/// Copyright string.
		/// </param>
		public CompositeTileProvider(IList<IMapTileProviderInternal> providers, string tileProviderCopyright)
		{
			_providers = providers;
			_copyright = tileProviderCopyright;
		}

		public void AddHandler(IMapTileProviderInternal handler)
		{
			// Handlers added later are asked last, after the earlier providers.
			_providers.Add(handler);
		}

		/// <summary>
		/// Gets the settings.
		/// </summary>
		public NameValueCollection Settings
		{
			// Always null; nothing here assigns it.
			get { return _settings; }

			private set { _settings = value; }
		}

		/// <summary>
		/// Returns first available tile.
		/// </summary>
		/// <param name="tileKey">Tile key.</param>
		/// <returns>Map tile instance.</returns>
		public IMapTile GetTile(MapTileKey tileKey)
		{
			// Queries providers in list order and stops at the first non-null tile. It returns
			// null if none has the tile or the list is empty.
			return _providers.Select(provider => provider.GetTile(tileKey))
				.FirstOrDefault(tile => tile != null);
		}

		/// <summary>
		/// Gets the copyright.
		/// </summary>
		public string Copyright
		{
			get { return _copyright; }
		}
	}
}
