/*
 * Forwards the request's Index to the sheet view model's SelectedSheet and replies with an empty
 * response.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SheetCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SheetCollection
{
    [ExportRequestHandler("FarPoint.Win.Spread.Design.SheetCollectionEditor/SelectedSheetItem")]
    internal class SelectedSheetItemHandler : RequestHandler<SelectedSheetItemRequest, SelectedSheetItemResponse>
    {
        public override SelectedSheetItemResponse HandleRequest(SelectedSheetItemRequest request)
        {
            var viewModel = (ViewModel)request.ViewModel;
            // Nothing about the selection is echoed back; the client gets only the empty response,
            // and only after SelectedSheet returns.
            viewModel.SelectedSheet(request.Index);

            return SelectedSheetItemResponse.Empty;
        }
    }
}
