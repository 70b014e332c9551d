/*
 * Registers the get-updated-item call of the smart print rule editor. The request names a view
 * model and an index, and the response returns the data of that one item.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection
{
    using System.Composition;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    /// <summary>
    /// As a shared export, one instance serves every import.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class GetUpdatedSmartPrintRuleEndpoint
        : Endpoint<GetUpdatedSmartPrintRuleRequest, GetUpdatedSmartPrintRuleResponse>
    {
        /// <summary>
        /// Identifies the endpoint on the pipe; callers must send this exact key.
        /// </summary>
        public override string Name { get; }
            = "FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor/GetUpdatedItem";

        protected override GetUpdatedSmartPrintRuleRequest CreateRequest(
            IDataPipeReader reader)
            => new GetUpdatedSmartPrintRuleRequest(reader);

        protected override GetUpdatedSmartPrintRuleResponse CreateResponse(
            IDataPipeReader reader)
            => new GetUpdatedSmartPrintRuleResponse(reader);
    }
}
