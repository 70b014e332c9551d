/*
 * Exports the shared endpoint that removes an item from the double collection editor, pairing
 * RemoveDoubleRequest with RemoveDoubleResponse and rebuilding each from a data pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection
{
    [Shared, ExportEndpoint]
    public class RemoveDoubleEndpoint : Endpoint<RemoveDoubleRequest, RemoveDoubleResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.DoubleCollectionEditor/RemoveItem";
        protected override RemoveDoubleRequest CreateRequest(IDataPipeReader reader) => new RemoveDoubleRequest(reader);
        protected override RemoveDoubleResponse CreateResponse(IDataPipeReader reader) => new RemoveDoubleResponse(reader);
    }
}
