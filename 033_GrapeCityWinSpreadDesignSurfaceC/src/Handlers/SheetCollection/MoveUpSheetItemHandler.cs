/*
 * Handles the sheet editor's MoveUp request: the view model's MoveUp receives the request's Index,
 * and an empty response follows.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SheetCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SheetCollection
{
    /// <summary>
    /// This route key shares the MoveUp suffix with the named style editor, and only the editor
    /// prefix tells the two apart.
    /// </summary>
    [ExportRequestHandler("FarPoint.Win.Spread.Design.SheetCollectionEditor/MoveUp")]
    internal class MoveUpSheetItemHandler : RequestHandler<MoveUpSheetItemRequest, MoveUpSheetItemResponse>
    {
        public override MoveUpSheetItemResponse HandleRequest(MoveUpSheetItemRequest request)
        {
            var viewModel = (ViewModel)request.ViewModel;
            viewModel.MoveUp(request.Index);

            return MoveUpSheetItemResponse.Empty;
        }
    }
}
