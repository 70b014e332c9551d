/*
 * Serves the spread chart editor's GetUpdatedItem request: one item is fetched from the editor's
 * ViewModel by the request's index and sent back.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SpreadChartCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SpreadChartCollection
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.SpreadChartCollectionEditor/GetUpdatedItem")]
	internal class GetUpdatedSpreadChartHandler : RequestHandler<GetUpdatedSpreadChartRequest, GetUpdatedSpreadChartResponse>
	{
		public override GetUpdatedSpreadChartResponse HandleRequest(GetUpdatedSpreadChartRequest request)
		{
			var viewModel = (ViewModel) request.ViewModel;
			// Only the single item at that index is returned, not the whole collection.
			var element = viewModel.GetItem(request.Index);
			return new GetUpdatedSpreadChartResponse(element);
		}
	}
}
