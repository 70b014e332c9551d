/*
 * Serves the touch zoom snap points editor's RemoveItem request; the editor's ViewModel does the
 * removal, keyed by the index the request carries.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.TouchZoomSnapPointsEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.TouchZoomSnapPoints;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/RemoveItem")]
	internal class RemoveItemHandler : RequestHandler<RemoveTouchZoomSnapPointRequest, RemoveTouchZoomSnapPointResponse>
	{
		public override RemoveTouchZoomSnapPointResponse HandleRequest(RemoveTouchZoomSnapPointRequest request)
		{
			var viewModel = (ViewModel) request.ViewModel;
			viewModel.RemoveItem(request.Index);
			// Only the empty response goes back; no item data is returned.
			return RemoveTouchZoomSnapPointResponse.Empty;
		}
	}
}
