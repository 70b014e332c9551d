/*
 * Wraps the OWIN response and its header dictionary behind the IResponse and IHeaderCollection
 * interfaces, so report code written against those interfaces can write to an OWIN pipeline.
 * ResourceCss uses this path to return a report's CSS module.
 */
using System.IO;
using System.Threading.Tasks;
using Microsoft.Owin;

internal static partial class ReportEndpoints
{
    private class OwinResponseAdapter : IResponse
    {
        private readonly IOwinResponse _response;
        private IHeaderCollection _headers;

        public OwinResponseAdapter(IOwinResponse response) => _response = response;

        public int StatusCode { get => _response.StatusCode; set => _response.StatusCode = value; }
        public string ContentType { get => _response.ContentType; set => _response.ContentType = value; }
        public Stream Body => _response.Body;

        public Task WriteAsync(string serializeObject) => _response.WriteAsync(serializeObject);

        public IHeaderCollection Headers
        {
            // Built on first access and then cached, so every later read returns the same adapter
            // over the same OWIN header dictionary.
            get => _headers ?? (_headers = new HeaderDictionaryAdapter(_response.Headers));
        }
    }

    private class HeaderDictionaryAdapter : IHeaderCollection
    {
        private readonly IHeaderDictionary _headers;

        public HeaderDictionaryAdapter(IHeaderDictionary headers) => _headers = headers;

        public string this[string key] { get => _headers[key]; set => _headers[key] = value; }
        /// <summary>
        /// The first argument becomes the header name, whatever header is being added.
        /// </summary>
        public void Add(string contentDisposition, string[] strings) => _headers.Add(contentDisposition, strings);
    }

    internal static async Task ResourceCss(this IOwinContext context, CommandExecuter executer)
    {
        // The report id comes from the OWIN environment, not from the request's parameter values.
        string reportId = (string)GetEnvironmentValue(context, "reportId");
        var query = await GetData<ReportClient.ParameterValuesQuery>(context.Request);
        // Runs only after the parameter values have been read from the request.
        await WriteResultAsync(ReportClient.GetCssModule(reportId, query, executer), context.Response);
    }
}
