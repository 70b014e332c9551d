/*
 * Exports the shared endpoint for moving a double collection item up, pairing MoveUpDoubleRequest
 * with MoveUpDoubleResponse, both rebuilt from a data pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection
{
    [Shared, ExportEndpoint]
    public class MoveUpDoubleEndpoint : Endpoint<MoveUpDoubleRequest, MoveUpDoubleResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.DoubleCollectionEditor/MoveUp";
        protected override MoveUpDoubleRequest CreateRequest(IDataPipeReader reader) => new MoveUpDoubleRequest(reader);
        protected override MoveUpDoubleResponse CreateResponse(IDataPipeReader reader) => new MoveUpDoubleResponse(reader);
    }
}
