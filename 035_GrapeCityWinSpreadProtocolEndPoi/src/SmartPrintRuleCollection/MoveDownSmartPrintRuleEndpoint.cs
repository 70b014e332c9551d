/*
 * Registers the move-down call of the smart print rule collection editor, binding its route name
 * to the request and response types that the factory methods rebuild from the pipe.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection
{
    using System.Composition;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    /// <summary>
    /// As a shared export, the same instance serves all imports.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class MoveDownSmartPrintRuleEndpoint
        : Endpoint<MoveDownSmartPrintRuleRequest, MoveDownSmartPrintRuleResponse>
    {
        /// <summary>
        /// This is the key the endpoint is found by; changing it reroutes every caller.
        /// </summary>
        public override string Name { get; }
            = "FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor/MoveDown";

        protected override MoveDownSmartPrintRuleRequest CreateRequest(
            IDataPipeReader reader)
            => new MoveDownSmartPrintRuleRequest(reader);

        protected override MoveDownSmartPrintRuleResponse CreateResponse(
            IDataPipeReader reader)
            => new MoveDownSmartPrintRuleResponse(reader);
    }
}
