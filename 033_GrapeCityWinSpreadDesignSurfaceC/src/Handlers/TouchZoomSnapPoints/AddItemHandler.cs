/*
 * Serves the touch zoom snap points editor's AddItem request: the editor's ViewModel creates a new
 * item, which is returned in the response.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.TouchZoomSnapPointsEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.TouchZoomSnapPoints;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.TouchZoomSnapPoints
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/AddItem")]
	internal class AddItemHandler : RequestHandler<AddTouchZoomSnapPointRequest, AddTouchZoomSnapPointResponse>
	{
		public override AddTouchZoomSnapPointResponse HandleRequest(AddTouchZoomSnapPointRequest request)
		{
			var viewModel = (ViewModel) request.ViewModel;
			// Unlike the chart and print rule editors, this AddItem takes no type.
			var item = viewModel.AddItem();
			return new AddTouchZoomSnapPointResponse(item);
		}
	}
}
