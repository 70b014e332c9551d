/*
 * Returns all working entries of the group editor as data, in list order.
 */
using GrapeCity.Win.Spread.Design.Surface.Core.Editors;
using GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.GroupInfoCollection;

[ExportRequestHandler("FarPoint.Win.Spread.Design.GroupInfoCollectionEditor/GetItems")]
internal class GetGroupInfoCollectionHandler : RequestHandler<GetGroupInfoCollectionRequest, GetGroupInfoCollectionResponse>
{
    public override GetGroupInfoCollectionResponse HandleRequest(GetGroupInfoCollectionRequest request)
    {
        // The view model must be the GroupInfo editor's ViewModel, or the cast throws. An empty
        // list gives an empty array.
        GroupInfoCollectionEditor.ViewModel viewModel = (GroupInfoCollectionEditor.ViewModel)request.ViewModel;
        var data = viewModel.GetItems();

        return new GetGroupInfoCollectionResponse(data);
    }
}
