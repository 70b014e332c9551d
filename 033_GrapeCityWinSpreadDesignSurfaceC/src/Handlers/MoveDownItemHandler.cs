/*
 * Serves the touch zoom snap points editor's MoveDown request: the request's view model is cast to
 * the editor's ViewModel, which moves the item at the request's index.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.TouchZoomSnapPointsEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.TouchZoomSnapPoints;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/MoveDown")]
	internal class MoveDownItemHandler : RequestHandler<MoveDownTouchZoomSnapPointRequest, MoveDownTouchZoomSnapPointResponse>
	{
		public override MoveDownTouchZoomSnapPointResponse HandleRequest(MoveDownTouchZoomSnapPointRequest request)
		{
			// A view model of another type makes this cast throw.
			var viewModel = (ViewModel) request.ViewModel;
			viewModel.MoveDown(request.Index);
			return MoveDownTouchZoomSnapPointResponse.Empty;
		}
	}
}
