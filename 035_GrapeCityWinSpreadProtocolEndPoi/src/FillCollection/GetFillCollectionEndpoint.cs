/*
 * Exports the shared endpoint that fetches the fill collection editor's items. It pairs a request
 * holding the view model with a response holding a FillItemData array, and it rebuilds each of
 * them from a data pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection
{
    [Shared]
    [ExportEndpoint]
    public class GetFillCollectionEndpoint : Endpoint<GetFillCollectionRequest, GetFillCollectionResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.FillCollectionEditor/GetItems";

        protected override GetFillCollectionRequest CreateRequest(IDataPipeReader reader)
            => new GetFillCollectionRequest(reader);

        protected override GetFillCollectionResponse CreateResponse(IDataPipeReader reader)
            => new GetFillCollectionResponse(reader);
    }
}
