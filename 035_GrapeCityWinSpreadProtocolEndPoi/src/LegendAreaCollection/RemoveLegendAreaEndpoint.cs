/*
 * Registers the endpoint that removes an item from the legend-area collection editor. It pairs
 * RemoveLegendAreaRequest with RemoveLegendAreaResponse and builds both from a data pipe.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    /// <summary>
    /// Shared gives one instance per composition container, and ExportEndpoint marks the class for
    /// discovery.
    /// </summary>
    [System.Composition.Shared]
    [ExportEndpoint]
    public class RemoveLegendAreaEndpoint : Endpoint<RemoveLegendAreaRequest, RemoveLegendAreaResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.LegendAreaCollectionEditor/RemoveItem";

        protected override RemoveLegendAreaRequest CreateRequest(IDataPipeReader reader)
        {
            return new RemoveLegendAreaRequest(reader);
        }
        protected override RemoveLegendAreaResponse CreateResponse(IDataPipeReader reader)
        {
            return new RemoveLegendAreaResponse(reader);
        }
    }
}
