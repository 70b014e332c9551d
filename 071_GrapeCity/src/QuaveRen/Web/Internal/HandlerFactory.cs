/*
 * Adapts an ASP.NET HttpResponse to IResponseWriter. Status code, content type and body pass
 * straight through to the response, and headers are exposed through a wrapper over its header
 * collection.
 */
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using GrapeCity.QuaveRen.Web.Viewer.I;
using IResponseHeaders = GrapeCity.QuaveRen.Web.Viewer.I.__n9c9f2ae96c0bbc0f4f78bd46;

namespace GrapeCity.QuaveRen.Web.Internal
{
	internal class ResponseWrapper : IResponseWriter
	{
		private readonly HttpResponse contextResponse;
		private IResponseHeaders _headers;

		public ResponseWrapper(HttpResponse contextResponse)
		{
			this.contextResponse = contextResponse;
		}

		public int StatusCode
		{
			get { return this.contextResponse.StatusCode; }
			set { this.contextResponse.StatusCode = value; }
		}

		public string ContentType
		{
			get { return this.contextResponse.ContentType; }
			set { this.contextResponse.ContentType = value; }
		}

		public Stream Body => this.contextResponse.OutputStream;

		public Task WriteAsync(string serializeObject)
		{
			// The string is encoded as UTF-8 bytes and written asynchronously straight to the
			// output stream.
			var data = System.Text.Encoding.UTF8.GetBytes(serializeObject);
			return this.contextResponse.OutputStream.WriteAsync(data, 0, data.Length);
		}

		/// <summary>
		/// The header wrapper is created on first access and reused afterwards.
		/// </summary>
		public IResponseHeaders Headers => this._headers ?? (this._headers = new HeadersWrapper(this.contextResponse.Headers));
	}

	internal class HeadersWrapper : IResponseHeaders
	{
		private readonly NameValueCollection contextResponseHeaders;

		public HeadersWrapper(NameValueCollection contextResponseHeaders)
		{
			this.contextResponseHeaders = contextResponseHeaders;
		}

		public string this[string key]
		{
			get { return this.contextResponseHeaders[key]; }
			set { this.contextResponseHeaders[key] = value; }
		}

		public void Add(string contentDisposition, string[] strings)
		{
			// The values are joined with ";" and replace any existing value under that name, e.g.
			// {"attachment", "filename=a.pdf"} gives "attachment;filename=a.pdf".
			this.contextResponseHeaders[contentDisposition] = string.Join(";", strings);
		}
	}
}
