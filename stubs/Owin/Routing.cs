// Stand-in for the routing library Owin.Routing: path templates of literal and {name} segments,
// matched against Request.Path; a route whose template matches but that has no handler for the
// request's method passes the request on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Owin;

namespace Owin.Routing
{
    public sealed class RouteBuilder
    {
        readonly Dictionary<string, Func<IOwinContext, Task>> _handlers = new Dictionary<string, Func<IOwinContext, Task>>(StringComparer.OrdinalIgnoreCase);
        readonly string[] _template;

        internal RouteBuilder(IAppBuilder app, string template)
        {
            _template = template.Trim('/').Split('/');
            app.Use(Invoke);
        }

        public RouteBuilder Get(Func<IOwinContext, Task> handler) => Handle("GET", handler);
        public RouteBuilder Post(Func<IOwinContext, Task> handler) => Handle("POST", handler);
        public RouteBuilder Put(Func<IOwinContext, Task> handler) => Handle("PUT", handler);
        public RouteBuilder Patch(Func<IOwinContext, Task> handler) => Handle("PATCH", handler);
        public RouteBuilder Delete(Func<IOwinContext, Task> handler) => Handle("DELETE", handler);

        RouteBuilder Handle(string method, Func<IOwinContext, Task> handler)
        {
            _handlers[method] = handler;
            return this;
        }

        Task Invoke(IOwinContext ctx, Func<Task> next)
        {
            var segments = (ctx.Request.Path.Value ?? "").Trim('/').Split('/');
            Func<IOwinContext, Task> handler;
            if (segments.Length != _template.Length || !_handlers.TryGetValue(ctx.Request.Method, out handler))
                return next();
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (var i = 0; i < segments.Length; i++)
            {
                var part = _template[i];
                if (part.StartsWith("{") && part.EndsWith("}"))
                    values[part.Substring(1, part.Length - 2)] = segments[i];
                else if (!string.Equals(part, segments[i], StringComparison.OrdinalIgnoreCase))
                    return next();
            }
            ctx.Set(RouteExtensions.ValuesKey, values);
            return handler(ctx);
        }
    }

    public static class RouteExtensions
    {
        internal const string ValuesKey = "owin.routing.values";

        public static RouteBuilder Route(this IAppBuilder app, string template) => new RouteBuilder(app, template);

        public static IAppBuilder Get(this IAppBuilder app, string template, Func<IOwinContext, Task> handler)
        {
            app.Route(template).Get(handler);
            return app;
        }

        /// <summary>The value of a {name} segment of the matched route, or null.</summary>
        public static string GetRouteValue(this IOwinContext ctx, string name)
        {
            var values = ctx.Get<Dictionary<string, string>>(ValuesKey);
            return values != null && values.TryGetValue(name, out var value) ? value : null;
        }
    }
}

namespace Owin.Routing.RoutingConstraints { class NsMarker { } }
