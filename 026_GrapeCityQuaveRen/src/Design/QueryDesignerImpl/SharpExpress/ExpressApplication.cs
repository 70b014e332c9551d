using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GrapeCity.QuaveRen.Tools;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SharpExpress
{
	/// <summary>
	/// The query designer server's routes (SharpExpress; written from QueryDesignerHttpHandlerImpl, its one
	/// application): a route is a method and a path template whose "{name}" segments are read into the route
	/// values, and a trailing "{*name}" takes the rest of the path. The first route that takes a request answers it.
	/// </summary>
	internal class ExpressApplication : IHttpHandler
	{
		private readonly List<Route> _routes = new List<Route>();

		protected void Get(string template, Action<RequestContext> handler) => AddRoute("GET", template, r => { handler(r); return true; });

		protected void Post(string template, Action<RequestContext> handler) => AddRoute("POST", template, r => { handler(r); return true; });

		/// <summary>Adds a route; a null method takes every method, and a handler returning false passes the request on.</summary>
		internal void AddRoute(string method, string template, Func<RequestContext, bool> handler)
		{
			_routes.Add(new Route(method, template.Trim('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries), handler));
		}

		public bool ProcessRequest(HttpContext context)
		{
			var path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).Trim('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var route in _routes)
			{
				if (route.Method != null && !string.Equals(route.Method, context.Request.HttpMethod, StringComparison.OrdinalIgnoreCase))
					continue;
				var values = route.Match(path);
				if (values != null && route.Handler(new RequestContext(context, new RouteData(values))))
					return true;
			}
			return false;
		}

		private sealed class Route
		{
			public Route(string method, string[] segments, Func<RequestContext, bool> handler)
			{
				Method = method;
				Segments = segments;
				Handler = handler;
			}

			public string Method { get; }
			public string[] Segments { get; }
			public Func<RequestContext, bool> Handler { get; }

			public Dictionary<string, object> Match(string[] path)
			{
				var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
				for (var i = 0; i < Segments.Length; i++)
				{
					var segment = Segments[i];
					if (segment.StartsWith("{*") && segment.EndsWith("}") && i == Segments.Length - 1)
					{
						values[segment.Substring(2, segment.Length - 3)] = string.Join("/", path.Skip(i));
						return values;
					}
					if (i >= path.Length)
						return null;
					if (segment.StartsWith("{") && segment.EndsWith("}"))
						values[segment.Substring(1, segment.Length - 2)] = path[i];
					else if (!string.Equals(segment, path[i], StringComparison.OrdinalIgnoreCase))
						return null;
				}
				return path.Length == Segments.Length ? values : null;
			}
		}
	}

	/// <summary>The values read from a route's template.</summary>
	internal sealed class RouteData
	{
		public RouteData(IDictionary<string, object> values)
		{
			Values = values;
		}

		public IDictionary<string, object> Values { get; }
	}

	/// <summary>A request as a route handler sees it, with the ways to answer it.</summary>
	internal sealed class RequestContext
	{
		public RequestContext(HttpContext httpContext, RouteData routeData)
		{
			HttpContext = httpContext;
			RouteData = routeData;
		}

		public HttpContext HttpContext { get; }

		public RouteData RouteData { get; }

		/// <summary>Answers with the value as JSON.</summary>
		public void Json(object value)
		{
			var response = HttpContext.Response;
			response.ContentType = "application/json";
			new SimpleJsonSerializer().Serialize(response.Output, value);
		}

		/// <summary>Answers with plain text.</summary>
		public void Text(string text)
		{
			HttpContext.Response.ContentType = "text/plain";
			HttpContext.Response.Write(text);
		}

		/// <summary>The request's body as text.</summary>
		public string ReadBody()
		{
			var body = HttpContext.Request.Body;
			body.Position = 0;
			return new StreamReader(body, HttpContext.Request.Encoding).ReadToEnd();
		}
	}

	/// <summary>The query designer server's static files and its view model's REST access.</summary>
	internal static class ExpressExtensions
	{
		private static readonly Dictionary<string, string> ContentTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			{ ".html", "text/html" }, { ".htm", "text/html" }, { ".js", "application/javascript" }, { ".css", "text/css" },
			{ ".json", "application/json" }, { ".png", "image/png" }, { ".gif", "image/gif" }, { ".jpg", "image/jpeg" },
			{ ".svg", "image/svg+xml" }, { ".woff", "font/woff" }, { ".woff2", "font/woff2" }, { ".ttf", "font/ttf" },
			{ ".eot", "application/vnd.ms-fontobject" },
		};

		/// <summary>Serves the files under the path from the assembly's resources whose names start with the prefix.</summary>
		public static void Embedded(this ExpressApplication app, string path, Assembly assembly, string resourcePrefix)
		{
			app.AddRoute("GET", path.TrimEnd('/') + "/{*file}", r => Send(r, assembly, resourcePrefix + ((string)r.RouteData.Values["file"]).Replace('/', '.')));
		}

		/// <summary>
		/// Serves the page at the path: the index page of the folders the mappings name (a path prefix and the
		/// resource name prefix it stands for), with the files it links to written into it.
		/// </summary>
		public static void IndexFull(this ExpressApplication app, string path, string indexPath, string baseDir, Assembly assembly, List<string[]> mappings)
		{
			Func<string, string> resourceOf = file =>
			{
				var mapping = mappings.FirstOrDefault(m => file.StartsWith(m[0], StringComparison.OrdinalIgnoreCase));
				return mapping == null ? null : mapping[1] + file.Substring(mapping[0].Length).TrimStart('/').Replace('/', '.');
			};
			Func<string, string> read = file =>
			{
				var name = resourceOf(file);
				var stream = name == null ? null : assembly.GetManifestResourceStream(name);
				if (stream == null)
					return null;
				using (var reader = new StreamReader(stream))
					return reader.ReadToEnd();
			};
			app.AddRoute("GET", path, r =>
			{
				var page = read(indexPath);
				if (page == null)
					return false;
				// the page's own scripts and style sheets go into it, so it loads in one request
				page = System.Text.RegularExpressions.Regex.Replace(page, "<script([^>]*)src=\"([^\":]+)\"([^>]*)>\\s*</script>", m =>
				{
					var script = read(baseDir + m.Groups[2].Value);
					return script == null ? m.Value : "<script" + m.Groups[1].Value + m.Groups[3].Value + ">" + script + "</script>";
				});
				page = System.Text.RegularExpressions.Regex.Replace(page, "<link([^>]*)href=\"([^\":]+\\.css)\"([^>]*)/?>", m =>
				{
					var css = read(baseDir + m.Groups[2].Value);
					return css == null ? m.Value : "<style>" + css + "</style>";
				});
				r.HttpContext.Response.ContentType = "text/html";
				r.HttpContext.Response.Write(page);
				return true;
			});
		}

		/// <summary>
		/// The model's REST access under the path: GET reads the model or the member the rest of the path names
		/// (property names and list indexes); POST or PUT on a property sets it from the JSON body, on a method
		/// calls it with the JSON array body as arguments and answers its result.
		/// </summary>
		public static void Rest<T>(this ExpressApplication app, string path, Func<RequestContext, T> getModel)
		{
			app.AddRoute("GET", path, r => { r.Json(getModel(r)); return true; });
			app.AddRoute(null, path.TrimEnd('/') + "/{*member}", r =>
			{
				var names = ((string)r.RouteData.Values["member"]).Split('/');
				object target = getModel(r);
				for (var i = 0; i < names.Length - 1 && target != null; i++)
					target = Member(target, names[i]);
				if (target == null)
					return false;
				var last = names[names.Length - 1];
				if (string.Equals(r.HttpContext.Request.HttpMethod, "GET", StringComparison.OrdinalIgnoreCase))
				{
					var method = target.GetType().GetMethod(last, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase, null, Type.EmptyTypes, null);
					r.Json(method != null ? method.Invoke(target, null) : Member(target, last));
					return true;
				}
				var body = r.ReadBody();
				var property = target.GetType().GetProperty(last, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				if (property != null && property.CanWrite)
				{
					property.SetValue(target, ToValue(JToken.Parse(body), property.PropertyType));
					r.Json(property.GetValue(target));
					return true;
				}
				var args = body.Length == 0 ? new JArray() : JToken.Parse(body) as JArray ?? new JArray(JToken.Parse(body));
				var call = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
					.FirstOrDefault(m => string.Equals(m.Name, last, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == args.Count);
				if (call == null)
					return false;
				var parameters = call.GetParameters();
				r.Json(call.Invoke(target, parameters.Select((p, i) => ToValue(args[i], p.ParameterType)).ToArray()));
				return true;
			});
		}

		private static object Member(object target, string name)
		{
			if (int.TryParse(name, out var index) && target is IEnumerable items)
				return items.Cast<object>().ElementAtOrDefault(index);
			return target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)?.GetValue(target);
		}

		private static object ToValue(JToken token, Type type)
		{
			var value = token is JValue v ? v.Value : token.ToString();
			return type.IsEnum && value is string text ? Enum.Parse(type, text, true) : value.ConvertTo(type);
		}

		private static bool Send(RequestContext r, Assembly assembly, string resourceName)
		{
			var stream = assembly.GetManifestResourceStream(resourceName);
			if (stream == null)
				return false;
			using (stream)
			{
				ContentTypes.TryGetValue(Path.GetExtension(resourceName), out var contentType);
				r.HttpContext.Response.ContentType = contentType ?? "application/octet-stream";
				stream.CopyTo(r.HttpContext.Response.OutputStream);
			}
			return true;
		}
	}

	/// <summary>Text in the form of a Java properties file, as the query designer's page reads its texts.</summary>
	internal static class ResourceProperties
	{
		public static void AppendPropertiesEscapedString(StringBuilder builder, string value)
		{
			for (var i = 0; i < value.Length; i++)
			{
				var c = value[i];
				switch (c)
				{
					case '\\': builder.Append("\\\\"); break;
					case '\n': builder.Append("\\n"); break;
					case '\r': builder.Append("\\r"); break;
					case '\t': builder.Append("\\t"); break;
					case '\f': builder.Append("\\f"); break;
					case '=':
					case ':':
					case '#':
					case '!':
						builder.Append('\\').Append(c);
						break;
					case ' ':
						builder.Append(i == 0 ? "\\ " : " ");
						break;
					default:
						if (c < 0x20 || c > 0x7e)
							builder.Append("\\u").Append(((int)c).ToString("x4"));
						else
							builder.Append(c);
						break;
				}
			}
		}
	}
}
