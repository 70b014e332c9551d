/*
 * Moves the group entry at the request's index down one place in the working list.
 */
using GrapeCity.Win.Spread.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.GroupInfoCollection;

[ExportRequestHandler("FarPoint.Win.Spread.Design.GroupInfoCollectionEditor/MoveDown")]
internal class MoveDownGroupInfoHandler : RequestHandler<MoveDownGroupInfoRequest, MoveDownGroupInfoResponse>
{
    public override MoveDownGroupInfoResponse HandleRequest(MoveDownGroupInfoRequest request)
    {
        GroupInfoCollectionEditor.ViewModel viewModel = (GroupInfoCollectionEditor.ViewModel)request.ViewModel;
        // Valid indexes run 0 to Count-2. The empty response carries no new order back.
        viewModel.MoveDown(request.Index);
        return MoveDownGroupInfoResponse.Empty;
    }
}
