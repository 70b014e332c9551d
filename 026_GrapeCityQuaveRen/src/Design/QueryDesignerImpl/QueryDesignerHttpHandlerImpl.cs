/*
 * Serves the query designer's web UI over SharpExpress. Route prefixes under vqd/ and fonts map to
 * manifest resources in a given assembly, and JSON endpoints forward to an IQueryDesignerService.
 * That service is resolved for each request by _getService, under one static lock. The service can
 * be fixed by the caller or, through the protected constructor, built from a named config
 * connection string and cached by name.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
	using System;
	using System.Collections.Generic;
	using System.Configuration;
	using System.Reflection;
	using System.Resources;
    using System.Text;
    using System.Threading;
    using DdrDesigner.Designers.DataSet.SmartPanel;
	using DdrDesigner.Services.Infrastructure.ReportData;
	using PageReportModel;
	using Resources;
	using SharpExpress;
	using ViewModels;

	internal class QueryDesignerHttpHandlerImpl : ExpressApplication
	{
	    private readonly Func<RequestContext, IQueryDesignerService> _getService;

		/// <summary>
		/// With this constructor each request picks its service from the connectString query
		/// parameter through CreateDevService.
		/// </summary>
		protected QueryDesignerHttpHandlerImpl(Assembly queryDesignerAssembly)
			: this(
				CreateDevService, queryDesignerAssembly)
	    {

		}

	    /// <summary>
	    /// Every request gets this same service; the null check runs only after the chained
	    /// constructor has registered the routes.
	    /// </summary>
	    internal QueryDesignerHttpHandlerImpl(IQueryDesignerService service, Assembly queryDesignerAssembly)
			: this(_ => service, queryDesignerAssembly)
	    {

	        if (service == null)
	        {
	            throw new ArgumentNullException(nameof(service));
	        }

	    }

		internal QueryDesignerHttpHandlerImpl(Func<RequestContext, IQueryDesignerService> getService, Assembly queryDesignerAssembly)
	    {
	        if (getService == null)
	        {
	            throw new ArgumentNullException(nameof(getService));
	        }

            _getService = getService;

		    var reportsAddInAssembly = queryDesignerAssembly;

			// Each call pairs a URL prefix with a manifest-resource name prefix in the assembly;
			// the more specific prefixes are registered before the catch-all "vqd/".
			this.Embedded("vqd/src/ui", reportsAddInAssembly, "GrapeCity.QuaveRen.Design.src.ui.");
            this.Embedded("fonts", reportsAddInAssembly, "GrapeCity.QuaveRen.Design.fonts.");
		    this.Embedded("vqd/", reportsAddInAssembly, "GrapeCity.QuaveRen.Design.");

		    // Gets the full-page route, the base index page and the same prefix-to-resource pairs
		    // used by the Embedded calls.
		    this.IndexFull("vqd/index.full.html", "vqd/index.html", "vqd/", reportsAddInAssembly,
		        new List<string[]>
		        {
		            new[] { "vqd/codemirror", "GrapeCity.QuaveRen.Design.codemirror." },
		            new[] { "vqd/Content", "GrapeCity.QuaveRen.Design.Content." },
		            new[] { "vqd/Scripts", "GrapeCity.QuaveRen.Design.Scripts." },
		            new[] { "vqd/src/css", "GrapeCity.QuaveRen.Design.src.css." },
		            new[] { "vqd/src/js", "GrapeCity.QuaveRen.Design.src.js." },
		            new[] { "vqd/src/ui", "GrapeCity.QuaveRen.Design.src.ui." },
		            new[] { "vqd/", "GrapeCity.QuaveRen.Design." }
		        });

		    // The service is resolved again inside every handler, so no route keeps a service
		    // between requests.
		    Get("vqd/schema", req => req.Json(GetService(req).GetSchema()));
		    Get("vqd/resources", req => req.Text(ToProperties(VQDResources.ResourceManager)));
		    Post("vqd/execute", req => req.Json(GetService(req).Execute()));
		    Post("vqd/validate", req => req.Json(GetService(req).Validate()));
		    Post("vqd/query", req => req.Json(GetService(req).SaveQuery()));
		    Post("vqd/cancel", req => req.Json(GetService(req).Cancel()));
		    Get("vqd/clear", req => req.Json(GetService(req).Clear()));
		    // The index route value goes through int.Parse, so a non-numeric segment throws
		    // FormatException.
		    Get("vqd/viewModel/query/Relations/{index}/GetReferencingTables",
		        req => req.Json(GetService(req).GetViewModel().Relations.GetReferencingTables(int.Parse(((string) req.RouteData.Values["index"])))));

		    this.Rest<QueryViewModel>("vqd/viewModel", req => GetService(req).GetViewModel());
	    }

        /// <summary>
		/// Converts resources into *.properties format.
		/// </summary>
		internal static string ToProperties(ResourceManager resources)
        {
            var property = new StringBuilder();
            // Asks for the current UI culture's set, creating it if needed and falling back to
            // parent cultures.
            var localizedResources = resources.GetResourceSet(Thread.CurrentThread.CurrentUICulture, true, true);
            var enumerator = localizedResources.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Non-string resources such as images are skipped.
                if (enumerator.Value.GetType() != typeof(string))
                {
                    continue;
                }

                var key = enumerator.Key.ToString();
                // GetString applies culture fallback again; if it returns null the key itself is
                // written as the value.
                var value = resources.GetString(key) ?? key;

                property.Append(key);
                property.Append('=');
                ResourceProperties.AppendPropertiesEscapedString(property, value);
                // Each entry ends with CRLF; for example key Ok with value Run gives "Ok=Run\r\n".
                property.Append('\r');
                property.Append('\n');
            }

            return property.ToString();
        }

        /// <summary>
        /// Static, so the lock covers every instance; it makes the reads and writes of the
        /// Dictionary cache in CreateDevService happen one at a time.
        /// </summary>
        private static readonly object Lock = new object();

        private IQueryDesignerService GetService(RequestContext req)
	    {
	        lock (Lock)
	        {
	            // Only the lookup is locked, not the service call the route handler makes
	            // afterwards.
	            return _getService(req);
	        }
	    }

        /// <summary>
        /// Keys compare ignoring case, so "Default" and "default" share one service.
        /// </summary>
        private static readonly IDictionary<string, IQueryDesignerService> DevServicesCache =
            new Dictionary<string, IQueryDesignerService>(StringComparer.OrdinalIgnoreCase);

        // No "System.Data.SqlClient" => "SQL" because of incorrect case.
        private static readonly HashSet<string> ProviderNames = new HashSet<string>(new[]
        {
            "sql",
            "oledb",
            "oracle",
        }, StringComparer.OrdinalIgnoreCase);

		private static IQueryDesignerService CreateDevService(RequestContext req)
		{
			var connectionName = req.HttpContext.Request.QueryString["connectString"];
			// A missing or empty parameter falls back to the "default" connection.
			if (string.IsNullOrEmpty(connectionName))
			{
				connectionName = "default";
			}
			IQueryDesignerService inst;
			if (DevServicesCache.TryGetValue(connectionName, out inst))
			{
				return inst;
			}

			var connectionStringSettings = ConfigurationManager.ConnectionStrings[connectionName];
			// Nothing is cached on this path, so a later request with the same name looks it up
			// again.
			if (connectionStringSettings == null)
			{
				throw new InvalidOperationException(
					$"Connection string '{connectionName}' is missing in config file");
			}

			var connectionString = connectionStringSettings.ConnectionString;

		    // A connection named sql, oledb or oracle in any case gives that name upper-cased,
		    // e.g. "Oracle" gives "ORACLE", and any other name gives "SQL"; a connection string
		    // that contains "oledb" anywhere then forces "OLEDB".
		    var providerName = ProviderNames.Contains(connectionName) ? connectionName.ToUpperInvariant() : "SQL";
			if (connectionString.IndexOf("OLEDB", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				providerName = "OLEDB";
			}

			var builder = new QueryDesignerHostBuilder(new DataSource
			{
				ConnectionProperties =
				{
					DataProvider = providerName,
					ConnectString = connectionString
				}
			}, new Credentials(), null, null, null);
			var host = builder.Build();

			// Each connection name gets its own QueryInfo, which lasts across requests for as long
			// as the cached service does.
			inst = new QueryDesignerService(host, new QueryInfo());

			DevServicesCache[connectionName] = inst;
			return inst;
		}
	}
}
