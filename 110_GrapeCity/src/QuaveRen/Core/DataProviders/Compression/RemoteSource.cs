/*
 * Immutable description of a remote request: a target URI plus an optional method, a JSON header
 * string, a body and a name.
 */
using System;
using System.Net.Http;
using System.Text.Json;
using System.Net.Http.Headers;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
    internal class RemoteSource
    {
        public RemoteSource(string name, string uri, string method = null, string headers = null, string body = null) {
            Body = body;
            Method = method;
            Headers = headers;
            Name = name;
            // A null or empty uri leaves Uri null. Otherwise it may be relative or absolute.
            if (!string.IsNullOrEmpty(uri)) {
                Uri = new Uri(uri, UriKind.RelativeOrAbsolute);
            }
        }
        public RemoteSource(string uri)
            : this(null, uri, null, null, null){
        }

        public Uri Uri { get; }
        public string Headers { get; }
        public string Method { get; }
        public string Name { get; }
        public string Body { get; }
    }
}
