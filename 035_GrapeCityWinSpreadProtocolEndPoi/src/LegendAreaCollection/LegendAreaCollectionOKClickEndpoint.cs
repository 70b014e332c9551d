/*
 * Registers the endpoint for the OK click of the legend-area collection editor. It pairs
 * LegendAreaCollectionOKClickRequest with LegendAreaCollectionOKClickResponse and rebuilds each
 * from a data pipe.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    /// <summary>
    /// Shared keeps one instance per composition container, and ExportEndpoint exposes the class
    /// for discovery.
    /// </summary>
    [System.Composition.Shared]
    [ExportEndpoint]
    public class LegendAreaCollectionOKClickEndpoint : Endpoint<LegendAreaCollectionOKClickRequest, LegendAreaCollectionOKClickResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.LegendAreaCollectionEditor/LegendAreaCollectionOKClick";

        protected override LegendAreaCollectionOKClickRequest CreateRequest(IDataPipeReader reader)
        {
            return new LegendAreaCollectionOKClickRequest(reader);
        }
        protected override LegendAreaCollectionOKClickResponse CreateResponse(IDataPipeReader reader)
        {
            return new LegendAreaCollectionOKClickResponse(reader);
        }
    }
}
