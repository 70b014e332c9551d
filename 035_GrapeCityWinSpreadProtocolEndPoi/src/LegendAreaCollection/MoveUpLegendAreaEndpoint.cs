/*
 * Registers the endpoint that moves a legend-area item up. It pairs MoveUpLegendAreaRequest with
 * MoveUpLegendAreaResponse and rebuilds each from a data pipe.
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
    public class MoveUpLegendAreaEndpoint : Endpoint<MoveUpLegendAreaRequest, MoveUpLegendAreaResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.LegendAreaCollectionEditor/MoveUp";

        protected override MoveUpLegendAreaRequest CreateRequest(IDataPipeReader reader)
        {
            return new MoveUpLegendAreaRequest(reader);
        }
        protected override MoveUpLegendAreaResponse CreateResponse(IDataPipeReader reader)
        {
            return new MoveUpLegendAreaResponse(reader);
        }
    }
}
