/*
 * Serves the spread chart editor's MoveUp request: the editor's ViewModel moves the item at the
 * request's index.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SpreadChartCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SpreadChartCollection
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.SpreadChartCollectionEditor/MoveUp")]
	internal class MoveUpSpreadChartHandler : RequestHandler<MoveUpSpreadChartRequest, MoveUpSpreadChartResponse>
	{
		public override MoveUpSpreadChartResponse HandleRequest(MoveUpSpreadChartRequest request)
		{
			// A view model of another type makes this cast throw before any move.
			var viewModel = (ViewModel) request.ViewModel;
			viewModel.MoveUp(request.Index);
			return MoveUpSpreadChartResponse.Empty;
		}
	}
}
