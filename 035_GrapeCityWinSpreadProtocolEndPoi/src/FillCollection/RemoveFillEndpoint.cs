/*
 * Exports the shared endpoint that removes a fill collection item, pairing RemoveFillRequest with
 * RemoveFillResponse and rebuilding each from a data pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection
{
    [Shared, ExportEndpoint]
    public class RemoveFillEndpoint : Endpoint<RemoveFillRequest, RemoveFillResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.FillCollectionEditor/RemoveItem";
        protected override RemoveFillRequest CreateRequest(IDataPipeReader reader) => new RemoveFillRequest(reader);
        protected override RemoveFillResponse CreateResponse(IDataPipeReader reader) => new RemoveFillResponse(reader);
    }
}
