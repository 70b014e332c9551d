// Stand-in for the routing of Microsoft.Owin.Host.SystemWeb: MapOwinRoute adds an ASP.NET route (System.Web.Routing)
// whose handler is an OWIN branch. Where IIS would run the route after the OWIN pipeline, the stand-in host does it
// at the pipeline's end: a request that no middleware answered runs the branch of the first matching route, with the
// route's RequestContext in the environment, as the real host puts it there.
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Owin.Builder;
using Owin;

namespace System.Web.Routing
{
    using AppFunc = Func<IDictionary<string, object>, Task>;

    public static class RouteCollectionExtensions
    {
        public static Route MapOwinRoute(this RouteCollection routes, string routeUrl, Action<IAppBuilder> startup)
        {
            var builder = new AppBuilder();
            startup(builder);
            var route = new Route(routeUrl, new OwinRouteHandler((AppFunc)builder.Build(typeof(AppFunc))));
            routes.Add(route);
            return route;
        }
    }

    sealed class OwinRouteHandler : IRouteHandler
    {
        public readonly AppFunc App;

        public OwinRouteHandler(AppFunc app)
        {
            App = app;
        }

        public IHttpHandler GetHttpHandler(RequestContext requestContext)
        {
            throw new NotSupportedException("The stand-in host runs OWIN routes itself.");
        }

        /// <summary>Runs the branch of the route that matches the request, or returns null when none does.</summary>
        internal static Task Dispatch(IDictionary<string, object> env)
        {
            var key = typeof(RequestContext).FullName;
            if (env.ContainsKey(key))
                return null;
            var httpContext = new OwinHttpContext(env);
            var routeData = RouteTable.Routes.GetRouteData(httpContext);
            var handler = routeData?.RouteHandler as OwinRouteHandler;
            if (handler == null)
                return null;
            env[key] = new RequestContext(httpContext, routeData);
            return handler.App(env);
        }

        sealed class OwinHttpContext : HttpContextBase
        {
            readonly OwinHttpRequest _request;

            public OwinHttpContext(IDictionary<string, object> env)
            {
                _request = new OwinHttpRequest(env);
            }

            public override HttpRequestBase Request => _request;
        }

        sealed class OwinHttpRequest : HttpRequestBase
        {
            readonly IDictionary<string, object> _env;

            public OwinHttpRequest(IDictionary<string, object> env)
            {
                _env = env;
            }

            public override string HttpMethod => (string)_env["owin.RequestMethod"];

            public override string AppRelativeCurrentExecutionFilePath => "~" + (string)_env["owin.RequestPath"];

            public override string PathInfo => "";
        }
    }
}
