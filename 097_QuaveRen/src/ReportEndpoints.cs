/*
 * Adapts an ASP.NET Core HttpResponse and its headers to the viewer library's ResponseBase and
 * HeaderDictionaryBase types, forwarding each member directly. HandleRequest reads the reportId
 * route value and a parameter-values query from the request, asks ReportParameters for values
 * using the handler's Memory, and writes the result to the HTTP response.
 */
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using GrapeCity.QuaveRen.Web.Viewer;

static partial class ReportEndpoints
{
        private class ResponseAdapter : ResponseBase
        {
            private readonly Microsoft.AspNetCore.Http.HttpResponse response;
            private HeaderDictionaryBase headers;

            public ResponseAdapter(Microsoft.AspNetCore.Http.HttpResponse response)
            {
                this.response = response;
            }

            public int StatusCode
            {
                get => response.StatusCode;
                set => response.StatusCode = value;
            }
            public string ContentType
            {
                get => response.ContentType;
                set => response.ContentType = value;
            }
            public Task WriteText(string data)
            {
                return response.WriteAsync(data);
            }

            public Stream Body => response.Body;

            /// <summary>
            /// Built on first access and cached in headers, so later reads return the same wrapper.
            /// </summary>
            public HeaderDictionaryBase Headers => headers ?? (headers = new HeaderAdapter(response.Headers));
        }

        private class HeaderAdapter : HeaderDictionaryBase
        {
            private readonly IHeaderDictionary heareds;

            public HeaderAdapter(IHeaderDictionary heareds)
            {
                this.heareds = heareds;
            }

            public string this[string key]
            {
                get => heareds[key];
                set => heareds[key] = value;
            }

            /// <summary>
            /// Unlike the indexer setter, which overwrites, IDictionary Add throws when the key
            /// already exists.
            /// </summary>
            public void Add(string key, string[] values)
            {
                heareds.Add(key, values);
            }
        }

        public static async Task HandleRequest(ViewerRequestHandler self, HttpContext httpContext)
        {
			// The cast yields null when the route has no reportId value.
			var reportId = (string)httpContext.GetRouteValue("reportId");
            var query = await httpContext.Request.AsObject<ReportParameters.ParameterValuesQuery>();
            await ReportParameters.GetParameterValues(reportId, query, self.Memory).WriteResponse(httpContext.Response);
		}
}
