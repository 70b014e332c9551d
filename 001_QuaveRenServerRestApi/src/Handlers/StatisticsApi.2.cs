/*
 * Answers requests on api/stats with a dictionary of counts: one entry for each document
 * collection whose name does not start with "$", then entries for roles, agents, connected agents
 * and report templates. The constructor builds an AgentDataSource from the service provider,
 * GetStatistics reads agent status from it, and GetCollectionCount applies per-collection filters.
 */
using System;
using System.Globalization;
using System.Linq;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.Servicing;
using QuaveRen.Server.Documents;
using Microsoft.Owin;
using Owin;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi.Handlers
{
    /// <summary>
    /// Provides access to server statistics.
    /// </summary>
    [RoutePrefix("api/stats")]
    class StatisticsApi : BaseApi
    {
        public StatisticsApi(IOwinContext owinContext, QuaveRen.Server.Servicing.IServiceProvider serviceProvider)
            : base(owinContext)
        {
            
            if (serviceProvider == null) throw new ArgumentNullException(nameof(serviceProvider));
            _agentsDataSource = new AgentDataSource(serviceProvider);
        }

        [ResponseSerializerSettings]
        public static Newtonsoft.Json.JsonSerializerSettings JsonSettings => BaseJsonSettings;

        /// <summary>
        /// Returns miscellaneous server statistics.
        /// </summary>
        [Route("/")]
        public object GetStatistics()
        {
            // Called before any store or agent query, so its check comes ahead of all reads.
            EnsureAdminUser();

            // Keys are title-cased with the invariant culture, e.g. "reports" becomes "Reports";
            // two collection names that differ only in case would give the same key and make
            // ToDictionary throw.
            var result = OwinContext.GetDocumentStore().GetCollections()
                .Where(x => !x.StartsWith("$"))
                .ToDictionary(
                    collection => CultureInfo.InvariantCulture.TextInfo.ToTitleCase(collection),
                    collection => GetCollectionCount(collection));

            // Add throws if a collection already produced this key, and the same holds for the
            // keys added below; roles of type SystemAdministrator are left out of the count.
            result.Add("Roles", OwinContext.OpenDocumentSession(session => session.GetCollection<Role>().Find().Count(x => x.Value.Type != RoleType.SystemAdministrator)));

            var agents = _agentsDataSource.Select();
            result.Add("Agents", agents.Count);
            // The status compare ignores case, so "connected" and "CONNECTED" both count.
            result.Add("AgentsConnected", agents.Count(a => string.Compare(a.ConnectionStatus, "Connected", StringComparison.OrdinalIgnoreCase) == 0));

            // Only template reports are counted here, while the "Reports" entry counts
            // non-templates, so the two numbers never overlap.
            result.Add("ReportTemplates", OwinContext.OpenDocumentSession(session => session.GetCollection<Report>().Find().Count(x => x.Value.IsTemplate)));

            return result;
        }

        private readonly AgentDataSource _agentsDataSource;

        private int GetCollectionCount(string collectionName)
        {
            switch (collectionName)
            {
                case "tags":
                    // For "tags" only tags with IsSystem set are counted.
                    return OwinContext.OpenDocumentSession(session => session.GetCollection<Tag>().Count(t => t.IsSystem));
                case "reports":
                    return OwinContext.OpenDocumentSession(session => session.GetCollection<Report>().Find().Count(x => !x.Value.IsTemplate));
                default:
                    return OwinContext.OpenDocumentSession(session => session.GetCollection(collectionName).Count);
            }
        }
    }
}
