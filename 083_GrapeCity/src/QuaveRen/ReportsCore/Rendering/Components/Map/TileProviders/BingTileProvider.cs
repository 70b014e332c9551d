/*
 * Fetches map tiles from the Bing imagery web service in two steps. GetTile reads its options from
 * Settings and builds the imagery-metadata URL. TileUrlFormatProvider downloads that XML through
 * ProcessWebResponse and parses it with DeserializeXmlResponse, then turns the returned image URL
 * into a string.Format template whose {0} takes a quadkey. The tile itself is then downloaded
 * asynchronously and handed to the success callback. On both paths, HTTP protocol errors are
 * reported as BingServiceMapsKeyError.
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
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders
{
    /// <summary>
    /// Provider for Bing web service maps.
    /// Added for web maps.
    /// supports Bing 
    /// </summary>
    /// <seealso cref="T:BaseTileProvider"/>        
    [DoNotObfuscateType]
    internal class BingTileProvider : BaseTileProvider, IMapTileProvider
    {
        private const string ServiceUrlFormat = "{0}://dev.virtualearth.net/REST/v1/Imagery/Metadata/{1}?output=xml&key={2}";
        /// <summary>
        /// Every element name is qualified with this namespace through ElName, so unqualified
        /// elements in the response are not matched.
        /// </summary>
        private const string BingXmlSchema = "http://schemas.microsoft.com/search/local/ws/rest/v1";

        /// <summary>
        /// Turns the service's imagery metadata into a tile URL template; one instance serves one
        /// GetTile call.
        /// </summary>
        private class TileUrlFormatProvider
        {
            private readonly string _serviceUrl;
            private string _tileUrl;
            private readonly int _timeout;
            private readonly int _maxConnections;
            /// <summary>
            /// Cached after the first successful lookup; it stays null after a failed lookup, so
            /// the next call asks the service again.
            /// </summary>
            private ImageryMetadata _imageryMetadata;

            public TileUrlFormatProvider(string serviceUrl, int timeout)
            {
                // Rejects empty strings as well as null, both with ArgumentNullException.
                if (string.IsNullOrEmpty(serviceUrl))
                    throw new ArgumentNullException("serviceUrl");

                _serviceUrl = serviceUrl;
                _timeout = timeout;
            }

            /// <summary>
            /// Returns null when no metadata could be obtained; otherwise returns the template and
            /// also stores it in _tileUrl.
            /// </summary>
            public string GetTileUrlFormat(CultureInfo culture)
            {
                var imageryMetadata = GetImageryMetadata();
                if (imageryMetadata == null)
                    return null;

                var random = new Random();
                // The upper bound of Random.Next is exclusive, so the index ranges over 0 to
                // count-1. For subdomains t0 and t1, either one may be chosen.
                var subdomainIndex = random.Next(0, imageryMetadata.ImageUrlSubdomains.Count());

                // {quadkey} becomes "{0}" so that GetTile can insert the key with string.Format;
                // {culture} becomes a name such as "en-US".
                _tileUrl = imageryMetadata.ImageUrl
                    .Replace("{subdomain}", imageryMetadata.ImageUrlSubdomains.ElementAt(subdomainIndex))
                    .Replace("{culture}", culture.Name)
                    .Replace("{quadkey}", "{0}");

                return _tileUrl;
            }

            private ImageryMetadata GetImageryMetadata()
            {
                if (_imageryMetadata == null)
                {
                    var uri = new Uri(_serviceUrl);
                    // Yields null when a non-protocol web error occurs or the XML cannot be
                    // decoded; a protocol error throws BingServiceMapsKeyError out of this call.
                    var serviceResponse = ProcessWebResponse(uri, bytes => DeserializeXmlResponse(bytes), _timeout);
                    if (serviceResponse != null &&
                        serviceResponse.ResourceSets != null &&
                        serviceResponse.ResourceSets.Any())
                    {
                        var resourceSet = serviceResponse.ResourceSets.First();
                        if (resourceSet != null &&
                            resourceSet.Resources != null &&
                            resourceSet.Resources.Any())
                        {
                            // Only the first resource of the first set is used.
                            // DeserializeXmlResponse adds only ImageryMetadata items, so the cast
                            // succeeds whenever a resource exists.
                            _imageryMetadata = resourceSet.Resources.First() as ImageryMetadata;
                        }
                    }
                }
                return _imageryMetadata;
            }
        }

        /// <summary>
        /// Internal style set, filled from MapTileStyle by TileStyle and turned into the URL path
        /// segment by GetTileType.
        /// </summary>
        [DoNotObfuscateType]
        internal enum BingTileStyle
        {
            Road = 0,
            Aerial = 1,
            AerialWithLabels = 2
        }

        /// <summary>
        /// Bing application ID.
        /// </summary>
        private string AppId
        {
            // Null when "ApiKey" is unset; string.Format then inserts an empty key into the URL.
            get { return Settings["ApiKey"]; }
        }

        /// <summary>
        /// The timeout for getting a tile from the service (default is 5 seconds).
        /// </summary>
        private int Timeout
        {
            get
            {
                int timeout;
                // In milliseconds, because it is passed to WebRequest.Timeout; a missing or
                // non-numeric value gives 5000.
                return int.TryParse(Settings["Timeout"], out timeout) ? timeout : 5000;
            }
        }

        /// <summary>
        /// Culture name in which the service responds, [e.g. "en-US" or "fr-FR"] (if empty the default is
        /// used).
        /// </summary>
        private string Language
        {
            get { return Settings["Language"]; }
        }

        /// <summary>
        /// Indicates whether HTTPS protocol is used or not.
        /// </summary>
        private bool UseSecureConnection
        {
            get
            {
                // Convert.ToBoolean accepts "true"/"false" in any case and throws FormatException
                // for other text; an unset value means plain http.
                return !string.IsNullOrEmpty(Settings["UseSecureConnection"]) ?
                    Convert.ToBoolean(Settings["UseSecureConnection"]) : false;
            }
        }

        /// <summary>
        /// Gets or sets the style to use for the Bing tiles.
        /// </summary>
        private BingTileStyle TileStyle
        {
            get
            {
                var styleString = Settings["Style"];
                if (string.IsNullOrEmpty(styleString))
                {
                    return BingTileStyle.Road;
                }
                else
                {
                    // Enum.Parse is case-sensitive and throws ArgumentException for names not in
                    // MapTileStyle.
                    var mapTileStyle = (MapTileStyle)Enum.Parse(typeof(MapTileStyle), styleString);
                    switch (mapTileStyle)
                    {
                        case MapTileStyle.Aerial: return BingTileStyle.Aerial;
                        case MapTileStyle.AerialWithLabels: return BingTileStyle.AerialWithLabels;
                        // Any parsed style other than the two aerial ones is served as Road.
                        default: return BingTileStyle.Road;
                    }
                }
            }
        }

        /// <summary>
        /// Gets this provider settings.
        ///</summary>
        public NameValueCollection Settings { get; private set; }

        /// <summary>
        /// Default constructor.
        ///</summary>
        public BingTileProvider()
        {
            // Starts empty, so each option falls back to its default until the caller fills
            // Settings.
            Settings = new NameValueCollection();
        }

        /// <summary>
        /// The extended web client implementation.
        /// </summary>
        /// <seealso cref="T:System.Net.WebClient"/>  
        private class ExtendedWebClient : WebClient
        {
            /// <summary>
            /// The timeout for getting a tile from the service.
            /// </summary>
            private readonly int _timeout;

            /// <summary>
            /// The constructor.
            /// </summary>
            /// <param name="timeout">The timeout.</param>
            public ExtendedWebClient(int timeout)
            {
                _timeout = timeout;
            }

            /// <summary>
            /// Returns a <see cref="WebRequest"/> object for the specified resource.
            /// </summary>
            /// <param name="address">A <see cref="Uri"/> that identifies the resource to request.</param>
            /// <returns>
            /// A new <see cref="WebRequest"/> object for the specified resource.
            /// </returns>
            protected override WebRequest GetWebRequest(Uri address)
            {
                var request = base.GetWebRequest(address);
                if (request != null)
                {
                    // WebClient has no timeout of its own, so the value is applied to each request
                    // it creates.
                    request.Timeout = _timeout;
                }
                return request;
            }
        }

        /// <summary>
        /// Processes the web response.
        /// </summary>
        /// <typeparam name="T">A type of the response.</typeparam>
        /// <param name="uri">The uri</param>
        /// <param name="responseHandler">The response handler.</param>
        /// <param name="timeout">The timeout.</param>
        /// <returns>The response.</returns>
        private static T ProcessWebResponse<T>(Uri uri, Func<byte[], T> responseHandler, int timeout)
        {
            var webClient = new ExtendedWebClient(timeout);
            try
            {
                // Blocks until the whole response body is downloaded.
                var buffer = webClient.DownloadData(uri);
                return responseHandler(buffer);
            }
            catch (WebException e)
            {
                DiagContext.Data.TraceError(e.Message);
                // An HTTP error status is taken to mean a bad key. Other web failures, such as a
                // timeout, are only logged and fall through to return default. Exceptions that are
                // not WebException propagate.
                if (e.Status == WebExceptionStatus.ProtocolError)
                    throw new BingServiceMapsKeyError();
            }
            return default(T);
        }

        /// <summary>
        /// Gets the tile style for a given tile style enumeration value.
        /// </summary>
        private static string GetTileType(BingTileStyle tileStyle)
        {
            // The returned names are inserted as the imagery-set segment of the metadata URL.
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
        /// Performs an asynchronous operation to return a tile for the given tile key.
        /// If this request is blocking, the success delegate is called immediately, otherwise
        /// the success delegate is called at a later time.
        /// </summary>
        /// <param name="success">The success delegate.</param>
        /// <param name="error">The error delegate.</param>
        public void GetTile(MapTileKey tileKey, Action<IMapTile> success, Action<Exception> error)
        {
            // If Language is set but unknown, the current culture is kept.
            var culture = CultureInfo.CurrentCulture;
            if (!string.IsNullOrEmpty(Language))
            {
                try
                {
                    culture = CultureInfo.GetCultureInfo(Language);
                }
                catch (ArgumentException)
                {
                    DiagContext.Data.TraceWarning("Culture '{0}' was not recognized as a valid culture, using invariant culture instread.", Language);
                }
            }

            // The "{0}" argument survives the first format as a placeholder for the imagery type.
            var template = string.Format(ServiceUrlFormat, UseSecureConnection ? "https" : "http", "{0}", AppId);
            // A new provider is built on each call, so every GetTile call makes a fresh metadata
            // request before downloading the tile.
            var urlFormatProvider = new TileUrlFormatProvider(string.Format(template, GetTileType(TileStyle)), Timeout);
            var uriFormat = urlFormatProvider.GetTileUrlFormat(culture);
            // If the metadata lookup failed, uriFormat is null and the error callback is told.
            if (uriFormat == null)
            {
                // A failed metadata lookup goes to the error callback instead of throwing, and no
                // tile download is started.
                error(new InvalidOperationException("Tile URL format could not be resolved from imagery metadata."));
                return;
            }
            // The quadkey replaces the {0} left by GetTileUrlFormat.
            var tileUrl = string.Format(uriFormat, tileKey.ToQuadKey());
            // Success wraps the downloaded stream in a MapTile for the same key.
            WebRequestHelper.DownloadDataAsync(tileUrl, Timeout,
                stream => success(new MapTile(tileKey, stream)),
                ex =>
                {
                    if (ex is WebException)
                    {
                        var webEx = ex as WebException;
                        DiagContext.Data.TraceError(ex.Message);
                        // Mirrors ProcessWebResponse: protocol errors become
                        // BingServiceMapsKeyError, and every other failure is passed to error
                        // unchanged.
                        if (webEx.Status == WebExceptionStatus.ProtocolError)
                        {
                            error(new BingServiceMapsKeyError());
                            return;
                        }
                    }
                    error(ex);
                });
        }

        /// <summary>
        /// Minimal object model of the metadata XML, holding only the parts GetImageryMetadata
        /// reads.
        /// </summary>
        private class Response
        {
            public IList<ResourceSet> ResourceSets { get; set; }
        }

        private class ResourceSet
        {
            public IList<Resource> Resources { get; set; }
        }

        private class Resource { }

        private class ImageryMetadata : Resource
        {
            public string ImageUrl { get; set; }

            public IList<string> ImageUrlSubdomains { get; set; }
        }

        /// <summary>
        /// Returns null if parsing fails or the root is not a namespaced Response element. A
        /// missing ResourceSets or Resources element leaves that list null, while an element with
        /// no children gives an empty list.
        /// </summary>
        private static Response DeserializeXmlResponse(byte[] bytes)
        {
            try
            {
                using (var stream = new MemoryStream(bytes))
                using (var reader = XmlReader.Create(stream))
                {
                    var xDoc = XDocument.Load(reader);
                    if (xDoc.Root == null || xDoc.Root.Name != ElName("Response")) return null;

                    // Response
                    var result = new Response();
                    
                    // ResourceSets
                    var resourceSets = xDoc.Root.Elements(ElName("ResourceSets")).FirstOrDefault();
                    if (resourceSets != null)
                    {
                        result.ResourceSets = new List<ResourceSet>();
                        foreach (var resourceSetElement in resourceSets.Elements(ElName("ResourceSet")))
                        {
                            // ResourceSet
                            var resourceSet = new ResourceSet();
                            result.ResourceSets.Add(resourceSet);

                            // Resources
                            var resources = resourceSetElement.Elements(ElName("Resources")).FirstOrDefault();
                            if (resources != null)
                            {
                                resourceSet.Resources = new List<Resource>();
                                foreach (var imageryMetadataElement in resources.Elements(ElName("ImageryMetadata")))
                                {
                                    // ImageryMetadata
                                    var imageUrlElement = imageryMetadataElement.Element(ElName("ImageUrl"));
                                    var imageUrlSubdomainsElement = imageryMetadataElement.Element(ElName("ImageUrlSubdomains"));
                                    resourceSet.Resources.Add(new ImageryMetadata
                                    {
                                        ImageUrl = imageUrlElement != null ? imageUrlElement.Value : null,
                                        ImageUrlSubdomains = imageUrlSubdomainsElement != null ? imageUrlSubdomainsElement.Elements().Select(sub => sub.Value).ToList() : null
                                    });
                                }
                            }
                        }
                    }

                    return result;
                }
            }
            catch
            {
                // Any exception during loading or walking the XML is logged and turned into a null
                // result.
                DiagContext.Data.TraceError("Imagery metadata respone from Bing server could not be decoded.");
                return null;
            }
        }

        private static XName ElName(string name)
        {
            // Qualifies a local name with the Bing namespace so that Element and Elements lookups
            // match.
            return XName.Get(name, BingXmlSchema);
        }
    }
}
