/*
 * Serves the spread chart collection editor's GetItems request, returning whatever items the
 * editor's ViewModel currently reports.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SpreadChartCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SpreadChartCollection
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.SpreadChartCollectionEditor/GetItems")]
	internal class GetSpreadChartCollectionHandler : RequestHandler<GetSpreadChartCollectionRequest, GetSpreadChartCollectionResponse>
	{
		public override GetSpreadChartCollectionResponse HandleRequest(GetSpreadChartCollectionRequest request)
		{
			// This cast ties the handler to the spread chart editor's ViewModel; a view model of a
			// different type throws.
			var viewModel = (ViewModel) request.ViewModel;
			var items = viewModel.GetItems();
			return new GetSpreadChartCollectionResponse(items);
		}
	}
}
