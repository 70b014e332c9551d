/*
 * Serves the touch zoom snap points editor's OK click by running OKClick on the editor's ViewModel
 * and answering with an empty response.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.TouchZoomSnapPointsEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.TouchZoomSnapPoints;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.TouchZoomSnapPoints
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/TouchZoomSnapPointsOKClick")]
	internal class CollectionOKClickHandler : RequestHandler<TouchZoomSnapPointsOKClickRequest, TouchZoomSnapPointsOKClickResponse>
	{
		public override TouchZoomSnapPointsOKClickResponse HandleRequest(TouchZoomSnapPointsOKClickRequest request)
		{
			var viewModel = (ViewModel) request.ViewModel;
			// The handler only forwards the click; the view model decides what OK commits.
			viewModel.OKClick();
			return TouchZoomSnapPointsOKClickResponse.Empty;
		}
	}
}
