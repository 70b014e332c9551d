/*
 * Exports the shared endpoint that removes a group info item. It pairs a request carrying the view
 * model and an index with an empty response, and it rebuilds both from a data pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection
{
    [Shared]
    [ExportEndpoint]
    public class RemoveGroupInfoEndpoint : Endpoint<RemoveGroupInfoRequest, RemoveGroupInfoResponse>
    {
        public override string Name => "FarPoint.Win.Spread.Design.GroupInfoCollectionEditor/RemoveItem";

        protected override RemoveGroupInfoRequest CreateRequest(IDataPipeReader reader)
            => new RemoveGroupInfoRequest(reader);

        protected override RemoveGroupInfoResponse CreateResponse(IDataPipeReader reader)
            => new RemoveGroupInfoResponse(reader);
    }
}
