/*
 * Moves the group entry at the request's index up one place in the working list.
 */
using GrapeCity.Win.Spread.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.GroupInfoCollection;

[ExportRequestHandler("FarPoint.Win.Spread.Design.GroupInfoCollectionEditor/MoveUp")]
internal class MoveUpGroupInfoHandler : RequestHandler<MoveUpGroupInfoRequest, MoveUpGroupInfoResponse>
{
    public override MoveUpGroupInfoResponse HandleRequest(MoveUpGroupInfoRequest request)
    {
        GroupInfoCollectionEditor.ViewModel viewModel = (GroupInfoCollectionEditor.ViewModel)request.ViewModel;
        // Valid indexes run 1 to Count-1, and index 0 throws. Nothing else is returned.
        viewModel.MoveUp(request.Index);
        return MoveUpGroupInfoResponse.Empty;
    }
}
