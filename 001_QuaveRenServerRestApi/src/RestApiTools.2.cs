/*
 * Helpers for the REST layer. They parse comma-separated document ids, build cache keys from a
 * URL's Salt and Name parameters, and read cached content from a runner service. The controller's
 * cache entry carries service metadata, from which a WCF channel is built for each lookup. That
 * channel stays open for as long as the returned body stream does. They also expose the executing
 * assembly's version, computed once.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text;
using System.Web;
using System.Xml;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Remoting;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.Remoting.Runner;
using TeslaDb.Common;

namespace QuaveRen.Server.RestApi
{
    internal static class RestApiTools
    {
        /// <summary>
        /// Null or blank input gives null; otherwise the result holds the trimmed, non-empty
        /// entries, so " a, ,b" gives [a, b] and "," gives an empty array.
        /// </summary>
        internal static DocumentId[] ParseQueryIds(string input)
        {
            if (Extensions.CommonExtensions.IsNullOrWhiteSpace(input))
            {
                return null;
            }

            var ids = input.Split(',');

            return ids
                .Select((a) => a.Trim())
                .Where((a) => a.Length > 0)
                .Select((a) => (DocumentId)a)
                .ToArray();
        }

        internal static CacheValue GetCacheItem(IControllerService controller, string url, long startPosition = 0, int length = 0)
        {
            // A URL without a Salt parameter yields no key, and the lookup returns null without
            // contacting the controller.
            string key = CreateCacheKeyFromUrl(url);

            if (key == null)
            {
                return null;
            }

            return GetCacheItemByKey(controller, key, startPosition, length);
        }

        internal static CacheValue GetCacheItemByName(IControllerService controller, string cacheSalt, string name, long startPosition = 0, int length = 0)
        {
            // Uses the same salt\name form as CreateCacheKeyFromUrl, but the name is taken as
            // given and keeps any extension or path.
            string key = cacheSalt + "\\" + name;

            return GetCacheItemByKey(controller, key, startPosition, length);
        }

        internal static Stream GetItemFromCache(IControllerService controller, string url)
        {
            // Only the body stream is returned; the caller must dispose it so that the channel and
            // factory are closed.
            return GetCacheItem(controller, url)?.Value;
        }

        internal static CacheValue GetCacheItemByKey(IControllerService controller, string key, long startPosition = 0, int length = 0)
        {
            Cache cache = controller.LookupCache(key);

            // A missing entry and one marked with NonExistentKey both count as not cached, and no
            // channel is opened.
            if (cache == null || !string.IsNullOrEmpty(cache.NonExistentKey))
            {
                return null;
            }

            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(cache.MetaData)))
            using (var xr = XmlReader.Create(ms))
            {
                MetadataSet set = MetadataSet.ReadFrom(xr);

                WsdlImporter importer = new WsdlImporter(set);

                // The endpoint is imported from the cache entry's metadata; First throws if that
                // metadata describes no endpoint.
                ServiceEndpoint endpoint = importer.ImportAllEndpoints().First();

                BindingExtension.ExtendReadLimits(endpoint.Binding);

                var factory = new ChannelFactory<IRunnerServiceChannel>(endpoint.Binding, endpoint.Address);

                var c = factory.CreateChannel();

                try
                {
                    // The caller's start position and length are passed through unchanged.
                    var result = c.Get(new CacheKey { Value = key, StartPosition = startPosition, Length = length });

                    // Callers read the body stream after this returns, so the channel and its factory
                    // are closed when they close the stream.
                    if (result?.Value != null)
                        result.Value = new ChannelStream(result.Value, c, factory);
                    else
                        ChannelStream.CloseAll(c, factory);
                    return result;
                }
                catch
                {
                    // On any failure the channel and factory are aborted rather than closed, and
                    // the original exception is rethrown.
                    c.Abort();
                    factory.Abort();
                    throw;
                }
            }
        }

        private static string CreateCacheKeyFromUrl(string url)
        {
            string salt = GetParamFromUrl(url, "Salt");

            if (string.IsNullOrEmpty(salt))
            {
                return null;
            }

            // Directory and extension are stripped from the decoded Name. For example,
            // Salt=abc&Name=out%2Freport.pdf gives the key abc\report.
            string name = GetParamFromUrl(url, "Name")?.IfNotNull(x => System.IO.Path.GetFileNameWithoutExtension(x));

            if (!string.IsNullOrEmpty(name))
            {
                return salt + "\\" + name;
            }

            // Without a Name the key is the salt alone.
            return salt;
        }

        internal static string GetParamFromUrl(string url, string paramName)
        {
            paramName += "=";

            // This is a case-insensitive substring search over the whole URL, not a query parser.
            // The first occurrence of "paramName=" is used, even inside a longer parameter name.
            int startIndex = url.IndexOf(paramName, StringComparison.OrdinalIgnoreCase);

            if (startIndex < 0)
            {
                return null;
            }

            int startPos = startIndex + paramName.Length;

            string tmp = url.Substring(startPos, url.Length - startPos);

            // The value runs up to the next '&', or to the end of the URL; for
            // "?Salt=x%20y&Name=z" and Salt it is "x y".
            int endIndex =
                tmp.IndexOf("&", StringComparison.InvariantCulture);

            if (endIndex > 0)
            {
                tmp = tmp.Substring(0, endIndex);
            }

            // url encoded parameter we return when we generate this url so we need to decode it
            return HttpUtility.UrlDecode(tmp);
        }

        internal static string GetArsVersion()
        {
            return ArsVersion.Value;
        }

        /// <summary>
        /// The version string is computed on the first call and then reused; Lazy's default mode
        /// makes that first computation thread-safe.
        /// </summary>
        static readonly Lazy<string> ArsVersion = new Lazy<string>(
            () => System.Reflection.Assembly.GetExecutingAssembly()
                .GetName()
                .Version.ToString());
    }
}
