using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

using Microsoft.Owin;
using Microsoft.Owin.Cors;
using Microsoft.Owin.Hosting;

using Owin;
using Owin.Routing;

using TeslaDb.Common;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi
{
    /// <summary>
    /// QuaveRen service builder. Allows you to construct a service hosted by Owin within your own application.
    /// Use <see cref="New"/> to create new service builder instance with default values, configure it with methods below and call <see cref="Start"/> to start the service.
    /// Configuration methods can be chained in fluent interface manner. If you don't want to use fluent method chaining, just ignore methods' return value.
    /// Change of the settings is possible through settings dictionary (<see cref="WithSettings"/>) built from application configuration file (web.config or app.config).
    /// </summary>
    public sealed class ServerBuilder
    {
        /// <summary>
        /// Default service port
        /// </summary>
        public const int DefaultPort = 42011;

        int _port = DefaultPort;
        IDictionary<string, string> _settings;
        IDocumentEngine _store;
        Func<IAppBuilder, IAppBuilder> _extensions;
        Func<IDocumentEngine, string, IUser> _authenticate;
        Func<Exception, ErrorInfo> _errorHandler = DefaultErrorHandler;

        ServerBuilder()
        {

        }

        /// <summary>
        /// Creates a new service builder instance with default values
        /// </summary>
        /// <returns>New service builder instance</returns>
        public static ServerBuilder New()
        {
            return new ServerBuilder();
        }

        /// <summary>
        /// Change service port
        /// </summary>
        /// <param name="port">New service port</param>
        /// <returns>Service builder instance</returns>
        /// <exception cref="ArgumentOutOfRangeException">Port number is out of range</exception>
        public ServerBuilder WithPort(int port)
        {
            if (port < 0 || port > 65535)
            {
                throw new ArgumentOutOfRangeException(nameof(port), port, "must be in range of <0,65535>");
            }
            _port = port;
            return this;
        }

        /// <summary>
        /// Change settings dictionary built of application configuration file (web.config or app.config)
        /// </summary>
        /// <param name="settings">User defined settings dictionary</param>
        /// <returns>Service builder instance</returns>
        /// <exception cref="ArgumentNullException">Passed null instance as a settings dictionary</exception>
        public ServerBuilder WithSettings(IDictionary<string, string> settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            _settings = settings;
            return this;
        }

        /// <summary>
        /// Configure service document storage
        /// </summary>
        /// <param name="store">Document store used by QuaveRen service</param>
        /// <returns>Service builder instance</returns>
        /// <exception cref="ArgumentNullException">Passed null instance as a document store</exception>
        public ServerBuilder WithDocumentStore(IDocumentEngine store)
        {
            if (store == null)
            {
                throw new ArgumentNullException(nameof(store));
            }

            _store = store;
            return this;
        }

        /// <summary>
        /// Plug additional application modules
        /// </summary>
        /// <param name="extensions">Extension function</param>
        /// <returns>Service builder instance</returns>
        /// <exception cref="ArgumentNullException">Passed null instance as an extension function</exception>
        public ServerBuilder WithAppExtensions(Func<IAppBuilder, IAppBuilder> extensions)
        {
            if (extensions == null)
            {
                throw new ArgumentNullException(nameof(extensions));
            }
            _extensions = extensions;
            return this;
        }

        /// <summary>
        /// Configure authentication provider
        /// </summary>
        /// <param name="authenticate">Authentication function</param>
        /// <returns>Service builder instance</returns>
        /// <exception cref="ArgumentNullException">Passed null instance as an user authentication function</exception>
        public ServerBuilder WithAuthProvider(Func<IDocumentEngine, string, IUser> authenticate)
        {
            if (authenticate == null)
            {
                throw new ArgumentNullException(nameof(authenticate));
            }

            _authenticate = authenticate;
            return this;
        }

        /// <summary>
        /// Configure service error handler
        /// </summary>
        /// <param name="errorHandler">Error handling function</param>
        /// <returns>Service builder instance</returns>
        /// <exception cref="ArgumentNullException">Passed null instance as an error handling function</exception>
        public ServerBuilder WithErrorHandler(Func<Exception, ErrorInfo> errorHandler)
        {
            if (errorHandler == null)
            {
                throw new ArgumentNullException(nameof(errorHandler));
            }

            _errorHandler = errorHandler;
            return this;
        }

        async Task ErrorHandling(IOwinContext context, Func<Task> next)
        {
            ErrorInfo errorInfo = null;
            try
            {
                await next();
            }
            catch (Exception error)
            {
                errorInfo = _errorHandler(error);
            }
            if (errorInfo != null)
            {
                var errorRedirect = context.Request.Query.Get("errorRedirect");
                if (errorRedirect != null && IsSameHostRedirect(context, errorRedirect))
                {
                    context.Response.Redirect(errorRedirect + "?errorCode=" + errorInfo.ErrorCode);
                }
                else
                {
                    context.Response.StatusCode = errorInfo.HttpStatus;
                    await context.WriteJson(errorInfo.ToJson());
                }
            }
        }

        /// <summary>
        /// A relative url, or an absolute http(s) one on the host of the current request.
        /// </summary>
        static bool IsSameHostRedirect(IOwinContext context, string url)
        {
            Uri target;
            if (!Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out target)) return false;
            if (!target.IsAbsoluteUri)
                return !url.StartsWith("//") && !url.StartsWith("/\\") && !url.StartsWith("\\");
            return (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
                && string.Equals(target.Host, context.Request.Uri.Host, StringComparison.OrdinalIgnoreCase);
        }

        static ErrorInfo DefaultErrorHandler(Exception error)
        {
            if (error == null)
            {
                throw new ArgumentNullException(nameof(error));
            }

            var faultExString = error as FaultException<ExceptionDetail>;
            if (faultExString != null && faultExString.Detail != null)
            {
                return new ErrorInfo
                {
                    HttpStatus = 500,
                    ErrorMessage = faultExString.Detail.Message,
                    ExtraData = new KeyValuePair<string, string>(faultExString.Detail.Type, faultExString.Detail.StackTrace)
                };
            }

            return new ErrorInfo { HttpStatus = 500, ErrorMessage = error.Message, ExtraData = new KeyValuePair<string, string>(error.GetType().Name, error.StackTrace) };
        }

        /// <summary>
        /// Start REST API service
        /// </summary>
        /// <returns>Network service</returns>
        public IDisposable Start()
        {
            var options = new StartOptions { Urls = { $"http://+:{_port}" } };

            if (_settings != null)
            {
                foreach (var option in _settings)
                {
                    options.Settings[option.Key] = option.Value;
                }
            }

            HttpSecurity.ElevatePrivileges(_port, false);
            return WebApp.Start(options, app =>
                {
                    app.UseCors(CorsOptions.AllowAll)
                       .LogRequests()
                       .Use(ErrorHandling);

                    if (_store != null)
                    {
                        app.UseDocumentStore(_store, _authenticate);
                        app.UseTokenResolve(ctx => (ctx.Request.Query["portal"] != null) ? ctx.Request.Cookies["AuthToken"] : ctx.Request.Cookies["AdminSiteAuthToken"]);
                    }

                    if (_extensions != null)
                    {
                        _extensions(app);
                    }
                });
        }
    }
}
