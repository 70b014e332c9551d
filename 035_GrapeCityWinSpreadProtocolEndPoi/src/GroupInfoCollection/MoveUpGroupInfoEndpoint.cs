/*
 * Exports the shared endpoint that moves a group info item up. It pairs a request carrying the
 * view model and an index with an empty response, and it rebuilds both from a data pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection
{
    [Shared]
    [ExportEndpoint]
    public class MoveUpGroupInfoEndpoint : Endpoint<MoveUpGroupInfoRequest, MoveUpGroupInfoResponse>
    {
        public override string Name => "FarPoint.Win.Spread.Design.GroupInfoCollectionEditor/MoveUp";

        protected override MoveUpGroupInfoRequest CreateRequest(IDataPipeReader reader)
            => new MoveUpGroupInfoRequest(reader);

        protected override MoveUpGroupInfoResponse CreateResponse(IDataPipeReader reader)
            => new MoveUpGroupInfoResponse(reader);
    }
}
