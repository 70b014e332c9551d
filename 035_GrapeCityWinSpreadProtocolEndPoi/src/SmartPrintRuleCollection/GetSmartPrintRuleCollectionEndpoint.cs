/*
 * Registers the get-items call of the smart print rule collection editor. The request carries only
 * a view model, and the response returns an array of rule item data.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection
{
    using System.Composition;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    /// <summary>
    /// As a shared export, one instance serves every import from the container.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class GetSmartPrintRuleCollectionEndpoint
        : Endpoint<GetSmartPrintRuleCollectionRequest, GetSmartPrintRuleCollectionResponse>
    {
        /// <summary>
        /// Identifies the endpoint on the pipe; the request and response types are bound to this
        /// key.
        /// </summary>
        public override string Name { get; }
            = "FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor/GetItems";

        protected override GetSmartPrintRuleCollectionRequest CreateRequest(
            IDataPipeReader reader)
            => new GetSmartPrintRuleCollectionRequest(reader);

        protected override GetSmartPrintRuleCollectionResponse CreateResponse(
            IDataPipeReader reader)
            => new GetSmartPrintRuleCollectionResponse(reader);
    }
}
