/*
 * Answers GetSheetItems with the array of sheet data that the view model builds, wrapped unchanged
 * in the response.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SheetCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SheetCollection
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.SheetCollectionEditor/GetSheetItems")]
	internal class GetSheetItemsHandler : RequestHandler<GetSheetItemsRequest, GetSheetItemsResponse>
	{
		public override GetSheetItemsResponse HandleRequest(GetSheetItemsRequest request)
		{
			var viewModel = (ViewModel)request.ViewModel;
			// A null or empty result from GetItems is passed through as is.
			SheetItemData[] sheets = viewModel.GetItems();

			return new GetSheetItemsResponse(sheets);
		}
	}
}
