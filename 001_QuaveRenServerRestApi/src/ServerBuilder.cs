/*
 * Fluent configuration for an OWIN self-hosted HTTP server: each With method validates and stores
 * one option, and Start builds the pipeline from them. CORS, request logging and the error
 * middleware are registered before the document store, token resolution and any caller extensions.
 * Exceptions from those later stages therefore reach the error middleware. There a configurable
 * handler turns them into an ErrorInfo. That is either written as JSON with its status or sent as
 * a redirect to a same-host errorRedirect URL.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using QuaveRen.Server.Logging;
using QuaveRen.Server.RestApi.Handlers;
using Microsoft.Owin;
using Microsoft.Owin.Cors;
using Microsoft.Owin.Hosting;
using Owin;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi
{
    public sealed class ServerBuilder
    {
        public const int DefaultPort = 42011;

        private IDictionary<string, string> _settings;
        private IDocumentEngine _store;
        /// <summary>
        /// Stays DefaultPort unless WithPort is called.
        /// </summary>
        private int _port = DefaultPort;
        private Func<IAppBuilder, IAppBuilder> _extensions;
        private Func<TeslaDb.Common.IDocumentEngine, string, IUser> _authenticate;
        /// <summary>
        /// Replaced through WithErrorHandler; the default reports every exception as status 500.
        /// </summary>
        private Func<Exception, ErrorInfo> _errorHandler = DefaultErrorHandler;

        /// <summary>
        /// The private constructor means instances come only from New.
        /// </summary>
        private ServerBuilder() {}

        public static ServerBuilder New()
        {
            return new ServerBuilder();
        }

        /// <summary>
        /// Sets port number on which server will listen for incomming connections.
        /// </summary>
        public ServerBuilder WithPort(int port)
        {
            // Port 0 passes this check.
            if (port < 0 || port > 65535) throw new ArgumentOutOfRangeException("port", port, "must be in range of <0,65535>");
            _port = port;
            return this;
        }

        /// <summary>
        /// Sets settings (such as basePath) used by server
        /// </summary>
        public ServerBuilder WithSettings(IDictionary<string, string> settings)
        {
            if (settings == null) throw new ArgumentNullException("settings");
            _settings = settings;
            return this;
        }

        public ServerBuilder WithDocumentStore(IDocumentEngine store)
        {
            if (store == null) throw new ArgumentNullException("store");
            _store = store;
            return this;
        }

        public ServerBuilder WithAppExtensions(Func<IAppBuilder, IAppBuilder> extensions)
        {
            if (extensions == null) throw new ArgumentNullException("extensions");
            _extensions = extensions;
            return this;
        }

        public ServerBuilder WithAuthProvider(Func<IDocumentEngine, string, IUser> authenticate)
        {
            if (authenticate == null) throw new ArgumentNullException("authenticate");
            _authenticate = authenticate;
            return this;
        }

        /// <summary>
        /// Function transform any exception thrown by document engine and transform it into custom Error DTO
        /// </summary>
        public ServerBuilder WithErrorHandler(Func<Exception, ErrorInfo> errorHandler)
        {
            if(errorHandler == null) throw new ArgumentNullException("errorHandler");
            _errorHandler = errorHandler;
            return this;
        }

        /// <summary>
        /// Starts owin server
        /// </summary>
        public IDisposable Start()
        {
            // The "+" host binds the port for all host names on the machine.
            var options = new StartOptions { Urls = { string.Format("http://+:{0}", _port) } };

            if (_settings != null)
            {
                // Each setting is copied into the start options, and a key already present is
                // overwritten.
                foreach (var pair in _settings)
                    options.Settings[pair.Key] = pair.Value;
            }

            #pragma warning disable 0618
            HttpSecurity.ElevatePrivileges(_port, suppressDeprecationWarning: false);

            return WebApp.Start(options, app =>
            {
                // Error handling is registered before every later middleware, so it wraps all of
                // them.
                app.UseCors(CorsOptions.AllowAll).LogRequests().Use(ErrorHandling);

                if (_store != null)
                {
                    app.UseDocumentStore(_store, _authenticate);
                    // The AuthToken cookie is used when the query has any "portal" parameter;
                    // otherwise the AdminSiteAuthToken cookie is used.
                    app.UseTokenResolve(ctx => ctx.Request.Query["portal"] != null ? ctx.Request.Cookies["AuthToken"] : ctx.Request.Cookies["AdminSiteAuthToken"]);
                }

                // Caller extensions run last, after the built-in middleware, and the builder they
                // return is ignored.
                if (_extensions != null) _extensions(app);
            });

        }

        /// <summary>
        /// Middleware function used to pipe all errors that occured to errorHandler function
        /// </summary>
        private async Task ErrorHandling(IOwinContext context, Func<Task> next)
        {
            // Stays null when next completes, so successful responses pass through untouched.
            ErrorInfo errorInfo = null;
            try
            {
                await next();
            }
            catch (Exception ex)
            {
                // If the handler returns null, nothing is written; if the handler itself throws,
                // that exception propagates out of this middleware.
                errorInfo = _errorHandler(ex);
            }

            if (errorInfo != null)
            {
                string errorRedirect = context.Request.Query.Get("errorRedirect");
                // A redirect is sent only when IsSameHostRedirect accepts the target; e.g.
                // errorRedirect=/login with ErrorCode E1 redirects to /login?errorCode=E1.
                // Otherwise the status and JSON body are written.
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
        /// Checks that redirect target is a relative url or points to the host of the current request
        /// </summary>
        private static bool IsSameHostRedirect(IOwinContext context, string url)
        {
            Uri target;
            // Strings that cannot be parsed as any URI are rejected.
            if (!Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out target)) return false;

            // Relative URLs are accepted unless they start with "//", "/\" or "\", which browsers
            // may resolve to another host.
            if (!target.IsAbsoluteUri)
                return !url.StartsWith("//") && !url.StartsWith("/\\") && !url.StartsWith("\\");

            // Absolute targets must use http or https and match the request host ignoring case;
            // the port is not compared.
            return (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
                   && string.Equals(target.Host, context.Request.Uri.Host, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Simple error handler from all errors. 
        /// Expect that all unhandled errors are .net exceptions
        /// </summary>
        private static ErrorInfo DefaultErrorHandler(Exception error)
        {
            if (error == null) throw new ArgumentNullException("error");

            // For WCF faults carrying ExceptionDetail, the remote exception's message, type and
            // stack trace are reported instead of the fault wrapper's own.
            var fault = error as FaultException<ExceptionDetail>;
            if (fault != null && fault.Detail != null)
            {
                return new ErrorInfo
                       {
                           HttpStatus = 500,
                           ErrorMessage = fault.Detail.Message,
                           ExtraData = new {Type = fault.Detail.Type, StackTrace = fault.Detail.StackTrace}
                       };
            }

            // ErrorCode is left null in both branches, so the JSON carries a null ErrorCode.
            return new ErrorInfo
                   {
                       HttpStatus = 500,
                       ErrorMessage = error.Message,
                       ExtraData = new {Type = error.GetType().Name, StackTrace = error.StackTrace}
                   };
        }
    }
}
