using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using GrapeCity.QuaveRen.Web.Extentions;
using JetBrains.Annotations;
using IHttpHandler = System.Web.IHttpHandler;

using Parameters = System.Collections.Generic.IDictionary<string, string>;

namespace GrapeCity.QuaveRen.Web.Handlers
{
	/// <summary>
	/// AR replacement of a https://msdn.microsoft.com/en-us/library/system.web.ihttphandler.aspx
	/// providing support of a GET request processing sent from client side.
	/// </summary>
	public class ReportBinariesStreamer : IHttpHandler
	{
		/// <summary>
		/// Defines the file extension owned by the Handler.
		/// </summary>
		internal const string HandlerExtension = ".ar13";

		/// <summary>
		/// Defines the parameter delimiter bits in the file name.
		/// </summary>
		internal const string ParameterDelimeter = ";";

		/// <summary>
		/// Defines the parameter delimiter bits in the file name.
		/// </summary>
		internal const string HttpRequestParameterDelimeter = "&";

		/// <summary>
		/// Defines the parameter Command key name.
		/// </summary>
		internal const string CommandKey = "Command";

		/// <summary>
		/// Defines the parameter Token key name.
		/// </summary>
		internal const string TokenKey = "Token";

		/// <summary>
		/// Defines a collection of commands REQUEST_COMMAND_TYPE::Command
		/// and REQUEST_COMMAND_TYPE::HandleRequest pairs where:
		/// * Command - type and "Command" parameter value from request query string.
		/// * HandleRequest - pointer on a function processing the command.
		/// </summary>
		private static readonly IDictionary<string, IBinariesRequestHandler> HandlerCommands;

		/// <summary>
		/// Defines a default handler which just outputs information that there is no
		/// specified command found.
		/// </summary>
		private static readonly IBinariesRequestHandler DefaultHandler;

		static ReportBinariesStreamer()
		{
			DefaultHandler = new DefaultRequestHandler();
			HandlerCommands = new Dictionary<string, IBinariesRequestHandler>(StringComparer.OrdinalIgnoreCase)
			{
				{"DelayedResource", new ResourceRequestHandler()},
				{"Export", new ExportRequestHandler()}
			};
		}

		/// <summary>
		/// Processes the request sent from client side requested by HtmlOverlapBase.
		/// See also: ApplyQueryString.
		/// </summary>
		/// <param name="context">An HttpContext object that provides references to the intrinsic server objects
		/// used to service HTTP requests.</param>
		public void ProcessRequest([NotNull] HttpContext context)
		{
			// Starts as 404 so that any path that writes nothing, including a caught exception,
			// leaves the response at NotFound.
			context.Response.StatusCode = (int)System.Net.HttpStatusCode.NotFound;
			try
			{
				var parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				// With a token the request is routed by command; without one only the ArResource
				// command is served, and anything else returns with the 404 still set.
				ExtractRuntimeToken(context, parameters).Process(token =>
				{
					ProcessCommand(token, context, parameters);
				}, () =>
				{
					string value;
					if (!parameters.TryGetValue(CommandKey, out value))
						return;
					if (value != "ArResource")
						return;
					ArResourceRequestHandler.HandleRequest(context, parameters);
				});
			}
			catch (Exception ex)
			{
				// Exceptions are written only to the ASP.NET trace and are not rethrown, so the
				// client sees the response as it stood when the error happened.
				context.Trace.Write("QuaveRen WebViewer", "Error", ex);
			}
		}

		private static void ProcessCommand([NotNull] Guid token, [NotNull] HttpContext context, [NotNull] Parameters parameters)
		{
			var parametersFromQueryString = context.Request.Params.AllKeys;
			foreach (var queryStringParam in parametersFromQueryString)
			{
				if (string.IsNullOrEmpty(queryStringParam))
					continue;
				// Keys that are all upper case are skipped, and keys with no letters are too,
				// since they equal their upper-case form. This keeps server variables in
				// Request.Params out of the command parameters.
				if (queryStringParam == queryStringParam.ToUpperInvariant())
					continue;
				var parameterValue = context.Request.Params[queryStringParam];
				if (string.IsNullOrEmpty(parameterValue)) continue;
				// Query values overwrite any value of the same key parsed from the file name.
				parameters[queryStringParam] = parameterValue;
			}
			string command;
			parameters.TryGetValue(CommandKey, out command);
			IBinariesRequestHandler requestHandler;
			if (!string.IsNullOrEmpty(command) && HandlerCommands.ContainsKey(command))
			{
				// The Command key is removed before dispatch, so handlers receive only their own
				// parameters. An unknown or missing command goes to the default handler with the
				// key still present.
				parameters.Remove(CommandKey);
				requestHandler = HandlerCommands[command];
			}
			else
			{
				requestHandler = DefaultHandler;
			}
			requestHandler.HandleRequest(context, token, parameters);
		}

		#region IHttpHandler

		/// <summary>
		/// Indicates if an instance should be reusable, always true.
		/// </summary>
		public bool IsReusable
		{
			get
			{
				return true;
			}
		}

		#endregion

		#region Command processing and building

		/// <summary>
		/// Builds a name such as "{token};Command=Export;key=value.ar13", which ExtractRuntimeToken
		/// parses back. A value that contains ";" or "=" would break that parse.
		/// </summary>
		internal static string GetRelativeUri(Maybe<Guid> token, string command,
			string parameterKey, string parameterValue)
		{
			return
				string.Concat(token.HasValue ? string.Concat(token.Value, ParameterDelimeter) : string.Empty,
					CommandKey, "=", command, ParameterDelimeter, parameterKey, "=", parameterValue,
					HandlerExtension);
		}

		private static Maybe<Guid> ExtractRuntimeToken(HttpContext context, Parameters parameters)
		{
			// A Token query value takes precedence over the file name. A value that is not a valid
			// GUID throws FormatException here.
			return Maybe.ToMaybe(context.Request.QueryString[TokenKey], string.IsNullOrEmpty).Match(
				token => Maybe<Guid>.Just(new Guid(token)), () =>
				{
					return
						Maybe.ToMaybe(Path.GetFileName(context.Request.Path),
							name => string.IsNullOrEmpty(name) || !name.EndsWith(HandlerExtension, StringComparison.OrdinalIgnoreCase))
							.Bind(name => Maybe.ToMaybe(name.Substring(0, name.Length - HandlerExtension.Length)))
							.Bind(
								name =>
									Maybe.ToMaybe(
										name.Split(new[] { ParameterDelimeter }, StringSplitOptions.RemoveEmptyEntries),
										lines => lines.Length < 1))
							.Bind(lines => ParseToken(lines, parameters));
				});
		}

		/// <summary>
		/// Pieces with exactly one "=" become parameters, and Add throws on a duplicate key. Only
		/// the first piece may be the token; a result of Guid.Empty means none was found.
		/// </summary>
		private static Maybe<Guid> ParseToken(string[] lines, Parameters parameters)
		{
			var token = Guid.Empty;
			for (var i = 0; i < lines.Length; ++i)
			{
				var splittedParam = lines[i].Split('=');
				switch (splittedParam.Length)
				{
					case 2:
						parameters.Add(splittedParam[0], splittedParam[1]);
						break;
					default:
						// A first piece that is neither a pair nor a GUID throws FormatException,
						// which ProcessRequest catches.
						if (i == 0)
							token = new Guid(lines[0]);
						break;
				}
			}

			return token.ToMaybe(t => t == Guid.Empty);
		}

		#endregion
	}
}
