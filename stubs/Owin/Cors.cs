// Stand-in for Microsoft.Owin.Cors: UseCors(CorsOptions.AllowAll) lets every origin call the API:
// a request with an Origin header gets it back as the allowed origin, and a preflight (OPTIONS with
// Access-Control-Request-Method) is answered at once.
using System.Threading.Tasks;
using Microsoft.Owin.Cors;

namespace Microsoft.Owin.Cors
{
    public class CorsOptions
    {
        public static CorsOptions AllowAll => new CorsOptions { AllowAnyOrigin = true };

        public bool AllowAnyOrigin { get; set; }
    }
}

namespace Owin
{
    public static class CorsExtensions
    {
        public static IAppBuilder UseCors(this IAppBuilder app, CorsOptions options)
        {
            return app.Use((ctx, next) =>
            {
                var origin = ctx.Request.Headers["Origin"];
                if (!options.AllowAnyOrigin || string.IsNullOrEmpty(origin))
                    return next();
                ctx.Response.Headers.Set("Access-Control-Allow-Origin", origin);
                ctx.Response.Headers.Set("Access-Control-Allow-Credentials", "true");
                var preflightMethod = ctx.Request.Headers["Access-Control-Request-Method"];
                if (ctx.Request.Method != "OPTIONS" || string.IsNullOrEmpty(preflightMethod))
                    return next();
                ctx.Response.Headers.Set("Access-Control-Allow-Methods", preflightMethod);
                var headers = ctx.Request.Headers["Access-Control-Request-Headers"];
                if (!string.IsNullOrEmpty(headers))
                    ctx.Response.Headers.Set("Access-Control-Allow-Headers", headers);
                ctx.Response.StatusCode = 204;
                return Task.FromResult(0);
            });
        }
    }
}
