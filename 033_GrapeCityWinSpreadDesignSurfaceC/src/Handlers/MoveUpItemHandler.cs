/*
 * Serves the touch zoom snap points editor's MoveUp request by handing the request's index to the
 * editor's ViewModel, which does the actual reordering.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.TouchZoomSnapPointsEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.TouchZoomSnapPoints;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/MoveUp")]
	internal class MoveUpItemHandler : RequestHandler<MoveUpTouchZoomSnapPointRequest, MoveUpTouchZoomSnapPointResponse>
	{
		public override MoveUpTouchZoomSnapPointResponse HandleRequest(MoveUpTouchZoomSnapPointRequest request)
		{
			var viewModel = (ViewModel) request.ViewModel;
			viewModel.MoveUp(request.Index);
			// The empty response only signals completion; the new order is not sent back.
			return MoveUpTouchZoomSnapPointResponse.Empty;
		}
	}
}
