/*
 * Serves the spread chart editor's RemoveItem request; the editor's ViewModel removes the entry at
 * the index the request carries.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SpreadChartCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SpreadChartCollection
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.SpreadChartCollectionEditor/RemoveItem")]
	internal class RemoveSpreadChartHandler : RequestHandler<RemoveSpreadChartRequest, RemoveSpreadChartResponse>
	{
		public override RemoveSpreadChartResponse HandleRequest(RemoveSpreadChartRequest request)
		{
			var viewModel = (ViewModel) request.ViewModel;
			viewModel.RemoveItem(request.Index);
			// Only the empty response returns; no item data goes back to the client.
			return RemoveSpreadChartResponse.Empty;
		}
	}
}
