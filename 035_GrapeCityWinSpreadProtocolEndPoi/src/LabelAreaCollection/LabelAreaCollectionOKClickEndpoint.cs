/*
 * Registers the endpoint for the OK click of the label-area collection editor. It pairs
 * LabelAreaCollectionOKClickRequest with LabelAreaCollectionOKClickResponse and rebuilds each from
 * a data pipe.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    /// <summary>
    /// Shared keeps one instance per composition container, and ExportEndpoint exposes the class
    /// for discovery.
    /// </summary>
    [System.Composition.Shared]
    [ExportEndpoint]
    public class LabelAreaCollectionOKClickEndpoint : Endpoint<LabelAreaCollectionOKClickRequest, LabelAreaCollectionOKClickResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.LabelAreaCollectionEditor/LabelAreaCollectionOKClick";

        protected override LabelAreaCollectionOKClickRequest CreateRequest(IDataPipeReader reader)
        {
            return new LabelAreaCollectionOKClickRequest(reader);
        }
        protected override LabelAreaCollectionOKClickResponse CreateResponse(IDataPipeReader reader)
        {
            return new LabelAreaCollectionOKClickResponse(reader);
        }
    }
}
