/*
 * Handles RemoveSheetItem by passing the request's Index to the sheet view model's RemoveItem and
 * returning an empty response.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SheetCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SheetCollection
{
    [ExportRequestHandler("FarPoint.Win.Spread.Design.SheetCollectionEditor/RemoveSheetItem")]
    internal class RemoveSheetItemHandler : RequestHandler<RemoveSheetItemRequest, RemoveSheetItemResponse>
    {
        public override RemoveSheetItemResponse HandleRequest(RemoveSheetItemRequest request)
        {
            var viewModel = (ViewModel)request.ViewModel;
            // The removal finishes before the reply is built; an exception from RemoveItem
            // propagates, and no response is returned.
            viewModel.RemoveItem(request.Index);

            return RemoveSheetItemResponse.Empty;
        }
    }
}
