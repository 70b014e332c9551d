using System;
using System.Text.Json;

namespace GrapeCity.QuaveRen.Core.DataProviders.Json
{
    /// <summary>
    /// A helper class that abstracts a Uri.
    /// </summary>
    /// <remarks>
    /// It stores either the json text itself or a Uri, together with the http request method,
    /// headers and body that are used to read that Uri.
    /// </remarks>
    internal class JsonDataSource
    {
        public string InlineText { get; private set; }

        public Uri Uri { get; private set; }

        public string Method { get; private set; }

        public string HeadersJson { get; private set; }

        public string Body { get; private set; }

        /// <summary>
        /// All three request parts default to empty, not null, so any caller of this constructor
        /// makes them non-null and a non-file absolute Uri goes through the web request path.
        /// </summary>
        public JsonDataSource(string jsonString, string uri, string method = "", string headers = "", string data = "")
        {
            InlineText = jsonString;
            Method = method;
            HeadersJson = headers;
            Body = data;
            // With a null or empty uri, Uri stays null and the reader uses InlineText instead.
            if (!string.IsNullOrEmpty(uri))
            {
                // RelativeOrAbsolute accepts plain names as well as full addresses; a relative Uri
                // is never sent as a web request.
                Uri = new Uri(uri, UriKind.RelativeOrAbsolute);
            }
        }
    }
}
