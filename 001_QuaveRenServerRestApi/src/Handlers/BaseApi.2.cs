/*
 * Base class for OWIN request handlers. It holds the request context and derives from it the
 * caller's user, role id and auth token. It also offers helpers for setting status codes, a shared
 * error handler that turns exceptions into 400 responses, and common JSON settings.
 */
using System;
using System.Net;
using QuaveRen.Server.RestApi.Extensions;
using Microsoft.Owin;
using Newtonsoft.Json;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi.Handlers
{
    internal abstract class BaseApi
    {
        /// <summary>
        /// Cached on the first read of CurrentUser; a null lookup result is not cached, so the
        /// lookup repeats on the next read.
        /// </summary>
        private IUser _currentUser;
        private readonly Lazy<int> _currentUserRoleId;

        protected BaseApi(IOwinContext owinContext)
        {
            if (owinContext == null)
            {
                throw new ArgumentNullException(nameof(owinContext));
            }
            OwinContext = owinContext;
            // A document session opens only when CurrentUserRoleId is first read, and Lazy keeps
            // later reads from opening another one.
            _currentUserRoleId = new Lazy<int>(() => OwinContext.OpenDocumentSession(session => session.GetCurrentUserRoleId()));
        }

        public IOwinContext OwinContext { get; private set; }

        protected IUser CurrentUser
        {
            get { return _currentUser ?? (_currentUser = OwinContext.GetCurrentUser()); }
        }

        protected int CurrentUserRoleId
        {
            get { return _currentUserRoleId.Value; }
        }

        /// <summary>
        /// Not cached; it is read from the context on each access.
        /// </summary>
        protected string AuthToken
        {
            get { return OwinContext.GetAuthToken(); }
        }

        protected void EnsureAdminUser()
        {
            if (!CurrentUser.IsAdmin())
            {
                throw new AccessDeniedException("Access denied.");
            }
        }

        protected void SetStatusCode(int statusCode)
        {
            OwinContext.Response.StatusCode = statusCode;
        }

        protected void SetStatusCode(HttpStatusCode statusCode)
        {
            SetStatusCode((int)statusCode);
        }

        /// <summary>
        /// Any exception routed to this handler becomes a 400 response with the exception message
        /// as Description.
        /// </summary>
        [ErrorHandler]
        public static object OnError(IOwinContext ctx, Exception exception)
        {
            ctx.Response.StatusCode = 400;
            return new { Error = "BadRequest", Description = exception.Message };
        }

        /// <summary>
        /// Shared settings for derived handlers: JSON carries no type names, and null properties
        /// are omitted.
        /// </summary>
        protected static readonly JsonSerializerSettings BaseJsonSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.None,
            NullValueHandling = NullValueHandling.Ignore,
        };
    }
}
