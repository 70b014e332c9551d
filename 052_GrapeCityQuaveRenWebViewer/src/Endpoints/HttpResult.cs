using System;
using System.IO;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
    /// <summary>
    /// Represents an http response.
    /// </summary>
	internal class HttpResult
	{
        /// <summary>
        /// Gets response with any object as data/
        /// </summary>
        /// <param name="result"></param>
        /// <returns><see cref="HttpResult"/></returns>
		public static HttpResult Ok(object result) => new ObjectResult(200, result);

		/// <summary>
		/// Gets response with any object as data/
		/// </summary>
		/// <param name="result"></param>
		/// <returns><see cref="HttpResult"/></returns>
		public static HttpResult Accepted(object result) => new ObjectResult(202, result);

		/// <summary>
		/// Returns a <see cref="HttpResult"/> of async writing to response.
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="mimeType"></param>
		/// <param name="resourceName"></param>
		/// <param name="contentInline"></param>
		/// <returns><see cref="HttpResult"/></returns>
		public static HttpResult Write(Stream stream, string mimeType, string resourceName, bool contentInline) => new ResourceStreamResult(stream, mimeType, resourceName, contentInline);

		/// <summary>
		/// Returns a <see cref="HttpResult"/> which streams the specified file.
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="mimeType"></param>
		/// <returns><see cref="HttpResult"/></returns>
		public static HttpResult FileStream(Stream stream, string mimeType) => new FileStreamResult(stream, mimeType);

		/// <summary>
		/// Returns a <see cref="HttpResult"/> which streams the specified file.
		/// </summary>
		/// <param name="deflatedStream">Stream to deliver if the client supports deflate content encoding.</param>
		/// <param name="fallbackStream">Fallback stream to deliver if the client does not support deflate content encoding.</param>
		/// <param name="mimeType"></param>
		/// <returns><see cref="HttpResult"/></returns>
		public static HttpResult FileStream(Func<Stream> deflatedStream, Func<Stream> fallbackStream, string mimeType) => new DeflatedFileStreamResult(deflatedStream, fallbackStream, mimeType);

        /// <summary>
        /// Returns a <see cref="HttpResult"/> from an exception.
        /// </summary>
        /// <param name="ex"></param>
        /// <returns><see cref="HttpResult"/></returns>
		public static HttpResult Error(Exception ex) => new ObjectResult(500, new { error = ex.Message, code = ex.Message, message = ex.Message });

		public static readonly HttpResult NotFound = new HttpResult((int) HttpStatusCode.NotFound);
		public static readonly HttpResult Success = new HttpResult((int) HttpStatusCode.OK);

		private readonly int _statusCode;

		private HttpResult(int statusCode)
		{
			_statusCode = statusCode;
		}

		/// <summary>
		/// Each subclass is matched by type in WriteTo, and that match decides how the response
		/// body is written.
		/// </summary>
		private class ObjectResult : HttpResult
		{
			public readonly object Result;
			public ObjectResult(int statusCode, object result) : base(statusCode)
			{
				Result = result;
			}
		}

		private class FileStreamResult : HttpResult
		{
			private readonly Stream _stream;
			private readonly string _mimeType;

			public Stream Stream => _stream;
			public string MimeType => _mimeType;

			public FileStreamResult(
				Stream stream, 
				string mimeType)
				: base((int) HttpStatusCode.OK)
			{
				_stream = stream;
				_mimeType = mimeType;
			}
		}

		/// <summary>
		/// The streams are created lazily, so a stream is produced only for the encoding actually
		/// sent.
		/// </summary>
		private class DeflatedFileStreamResult : HttpResult
		{
			private readonly Func<Stream> _deflatedStream;
			private readonly Func<Stream> _fallbackStream;
			private readonly string _mimeType;

			public Stream GetStream() => _fallbackStream();
			public Stream GetDeflatedStream() => _deflatedStream();
			public string MimeType => _mimeType;

			public DeflatedFileStreamResult(
				Func<Stream> deflatedStream,
				Func<Stream> fallbackStream,
				string mimeType)
				: base((int) HttpStatusCode.OK)
			{
				_deflatedStream = deflatedStream;
				_fallbackStream = fallbackStream;
				_mimeType = mimeType;
			}
		}

		private class ResourceStreamResult : HttpResult
		{
			private readonly Stream _stream;
			private readonly string _mimeType;
			private readonly string _resourceName;
			private readonly bool _contentInline;

			public Stream Stream => _stream;
			public string MimeType => _mimeType;
			public string ResourceName => _resourceName;
			public bool ContentInline => _contentInline;

			public ResourceStreamResult(Stream stream,
				string mimeType,
				string resourceName,
				bool contentInline)
				: base((int) HttpStatusCode.OK)
			{
				_stream = stream;
				this._contentInline = contentInline;
				_mimeType = mimeType;
				_resourceName = resourceName;
			}
		}
		
		/// <summary>
		/// Write http response data to target.
		/// </summary>
		/// <param name="response"></param>
		/// <param name="acceptDeflate"><see langword="true"/> - Use deflated response, if is supported by client.</param>
		/// <returns></returns>
		public async Task WriteTo(IHttpResponse response, bool acceptDeflate = false)
		{
			// The status is set before any body is written. A missing stream later rewrites it to
			// 404.
			response.StatusCode = _statusCode;
			switch (this)
			{
				case ObjectResult jsonResponse:
					response.ContentType = "application/json";
					await response.WriteAsync(JsonSerializer.Serialize(jsonResponse.Result, JsonDefaults.JsonSerializerOptions));
					break;

				case DeflatedFileStreamResult streamResponse:
					response.ContentType = streamResponse.MimeType;

					Stream stream = null;
					// A null deflated stream falls back to the plain one, and the deflate header
					// is sent only with real deflated data.
					if (acceptDeflate)
					{
						stream = streamResponse.GetDeflatedStream();
					}
					if (stream != null)
					{
						response.Headers["Content-Encoding"] = "deflate";
					}
					else
					{
						stream = streamResponse.GetStream();
					}

					if (stream == null)
					{
						// When neither stream exists, the response turns into a 404 with an empty
						// body.
						await NotFound.WriteTo(response);
						break;
					}
					try
					{
						await stream.CopyToAsync(response.Body);
					}
					finally
					{
						// The stream is disposed even when copying fails partway.
						stream.Dispose();
					}

					break;

				case FileStreamResult streamResponse:
					response.ContentType = streamResponse.MimeType;
					await streamResponse.Stream.CopyToAsync(response.Body);
					// The stream is not disposed if the copy throws.
					streamResponse.Stream.Dispose();
					break;
				
				case ResourceStreamResult write:
					var contentDisposition = write.ContentInline ? "inline" : "attachment";
					var safeFileName = HttpUtility.UrlPathEncode(write.ResourceName);
					// HttpUtility.UrlPathEncode escapes space as %20
					response.Headers.Add("Content-Disposition", new[] { $"{contentDisposition}; filename=\"{safeFileName}\";filename*=UTF-8''{safeFileName}" });
					response.ContentType = write.MimeType;
					await write.Stream.CopyToAsync(response.Body);
					// This stream is not disposed here; the caller keeps ownership.
					break;
			}
		}
	}
}
