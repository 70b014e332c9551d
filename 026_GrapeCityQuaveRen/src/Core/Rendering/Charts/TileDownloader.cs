using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Downloads map tile images over HTTP(S) for the tile providers. Written from its callers
	/// (BingTileProvider and the URL template providers): the tile data arrives as a stream with the
	/// response's content type, failures go to the error callback.
	/// </summary>
	internal static class TileDownloader
	{
		/// <summary>
		/// Starts the download of <paramref name="url"/>; <paramref name="success"/> gets the data and
		/// the content type, <paramref name="error"/> the exception of a failed request.
		/// </summary>
		public static void DownloadDataAsync(string url, int timeout, Action<Stream, string> success, Action<Exception> error, object userState)
		{
			if (string.IsNullOrEmpty(url))
			{
				error(new ArgumentNullException(nameof(url)));
				return;
			}

			var client = new TimeoutWebClient(timeout);
			client.DownloadDataCompleted += (sender, e) =>
			{
				try
				{
					if (e.Error != null)
						error(e.Error);
					else if (e.Cancelled)
						error(new WebException("Tile request cancelled: " + url, WebExceptionStatus.RequestCanceled));
					else
						success(new MemoryStream(e.Result), client.ResponseHeaders?[HttpResponseHeader.ContentType]);
				}
				finally
				{
					client.Dispose();
				}
			};
			try
			{
				client.DownloadDataAsync(new Uri(url), userState);
				// Timeout is ignored by asynchronous requests, so the download is cancelled when it runs out.
				if (timeout > 0)
					Task.Delay(timeout).ContinueWith(_ => client.CancelAsync());
			}
			catch (Exception e) when (e is UriFormatException || e is WebException || e is NotSupportedException)
			{
				client.Dispose();
				error(e);
			}
		}

		/// <summary>WebClient with the request timeout in milliseconds.</summary>
		private sealed class TimeoutWebClient : WebClient
		{
			private readonly int _timeout;

			public TimeoutWebClient(int timeout)
			{
				_timeout = timeout;
			}

			protected override WebRequest GetWebRequest(Uri address)
			{
				var request = base.GetWebRequest(address);
				if (request != null && _timeout > 0)
					request.Timeout = _timeout;
				return request;
			}
		}
	}
}
