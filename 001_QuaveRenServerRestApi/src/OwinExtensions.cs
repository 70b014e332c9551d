/*
 * Extends OWIN app builders and contexts with three helpers. One mounts a child pipeline under a
 * path prefix, one adds a version header to each response and one writes a JSON response. A
 * mounted pipeline sees the request path with the prefix removed. A final middleware in the child
 * pipeline sets a flag in the environment when no earlier middleware handled the request; the
 * parent pipeline reads that flag afterwards, clears it and passes the request on to its own next
 * middleware.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Owin;
using Owin;
using Newtonsoft.Json;
using Microsoft.Owin.Builder;

namespace QuaveRen.Server.RestApi
{
    static class OwinExtensions
    {
        /// <summary>
        /// Environment key that the child pipeline's terminal middleware sets to mark a request as
        /// unhandled.
        /// </summary>
        private const string KeyNoRoute = "owin.mount.no_route";

        /// <summary>Mounts a child application builder to the specified prefix on the main application. 
        /// </summary>        
        public static IAppBuilder Mount(this IAppBuilder app, string prefix, Func<IAppBuilder, IAppBuilder> configuration)
        {
            if (app == null) throw new ArgumentNullException(nameof(app));
            if (prefix == null) throw new ArgumentNullException(nameof(prefix));
            if (configuration == null) throw new ArgumentNullException(nameof(configuration));

            var prefixPath = new PathString(prefix);
            var mount = app.New();
            configuration(mount);
            // Added after the caller's configuration, so it runs only when no configured
            // middleware ended the request; it does not call next.
            mount.Use(async (ctx, next) =>
            {
                ctx.Set(KeyNoRoute, true);
            });
            var mountedFunc = mount.Build();

            app = app.Use( async (ctx, next) =>
            {
                var requestPath = ctx.Request.Path;
                PathString mountPath;
                // The match works on whole segments. With prefix "/api", "/api/users" matches and
                // leaves "/users", while "/apix" does not match.
                if (requestPath.StartsWithSegments(prefixPath, out mountPath))
                {
                    ctx.Request.Path = mountPath;
                    try
                    {
                        await mountedFunc(ctx.Environment);
                    }
                    finally
                    {
                        // The full path is restored even if the child pipeline throws, so later
                        // middleware and logging see the original path.
                        ctx.Request.Path = requestPath;
                    }

                    // For routing purposes we want to see if the mounted application chose
                    // to handle this request or not.  If it didn't, then continue on
                    // with the parent application's pipeline.
                    if (ctx.Get<bool>(KeyNoRoute))
                    {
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
                throw new ArgumentNullException(nameof(app));
            return app.Use(async (ctx, next) =>
            {
                // The header is appended before next runs, so it is in place before later
                // middleware starts writing the body.
                ctx.Response.Headers.Append("X-ARS-Version", RestApiTools.GetArsVersion());
                await next();
            });
        }

        /// <summary>
        /// Auto type-name handling adds $type only where an object's runtime type differs from its
        /// declared type. These settings are used only when the caller passes none.
        /// </summary>
        static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto
        };

        public static async Task WriteJson(this IOwinContext context, object value, JsonSerializerSettings settings = null)
        {
            var serialized = JsonConvert.SerializeObject(value, settings ?? JsonSettings);
            context.Response.Headers.Set("Content-Type", "application/json");
            context.Response.Headers.Set("Content-Encoding", "utf8");
            context.Response.ContentType = "application/json";
            // The body is written as UTF-8 bytes of the serialized text.
            var buffer = Encoding.UTF8.GetBytes(serialized);
            await context.Response.WriteAsync(buffer);
        }

    }
}
