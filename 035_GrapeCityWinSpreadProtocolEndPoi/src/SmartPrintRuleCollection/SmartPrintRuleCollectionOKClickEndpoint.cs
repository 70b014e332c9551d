/*
 * Registers the OK-click operation of the smart print rules collection editor. The request carries
 * the view model, and the response carries no payload.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection
{
    using System.Composition;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    /// <summary>
    /// Because of [Shared], one instance serves every import from the composition container, and
    /// [ExportEndpoint] makes the class discoverable as an endpoint.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class SmartPrintRuleCollectionOKClickEndpoint : Endpoint<SmartPrintRuleCollectionOKClickRequest, SmartPrintRuleCollectionOKClickResponse>
    {
        /// <summary>
        /// The key uses the plural SmartPrintRulesCollectionEditor, so copy it exactly, because
        /// both ends match on this string.
        /// </summary>
        public override string Name => "FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor/SmartPrintRuleCollectionOKClick";

        protected override SmartPrintRuleCollectionOKClickRequest CreateRequest(IDataPipeReader reader) => new SmartPrintRuleCollectionOKClickRequest(reader);

        protected override SmartPrintRuleCollectionOKClickResponse CreateResponse(IDataPipeReader reader) => new SmartPrintRuleCollectionOKClickResponse(reader);
    }
}
