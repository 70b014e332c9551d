using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Net;
using System.Collections.Specialized;
using System.Reflection;

namespace GrapeCity.QuaveRen.Core.DataProviders.Json
{
    /// <summary>
    /// Applies headers to a http request.
    /// </summary>
    /// <remarks>
    /// Headers that have a matching property on the request are set through that property;
    /// all others are added to the header collection.
    /// </remarks>
    internal static class HttpRequestHeaderApplier
    {
        /// <summary>
        /// Header names that HttpWebRequest sets through its own properties rather than through the
        /// header collection.
        /// </summary>
        static readonly string[] PropertyHeaders = new[]
        {
            ResourceStrings.rid(36069), ResourceStrings.rid(35994), ResourceStrings.rid(35991), ResourceStrings.rid(35972), ResourceStrings.rid(36019), ResourceStrings.rid(36022),
            ResourceStrings.rid(36015), ResourceStrings.rid(36002), ResourceStrings.rid(35924), ResourceStrings.rid(35905), ResourceStrings.rid(35952), ResourceStrings.rid(35958),
            ResourceStrings.rid(35950), ResourceStrings.rid(35856)
        };

        static Dictionary<string, PropertyInfo> HeaderProperties;

        static HttpRequestHeaderApplier()
        {
            // Case-insensitive, so header keys from JSON match in any casing.
            HeaderProperties = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);
            var type = typeof(HttpWebRequest);
            foreach (var name in PropertyHeaders)
            {
                // The property name is the header name with one separator removed; a name with no
                // matching property stores null and fails when applied.
                var tmp = name.Replace(ResourceStrings.rid(35853), "");
                var tmp2 = type.GetProperty(tmp);
                HeaderProperties[name] = tmp2;
            }
        }

        /// <summary>
        /// Sets httpwebrequest properties.
        /// </summary>
        /// <param name="request">HttpWebRequest object.</param>
        /// <param name="key">name of the header.</param>
        /// <param name="val">value of the header</param>
        public static void ApplyHeader(HttpWebRequest request, string key, string val)
        {
            if (HeaderProperties.ContainsKey(key))
            {
                var info = HeaderProperties[key];

                // Typed properties are parsed with the current culture; a value that will not
                // parse throws, and Request wraps that error.
                if (info.PropertyType == typeof(DateTime))
                {
                    info.SetValue(request, DateTime.Parse(val), null);
                }
                else if (info.PropertyType == typeof(bool))
                {
                    info.SetValue(request, bool.Parse(val), null);
                }
                else if (info.PropertyType == typeof(long))
                {
                    info.SetValue(request, long.Parse(val), null);
                }
                else
                {
                    info.SetValue(request, val, null);
                }

                return;
            }

            ((NameValueCollection)request.Headers)[key] = val;
        }
    }
}
