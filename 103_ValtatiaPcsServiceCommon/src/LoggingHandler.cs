using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Valtatia.Logging;

namespace Valtatia.PcsService.Common
{
	/// <summary>
	/// Logs each HTTP request and response, with their bodies, when a plug-in turns payload logging
	/// on.
	/// </summary>
	public class LoggingHandler : DelegatingHandler
	{
		protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			Log.LogDebug($"Request: {request.Method} {request.RequestUri}{(request.Content == null ? "" : " " + await request.Content.ReadAsStringAsync())}");
			HttpResponseMessage response = await base.SendAsync(request, cancellationToken);
			Log.LogDebug($"Response: {(int)response.StatusCode} {response.ReasonPhrase}{(response.Content == null ? "" : " " + await response.Content.ReadAsStringAsync())}");
			return response;
		}
	}
}
