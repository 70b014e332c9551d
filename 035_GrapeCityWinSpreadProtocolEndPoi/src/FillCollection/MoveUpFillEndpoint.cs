/*
 * Exports the shared endpoint for moving a fill collection item up, pairing MoveUpFillRequest with
 * MoveUpFillResponse, both rebuilt from a data pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection
{
    [Shared, ExportEndpoint]
    public class MoveUpFillEndpoint : Endpoint<MoveUpFillRequest, MoveUpFillResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.FillCollectionEditor/MoveUp";
        protected override MoveUpFillRequest CreateRequest(IDataPipeReader reader) => new MoveUpFillRequest(reader);
        protected override MoveUpFillResponse CreateResponse(IDataPipeReader reader) => new MoveUpFillResponse(reader);
    }
}
