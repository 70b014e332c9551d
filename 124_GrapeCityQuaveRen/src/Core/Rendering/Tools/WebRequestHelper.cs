/*
 * Starts an HTTP request and reports the outcome through callbacks. The body is copied into a
 * MemoryStream and passed with the content type to success, and failures go to error. With a
 * positive timeout, a thread-pool wait aborts the request if no response arrives in time.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace GrapeCity.QuaveRen.Core.Rendering.Tools
{
	static class WebRequestHelper
	{
		public static void DownloadDataAsync(
			string url,
			int timeoutMilliseconds,
			Action<MemoryStream, string> success,
			Action<Exception> error,
			string userAgent = null)
		{
			var request = WebRequest.CreateHttp(url);

			if (!string.IsNullOrEmpty(userAgent))
				request.UserAgent = userAgent;

			// Timeout governs synchronous calls; for this asynchronous call, the wait registered
			// below enforces the limit.
			if (timeoutMilliseconds > 0)
				request.Timeout = timeoutMilliseconds;

			var asyncResult = request.BeginGetResponse(
				ar =>
				{
					try
					{
						var response = request.EndGetResponse(ar);

						MemoryStream responseMemStream = new MemoryStream();
						var responseStream = response.GetResponseStream();
						if (responseStream != null)
						{
							// After the copy, the memory stream's position is at its end when it
							// reaches success.
							responseStream.CopyTo(responseMemStream);
							success(
								responseMemStream,
								response.ContentType);
						}
						else
						{
							error(new NullReferenceException(nameof(responseStream)));
						}
					}
					catch (Exception e)
					{
						// Any failure inside the callback goes to error, including the one raised
						// after an abort.
						error(e);
					}
				},
				null);

			// executeOnlyOnce is true, so the wait fires once, either on completion or at the
			// timeout.
			if (timeoutMilliseconds > 0)
				ThreadPool.RegisterWaitForSingleObject(
					asyncResult.AsyncWaitHandle,
					(state, timedOut) =>
					{
						if (timedOut)
							request.Abort();
					},
					null,
					timeoutMilliseconds,
					true);
		}
	}
}
