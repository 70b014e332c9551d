/*
 * Adds a default GroupInfo to the group editor's working list and returns that entry's data.
 */
using GrapeCity.Win.Spread.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.GroupInfoCollection;

[ExportRequestHandler("FarPoint.Win.Spread.Design.GroupInfoCollectionEditor/AddItem")]
internal class AddGroupInfoHandler : RequestHandler<AddGroupInfoRequest, AddGroupInfoResponse>
{
    public override AddGroupInfoResponse HandleRequest(AddGroupInfoRequest request)
    {
        GroupInfoCollectionEditor.ViewModel viewModel = (GroupInfoCollectionEditor.ViewModel)request.ViewModel;
        // The new entry is last in the list. Items receives it only when OK is handled.
        var data = viewModel.AddItem();

        return new AddGroupInfoResponse(data);
    }
}
