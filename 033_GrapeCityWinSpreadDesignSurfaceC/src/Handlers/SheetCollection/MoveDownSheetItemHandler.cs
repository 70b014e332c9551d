/*
 * Handles the sheet editor's MoveDown request by forwarding the request's Index to the view
 * model's MoveDown and returning an empty response.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SheetCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SheetCollection
{
    [ExportRequestHandler("FarPoint.Win.Spread.Design.SheetCollectionEditor/MoveDown")]
    internal class MoveDownSheetItemHandler : RequestHandler<MoveDownSheetItemRequest, MoveDownSheetItemResponse>
    {
        public override MoveDownSheetItemResponse HandleRequest(MoveDownSheetItemRequest request)
        {
            var viewModel = (ViewModel)request.ViewModel;
            viewModel.MoveDown(request.Index);

            // The reply has no payload, so this handler never sends back the reordered list.
            return MoveDownSheetItemResponse.Empty;
        }
    }
}
