/*
 * Exposes the fill collection editor's add-item call as one shared, composition-exported endpoint.
 * When a request or response arrives through a data pipe reader, it hands that reader to the
 * matching reader constructor to rebuild the message.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection
{
    [Shared]
    [ExportEndpoint]
    public class AddFillEndpoint : Endpoint<AddFillRequest, AddFillResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.FillCollectionEditor/AddItem";

        protected override AddFillRequest CreateRequest(IDataPipeReader reader)
            => new AddFillRequest(reader);

        protected override AddFillResponse CreateResponse(IDataPipeReader reader)
            => new AddFillResponse(reader);
    }
}
