/*
 * Registers the move-up operation of the smart print rules collection editor. It pairs an
 * index-carrying request with a response that has no payload.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection
{
    using System.Composition;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    [Shared]
    [ExportEndpoint]
    public class MoveUpSmartPrintRuleEndpoint : Endpoint<MoveUpSmartPrintRuleRequest, MoveUpSmartPrintRuleResponse>
    {
        /// <summary>
        /// The key uses SmartPrintRulesCollectionEditor, with a plural Rules unlike the namespace,
        /// and ends in MoveUp, so copy it exactly.
        /// </summary>
        public override string Name => "FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor/MoveUp";

        protected override MoveUpSmartPrintRuleRequest CreateRequest(IDataPipeReader reader) => new MoveUpSmartPrintRuleRequest(reader);

        protected override MoveUpSmartPrintRuleResponse CreateResponse(IDataPipeReader reader) => new MoveUpSmartPrintRuleResponse(reader);
    }
}
