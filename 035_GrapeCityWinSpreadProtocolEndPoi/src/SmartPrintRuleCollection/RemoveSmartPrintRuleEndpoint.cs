/*
 * Registers the remove operation of the smart print rules collection editor. Its request names an
 * index, and its response carries no payload.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection
{
    using System.Composition;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    [Shared]
    [ExportEndpoint]
    public class RemoveSmartPrintRuleEndpoint : Endpoint<RemoveSmartPrintRuleRequest, RemoveSmartPrintRuleResponse>
    {
        /// <summary>
        /// The key uses the plural SmartPrintRulesCollectionEditor and ends in RemoveItem rather
        /// than in the class name, so match it exactly.
        /// </summary>
        public override string Name => "FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor/RemoveItem";

        protected override RemoveSmartPrintRuleRequest CreateRequest(IDataPipeReader reader) => new RemoveSmartPrintRuleRequest(reader);

        protected override RemoveSmartPrintRuleResponse CreateResponse(IDataPipeReader reader) => new RemoveSmartPrintRuleResponse(reader);
    }
}
