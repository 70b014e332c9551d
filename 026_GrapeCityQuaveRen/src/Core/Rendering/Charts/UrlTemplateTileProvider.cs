using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using System;
using System.Collections.Specialized;
using System.Globalization;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// The tile providers that TileProvidersManager registers beside Bing (Google, CloudMade, MapQuest,
	/// OpenStreetMap), declared in no part: written from their callers. A provider builds the tile URL
	/// from the "UrlTemplate" setting (set in the map tile configuration; no server address is built
	/// in) and downloads it with TileDownloader. The template's placeholders: {protocol} (http/https
	/// from UseSecureConnection), {x}, {y}, {z} (column, row, level), {quadkey}, {apikey}, {style},
	/// {language}. Settings keys as BingTileProvider: ApiKey, Timeout, Language, UseSecureConnection, Style.
	/// </summary>
	internal abstract class UrlTemplateTileProvider : TileProviderBase, IMapTileProvider
	{
		public NameValueCollection Settings { get; } = new NameValueCollection();

		private int Timeout => int.TryParse(Settings["Timeout"], out var timeout) ? timeout : 5000;

		private bool UseSecureConnection => !string.IsNullOrEmpty(Settings["UseSecureConnection"]) &&
											Convert.ToBoolean(Settings["UseSecureConnection"]);

		/// <summary>Builds the URL of the tile; null when no template is configured.</summary>
		public string GetTileUrl(MapTileKey tileKey)
		{
			var template = Settings["UrlTemplate"];
			if (string.IsNullOrEmpty(template))
				return null;
			return template
				.Replace("{protocol}", UseSecureConnection ? "https" : "http")
				.Replace("{x}", tileKey.Col.ToString(CultureInfo.InvariantCulture))
				.Replace("{y}", tileKey.Row.ToString(CultureInfo.InvariantCulture))
				.Replace("{z}", tileKey.LevelOfDetail.ToString(CultureInfo.InvariantCulture))
				.Replace("{quadkey}", tileKey.ToQuadKey())
				.Replace("{apikey}", Uri.EscapeDataString(Settings["ApiKey"] ?? string.Empty))
				.Replace("{style}", Settings["Style"] ?? MapTileStyle.Road.ToString())
				.Replace("{language}", Settings["Language"] ?? string.Empty);
		}

		public void GetTile(MapTileKey tileKey, Action<IMapTile> success, Action<Exception> error)
		{
			var url = GetTileUrl(tileKey);
			if (url == null)
			{
				error(new InvalidOperationException(GetType().Name + ": no UrlTemplate setting is configured."));
				return;
			}
			TileDownloader.DownloadDataAsync(url, Timeout,
				(stream, contentType) => success(new EmbeddedMapTile(tileKey, new ImageInfo(stream, contentType))), error, null);
		}
	}

	internal sealed class GoogleTileProvider : UrlTemplateTileProvider { }

	internal sealed class CloudMadeTileProvider : UrlTemplateTileProvider { }

	internal sealed class MapQuestTileProvider : UrlTemplateTileProvider { }

	internal sealed class OpenStreetMapTileProvider : UrlTemplateTileProvider { }
}
