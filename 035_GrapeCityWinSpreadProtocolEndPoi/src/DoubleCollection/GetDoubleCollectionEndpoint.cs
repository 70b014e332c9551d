/*
 * Exports the shared endpoint that fetches the double collection editor's items, pairing
 * GetDoubleCollectionRequest with GetDoubleCollectionResponse, each rebuilt from a data pipe
 * reader by the Create methods.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection
{
    [Shared, ExportEndpoint]
    public class GetDoubleCollectionEndpoint : Endpoint<GetDoubleCollectionRequest, GetDoubleCollectionResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.DoubleCollectionEditor/GetItems";
        protected override GetDoubleCollectionRequest CreateRequest(IDataPipeReader reader) => new GetDoubleCollectionRequest(reader);
        protected override GetDoubleCollectionResponse CreateResponse(IDataPipeReader reader) => new GetDoubleCollectionResponse(reader);
    }
}
