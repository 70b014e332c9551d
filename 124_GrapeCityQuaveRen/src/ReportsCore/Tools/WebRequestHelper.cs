/*
 * Downloads a URL's full content into memory, either blocking or through callbacks. Both methods
 * set the timeout only when it is positive and otherwise keep the request's default. Both copy the
 * whole response body into a MemoryStream.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
    internal static class WebRequestHelper
    {
        public static Stream DownloadData(string url, int timeoutMilliseconds)
        {
            WebRequest request = WebRequest.Create(url);
            if (timeoutMilliseconds > 0) request.Timeout = timeoutMilliseconds;
            var response = request.GetResponse();
            var outputStream = new MemoryStream();
            response.GetResponseStream().CopyTo(outputStream);
            return outputStream;
        }

        public static void DownloadDataAsync(string url, int timeoutMilliseconds, Action<MemoryStream, string> success, Action<Exception> error)
        {
            var request = WebRequest.Create(url);
            if (timeoutMilliseconds > 0) request.Timeout = timeoutMilliseconds;
            // The callback runs when the response arrives or when the request is aborted; an abort
            // makes EndGetResponse throw, which routes to error.
            var asyncResult = request.BeginGetResponse(ar =>
            {
                try
                {
                    var response = request.EndGetResponse(ar);
                    var outputStream = new MemoryStream();
                    response.GetResponseStream().CopyTo(outputStream);
                    success(outputStream, response.ContentType);
                }
                catch (Exception e)
                {
                    // An exception thrown inside success is caught here as well, so error can run
                    // after success has started.
                    error(e);
                }
            }, null);
            // Timeout is ignored by asynchronous requests, so the request is aborted when it runs out.
            if (timeoutMilliseconds > 0)
                ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle, (state, timedOut) => { if (timedOut) request.Abort(); }, null, timeoutMilliseconds, true);
        }
    }
}
