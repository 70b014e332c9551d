/*
 * Helpers for the REST handlers: splitting comma-separated id lists, reading query parameters from
 * raw URLs, and fetching cached content. A cache lookup builds a key from the Salt and Name
 * parameters and asks the controller for the cache entry. It then reads that entry's metadata XML
 * to open a channel to the service it describes and fetches the value through that channel. The
 * returned stream is wrapped so that closing it also closes the channel. The assembly version
 * string is computed once and reused.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text;
using System.Xml;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.Remoting;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.Remoting.Runner;
using TeslaDb.Common;
using TeslaDb.Server;
using Microsoft.Owin;
using HttpUtility=System.Web.HttpUtility;

namespace QuaveRen.Server.RestApi
{
    internal static class RestApiTools
    {
        /// <summary>
        /// Parses comma separated string of identifiers
        /// </summary>
        internal static DocumentId[] ParseQueryIds(string input)
        {
            // Null, empty or whitespace input gives null rather than an empty array; otherwise
            // entries are trimmed and blanks dropped, e.g. " a, ,b," gives [a, b].
            if (input.IsNullOrWhiteSpace())
                return null;

            return input.Split(',')
                .Select(a => a.Trim())
                .Where(a => a.Length > 0)
                .Select(a => (DocumentId)a).ToArray();
        }

        /// <summary>
        /// Gets cache item by Url. Salt and name should be specified in Url via queryString params -  Url?Salt=X&Name=Y
        /// </summary>
        internal static CacheValue GetCacheItem(IControllerService controller, string url, long startPosition = 0, int length = 0)
        {
            // A URL without a Salt parameter yields no key, so null is returned without contacting
            // the controller.
            var key = CreateCacheKeyFromUrl(url);

            if (key == null)
                return null;

            return GetCacheItemByKey(controller, key, startPosition, length);
        }

        /// <summary>
        /// Gets cache item by Salt and name.
        /// </summary>
        internal static CacheValue GetCacheItemByName(IControllerService controller, string cacheSalt, string name, long startPosition = 0, int length = 0)
        {
            // Uses the same "salt\name" key format that CreateCacheKeyFromUrl builds.
            var key = cacheSalt + "\\" + name;
            return GetCacheItemByKey(controller, key, startPosition, length);
        }

        internal static Stream GetItemFromCache(IControllerService controller, string url)
        {
            // Null when nothing is cached; the caller owns the returned stream, and closing it
            // releases the channel behind it.
            return GetCacheItem(controller, url)?.Value;
        }
        internal static CacheValue GetCacheItemByKey(IControllerService controller, string key, long startPosition = 0, int length = 0)
        {
            Cache cacheItem = controller.LookupCache(key);

            // Both a missing entry and one carrying a NonExistentKey value count as not cached.
            if (cacheItem is null || !string.IsNullOrEmpty(cacheItem.NonExistentKey))
            {
                return null;
            }

            using (var stringReader = new MemoryStream(Encoding.UTF8.GetBytes(cacheItem.MetaData)))
            using (var reader = XmlReader.Create(stringReader))
            {
                var importer = new WsdlImporter(MetadataSet.ReadFrom(reader));

                // Only the first endpoint in the metadata is used; First throws if the metadata
                // lists none.
                var serviceEndpoint = importer.ImportAllEndpoints().First();

                serviceEndpoint.Binding.ExtendReadLimits();

                var proxy = new ChannelFactory<IRunnerServiceChannel>(serviceEndpoint.Binding, serviceEndpoint.Address);
                var channel = proxy.CreateChannel();
                try
                {
                    // StartPosition and Length are passed through unchanged and both default to 0.
                    var result = channel.Get(new CacheKey { Value = key, StartPosition = startPosition, Length = length });

                    // Callers read the body stream after this returns, so the channel and its factory
                    // are closed when they close the stream.
                    if (result?.Value != null)
                        result.Value = new ChannelStream(result.Value, channel, proxy);
                    else
                        ChannelStream.CloseAll(channel, proxy);
                    return result;
                }
                catch
                {
                    // On any failure, the channel and the factory are aborted rather than closed,
                    // and the original exception is rethrown.
                    channel.Abort();
                    proxy.Abort();
                    throw;
                }
            }
        }

        private static string CreateCacheKeyFromUrl(string url)
        {
            // For "...?Salt=abc&Name=report.pdf" the key is "abc\report", because the extension is
            // stripped. Without Name it is just "abc".
            var salt = GetParamFromUrl(url, "Salt");

            if (string.IsNullOrEmpty(salt))
                return null;

            var name = GetParamFromUrl(url, "Name").IfNotNull(x => Path.GetFileNameWithoutExtension(x));

            if (!string.IsNullOrEmpty(name))
            {
                return salt + "\\" + name;
            }
            return salt;
        }

        internal static string GetParamFromUrl(string url, string paramName)
        {
            paramName += "=";
            // The search is a case-insensitive substring match for "name=" over the whole URL, and
            // the first hit is used.
            var idx = url.IndexOf(paramName, StringComparison.OrdinalIgnoreCase);

            if (idx < 0)
                return null;

            var start = idx + paramName.Length;
            var subUrl = url.Substring(start, url.Length - start);

            // The value runs to the next '&' or to the end of the URL and is then URL-decoded,
            // e.g. "Name=a%20b&x=1" gives "a b".
            var endIdx = subUrl.IndexOf("&", StringComparison.InvariantCulture);
            if (endIdx >= 0)
                subUrl = subUrl.Substring(0, endIdx);

            return HttpUtility.UrlDecode(subUrl);
        }

        internal static string GetArsVersion()
        {
            return ArsVersion.Value;
        }

        /// <summary>
        /// Lazy runs the lookup on the first GetArsVersion call only and returns the stored string
        /// afterwards.
        /// </summary>
        private static readonly Lazy<string> ArsVersion = new Lazy<string>(() =>
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        });
    }
}
