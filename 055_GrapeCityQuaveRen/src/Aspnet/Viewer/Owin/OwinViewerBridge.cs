/*
 * Adapts an OWIN response to the viewer's response and header interfaces, so viewer endpoints can
 * set status, content type, body and headers through OWIN. Each wrapper keeps no copy of the data
 * and forwards every read and write to the OWIN object it holds.
 */
using Microsoft.Owin;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.Json;
using System.IO;
using GrapeCity.QuaveRen.Web.Viewer.Endpoints;
using ViewerHeaderDictionary = GrapeCity.QuaveRen.Web.Viewer.Endpoints.IHeaderCollection;

namespace GrapeCity.QuaveRen.Aspnet.Viewer.Owin
{
	static partial class OwinViewerBridge
	{
		private class OwinResponseWrapper : IHttpResponse
		{
			private readonly IOwinResponse httpResponse;
			private ViewerHeaderDictionary headers;

			public OwinResponseWrapper(IOwinResponse httpResponse)
			{
				this.httpResponse = httpResponse;
			}

			public int StatusCode
			{
				get
				{
					return this.httpResponse.StatusCode;
				}
				set
				{
					this.httpResponse.StatusCode = value;
				}
			}

			public string ContentType
			{
				get
				{
					return this.httpResponse.ContentType;
				}
				set
				{
					this.httpResponse.ContentType = value;
				}
			}

			public Stream Body => this.httpResponse.Body;

			public Task WriteAsync(string serializeObject)
			{
				return this.httpResponse.WriteAsync(serializeObject);
			}

			/// <summary>
			/// The header wrapper is built on first access and cached for later calls on this
			/// response wrapper.
			/// </summary>
			public ViewerHeaderDictionary Headers => headers = headers ?? new HeaderDictionaryWrapper(this.httpResponse.Headers);
		}
		private class HeaderDictionaryWrapper : ViewerHeaderDictionary
		{
			private readonly IHeaderDictionary httpResponseHeaders;

			public HeaderDictionaryWrapper(IHeaderDictionary httpResponseHeaders)
			{
				this.httpResponseHeaders = httpResponseHeaders;
			}

			public string this[string key]
			{
				get
				{
					return this.httpResponseHeaders[key];
				}

				set
				{
					this.httpResponseHeaders[key] = value;
				}
			}

			/// <summary>
			/// Goes through the IDictionary&lt;string, string[]&gt; view to store all values under
			/// one key at once; under that interface's contract, adding a key already present
			/// throws instead of merging.
			/// </summary>
			public void Add(string contentDisposition, string[] strings)
			{
				((IDictionary<string, string[]>)this.httpResponseHeaders).Add(contentDisposition, strings);

			}
		}
	}
}
