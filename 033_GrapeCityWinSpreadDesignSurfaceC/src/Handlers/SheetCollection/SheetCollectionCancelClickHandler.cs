/*
 * Handles the sheet editor's cancel click by calling the view model's CancelClick and returning an
 * empty response.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SheetCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SheetCollection
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.SheetCollectionEditor/SheetCollectionCancelClick")]
	internal class SheetCollectionCancelClickHandler : RequestHandler<SheetCollectionCancelClickRequest, SheetCollectionCancelClickResponse>
	{
		public override SheetCollectionCancelClickResponse HandleRequest(SheetCollectionCancelClickRequest request)
		{
			var viewModel = (ViewModel)request.ViewModel;
			// CancelClick runs synchronously, so the client's reply arrives only after it has
			// finished its work on the view model.
			viewModel.CancelClick();

			return SheetCollectionCancelClickResponse.Empty;
		}
	}
}
