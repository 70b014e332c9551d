/*
 * Removes the group entry at the request's index from the working list.
 */
using GrapeCity.Win.Spread.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.GroupInfoCollection;

[ExportRequestHandler("FarPoint.Win.Spread.Design.GroupInfoCollectionEditor/RemoveItem")]
internal class RemoveGroupInfoHandler : RequestHandler<RemoveGroupInfoRequest, RemoveGroupInfoResponse>
{
    public override RemoveGroupInfoResponse HandleRequest(RemoveGroupInfoRequest request)
    {
        GroupInfoCollectionEditor.ViewModel viewModel = (GroupInfoCollectionEditor.ViewModel)request.ViewModel;
        // The index must be 0 to Count-1. Later entries then shift up, so their indexes drop by
        // one.
        viewModel.RemoveItem(request.Index);
        return RemoveGroupInfoResponse.Empty;
    }
}
