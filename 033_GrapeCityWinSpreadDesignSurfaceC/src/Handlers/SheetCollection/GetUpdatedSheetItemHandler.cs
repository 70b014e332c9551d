/*
 * Answers GetUpdatedSheetItem with the data of the single sheet at the request's Index, fetched
 * through the sheet editor's view model.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SheetCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SheetCollection
{
    [ExportRequestHandler("FarPoint.Win.Spread.Design.SheetCollectionEditor/GetUpdatedSheetItem")]
    internal class GetUpdatedSheetItemHandler : RequestHandler<GetUpdatedSheetItemRequest, GetUpdatedSheetItemResponse>
    {
        public override GetUpdatedSheetItemResponse HandleRequest(GetUpdatedSheetItemRequest request)
        {
            var viewModel = (ViewModel)request.ViewModel;
            // Only one item's data is produced here, not the whole list that GetSheetItems
            // returns.
            var data = viewModel.GetItem(request.Index);

            return new GetUpdatedSheetItemResponse(data);
        }
    }
}
