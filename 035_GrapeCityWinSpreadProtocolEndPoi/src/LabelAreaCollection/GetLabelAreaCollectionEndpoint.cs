/*
 * Registers the endpoint that fetches every item of a label-area collection editor. It pairs
 * GetLabelAreaCollectionRequest with GetLabelAreaCollectionResponse and rebuilds each one from a
 * data pipe.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    /// <summary>
    /// Shared keeps one endpoint instance per composition container, and ExportEndpoint exposes the
    /// class for discovery.
    /// </summary>
    [System.Composition.Shared]
    [ExportEndpoint]
    public class GetLabelAreaCollectionEndpoint : Endpoint<GetLabelAreaCollectionRequest, GetLabelAreaCollectionResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.LabelAreaCollectionEditor/GetItems";

        protected override GetLabelAreaCollectionRequest CreateRequest(IDataPipeReader reader)
        {
            return new GetLabelAreaCollectionRequest(reader);
        }
        protected override GetLabelAreaCollectionResponse CreateResponse(IDataPipeReader reader)
        {
            return new GetLabelAreaCollectionResponse(reader);
        }
    }
}
