/*
 * Fetches Bing Maps tiles in two steps. A metadata request for the chosen imagery style returns an
 * image URL template and a list of subdomains. That template, filled with a random subdomain, the
 * culture name and the tile's quadkey, gives the URL that TileDownloader fetches asynchronously.
 * Settings supplies the key, timeout, language, secure-connection flag and style, and each is read
 * again on every access. An HTTP protocol error in the metadata request is thrown from GetTile as
 * TileRequestException, while one in the tile download reaches the error callback as
 * TileRequestException.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class BingTileProvider : TileProviderBase, IMapTileProvider
	{
		/// <summary>
		/// {0} is the scheme, {1} the imagery style name and {2} the API key; GetTile fills {1} in
		/// a second formatting pass.
		/// </summary>
		private const string ServiceUrlFormatTemplate = "{0}://dev.virtualearth.net/REST/v1/Imagery/Metadata/{1}?output=xml&key={2}";
		/// <summary>
		/// Namespace of every element in the metadata XML; XmlNs pairs element names with it, so
		/// elements in any other namespace are not matched.
		/// </summary>
		private const string V1Xmlns = "http://schemas.microsoft.com/search/local/ws/rest/v1";
		internal enum BingTileStyle 
		{ 
			Road, 
			Aerial, 
			AerialWithLabels
		}

		private NameValueCollection _settings;

		public NameValueCollection Settings
		{
			get => _settings;
			private set => _settings = value;
		}

		private string ApiKey => Settings["ApiKey"];

		/// <summary>
		/// Milliseconds, used for both the metadata request and the tile download; a missing or
		/// non-numeric setting such as "abc" gives 5000.
		/// </summary>
		private int Timeout
		{
			get
			{
				if (!int.TryParse(Settings["Timeout"], out var timeout))
				{
					return 5000;
				}
				return timeout;
			}
		}

		private string Language => Settings["Language"];

		/// <summary>
		/// An empty or missing value means false; any other value goes to Convert.ToBoolean, which
		/// throws FormatException for text other than true or false.
		/// </summary>
		private bool UseSecureConnection => !string.IsNullOrEmpty(Settings["UseSecureConnection"]) &&
											Convert.ToBoolean(Settings["UseSecureConnection"]);

		/// <summary>
		/// The setting is parsed as a MapTileStyle name, and Enum.Parse throws on an unknown name;
		/// Aerial maps to Aerial, Hybrid to AerialWithLabels, and anything else to Road.
		/// </summary>
		private BingTileStyle Style
		{
			get
			{
				var style = Settings["Style"];
				if (string.IsNullOrEmpty(style))
				{
					return BingTileStyle.Road;
				}

				var tileStyle = (MapTileStyle)Enum.Parse(typeof(MapTileStyle), style);

				if (tileStyle == MapTileStyle.Aerial)
				{
					return BingTileStyle.Aerial;
				}
				if (tileStyle == MapTileStyle.Hybrid)
				{
					return BingTileStyle.AerialWithLabels;
				}

				return BingTileStyle.Road;
			}
		}

		public BingTileProvider()
		{
			Settings = new NameValueCollection();
		}

		/// <summary>
		/// A WebException with ProtocolError status (an HTTP error response) becomes
		/// TileRequestException; any other WebException, such as a timeout, is traced and yields
		/// default(T), which GetProvider treats as no metadata.
		/// </summary>
		private static T RequestData<T>(Uri uri, Func<byte[], T> responseHandler, int timeout)
		{
			var request = new TimeoutWebClient(timeout);
			try
			{
				var data = request.DownloadData(uri);
				return responseHandler(data);
			}
			catch (System.Net.WebException we)
			{
				Trace.TraceError(we.Message);
				if (we.Status == WebExceptionStatus.ProtocolError)
				{
					throw new TileRequestException();
				}
			}
			return default(T);
		}

		private static string GetTileStyleName(BingTileStyle tileStyle)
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

		public void GetTile(MapTileKey tileKey, Action<IMapTile> success, Action<Exception> error)
		{
			// Language replaces the current culture only when GetCultureInfo recognises it.
			var culture = System.Globalization.CultureInfo.CurrentCulture;
			if (!string.IsNullOrEmpty(Language))
			{
				try
				{
					culture = System.Globalization.CultureInfo.GetCultureInfo(Language);
				}
				catch (ArgumentException)
				{
					Trace.TraceWarning(
						"Culture '{0}' was not recognized as a valid culture, using invariant culture instread.",
						Language);
				}
			}
			
			// {0} is written back literally so the style can be inserted next, e.g. "https",
			// "{0}", "k" gives .../Metadata/{0}?output=xml&key=k, which then becomes
			// .../Metadata/Road?....
			var serviceUrl = string.Format(ServiceUrlFormatTemplate, UseSecureConnection ? "https" : "http", "{0}", ApiKey);
			
			// A new resolver is created on every call, so its cached metadata lasts only for this
			// tile and each tile costs one metadata request.
			var serviceClient = new BingTileUrlResolver(string.Format(serviceUrl, GetTileStyleName(Style)), Timeout);
			
			var urlFormat = serviceClient.GetTileUrlFormat(culture);
			// Null means the metadata request failed, could not be parsed, or held no
			// ImageryMetadata resource.
			if (urlFormat == null)
			{
				error(new InvalidOperationException("Tile URL format could not be resolved from imagery metadata."));
				return;
			}
			var tileUrl = string.Format(urlFormat, tileKey.ToQuadKey());
			TileDownloader.DownloadDataAsync(tileUrl, Timeout,
				(stream, contentType) => success(new EmbeddedMapTile(tileKey, new ImageInfo(stream, contentType))), ProcessResponseError, null);

			// Download error callback: protocol errors become TileRequestException, and every
			// other exception is passed on unchanged.
			void ProcessResponseError(Exception e)
			{
				if (e is System.Net.WebException exc)
				{
					Trace.TraceError(e.Message);
					if (exc.Status == WebExceptionStatus.ProtocolError)
					{
						error(new TileRequestException());
						return;
					}
				}

				error(e);
			}
		}

		private class BingTileUrlResolver
		{
			private readonly string _serviceUrl;
			private string _urlFormat;
			private readonly int _timeout;
			private ImageryResource _provider;

			public BingTileUrlResolver(string serviceUrl, int timeout)
			{
				if (string.IsNullOrEmpty(serviceUrl))
				{
					throw new ArgumentNullException(nameof(serviceUrl));
				}

				_serviceUrl = serviceUrl;
				_timeout = timeout;
			}
			
			public string GetTileUrlFormat(System.Globalization.CultureInfo culture)
			{
				var provider = GetProvider();
				if (provider == null)
				{
					return null;
				}

				// With four subdomains, Next(0, 4) yields an index from 0 to 3, so tiles are
				// spread over the hosts.
				var subdomainLength = provider.ImageUrlSubdomains.Count();
				var subdomainNumber = new Random().Next(0, subdomainLength);
                // {quadkey} becomes {0} so that GetTile can insert the quadkey with string.Format.
                _urlFormat = provider.ImageUrl
						.Replace("{subdomain}", provider.ImageUrlSubdomains.ElementAt(subdomainNumber))
						.Replace("{culture}", culture.Name)
						.Replace("{quadkey}", "{0}");

				return _urlFormat;
			}

			/// <summary>
			/// Only a non-null result is cached, so a failed request is tried again on the next
			/// call. Only the first resource of the first resource set is used.
			/// </summary>
			private ImageryResource GetProvider()
			{
				if (_provider == null)
				{
					var responseModel = RequestData(new Uri(_serviceUrl), ParseResponse, _timeout);
					
					if (responseModel?.ResourceSets?.Any() == true)
					{
						var firstResourceSet = responseModel.ResourceSets.First();
						if (firstResourceSet?.Resources?.Any() == true)
						{
							_provider = firstResourceSet.Resources.First() as ImageryResource;
						}
					}
				}

				return _provider;
			}

			#region LINQ to XML

			/// <summary>
			/// Returns null when the root is not Response in the v1 namespace or when reading
			/// throws. A missing ResourceSets or Resources element leaves that list null, and only
			/// ImageryMetadata children become resources.
			/// </summary>
			private static ImageryMetadataResponse ParseResponse(byte[] bytes)
			{
				try
				{
					using (var memoryStream = new System.IO.MemoryStream(bytes))
					using (var xmlReader = XmlReader.Create(memoryStream))
					{
						var xDocument = XDocument.Load(xmlReader);
						if (xDocument.Root == null || xDocument.Root.Name != XmlNs("Response"))
						{
							return null;
						}

						var serviceModel = new ImageryMetadataResponse();

						var resourceSetsElement = xDocument.Root.Elements(XmlNs("ResourceSets")).FirstOrDefault();
						if (resourceSetsElement != null)
						{
							serviceModel.ResourceSets = new List<ResourceSet>();

							foreach (var resourceSetElement in resourceSetsElement.Elements(XmlNs("ResourceSet")))
							{
								var resourceSet = new ResourceSet();
								serviceModel.ResourceSets.Add(resourceSet);

								var resourcesElement = resourceSetElement.Elements(XmlNs("Resources")).FirstOrDefault();
								if (resourcesElement != null)
								{
									resourceSet.Resources = new List<ImageryResourceBase>();

									foreach (var imageryMetadataElement in resourcesElement.Elements(XmlNs("ImageryMetadata")))
									{
										var imageUrlElement = imageryMetadataElement.Element(XmlNs("ImageUrl"));
										var imageUrlSubdomainsElement = imageryMetadataElement.Element(XmlNs("ImageUrlSubdomains"));

										resourceSet.Resources.Add(new ImageryResource
										{
											ImageUrl = imageUrlElement?.Value,
											ImageUrlSubdomains = imageUrlSubdomainsElement?.Elements().Select(sub => sub.Value).ToList()
										});
									}
								}
							}
						}

						return serviceModel;
					}
				}
				catch
				{
					Trace.TraceError("Imagery metadata respone from Bing server could not be decoded.");
					return null;
				}
			}

			private static XName XmlNs(string name) => XName.Get(name, V1Xmlns);

			#endregion

			private class ImageryResourceBase { }

			private class ImageryResource : ImageryResourceBase
			{
				public string ImageUrl { get; set; }

				public IList<string> ImageUrlSubdomains { get; set; }
			}

			private class ResourceSet 
			{
				public IList<ImageryResourceBase> Resources { get; set; }
			}

			private class ImageryMetadataResponse 
			{
				public IList<ResourceSet> ResourceSets { get; set; }
			}
		}

		/// <summary>
		/// WebClient has no timeout property, so GetWebRequest sets Timeout (in milliseconds) on
		/// each request it creates.
		/// </summary>
		private class TimeoutWebClient : WebClient
		{
			private readonly int _timeout;

			public TimeoutWebClient(int timeout)
			{
				_timeout = timeout;
			}

			protected override WebRequest GetWebRequest(Uri address)
			{
				var request = base.GetWebRequest(address);
				if (request != null)
				{
					request.Timeout = _timeout;
				}
				return request;
			}
		}
	}
}
