/*
 * Provides OWIN pipeline helpers: mounting a sub-pipeline under a path prefix, adding a version
 * response header, and writing JSON responses. Mount builds the inner pipeline once and runs it
 * with the prefix removed from the path. It moves on to the outer pipeline only when the inner
 * pipeline's last middleware has marked the request as unrouted.
 */
using Microsoft.Owin;
using Microsoft.Owin.Builder;
using Newtonsoft.Json;
using Owin;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace QuaveRen.Server.RestApi.Handlers
{
    internal static class OwinExtensions
    {
        /// <summary>
        /// The environment key that a mounted pipeline's last middleware sets when no inner
        /// middleware has handled the request.
        /// </summary>
        private const string KeyNoRoute = "owin.mount.no_route";

        public static IAppBuilder Mount(this IAppBuilder app, string prefix, Func<IAppBuilder, IAppBuilder> configuration)
        {
            if (app == null)
            {
                throw new ArgumentNullException(nameof(app));
            }
            if (prefix == null)
            {
                throw new ArgumentNullException(nameof(prefix));
            }
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            var prefixPath = new PathString(prefix);
            var innerBuilder = app.New();
            configuration(innerBuilder);
            // This middleware is added after the configured ones, so a request reaches it only
            // when every inner middleware called next, and it sets the flag instead of calling
            // next.
            innerBuilder.Use(async (IOwinContext ctx, Func<Task> next) =>
            {
                ctx.Set(KeyNoRoute, true);
            });

            var mountedFunc = innerBuilder.Build();

            app.Use(async (ctx, next) =>
            {
                // StartsWithSegments matches whole path segments, so the prefix /api matches
                // /api/models with the tail /models but does not match /apis.
                if (ctx.Request.Path.StartsWithSegments(prefixPath, out var tail))
                {
                    var oldPath = ctx.Request.Path;
                    try
                    {
                        ctx.Request.Path = tail;
                        await mountedFunc(ctx.Environment);
                    }
                    finally
                    {
                        // The path is restored in finally, so the outer pipeline sees the original
                        // path even when the inner pipeline throws.
                        ctx.Request.Path = oldPath;
                    }
                    if (ctx.Get<bool>(KeyNoRoute))
                    {
                        // The flag is removed before falling through, so a later mount does not
                        // see a stale value.
                        ctx.Environment.Remove(KeyNoRoute);
                        await next();
                    }
                }
                else
                {
                    await next();
                }
            });
            return app;
        }

        public static IAppBuilder UseApiVersion(this IAppBuilder app)
        {
            if (app == null)
            {
                throw new ArgumentNullException(nameof(app));
            }

            app.Use(async (IOwinContext ctx, Func<Task> next) =>
            {
                // The header is added before next runs, so it is in place before any later
                // middleware starts writing the body.
                ctx.Response.Headers.Append("X-ARS-Version", RestApiTools.GetArsVersion());
                await next();
            });

            return app;
        }

        public static async Task WriteJson(this IOwinContext context, object value, JsonSerializerSettings settings = null)
        {
            // When no settings are passed, the default settings use TypeNameHandling.Auto, which
            // writes type names when the runtime type differs from the declared type.
            var text = JsonConvert.SerializeObject(value, settings ?? JsonSettings);
            context.Response.Headers.Set("Content-Type", "application/json");
            context.Response.Headers.Set("Content-Encoding", "utf8");
            context.Response.ContentType = "application/json";

            var data = Encoding.UTF8.GetBytes(text);
            await context.Response.WriteAsync(data);
        }


        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.Auto
        };
    }
}
