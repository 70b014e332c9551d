/*
 * Fetches Bing map tiles in two network steps. The Settings values build an imagery-metadata
 * request, which is downloaded synchronously and parsed from XML into a tile URL template. The
 * tile's quadkey is then put into that template and the image is downloaded asynchronously. HTTP
 * protocol errors become BingServiceMapsKeyError: the metadata step throws it, while the tile step
 * passes it to the error callback. A new TileUrlFormatProvider is built on every GetTile call, so
 * its cached metadata lasts for one tile only.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders
{
	internal class BingTileProvider : BaseTileProvider, IMapTileProvider
	{
		internal enum BingTileStyle
		{
			Road,
			Aerial,
			AerialWithLabels
		}

		#region Nested classes

		/// <summary>
		/// Represents web download page with configurable timeout
		/// </summary>
		private class ExtendedWebClient : WebClient
		{
			/// <summary>
			/// Milliseconds, applied to every request this client creates.
			/// </summary>
			private readonly int _timeout;

			public ExtendedWebClient(int timeout)
			{
				_timeout = timeout;
			}

			/// <summary>
			/// Applying the timeout here makes DownloadData honour it on each request this client
			/// makes.
			/// </summary>
			protected override WebRequest GetWebRequest(Uri address)
			{
				var webRequest = base.GetWebRequest(address);
				if (webRequest != null)
					webRequest.Timeout = _timeout;
				return webRequest;
			}
		}

		private class TileUrlFormatProvider
		{
			private readonly string _serviceUrl;
			private string _tileUrl;
			private readonly int _timeout;
			/// <summary>
			/// Filled by the first lookup that finds metadata; it stays null after a failed lookup,
			/// so the next call tries the service again.
			/// </summary>
			private ImageryMetadata _imageryMetadata;

			public TileUrlFormatProvider(string serviceUrl, int timeout)
			{
				if (string.IsNullOrEmpty(serviceUrl))
					throw new ArgumentNullException("serviceUrl");
				_serviceUrl = serviceUrl;
				_timeout = timeout;
			}

			public string GetTileUrlFormat(CultureInfo culture)
			{
				ImageryMetadata imageryMetadata = GetImageryMetadata();
				if (imageryMetadata == null) return null;
				// Picks a subdomain at random: with three subdomains, Next(0, 3) gives index 0, 1
				// or 2.
				int index = new Random().Next(0, imageryMetadata.ImageUrlSubdomains.Count());
				// {quadkey} becomes {0} so that GetTile can insert the quadkey with string.Format.
				_tileUrl = imageryMetadata.ImageUrl
					.Replace("{subdomain}", imageryMetadata.ImageUrlSubdomains.ElementAt(index))
					.Replace("{culture}", culture.Name)
					.Replace("{quadkey}", "{0}");
				return _tileUrl;
			}

			private ImageryMetadata GetImageryMetadata()
			{
				if (_imageryMetadata == null)
				{
					// This may throw BingServiceMapsKeyError; other web errors and unparsable
					// replies give null.
					Response response = ProcessWebResponse(new Uri(_serviceUrl), DeserializeXmlResponse, _timeout);
					// Only the first resource of the first resource set is used.
					if (response != null && response.ResourceSets!=null && response.ResourceSets.Any())
					{
						ResourceSet resourceSet = response.ResourceSets.First();
						if (resourceSet != null && resourceSet.Resources!=null && resourceSet.Resources.Any())
							_imageryMetadata = resourceSet.Resources.First() as ImageryMetadata;
					}
				}

				return _imageryMetadata;
			}
		}

		/// <summary>
		/// Represents a resource of the Bing service.
		/// </summary>
		class Resource
		{
		}

		/// <summary>
		/// Represents a set of resources returned from the Bing service.
		/// </summary>
		class ResourceSet
		{
		    public IList<Resource> Resources { get; set; }
		}

		/// <summary>
		/// Represents the base response of the Bing service.
		/// </summary>
		class Response
		{
		    public IList<ResourceSet> ResourceSets { get; set; }
		}

		/// <summary>
		/// Represents the imagery metadata returned from the Bing service.
		/// </summary>
		class ImageryMetadata : Resource
		{
		    public string ImageUrl { get; set; }
		    public IList<string> ImageUrlSubdomains { get; set; }
		}

		#endregion

		/// <summary>
		/// Placeholders are {0} for the scheme, {1} for the imagery type and {2} for the key.
		/// </summary>
		const string ServiceUrlFormat = "{0}://dev.virtualearth.net/REST/v1/Imagery/Metadata/{1}?output=xml&key={2}";
		/// <summary>
		/// Namespace of every element in the metadata reply; ElName qualifies names with it.
		/// </summary>
		const string BingXmlSchema = "http://schemas.microsoft.com/search/local/ws/rest/v1";

		string AppId => Settings["ApiKey"];

		int Timeout
		{
			get
			{
				int timeout;
				// A missing or non-integer value falls back to 5000 ms.
				return int.TryParse(Settings["Timeout"], out timeout) ? timeout : 5000;
			}
		}

		string Language => Settings["Language"];

		/// <summary>
		/// Missing or empty means false; any text other than "true" or "false" (case-insensitive)
		/// makes Convert.ToBoolean throw FormatException.
		/// </summary>
		bool UseSecureConnection => !string.IsNullOrEmpty(Settings["UseSecureConnection"]) && Convert.ToBoolean(Settings["UseSecureConnection"]);

		BingTileStyle TileStyle
		{
			get
			{
				string style = Settings["Style"];
				if (string.IsNullOrEmpty(style))
					return BingTileStyle.Road;
				// Enum.Parse is case-sensitive and throws ArgumentException for an unknown name.
				// Aerial maps to Aerial, Hybrid to AerialWithLabels, and any other member to Road.
				switch ((MapTileStyle)Enum.Parse(typeof(MapTileStyle), style))
				{
					case MapTileStyle.Aerial:
						return BingTileStyle.Aerial;
					case MapTileStyle.Hybrid:
						return BingTileStyle.AerialWithLabels;
					default:
						return BingTileStyle.Road;
				}
			}
		}

		public BingTileProvider()
		{
			// Starts empty, so every setting uses its fallback until a caller adds keys.
			Settings = new NameValueCollection();
		}

		/// <summary>
		/// Downloads synchronously and passes the bytes to the handler. An HTTP error status
		/// becomes BingServiceMapsKeyError. Other WebExceptions, such as timeouts, are swallowed
		/// and default(T) is returned. Exceptions of any other type propagate.
		/// </summary>
		private static T ProcessWebResponse<T>(Uri uri, Func<byte[], T> responseHandler, int timeout)
		{
			ExtendedWebClient webClient = new ExtendedWebClient(timeout);
			try
			{
				var bytes = webClient.DownloadData(uri);
				return responseHandler(bytes);
			}
			catch (WebException e)
			{
				if (e.Status == WebExceptionStatus.ProtocolError)
				{
					throw new BingServiceMapsKeyError();
				}
			}

			return default(T);
		}

		private static string GetTileType(BingTileStyle tileStyle)
		{
			switch (tileStyle)
			{
				case BingTileStyle.Aerial:
					return "Aerial";
				case BingTileStyle.AerialWithLabels:
					return "AerialWithLabels";
				default:
					return "Road";
			}
		}

		/// <summary>
		/// Returns null when the root is not a Bing Response or when reading fails in any way.
		/// Otherwise the lists stay null wherever their elements are absent, and only
		/// ImageryMetadata resources are read.
		/// </summary>
		private static Response DeserializeXmlResponse(byte[] bytes)
		{
			try
			{
				using (MemoryStream stream = new MemoryStream(bytes))
				using (XmlReader reader = XmlReader.Create(stream))
				{
					XDocument document = XDocument.Load(reader);
					if (document.Root == null || document.Root.Name != ElName("Response")) return null;
					Response response=new Response();
					var resourceSetsEl = document.Root.Elements(ElName("ResourceSets")).FirstOrDefault();
					if (resourceSetsEl != null)
					{
						response.ResourceSets = new List<ResourceSet>();
						foreach (var resourceSetEl in resourceSetsEl.Elements(ElName("ResourceSet")))
						{
							var resourceSet = new ResourceSet();
							response.ResourceSets.Add(resourceSet);
							var resourcesEl = resourceSetEl.Elements(ElName("Resources")).FirstOrDefault();
							if (resourcesEl != null)
							{
								resourceSet.Resources = new List<Resource>();
								foreach (var resourceEl in resourcesEl.Elements(ElName("ImageryMetadata")))
								{
									var imageUrlEl = resourceEl.Element(ElName("ImageUrl"));
									var imageUrlSubdomainsEl = resourceEl.Element(ElName("ImageUrlSubdomains"));
									// A missing ImageUrl or ImageUrlSubdomains element leaves that
									// property null; each subdomain is the text of one child
									// element.
									resourceSet.Resources.Add(new ImageryMetadata
									{
										ImageUrl = imageUrlEl != null ? imageUrlEl.Value : null,
										ImageUrlSubdomains = imageUrlSubdomainsEl != null ? imageUrlSubdomainsEl.Elements().Select(sub => sub.Value).ToList() : null
									});
								}
							}
						}
					}

					return response;
				}
			}
			catch
			{
				return null;
			}
		}

		private static XName ElName(string name)
		{
			return XName.Get(name, BingXmlSchema);
		}
		
		public NameValueCollection Settings { get; private set; }

        public void GetTile(MapTileKey tileKey, Action<IMapTile> success, Action<Exception> error)
        {
            // An unknown Language name throws a subclass of ArgumentException, which is ignored
            // here, so the current culture is kept.
            var cultureInfo = CultureInfo.CurrentCulture;
            if (!string.IsNullOrEmpty(Language))
            {
                try
                {
                    cultureInfo = CultureInfo.GetCultureInfo(Language);
                }
                catch (ArgumentException)
                {
                }
            }
            // The format runs in two passes. The first fills in the scheme and the key and keeps
            // "{0}" in place. The second puts the imagery type into that slot.
            var tileUrlFormatProvider = new TileUrlFormatProvider(string.Format(string.Format(ServiceUrlFormat, UseSecureConnection ? "https" : "http", "{0}", AppId), GetTileType(TileStyle)), Timeout);
            // A protocol error here throws straight out of GetTile instead of reaching the error
            // callback.
            var tileUrlFormat = tileUrlFormatProvider.GetTileUrlFormat(cultureInfo);
            // Null means the metadata request failed without a protocol error, or the reply held
            // no imagery metadata.
            if (tileUrlFormat == null)
            {
                error(new InvalidOperationException("Tile URL format could not be resolved from imagery metadata."));
                return;
            }
            // Success wraps the downloaded stream and its content type in a MapTile for the
            // requested key.
            WebRequestHelper.DownloadDataAsync(string.Format(tileUrlFormat, tileKey.ToQuadKey()), Timeout, (stream, contentType) =>
                success(new MapTile(tileKey, new GrapeCity.QuaveRen.Extensibility.Rendering.ImageInfo(stream, contentType))), e =>
                {
                    // Only HTTP protocol errors are mapped to the key error; every other failure
                    // is passed on unchanged.
                    if (e is WebException && ((WebException) e).Status == WebExceptionStatus.ProtocolError)
                        error(new BingServiceMapsKeyError());
                    else error(e);
                });
        }
    }
}
