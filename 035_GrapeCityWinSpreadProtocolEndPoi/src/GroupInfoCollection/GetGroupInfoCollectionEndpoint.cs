/*
 * Exports the shared endpoint that lists the group info collection editor's items. It pairs a
 * request that carries the view model with a response that carries a GroupInfoItemData array, and
 * it rebuilds both of them from a data pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection
{
    [Shared]
    [ExportEndpoint]
    public class GetGroupInfoCollectionEndpoint : Endpoint<GetGroupInfoCollectionRequest, GetGroupInfoCollectionResponse>
    {
        public override string Name => "FarPoint.Win.Spread.Design.GroupInfoCollectionEditor/GetItems";

        protected override GetGroupInfoCollectionRequest CreateRequest(IDataPipeReader reader)
            => new GetGroupInfoCollectionRequest(reader);

        protected override GetGroupInfoCollectionResponse CreateResponse(IDataPipeReader reader)
            => new GetGroupInfoCollectionResponse(reader);
    }
}
