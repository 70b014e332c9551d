// Stand-in for Microsoft.Owin.Hosting (WebApp.Start): an HttpListener host that builds the OWIN
// environment for each request, runs the application, then sends the buffered response.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Owin.Builder;
using Owin;

namespace Microsoft.Owin.Hosting
{
    using AppFunc = Func<IDictionary<string, object>, Task>;

    public class StartOptions
    {
        public StartOptions() { }

        public StartOptions(string url)
        {
            Urls.Add(url);
        }

        public IList<string> Urls { get; } = new List<string>();
        public IDictionary<string, string> Settings { get; } = new Dictionary<string, string>();
    }

    public static class WebApp
    {
        public static IDisposable Start(string url, Action<IAppBuilder> startup)
        {
            return Start(new StartOptions(url), startup);
        }

        public static IDisposable Start(StartOptions options, Action<IAppBuilder> startup)
        {
            var builder = new AppBuilder();
            foreach (var setting in options.Settings)
                builder.Properties[setting.Key] = setting.Value;
            startup(builder);
            var app = builder.Build();

            var listener = new HttpListener();
            foreach (var url in options.Urls)
                listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); }
                    catch (Exception) when (!listener.IsListening) { return; }
                    var _ = Task.Run(() => Serve(app, context));
                }
            });
            return new Stopper(listener);
        }

        static async Task Serve(AppFunc app, HttpListenerContext context)
        {
            var request = context.Request;
            var requestHeaders = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
            foreach (string key in request.Headers)
                requestHeaders[key] = request.Headers.GetValues(key);
            var responseHeaders = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
            var body = new MemoryStream();
            var env = new Dictionary<string, object>(StringComparer.Ordinal)
            {
                ["owin.RequestMethod"] = request.HttpMethod,
                ["owin.RequestScheme"] = request.Url.Scheme,
                ["owin.RequestPathBase"] = "",
                ["owin.RequestPath"] = Uri.UnescapeDataString(request.Url.AbsolutePath),
                ["owin.RequestQueryString"] = request.Url.Query.TrimStart('?'),
                ["owin.RequestHeaders"] = requestHeaders,
                ["owin.RequestBody"] = request.InputStream,
                ["owin.ResponseHeaders"] = responseHeaders,
                ["owin.ResponseBody"] = body,
                ["owin.CallCancelled"] = CancellationToken.None,
                ["server.RemoteIpAddress"] = request.RemoteEndPoint?.Address.ToString(),
                ["server.LocalIpAddress"] = request.LocalEndPoint?.Address.ToString(),
            };

            var response = context.Response;
            try
            {
                await app(env);
                response.StatusCode = env.TryGetValue("owin.ResponseStatusCode", out var code) ? (int)code : 200;
                foreach (var header in responseHeaders.Where(h => !h.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)))
                {
                    if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                        response.ContentType = header.Value.Last();
                    else
                        foreach (var value in header.Value)
                            response.AppendHeader(header.Key, value);
                }
            }
            catch (Exception e)
            {
                // An error that no middleware handled: 500 with the message as text.
                response.StatusCode = 500;
                response.ContentType = "text/plain";
                body = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(e.GetType().Name + ": " + e.Message));
            }
            response.ContentLength64 = body.Length;
            body.Position = 0;
            await body.CopyToAsync(response.OutputStream);
            response.Close();
        }

        sealed class Stopper : IDisposable
        {
            readonly HttpListener _listener;

            public Stopper(HttpListener listener)
            {
                _listener = listener;
            }

            public void Dispose()
            {
                _listener.Close();
            }
        }
    }
}
