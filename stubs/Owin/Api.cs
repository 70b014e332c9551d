// Stand-in for the attribute routing of the routing library Owin.Routing: UseApi<T> registers the
// methods of class T marked [Route] (under the class's [RoutePrefix]). A request is matched against
// all routes of its group, literal segments before {name} segments; the class is built per request
// with the IOwinContext and the services found under DependencyInjection.ServicesKey, its
// parameters are bound from the route, the query and the body, and its result is written as JSON.
// Without an [HttpX] attribute the method name tells the verb: Get/Download GET, Create/Add/Post/Run
// POST, Update/Put PUT, Patch PATCH, Delete/Remove DELETE, any other GET.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Owin.Routing
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RoutePrefixAttribute : Attribute
    {
        public RoutePrefixAttribute(string prefix) { Prefix = prefix; }
        public string Prefix { get; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class RouteAttribute : Attribute
    {
        public RouteAttribute(string template) { Template = template; }
        public string Template { get; }
    }

    public abstract class HttpMethodAttribute : Attribute
    {
        protected HttpMethodAttribute(string method) { Method = method; }
        public string Method { get; }
    }

    [AttributeUsage(AttributeTargets.Method)] public sealed class HttpGetAttribute : HttpMethodAttribute { public HttpGetAttribute() : base("GET") { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class HttpPostAttribute : HttpMethodAttribute { public HttpPostAttribute() : base("POST") { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class HttpPutAttribute : HttpMethodAttribute { public HttpPutAttribute() : base("PUT") { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class HttpPatchAttribute : HttpMethodAttribute { public HttpPatchAttribute() : base("PATCH") { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class HttpDeleteAttribute : HttpMethodAttribute { public HttpDeleteAttribute() : base("DELETE") { } }

    /// <summary>Where a parameter's value comes from; the name defaults to the parameter's.</summary>
    public abstract class FromAttribute : Attribute
    {
        protected FromAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter)] public sealed class FromRouteAttribute : FromAttribute { public FromRouteAttribute(string name = null) : base(name) { } }
    [AttributeUsage(AttributeTargets.Parameter)] public sealed class FromUriAttribute : FromAttribute { public FromUriAttribute(string name = null) : base(name) { } }
    /// <summary>A field of the body: a JSON object's property or a form field.</summary>
    [AttributeUsage(AttributeTargets.Parameter)] public sealed class FromBodyAttribute : FromAttribute { public FromBodyAttribute(string name = null) : base(name) { } }

    /// <summary>The whole JSON body, deserialized to the parameter's type.</summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class MapJsonAttribute : Attribute { }

    /// <summary>Marks the static property that gives the JsonSerializerSettings of the class's responses.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ResponseSerializerSettingsAttribute : Attribute { }

    /// <summary>Marks the static method object (IOwinContext, Exception) that answers a request whose arguments can't be bound.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ErrorHandlerAttribute : Attribute { }

    public static class DependencyInjection
    {
        /// <summary>The environment key of the request's System.IServiceProvider.</summary>
        public const string ServicesKey = "owin.routing.services";
    }

    public static class ApiExtensions
    {
        const string TableKey = "owin.routing.table";

        /// <summary>Runs configure on a group whose UseApi routes are matched together, best match first.</summary>
        public static IAppBuilder Route(this IAppBuilder app, Func<IAppBuilder, IAppBuilder> configure)
        {
            var table = new RouteTable();
            var group = app.New();
            group.Properties[TableKey] = table;
            configure(group);
            return app.Use((Func<IOwinContext, Func<Task>, Task>)table.Invoke);
        }

        public static IAppBuilder UseApi<T>(this IAppBuilder app) => app.UseApi(typeof(T));

        public static IAppBuilder UseApi(this IAppBuilder app, Type type)
        {
            object value;
            var table = app.Properties.TryGetValue(TableKey, out value) ? (RouteTable)value : null;
            if (table == null)
            {
                table = new RouteTable();
                app.Use((Func<IOwinContext, Func<Task>, Task>)table.Invoke);
            }
            table.Add(type);
            return app;
        }
    }

    sealed class RouteTable
    {
        static readonly string[][] Verbs =
        {
            new[] { "GET", "Get", "Download" }, new[] { "POST", "Create", "Add", "Post", "Run" }, new[] { "PUT", "Update", "Put" },
            new[] { "PATCH", "Patch" }, new[] { "DELETE", "Delete", "Remove" }
        };

        readonly List<Endpoint> _endpoints = new List<Endpoint>();

        public void Add(Type type)
        {
            var prefix = type.GetCustomAttribute<RoutePrefixAttribute>()?.Prefix ?? "";
            foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var verb = method.GetCustomAttribute<HttpMethodAttribute>()?.Method
                           ?? Verbs.FirstOrDefault(v => v.Skip(1).Any(p => method.Name.StartsWith(p, StringComparison.Ordinal)))?[0] ?? "GET";
                foreach (var route in method.GetCustomAttributes<RouteAttribute>())
                    _endpoints.Add(new Endpoint(type, method, verb, (prefix.TrimEnd('/') + "/" + route.Template.TrimStart('/')).Trim('/')));
            }
            // Literal segments win over {name} segments, segment by segment.
            _endpoints.Sort((a, b) => string.CompareOrdinal(a.Rank, b.Rank));
        }

        public Task Invoke(IOwinContext ctx, Func<Task> next)
        {
            var segments = (ctx.Request.Path.Value ?? "").Trim('/').Split('/');
            foreach (var endpoint in _endpoints)
            {
                if (!string.Equals(endpoint.Verb, ctx.Request.Method, StringComparison.OrdinalIgnoreCase))
                    continue;
                var values = endpoint.Match(segments);
                if (values != null)
                    return endpoint.Invoke(ctx, values);
            }
            return next();
        }
    }

    sealed class Endpoint
    {
        readonly Type _type;
        readonly MethodInfo _method;
        readonly string[] _template;

        public Endpoint(Type type, MethodInfo method, string verb, string template)
        {
            _type = type;
            _method = method;
            Verb = verb;
            _template = template.Split('/');
            Rank = string.Concat(_template.Select(s => !s.StartsWith("{") ? "0" : s.EndsWith("*}") ? "2" : "1")) + "3";
        }

        public string Verb { get; }
        public string Rank { get; }

        public Dictionary<string, string> Match(string[] segments)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (var i = 0; i < _template.Length; i++)
            {
                var part = _template[i];
                if (part.StartsWith("{") && part.EndsWith("*}"))
                {
                    values[part.Substring(1, part.Length - 3)] = string.Join("/", segments.Skip(i));
                    return values;
                }
                if (i >= segments.Length)
                    return null;
                if (part.StartsWith("{") && part.EndsWith("}"))
                    values[part.Substring(1, part.Length - 2)] = segments[i];
                else if (!string.Equals(part, segments[i], StringComparison.OrdinalIgnoreCase))
                    return null;
            }
            return segments.Length == _template.Length ? values : null;
        }

        public async Task Invoke(IOwinContext ctx, Dictionary<string, string> values)
        {
            ctx.Set(RouteExtensions.ValuesKey, values);
            object[] args;
            object instance;
            try
            {
                var body = new Body(ctx);
                args = _method.GetParameters().Select(p => Bind(ctx, p, values, body)).ToArray();
                instance = _method.IsStatic ? null : Create(ctx, _type);
            }
            catch (Exception e)
            {
                var handler = _type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy)
                    .FirstOrDefault(m => m.IsDefined(typeof(ErrorHandlerAttribute)));
                if (handler == null)
                    throw;
                await Write(ctx, handler.Invoke(null, new object[] { ctx, e }));
                return;
            }

            object result;
            try
            {
                result = _method.Invoke(instance, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
            var task = result as Task;
            if (task != null)
            {
                await task;
                var resultProperty = task.GetType().GetProperty("Result");
                result = _method.ReturnType.IsGenericType ? resultProperty.GetValue(task) : null;
            }
            if (_method.ReturnType != typeof(void))
                await Write(ctx, result);
        }

        async Task Write(IOwinContext ctx, object value)
        {
            var settings = _type.GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy)
                .FirstOrDefault(p => p.IsDefined(typeof(ResponseSerializerSettingsAttribute)))?.GetValue(null) as JsonSerializerSettings;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync(JsonConvert.SerializeObject(value, settings ?? new JsonSerializerSettings()));
        }

        /// <summary>The request body, read once when a parameter asks for it: as JSON, or as form fields.</summary>
        sealed class Body
        {
            readonly IOwinContext _ctx;
            string _text;
            JToken _json;
            bool _parsed;

            public Body(IOwinContext ctx)
            {
                _ctx = ctx;
            }

            public string Text
            {
                get
                {
                    if (_text == null)
                    {
                        // The body is kept, so a Stream parameter bound later still reads all of it.
                        var bytes = new MemoryStream();
                        (_ctx.Request.Body ?? Stream.Null).CopyTo(bytes);
                        bytes.Position = 0;
                        _ctx.Request.Body = bytes;
                        using (var reader = new StreamReader(bytes, Encoding.UTF8, true, 4096, true))
                            _text = reader.ReadToEnd();
                        bytes.Position = 0;
                    }
                    return _text;
                }
            }

            /// <summary>The body as JSON; null when it is empty or not JSON.</summary>
            public JToken Json
            {
                get
                {
                    if (_parsed)
                        return _json;
                    _parsed = true;
                    if ((_ctx.Request.ContentType ?? "").StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                        return _json = new JObject(new QueryString(Text).Parse().Select(p => new JProperty(p.Key, string.Join(",", p.Value))));
                    try { return _json = string.IsNullOrWhiteSpace(Text) ? null : JToken.Parse(Text); }
                    catch (JsonReaderException) { return null; }
                }
            }
        }

        static object Create(IOwinContext ctx, Type type)
        {
            var services = ctx.Get<IServiceProvider>(DependencyInjection.ServicesKey);
            var constructor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .OrderByDescending(c => c.GetParameters().Length).First();
            var args = constructor.GetParameters().Select(p =>
            {
                if (p.ParameterType.IsInstanceOfType(ctx))
                    return ctx;
                var service = services?.GetService(p.ParameterType);
                if (service == null && !p.HasDefaultValue)
                    throw new InvalidOperationException("No service of type " + p.ParameterType.Name + " for " + type.Name);
                return service ?? p.DefaultValue;
            }).ToArray();
            var instance = constructor.Invoke(args);
            // Settable public properties get the service of their type where there is one.
            foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetSetMethod() != null && p.GetIndexParameters().Length == 0))
            {
                var service = services?.GetService(property.PropertyType);
                if (service != null)
                    property.SetValue(instance, service);
            }
            return instance;
        }

        static object Bind(IOwinContext ctx, ParameterInfo parameter, Dictionary<string, string> values, Body body)
        {
            var type = parameter.ParameterType;
            if (type.IsInstanceOfType(ctx))
                return ctx;
            if (type == typeof(Stream))
                return ctx.Request.Body;
            if (parameter.IsDefined(typeof(MapJsonAttribute)) || typeof(JToken).IsAssignableFrom(type))
                return string.IsNullOrWhiteSpace(body.Text) ? null : JToken.Parse(body.Text).ToObject(type);

            var from = parameter.GetCustomAttribute<FromAttribute>();
            var name = from?.Name ?? parameter.Name;
            JToken field = null;
            if (from is FromBodyAttribute || (from == null && !values.ContainsKey(name) && ctx.Request.Query[name] == null))
                field = (body.Json as JObject)?.GetValue(name, StringComparison.OrdinalIgnoreCase);
            string text;
            if (from is FromBodyAttribute)
                text = field == null || field.Type == JTokenType.Null ? null : field.Type == JTokenType.String ? (string)field : field.ToString(Formatting.None);
            else if (from is FromRouteAttribute)
                values.TryGetValue(name, out text);
            else if (!values.TryGetValue(name, out text))
                text = ctx.Request.Query[name];
            if (from == null && text == null && field != null && field.Type != JTokenType.Null)
                text = field.Type == JTokenType.String ? (string)field : field.ToString(Formatting.None);

            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (from == null && text == null && type.IsClass && type != typeof(string) && !type.IsArray)
                return Create(ctx, type, values, body);
            if (text == null)
                return parameter.HasDefaultValue ? parameter.DefaultValue : type.IsValueType && underlying == type ? Activator.CreateInstance(type) : null;
            if (underlying == typeof(string))
                return text;
            if (underlying.IsEnum)
                return Enum.Parse(underlying, text, true);
            if (type.IsArray || !(underlying.IsPrimitive || underlying == typeof(decimal) || underlying == typeof(Guid) || underlying == typeof(DateTime)))
                return JToken.Parse(text).ToObject(type);
            return TypeDescriptor.GetConverter(underlying).ConvertFromString(null, CultureInfo.InvariantCulture, text);
        }

        /// <summary>A parameter of a class type: built through its constructor, whose parameters are bound in turn.</summary>
        static object Create(IOwinContext ctx, Type type, Dictionary<string, string> values, Body body)
        {
            var constructor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .OrderByDescending(c => c.GetParameters().Length).First();
            return constructor.Invoke(constructor.GetParameters().Select(p => Bind(ctx, p, values, body)).ToArray());
        }
    }
}
