/*
 * Serves the touch zoom snap points editor's UpdateItem request: the editor's ViewModel updates
 * the item at the request's index with the request's value.
 */
using System;
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.TouchZoomSnapPointsEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.TouchZoomSnapPoints;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/UpdateItem")]
	internal class UpdatedItemHandler : RequestHandler<UpdateTouchZoomSnapPointRequest, UpdateTouchZoomSnapPointResponse>
	{
		public override UpdateTouchZoomSnapPointResponse HandleRequest(UpdateTouchZoomSnapPointRequest request)
		{
			var viewModel = (ViewModel) request.ViewModel;
			viewModel.UpdateItem(request.Index, request.Value);
			// The empty response only confirms the update; the changed item is not echoed back.
			return UpdateTouchZoomSnapPointResponse.Empty;
		}
	}
}
