/*
 * Provides the shared plumbing for REST handlers: the OWIN context, the current user and role, the
 * auth token, status codes, error mapping and JSON settings. The user is fetched on first use and
 * kept for the life of the handler. The role ID is computed lazily in its own document session.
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
    abstract class BaseApi
    {
        private IUser _currentUser;
        private readonly Lazy<int> _currentUserRoleId;

        protected BaseApi(IOwinContext owinContext)
        {
            if (owinContext == null)
                throw new ArgumentNullException("owinContext");

            OwinContext = owinContext;
            // The role lookup opens a document session only on first access, and its result is
            // reused afterwards.
            _currentUserRoleId = new Lazy<int>(() => OwinContext.OpenDocumentSession(session => session.GetCurrentUserRoleId()));
        }

        public IOwinContext OwinContext { get; private set; }

        protected IUser CurrentUser
        {
            // The user is fetched once per handler instance and cached. A null result is not
            // cached, so it is fetched again on the next access.
            get { return _currentUser ?? (_currentUser = OwinContext.GetCurrentUser()); }
        }

        protected int CurrentUserRoleId
        {
            get { return _currentUserRoleId.Value; }
        }

        protected string AuthToken
        {
            get { return OwinContext.GetAuthToken(); }
        }

        protected void EnsureAdminUser()
        {
            if (!CurrentUser.IsAdmin())
                throw new AccessDeniedException("Access denied.");
        }

        protected void SetStatusCode(int statusCode)
        {
            OwinContext.Response.StatusCode = statusCode;
        }

        protected void SetStatusCode(HttpStatusCode statusCode)
        {
            SetStatusCode((int) statusCode);
        }

        [ErrorHandler]
        public static object OnError(IOwinContext ctx, Exception exception)
        {
            // Every exception routed here becomes a 400 response with a fixed "BadRequest" code
            // and the exception's message.
            ctx.Response.StatusCode = (int) HttpStatusCode.BadRequest;
            return new
                   {
                       Error = "BadRequest",
                       Message = exception.Message
                   };
        }

        /// <summary>
        /// Serialized responses carry no type names and omit properties whose value is null.
        /// </summary>
        protected static readonly JsonSerializerSettings BaseJsonSettings = new JsonSerializerSettings
                                                                  {
                                                                      TypeNameHandling = TypeNameHandling.None,
                                                                      NullValueHandling = NullValueHandling.Ignore
                                                                  };
    }
}
