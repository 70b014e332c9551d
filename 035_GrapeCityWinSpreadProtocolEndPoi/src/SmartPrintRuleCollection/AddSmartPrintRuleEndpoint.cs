/*
 * Registers the add-item call of the smart print rule collection editor as a protocol endpoint.
 * Its route name ties an AddSmartPrintRuleRequest to an AddSmartPrintRuleResponse, and the two
 * factory overrides rebuild both from the data pipe.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection
{
    using System.Composition;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    /// <summary>
    /// Because it is a shared export, the composition container hands the same instance to every
    /// import.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class AddSmartPrintRuleEndpoint
        : Endpoint<AddSmartPrintRuleRequest, AddSmartPrintRuleResponse>
    {
        /// <summary>
        /// This string is the key that identifies the endpoint on the pipe, so editing it changes
        /// the route every caller must use.
        /// </summary>
        public override string Name { get; }
            = "FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor/AddItem";

        protected override AddSmartPrintRuleRequest CreateRequest(
            IDataPipeReader reader)
                => new AddSmartPrintRuleRequest(reader);

        protected override AddSmartPrintRuleResponse CreateResponse(
            IDataPipeReader reader)
                => new AddSmartPrintRuleResponse(reader);
    }
}
