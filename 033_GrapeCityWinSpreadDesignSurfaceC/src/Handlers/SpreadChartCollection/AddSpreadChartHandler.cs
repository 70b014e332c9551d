/*
 * Serves the spread chart collection editor's AddItem request; the editor's ViewModel creates the
 * item for the requested type, and the handler returns it.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SpreadChartCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SpreadChartCollection
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.SpreadChartCollectionEditor/AddItem")]
	internal class AddSpreadChartHandler : RequestHandler<AddSpreadChartRequest, AddSpreadChartResponse>
	{
		public override AddSpreadChartResponse HandleRequest(AddSpreadChartRequest request)
		{
			var viewModel = (ViewModel) request.ViewModel;
			var item = viewModel.AddItem(request.Type);
			// The created item is the whole response payload.
			return new AddSpreadChartResponse(item);
		}
	}
}
