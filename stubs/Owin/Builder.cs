// Stand-in for Microsoft.Owin.Builder.AppBuilder: composes the middlewares in the order they were added.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Owin;

namespace Microsoft.Owin.Builder
{
    using AppFunc = Func<IDictionary<string, object>, Task>;

    public class AppBuilder : IAppBuilder
    {
        readonly List<Func<AppFunc, AppFunc>> _middlewares = new List<Func<AppFunc, AppFunc>>();

        public AppBuilder() : this(new Dictionary<string, object>()) { }

        AppBuilder(IDictionary<string, object> properties)
        {
            Properties = properties;
        }

        public IDictionary<string, object> Properties { get; }

        public IAppBuilder Use(object middleware, params object[] args)
        {
            var func = middleware as Func<AppFunc, AppFunc>;
            var type = middleware as Type;
            var handler = middleware as Func<IOwinContext, Func<Task>, Task>;
            if (handler != null)
                func = next => env => handler(new OwinContext(env), () => next(env));
            if (func == null && type != null && typeof(OwinMiddleware).IsAssignableFrom(type))
                func = next => (AppFunc)(env => ((OwinMiddleware)Activator.CreateInstance(type, new object[] { new NextMiddleware(next) }.Concat(args).ToArray())).Invoke(new OwinContext(env)));
            // A plain OWIN middleware type: built with the next AppFunc (and args), called through its Invoke(environment).
            if (func == null && type != null && type.GetConstructors().Any(c => c.GetParameters().FirstOrDefault()?.ParameterType == typeof(AppFunc)))
                func = next => (AppFunc)(env => (Task)type.GetMethod("Invoke", new[] { typeof(IDictionary<string, object>) })
                    .Invoke(Activator.CreateInstance(type, new object[] { next }.Concat(args).ToArray()), new object[] { env }));
            if (func == null)
                throw new ArgumentException("Unsupported middleware: " + middleware, nameof(middleware));
            _middlewares.Add(func);
            return this;
        }

        public object Build(Type returnType)
        {
            // The end of the pipeline runs the matching ASP.NET route's OWIN branch (MapOwinRoute), else answers 404 Not Found.
            AppFunc app = env => System.Web.Routing.OwinRouteHandler.Dispatch(env) ?? NotFound(env);
            for (var i = _middlewares.Count - 1; i >= 0; i--)
                app = _middlewares[i](app);
            return app;
        }

        static Task NotFound(IDictionary<string, object> env)
        {
            env["owin.ResponseStatusCode"] = 404;
            return Task.FromResult(0);
        }

        public IAppBuilder New()
        {
            return new AppBuilder(new Dictionary<string, object>(Properties));
        }

        sealed class NextMiddleware : OwinMiddleware
        {
            readonly AppFunc _next;

            public NextMiddleware(AppFunc next) : base(null)
            {
                _next = next;
            }

            public override Task Invoke(IOwinContext context)
            {
                return _next(context.Environment);
            }
        }
    }
}
