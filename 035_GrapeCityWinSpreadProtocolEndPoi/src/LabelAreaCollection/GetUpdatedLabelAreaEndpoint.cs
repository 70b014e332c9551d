/*
 * Registers the endpoint that fetches one refreshed label-area item by position. It pairs
 * GetUpdatedLabelAreaRequest with GetUpdatedLabelAreaResponse and builds both from a data pipe.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    /// <summary>
    /// Shared yields one instance per composition container. ExportEndpoint marks the class for
    /// discovery as an endpoint.
    /// </summary>
    [System.Composition.Shared]
    [ExportEndpoint]
    public class GetUpdatedLabelAreaEndpoint : Endpoint<GetUpdatedLabelAreaRequest, GetUpdatedLabelAreaResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.LabelAreaCollectionEditor/GetUpdatedItem";

        protected override GetUpdatedLabelAreaRequest CreateRequest(IDataPipeReader reader)
        {
            return new GetUpdatedLabelAreaRequest(reader);
        }
        protected override GetUpdatedLabelAreaResponse CreateResponse(IDataPipeReader reader)
        {
            return new GetUpdatedLabelAreaResponse(reader);
        }
    }
}
