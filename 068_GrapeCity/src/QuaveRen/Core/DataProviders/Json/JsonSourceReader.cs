using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Net;

namespace GrapeCity.QuaveRen.Core.DataProviders.Json
{
    /// <summary>
    /// A helper class that reads json sources.
    /// </summary>
    /// <remarks>
    /// It provides a method to get a TextReader for a json source, irrespective of whether the
    /// source is a string, a Uri that is read by a http request or a name resolved by the caller.
    /// </remarks>
    internal static class JsonSourceReader
    {
        /// <summary>
        /// Returns a reader for the current data json string or JSON schema string or http response
        /// </summary>
        /// <returns>A TextReader instance.</returns>
        /// <param name="getStream">A function that returns a stream for the file name.</param>
        public static TextReader GetReader(this JsonDataSource json, Func<string, Stream> getStream)
        {
            // An inline text source is used only when no Uri was given.
            if (json.Uri != null)
            {
                Stream stream;
                // Only an absolute, non-file Uri with at least one request part set is fetched
                // over the network; everything else goes to getStream through the original text.
                if (json.Uri.IsAbsoluteUri && !json.Uri.IsFile &&
                    (json.Method != null || json.HeadersJson != null || json.Body != null))
                {
                    stream = Request(json.Uri.AbsoluteUri, json.Method, json.HeadersJson, json.Body);
                }
                else
                {
                    stream = getStream(json.Uri.OriginalString);
                }

                // A null stream from either route is reported as a missing data source.
                if (stream == null)
                {
                    throw GrapeCity.BI.Data.DataProviders.Json.JsonDataProviderException.DataSourceNotFoundException;
                }

                // The StreamReader owns the stream, so disposing the reader closes the response.
                return new StreamReader(stream);
            }

            return new StringReader(json.InlineText);
        }

        /// <summary>
        /// Makes the actual http request and returns the stream.
        /// </summary>
        private static Stream Request(string url, string method = "", string headers = "", string data = "")
        {
            try
            {
                var request = WebRequest.Create(url) as HttpWebRequest;
                if (!string.IsNullOrEmpty(headers))
                {
                    // Headers must be a JSON object of string values; any other shape throws and
                    // is wrapped below.
                    var headerDict = JsonSerializer.Deserialize<Dictionary<string, string>>(headers);
                    foreach (var header in headerDict)
                    {
                        HttpRequestHeaderApplier.ApplyHeader(request, header.Key, header.Value);
                    }
                }

                // The method is compared case-insensitively against one verb only; every other
                // value keeps the default method, and the body is sent only for that verb.
                if (!string.IsNullOrEmpty(method) && method.ToUpper() == ResourceStrings.rid(36078))
                {
                    request.Method = ResourceStrings.rid(36078);
                    if (!string.IsNullOrEmpty(data))
                    {
                        var bytes = System.Text.Encoding.UTF8.GetBytes(data);
                        // ContentLength is set before the request stream is opened, because the
                        // request cannot be changed after that.
                        request.ContentLength = bytes.Length;
                        var writeStream = request.GetRequestStream();
                        writeStream.Write(bytes, 0, bytes.Length);
                        writeStream.Close();
                    }
                }

                var response = (HttpWebResponse)request.GetResponse();
                return response.GetResponseStream();
            }
            catch (Exception ex)
            {
                // Only the message is kept; the original exception type and stack are lost.
                throw new InvalidOperationException(ex.Message);
            }
        }
    }
}
