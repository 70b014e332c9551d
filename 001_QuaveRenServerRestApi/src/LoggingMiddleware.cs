/*
 * Registers an OWIN middleware that times each request and writes its method, path and unescaped
 * query string, with the elapsed milliseconds, to the console and to the REST API verbose trace.
 * Only middleware registered after this one is inside the timing.
 */
using System.Diagnostics;
using QuaveRen.Server.Diagnostics;
using Microsoft.Owin;
using Owin;

namespace QuaveRen.Server.RestApi
{
    static class LoggingMiddleware
    {
        public static IAppBuilder LogRequests(this IAppBuilder app)
        {
            return app.Use(async (context, next) =>
            {
                var query = context.Request.QueryString.Value;

                if (!string.IsNullOrEmpty(query))
                {
                    query = "?" + System.Uri.UnescapeDataString(query);
                }

                string method = $"{context.Request.Method} {context.Request.Path}{query}";

                var sw = new Stopwatch();

                sw.Start();

                // If a later stage throws, the stopwatch is not stopped and nothing is logged for
                // that request.
                await next();

                sw.Stop();

                System.Console.WriteLine("{0} - {1}ms", method, sw.ElapsedMilliseconds);

                DiagContext.RestApi.TraceVerbose(
                    "{0} - {1}ms",
                    method,
                    sw.ElapsedMilliseconds);
            });
        }
    }
}
