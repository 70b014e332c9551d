// Stand-in for Microsoft.AspNet.SignalR's hubs: app.MapSignalR(path, config) answers
// POST {path}/send with the form field (or JSON body) data = {"H": hub, "M": method, "A": [args], "I": id}:
// the hub is made by GlobalHost.DependencyResolver (or its parameterless constructor), the method
// is called (a Task is awaited) and the answer is {"I": id, "R": result}, or {"I": id, "E": message}.
// The transports and connections of the real library are not rebuilt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.AspNet.SignalR
{
    public abstract class Hub : IDisposable
    {
        public void Dispose() => Dispose(true);

        protected virtual void Dispose(bool disposing) { }
    }

    public class HubConfiguration
    {
        public bool EnableDetailedErrors { get; set; }
        public bool EnableJavaScriptProxies { get; set; } = true;
    }

    public interface IDependencyResolver
    {
        object GetService(Type serviceType);
        void Register(Type serviceType, Func<object> activator);
    }

    public class DefaultDependencyResolver : IDependencyResolver
    {
        readonly Dictionary<Type, Func<object>> _activators = new Dictionary<Type, Func<object>>();

        public object GetService(Type serviceType)
        {
            Func<object> activator;
            lock (_activators)
                if (!_activators.TryGetValue(serviceType, out activator))
                    return null;
            return activator();
        }

        public void Register(Type serviceType, Func<object> activator)
        {
            lock (_activators)
                _activators[serviceType] = activator;
        }
    }

    public static class GlobalHost
    {
        public static IDependencyResolver DependencyResolver { get; set; } = new DefaultDependencyResolver();
    }
}

namespace Owin
{
    public static class SignalRExtensions
    {
        public static IAppBuilder MapSignalR(this IAppBuilder app, string path, HubConfiguration configuration)
        {
            var sendPath = path.TrimEnd('/') + "/send";
            return app.Use(async (ctx, next) =>
            {
                if (ctx.Request.Method != "POST" || !string.Equals(ctx.Request.Path.Value, sendPath, StringComparison.OrdinalIgnoreCase))
                {
                    await next();
                    return;
                }
                string text;
                using (var reader = new StreamReader(ctx.Request.Body))
                    text = await reader.ReadToEndAsync();
                if ((ctx.Request.ContentType ?? "").StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                    text = text.Split('&').Select(p => p.Split(new[] { '=' }, 2)).Where(p => p[0] == "data")
                        .Select(p => Uri.UnescapeDataString(p[1].Replace('+', ' '))).FirstOrDefault();
                var invocation = JObject.Parse(text ?? "{}");
                object answer;
                try
                {
                    answer = new { I = (string)invocation["I"], R = await Invoke(invocation) };
                }
                catch (Exception e)
                {
                    var error = e is TargetInvocationException ? e.InnerException : e;
                    ctx.Response.StatusCode = 500;
                    answer = new { I = (string)invocation["I"], E = configuration.EnableDetailedErrors ? error.Message : "There was an error invoking Hub method." };
                }
                ctx.Response.ContentType = "application/json; charset=utf-8";
                await ctx.Response.WriteAsync(JsonConvert.SerializeObject(answer));
            });
        }

        static async Task<object> Invoke(JObject invocation)
        {
            var hubName = (string)invocation["H"];
            var hubType = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .FirstOrDefault(t => typeof(Hub).IsAssignableFrom(t) && !t.IsAbstract && string.Equals(t.Name, hubName, StringComparison.OrdinalIgnoreCase));
            if (hubType == null)
                throw new InvalidOperationException("'" + hubName + "' Hub could not be resolved.");
            var args = (invocation["A"] as JArray) ?? new JArray();
            var method = hubType.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => string.Equals(m.Name, (string)invocation["M"], StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == args.Count);
            if (method == null)
                throw new InvalidOperationException("'" + invocation["M"] + "' method could not be resolved.");
            using (var hub = (Hub)(GlobalHost.DependencyResolver.GetService(hubType) ?? Activator.CreateInstance(hubType)))
            {
                var result = method.Invoke(hub, method.GetParameters().Select((p, i) => args[i].ToObject(p.ParameterType)).ToArray());
                var task = result as Task;
                if (task == null)
                    return result;
                await task;
                return method.ReturnType.IsGenericType ? task.GetType().GetProperty("Result").GetValue(task) : null;
            }
        }
    }
}
