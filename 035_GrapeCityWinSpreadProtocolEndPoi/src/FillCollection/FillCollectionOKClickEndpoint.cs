/*
 * Exports the shared endpoint for the fill collection editor's OK click. It pairs a request
 * holding only the view model with a response that has no payload, and it rebuilds each of them
 * from a data pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection
{
    [Shared]
    [ExportEndpoint]
    public class FillCollectionOKClickEndpoint : Endpoint<FillCollectionOKClickRequest, FillCollectionOKClickResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.FillCollectionEditor/FillCollectionOKClick";

        protected override FillCollectionOKClickRequest CreateRequest(IDataPipeReader reader)
            => new FillCollectionOKClickRequest(reader);

        protected override FillCollectionOKClickResponse CreateResponse(IDataPipeReader reader)
            => new FillCollectionOKClickResponse(reader);
    }
}
