/*
 * Runs the Fendatix download cycle: SharedOrchestratorService downloads and parses the EDI
 * messages, and the resulting order interchanges go to the order importer. Both outcomes are
 * merged, so a failure in either step makes the whole result fail.
 */
using Valtatia.PcsServicePlugins.OpenText.Config;
using Valtatia.PcsServicePlugins.OpenText.DataStructures;
using Valtatia.PcsServicePlugins.OpenText.Services.Interfaces;
using FluentResults;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.OpenText.Services.Orchestrators
{
    public class FendatixEdiOrchestrator : IEdiOrchestrator
    {
        private readonly ISharedOrchestratorService sharedOrchestratorService;
        private readonly IOrderImporter orderImporter;

        public FendatixEdiOrchestrator(ISharedOrchestratorService orchestratorService,
            IOrderImporter orderImporter)
        {
            this.sharedOrchestratorService = orchestratorService;
            this.orderImporter = orderImporter;
        }

        public async Task<Result> RetrieveAndParseEdis(DownloadConfig downloadConfig)
        {
            var results = new List<Result>();
            var (sharedOrchestratorResult, ediInterchanges) = await sharedOrchestratorService.RetrieveAndParseEdis(downloadConfig);

            // failing sharedOrchestratorResult return here, sharedOrchestratorResult returns Result.Ok if no interchanges are present
            if (sharedOrchestratorResult.IsFailed && ediInterchanges == null)
                return sharedOrchestratorResult;

            // A failed shared result that still carries interchanges, such as one whose
            // control-message inserts failed, is kept here and the orders are imported anyway.
            results.Add(sharedOrchestratorResult);

            // ediInterchanges is null when no messages were downloaded, which ImportOrdersAsync
            // takes as no orders.
            var orderImportResult = await orderImporter.ImportOrdersAsync(ediInterchanges, false);
            results.Add(orderImportResult);

            return results.Merge();
        }
    }
}
