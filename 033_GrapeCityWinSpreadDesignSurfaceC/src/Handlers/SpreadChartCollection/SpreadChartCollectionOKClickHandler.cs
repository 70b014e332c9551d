/*
 * Serves the spread chart editor's OK click by running OKClick on the editor's ViewModel and
 * returning an empty response.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SpreadChartCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SpreadChartCollection
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.SpreadChartCollectionEditor/SpreadChartCollectionOKClick")]
	internal class SpreadChartCollectionOKClickHandler : RequestHandler<SpreadChartCollectionOKClickRequest, SpreadChartCollectionOKClickResponse>
	{
		public override SpreadChartCollectionOKClickResponse HandleRequest(SpreadChartCollectionOKClickRequest request)
		{
			var viewModel = (ViewModel) request.ViewModel;
			// The view model decides what OK commits; the handler only forwards the click.
			viewModel.OKClick();
			return SpreadChartCollectionOKClickResponse.Empty;
		}
	}
}
