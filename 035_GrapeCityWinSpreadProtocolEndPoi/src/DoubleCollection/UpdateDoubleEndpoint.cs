/*
 * Exports the shared endpoint that updates one item of the double collection editor, pairing
 * UpdateDoubleRequest with UpdateDoubleResponse, each rebuilt from a data pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection
{
    [Shared, ExportEndpoint]
    public class UpdateDoubleEndpoint : Endpoint<UpdateDoubleRequest, UpdateDoubleResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.DoubleCollectionEditor/UpdateItem";
        protected override UpdateDoubleRequest CreateRequest(IDataPipeReader reader) => new UpdateDoubleRequest(reader);
        protected override UpdateDoubleResponse CreateResponse(IDataPipeReader reader) => new UpdateDoubleResponse(reader);
    }
}
