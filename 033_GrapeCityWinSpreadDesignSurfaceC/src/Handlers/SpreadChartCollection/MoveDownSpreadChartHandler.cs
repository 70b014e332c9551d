/*
 * Serves the spread chart editor's MoveDown request by passing the request's index to the editor's
 * ViewModel, which performs the move.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SpreadChartCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SpreadChartCollection
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.SpreadChartCollectionEditor/MoveDown")]
	internal class MoveDownSpreadChartHandler : RequestHandler<MoveDownSpreadChartRequest, MoveDownSpreadChartResponse>
	{
		public override MoveDownSpreadChartResponse HandleRequest(MoveDownSpreadChartRequest request)
		{
			var viewModel = (ViewModel) request.ViewModel;
			viewModel.MoveDown(request.Index);
			// The empty response only signals completion; the reordered list is not sent back.
			return MoveDownSpreadChartResponse.Empty;
		}
	}
}
