/*
 * Serves the sheet editor's AddSheetItem request by having the sheet view model add an item and
 * returning the data it gives back.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SheetCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SheetCollection
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.SheetCollectionEditor/AddSheetItem")]
	internal class AddSheetItemHandler : RequestHandler<AddSheetItemRequest, AddSheetItemResponse>
	{
		public override AddSheetItemResponse HandleRequest(AddSheetItemRequest request)
		{
			// ViewModel resolves through the using static of SheetCollectionEditor, not through
			// the named style editor.
			var viewModel = (ViewModel)request.ViewModel;
			var data = viewModel.AddItem();

			return new AddSheetItemResponse(data);
		}
	}
}
