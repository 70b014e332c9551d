/*
 * Exports the shared endpoint that fetches one group info item for a given index. Its request
 * carries the view model and an int index, and its response carries a single GroupInfoItemData,
 * with both rebuilt from a data pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection
{
    [Shared]
    [ExportEndpoint]
    public class GetUpdatedGroupInfoEndpoint : Endpoint<GetUpdatedGroupInfoRequest, GetUpdatedGroupInfoResponse>
    {
        public override string Name => "FarPoint.Win.Spread.Design.GroupInfoCollectionEditor/GetUpdatedItem";

        protected override GetUpdatedGroupInfoRequest CreateRequest(IDataPipeReader reader)
            => new GetUpdatedGroupInfoRequest(reader);

        protected override GetUpdatedGroupInfoResponse CreateResponse(IDataPipeReader reader)
            => new GetUpdatedGroupInfoResponse(reader);
    }
}
