/*
 * Exports the shared endpoint that fetches one updated item of the fill collection editor, pairing
 * GetUpdatedFillRequest with GetUpdatedFillResponse and rebuilding both from a data pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection
{
    [Shared, ExportEndpoint]
    public class GetUpdatedFillEndpoint : Endpoint<GetUpdatedFillRequest, GetUpdatedFillResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.FillCollectionEditor/GetUpdatedItem";
        protected override GetUpdatedFillRequest CreateRequest(IDataPipeReader reader) => new GetUpdatedFillRequest(reader);
        protected override GetUpdatedFillResponse CreateResponse(IDataPipeReader reader) => new GetUpdatedFillResponse(reader);
    }
}
