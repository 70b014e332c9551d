/*
 * Registers the endpoint that removes an item from the label-area collection editor. It pairs
 * RemoveLabelAreaRequest with RemoveLabelAreaResponse and builds both from a data pipe.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    /// <summary>
    /// Shared gives one instance per composition container, and ExportEndpoint marks the class for
    /// discovery.
    /// </summary>
    [System.Composition.Shared]
    [ExportEndpoint]
    public class RemoveLabelAreaEndpoint : Endpoint<RemoveLabelAreaRequest, RemoveLabelAreaResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.LabelAreaCollectionEditor/RemoveItem";

        protected override RemoveLabelAreaRequest CreateRequest(IDataPipeReader reader)
        {
            return new RemoveLabelAreaRequest(reader);
        }
        protected override RemoveLabelAreaResponse CreateResponse(IDataPipeReader reader)
        {
            return new RemoveLabelAreaResponse(reader);
        }
    }
}
