/*
 * Handles the group editor's OK request by replacing Items with the working list.
 */
using GrapeCity.Win.Spread.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.GroupInfoCollection;

[ExportRequestHandler("FarPoint.Win.Spread.Design.GroupInfoCollectionEditor/GroupInfoCollectionOKClick")]
internal class GroupInfoCollectionOKClickHandler : RequestHandler<GroupInfoCollectionOKClickRequest, GroupInfoCollectionOKClickResponse>
{
    public override GroupInfoCollectionOKClickResponse HandleRequest(GroupInfoCollectionOKClickRequest request)
    {
        // The cast throws for another editor's view model. Until this runs, adds, moves and
        // removals stay in the working list.
        GroupInfoCollectionEditor.ViewModel viewModel = (GroupInfoCollectionEditor.ViewModel)request.ViewModel;
        viewModel.OKClick();
        return GroupInfoCollectionOKClickResponse.Empty;
    }
}
