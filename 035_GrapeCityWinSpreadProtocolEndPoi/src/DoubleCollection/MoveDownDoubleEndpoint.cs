/*
 * Exports the shared endpoint for moving a double collection item down, pairing
 * MoveDownDoubleRequest with the field-free MoveDownDoubleResponse and rebuilding both from a data
 * pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection
{
    [Shared, ExportEndpoint]
    public class MoveDownDoubleEndpoint : Endpoint<MoveDownDoubleRequest, MoveDownDoubleResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.DoubleCollectionEditor/MoveDown";
        protected override MoveDownDoubleRequest CreateRequest(IDataPipeReader reader) => new MoveDownDoubleRequest(reader);
        protected override MoveDownDoubleResponse CreateResponse(IDataPipeReader reader) => new MoveDownDoubleResponse(reader);
    }
}
