/*
 * Serves the api/user routes for the caller. GetUser looks up the stored User document by the
 * caller's name and loads the caller's roles. It returns identity, roles and permission flags
 * derived from those roles. GetUserContext copies the security provider's context for the
 * request's auth token after an admin check.
 */
using System;
using System.Linq;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Security;
using Microsoft.Owin;
using Newtonsoft.Json;
using Owin;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi.Handlers
{
    /// <summary>
    /// Provides API for user management.
    /// </summary>
    [RoutePrefix("api/user")]
    internal class UserApi : BaseApi
    {
        private readonly ISecurityProvider _securityProvider;

        public UserApi(IOwinContext owinContext, ISecurityProvider securityProvider)
            : base(owinContext)
        {
            // A null provider is rejected here, so GetUserContext can use the field without
            // checking it.
            if (securityProvider == null)
                throw new ArgumentNullException("securityProvider");
            _securityProvider = securityProvider;
        }


        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings
        {
            get
            {
                return BaseJsonSettings;
            }
        }

        /// <summary>
        /// Gets current user info
        /// </summary>
        [Route("/")]
        public object GetUser()
        {
            var user = CurrentUser;

            var doc = OwinContext.OpenDocumentSession(session =>
            {
                var col = session.GetCollection<User>();
                // Names match ignoring case and the first hit wins; with no match doc is null, and
                // the returned Id becomes null through IfNotNull.
                return col.Find(x => x.Name.Equals(user.Name, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            });

            var roles = OwinContext.GetDocumentStore().GetUserRoles(user).ToArray();
            // The assign_system_tags check passes all four operations combined as one flags value.
            var canChangeSystemTags = roles.Can("assign_system_tags", Operations.Read
                | Operations.Create | Operations.Write | Operations.Delete);

            var permissions = new
            {
                Schedule = roles.CanCreate(ArsCollections.ReportSchedules),
                NewTag = roles.CanCreate(ArsCollections.Tags),
                NewSystemTag = canChangeSystemTags,
                NewReport = roles.CanCreate(ArsCollections.Reports)
            };

            // Name and Email come from CurrentUser, not from the stored document.
            return new
            {
                Id = doc.IfNotNull(a => a.Id.ToString()),
                Name = user.Name,
                Email = user.Email,
                Roles = roles.Select(x => new {Id = x.Id, Name = x.Name }),
                Permissions = permissions
            };
        }

        /// <summary>
        /// Gets current user context
        /// </summary>
        [Route("/context")]
        public object GetUserContext()
        {
            // The admin check runs before the token is read, so the provider is queried only after
            // it returns.
            EnsureAdminUser();
            var token = OwinContext.GetAuthToken();
            var userContext = _securityProvider.GetUserContext(token);
            // Builds a new dictionary with one entry per context key, holding that key's value.
            return userContext.Keys.ToDictionary(x => x, x => userContext[x]);
        }
    }
}
