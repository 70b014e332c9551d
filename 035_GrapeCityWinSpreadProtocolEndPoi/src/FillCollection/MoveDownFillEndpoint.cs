/*
 * Exports the shared endpoint for moving a fill collection item down, pairing MoveDownFillRequest
 * with MoveDownFillResponse and rebuilding each from a data pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection
{
    [Shared, ExportEndpoint]
    public class MoveDownFillEndpoint : Endpoint<MoveDownFillRequest, MoveDownFillResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.FillCollectionEditor/MoveDown";
        protected override MoveDownFillRequest CreateRequest(IDataPipeReader reader) => new MoveDownFillRequest(reader);
        protected override MoveDownFillResponse CreateResponse(IDataPipeReader reader) => new MoveDownFillResponse(reader);
    }
}
