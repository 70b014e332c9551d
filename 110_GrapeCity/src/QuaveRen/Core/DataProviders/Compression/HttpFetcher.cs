/*
 * Performs a blocking HTTP request described by a RemoteSource. On a success status it returns the
 * response body as a rewound in-memory stream, and it returns null for any other status. Headers
 * arrive as a JSON object string. A "ContentType" entry sets the media type of the POST body, and
 * every other entry is added to the request. Timeouts and other failures are rethrown as
 * DataException.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
    internal static class HttpFetcher
    {
        /// <summary>
        /// Used whenever the caller passes a timeout of zero or less. The value is in seconds.
        /// </summary>
        private const int DefaultTimeoutSeconds = 300;
        private const string DefaultContentType = "application/json";
        /// <summary>
        /// The key is matched without a hyphen, case-insensitively, after any backslashes are
        /// removed.
        /// </summary>
        private const string ContentTypeHeader = "ContentType";
        private const string GetMethod = "GET";

        public static Stream FetchStream(RemoteSource request,int timeout=0)
        {
          // Absolute URIs are sent in their normalized form. Relative ones are sent exactly as
          // they were given.
          return CreateNetworkStream(request.Uri.IsAbsoluteUri ? request.Uri.AbsoluteUri : request.Uri.OriginalString,request.Method,request.Headers,request.Body,timeout);
        }
        private static Stream CreateNetworkStream(string url,string httpMethod="",string headers="", string postData="", int timeout =0)
        {
            HttpRequestMessage request=null;
            // A new client is created for each call and disposed in the finally block.
            var taskHttp = new HttpClient();
            Task<HttpResponseMessage> awaitHTTPTask = null;
            try
            {
                taskHttp.Timeout= TimeSpan.FromSeconds(timeout > 0 ? timeout : DefaultTimeoutSeconds);
                // An empty or null method falls back to GET.
                var method = new HttpMethod(string.IsNullOrEmpty(httpMethod) ? GetMethod : httpMethod);
                request = new HttpRequestMessage(method,url);
                string ContentType= DefaultContentType;
                if (!string.IsNullOrEmpty(headers))
                {
                    // The headers must form a flat JSON object with string values. Any other shape
                    // makes deserialization throw, and the catch block wraps that error.
                    var headerEntries = JsonSerializer.Deserialize<Dictionary<string,string>>(headers);
                    foreach (var entry in headerEntries)
                    {
                        if (entry.Key.Replace(@"\", string.Empty).Equals(ContentTypeHeader,StringComparison.InvariantCultureIgnoreCase))
                        {
                            ContentType = entry.Value;
                        }
                        else
                        {
                            request.Headers.Add(entry.Key, entry.Value);
                        }
                    }
                }
                // A body is attached only for POST requests. For any other method, postData is
                // ignored.
                if (method == HttpMethod.Post)
                {
                    if (!string.IsNullOrEmpty(postData))
                    {
                        request.Content = new StringContent(postData, Encoding.UTF8, ContentType);
                    }
                    
                }
  
                awaitHTTPTask=taskHttp.SendAsync(request);
                // Blocks the calling thread until the response arrives. A failure surfaces as an
                // AggregateException wrapping the real error.
                using (var response =awaitHTTPTask.Result)
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        return null;
                    }
                    // The body is copied into memory so the returned stream stays readable after
                    // the response and the client are disposed.
                    Stream stream = new MemoryStream();
                    using (var content = response.Content.ReadAsStreamAsync().Result)
                    {
                        content.CopyTo(stream);
                    }
                    stream.Position = 0;
                    return stream;
                }
            }
            catch (Exception ex)
            {
                // A TaskCanceledException from this send task, or a canceled WebException, is
                // reported as a timeout.
                if (ex.InnerException is TaskCanceledException && awaitHTTPTask!=null && (ex.InnerException as TaskCanceledException).Task == awaitHTTPTask
                    || (ex.InnerException is WebException exception && exception.Status== WebExceptionStatus.RequestCanceled)) {
                    throw new System.Data.DataException("Request Timeout", ex);
                }
                throw new System.Data.DataException("StreamHelper-->Exception:" + ex.Message, ex);
            }
            finally
            {
                request?.Dispose();
                taskHttp.Dispose();
            }
        }
    }
}
