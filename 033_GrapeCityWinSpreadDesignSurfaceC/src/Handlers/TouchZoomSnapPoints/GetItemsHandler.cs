/*
 * Serves the touch zoom snap points editor's GetItems request, returning the items the editor's
 * ViewModel currently reports.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.TouchZoomSnapPointsEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.TouchZoomSnapPoints;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.TouchZoomSnapPoints
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/GetItems")]
	internal class GetItemsHandler : RequestHandler<GetTouchZoomSnapPointsRequest, GetTouchZoomSnapPointsResponse>
	{
		public override GetTouchZoomSnapPointsResponse HandleRequest(GetTouchZoomSnapPointsRequest request)
		{
			// The cast throws if the request carries a view model from a different editor.
			var viewModel = (ViewModel) request.ViewModel;
			var items = viewModel.GetItems();
			return new GetTouchZoomSnapPointsResponse(items);
		}
	}
}
