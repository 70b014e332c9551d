/*
 * Returns the data for the group entry at the request's index in the working list.
 */
using GrapeCity.Win.Spread.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.GroupInfoCollection;

[ExportRequestHandler("FarPoint.Win.Spread.Design.GroupInfoCollectionEditor/GetUpdatedItem")]
internal class GetUpdatedGroupInfoHandler : RequestHandler<GetUpdatedGroupInfoRequest, GetUpdatedGroupInfoResponse>
{
    public override GetUpdatedGroupInfoResponse HandleRequest(GetUpdatedGroupInfoRequest request)
    {
        GroupInfoCollectionEditor.ViewModel viewModel = (GroupInfoCollectionEditor.ViewModel)request.ViewModel;
        // The index must be 0 to Count-1, or the list indexer throws.
        var data = viewModel.GetItem(request.Index);

        return new GetUpdatedGroupInfoResponse(data);
    }
}
