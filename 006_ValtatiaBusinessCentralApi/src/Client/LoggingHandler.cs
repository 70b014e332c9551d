using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Valtatia.BusinessCentral.Api.Client;

/// <summary>
/// Writes each request and response, with their bodies, to the trace listeners when the options
/// ask for LogPayload.
/// </summary>
public class LoggingHandler : DelegatingHandler
{
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        Trace.WriteLine($"{request.Method} {request.RequestUri} {(request.Content == null ? string.Empty : await request.Content.ReadAsStringAsync())}");
        var response = await base.SendAsync(request, cancellationToken);
        Trace.WriteLine($"{(int)response.StatusCode} {response.ReasonPhrase} {(response.Content == null ? string.Empty : await response.Content.ReadAsStringAsync())}");
        return response;
    }
}
