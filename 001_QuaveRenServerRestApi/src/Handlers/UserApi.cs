/*
 * Reports on the caller: their identity, their roles and what those roles let them do, plus an
 * admin-only dump of the security provider's context for the caller's auth token. Role lookups go
 * through the document store, and the stored User document is found by matching names without
 * regard to case.
 */
using System;
using System.Linq;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;
using Microsoft.Owin;
using Owin.Routing;
using Newtonsoft.Json;
using QuaveRen.Server.Security;
using QuaveRen.Server.Documents;

namespace QuaveRen.Server.RestApi.Handlers
{
	[RoutePrefix("api/user")]
    internal class UserApi : BaseApi
    {
        private readonly ISecurityProvider _securityProvider;

        public UserApi(IOwinContext owinContext, ISecurityProvider securityProvider)
            : base(owinContext)
        {
            if (securityProvider == null)
                throw new ArgumentNullException(nameof(securityProvider));
            _securityProvider = securityProvider;
        }

        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings => BaseJsonSettings;

        [Route("/")]
        public object GetUser()
        {
            var user = CurrentUser;

            // The stored User document may be missing; Id is then null, while Name and Email still
            // come from the current user.
            var arsUser = OwinContext.OpenDocumentSession(session =>
                session.GetCollection<User>()
                    .Find(x => string.Equals(x.Name, user.Name, StringComparison.OrdinalIgnoreCase))
                    .FirstOrDefault());

            var roles = OwinContext.GetDocumentStore().GetUserRoles(user).ToArray();

            // The role check asks for Read, Create and Write together on "assign_system_tags".
            var canAssignTags = roles.Can("assign_system_tags", Operations.Read | Operations.Create | Operations.Write);
            return new
            {
                Id = arsUser.IfNotNull(a => a.Id.ToString()),
                Name = user.Name,
                Email = user.Email,
                Roles = roles.Select(x => new { Id = x.Id, Name = x.Name }),
                UserCapabilities = new
                {
                    AddReportSchedules = roles.CanCreate(ArsCollections.ReportSchedules),
                    AddTags = roles.CanCreate(ArsCollections.Tags),
                    EditSystemTags = canAssignTags,
                    AddReports = roles.CanCreate(ArsCollections.Reports)
                }
            };
        }

        [Route("/context")]
        public object GetUserContext()
        {
            EnsureAdminUser();

            var authToken = OwinContext.GetAuthToken();
            var context = _securityProvider.GetUserContext(authToken);
            // Copies the context, key by key, into a new dictionary for serialization.
            return context.Keys.ToDictionary(x => x, x => context[x]);
        }
    }
}
