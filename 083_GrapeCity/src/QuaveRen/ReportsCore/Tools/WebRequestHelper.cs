/*
 * Downloads web resources. DownloadData blocks and buffers the whole response; DownloadDataAsync
 * buffers it on a callback, hands the stream to success or any exception to error, and enforces
 * its own timeout; GetRequest can add JSON-described headers and a UTF-8 POST body, then returns
 * the live response stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Text;
using GrapeCity.QuaveRen.Tools;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
	internal static class WebRequestHelper
	{
		public static Stream DownloadData( string url, int timeoutMilliseconds )
		{
			var request = WebRequest.Create( url );
			// Zero or a negative value keeps the request's default timeout.
			if( timeoutMilliseconds > 0 )
				request.Timeout = timeoutMilliseconds;
			var data = request.GetResponse();
			var stream = new MemoryStream();
			data.GetResponseStream().CopyTo( stream );
			// CopyTo leaves the position at the end, so the caller must rewind before reading.
			return stream;
		}

		public static void DownloadDataAsync( string url, int timeoutMilliseconds, Action<MemoryStream> success, Action<Exception> error )
		{

            var request = WebRequest.Create(url);
            if (timeoutMilliseconds > 0)
                request.Timeout = timeoutMilliseconds;

			var asyncResult = request.BeginGetResponse( ar =>
			{
				try
				{
					// If the timeout wait below aborts the request, EndGetResponse throws here and
					// the error callback receives it.
					var data = request.EndGetResponse( ar );
					var stream = new MemoryStream();
					data.GetResponseStream().CopyTo( stream );
					success( stream );
				}
				catch( Exception exc )
				{
					error( exc );
				}
			}, null );
			// Timeout is ignored by asynchronous requests, so the request is aborted when it runs out.
			if( timeoutMilliseconds > 0 )
				ThreadPool.RegisterWaitForSingleObject( asyncResult.AsyncWaitHandle, ( state, timedOut ) => { if( timedOut ) request.Abort(); }, null, timeoutMilliseconds, true );
		}

		public static Stream GetRequest(string url, string method = "", string headers = "", string data = "")
		{
			try
			{
				var request = WebRequest.Create(url) as HttpWebRequest;

				if (!string.IsNullOrEmpty(headers))
				{
					// headers must be a JSON object of string pairs, e.g. {"Accept":"text/plain"}.
					Dictionary<string, string> heads = JsonConvert.DeserializeObject<Dictionary<string, string>>(headers);
					foreach (KeyValuePair<string, string> kvPair in heads)
					{
						request.SetHeader(kvPair.Key, kvPair.Value);
					}
				}

				// The method match ignores case; any other value leaves the request's default GET.
				if (!string.IsNullOrEmpty(method) && method.ToUpper() == "POST")
				{
					request.Method = "POST";
					if (!string.IsNullOrEmpty(data))
					{
						byte[] bytes = Encoding.UTF8.GetBytes(data);
						// ContentLength is set before GetRequestStream and matches the bytes
						// written.
						request.ContentLength = bytes.Length;
						Stream requestStream = request.GetRequestStream();
						requestStream.Write(bytes, 0, bytes.Length);
						requestStream.Close();
					}
				}

				WebResponse response = (WebResponse)(HttpWebResponse)request.GetResponse();
				return response.GetResponseStream();
			}
			catch (Exception ex)
			{
				// Callers see every failure as InvalidOperationException carrying only the
				// original message.
				throw new InvalidOperationException(ex.Message);
			}
		}
	}
}
