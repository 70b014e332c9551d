/*
 * Builds an admin-only dictionary of system counts: one entry for each document collection whose
 * name does not start with "$", keyed by its title-cased name, plus role, agent, connected-agent
 * and report-template totals. Every count opens its own document session. Agent data comes from an
 * AgentDataSource built once per instance from the service provider.
 */
using System.Globalization;
using System.Linq;
using QuaveRen.Server.Documents;
using QuaveRen.Server.RestApi.DataContracts;
using Microsoft.Owin;
using Newtonsoft.Json;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi.Handlers
{
    /// <summary>
    /// Provides API for obtaining system statistics.
    /// </summary>
    [RoutePrefix("api/stats")]
    internal class StatisticsApi : BaseApi
    {
        /// <summary>
        /// Created once in the constructor and queried on each statistics request.
        /// </summary>
        private readonly AgentDataSource _agentsDataSource;

        /// <summary>
        /// Initializes a new instance of <see cref="StatisticsApi"/> class.
        /// </summary>
        /// <param name="owinContext">Owin context for the request.</param>
        /// <param name="serviceProvider">Service provider for receiving needed services on demand.</param>
        public StatisticsApi(IOwinContext owinContext, QuaveRen.Server.Servicing.IServiceProvider serviceProvider)
            : base(owinContext)
        {
            if (serviceProvider == null)
            {
                throw new System.ArgumentNullException(nameof(serviceProvider));
            }

            _agentsDataSource = new AgentDataSource(serviceProvider);
        }

        /// <summary>
        /// Settings for Json serialization.
        /// </summary>
        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings { get { return BaseJsonSettings; } }

        /// <summary>
        /// Retrieves system statistics.
        /// </summary>
        /// <returns>System statistics.</returns>
        [Route("/")]
        public object GetStatistics()
        {
            // The admin check runs before any collection is read.
            EnsureAdminUser();

            // Names are title-cased with the invariant culture, so a collection "reports" appears
            // under the key "Reports".
            var stats = OwinContext.GetDocumentStore().GetCollections()
                .Where(x => !x.StartsWith("$"))
                .ToDictionary(
                    collection => CultureInfo.InvariantCulture.TextInfo.ToTitleCase(collection),
                    GetCollectionCount);

            // Roles of type Group are left out of the Roles count.
            stats.Add(
                "Roles",
                OwinContext.OpenDocumentSession(
                    session => session.GetCollection<Role>().Find().Count(x => x.Value.Type != RoleType.Group)));

            var agents = _agentsDataSource.Select();
            stats.Add("Agents", agents.Count);
            // An agent counts as connected when its status equals "Connected" ignoring case.
            stats.Add("AgentsConnected", agents.Count(a => 
                string.Compare(a.ConnectionStatus, "Connected", System.StringComparison.OrdinalIgnoreCase) == 0));

            // Templates are counted here because the "reports" collection count leaves them out.
            stats.Add(
                "ReportTemplates",
                OwinContext.OpenDocumentSession(session => session.GetCollection<Report>().Find().Count(x => x.Value.IsTemplate)));

            return stats;
        }

        private int GetCollectionCount(string collectionName)
        {
            // Matching uses the raw lowercase collection name, before title-casing, and is
            // case-sensitive.
            switch (collectionName)
            {
                // For tags only those flagged IsSystem are counted.
                case "tags":
                    {
                        return
                            OwinContext.OpenDocumentSession(
                                session => session.GetCollection<Tag>().Count(t => t.IsSystem));
                    }
                case "reports":
                    {
                        return
                            OwinContext.OpenDocumentSession(
                                session => session.GetCollection<Report>().Find().Count(x => !x.Value.IsTemplate));
                    }
                // Any other collection reports its full document count.
                default:
                    {
                        return
                            OwinContext.OpenDocumentSession(
                                session => session.GetCollection(collectionName).Count);
                    }
            }
        }
    }
}
