/*
 * Registers the endpoint that moves a legend-area item down. It pairs MoveDownLegendAreaRequest
 * with MoveDownLegendAreaResponse and builds both from a data pipe.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    /// <summary>
    /// Shared yields one instance per composition container, and ExportEndpoint marks the class for
    /// discovery.
    /// </summary>
    [System.Composition.Shared]
    [ExportEndpoint]
    public class MoveDownLegendAreaEndpoint : Endpoint<MoveDownLegendAreaRequest, MoveDownLegendAreaResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.LegendAreaCollectionEditor/MoveDown";

        protected override MoveDownLegendAreaRequest CreateRequest(IDataPipeReader reader)
        {
            return new MoveDownLegendAreaRequest(reader);
        }
        protected override MoveDownLegendAreaResponse CreateResponse(IDataPipeReader reader)
        {
            return new MoveDownLegendAreaResponse(reader);
        }
    }
}
