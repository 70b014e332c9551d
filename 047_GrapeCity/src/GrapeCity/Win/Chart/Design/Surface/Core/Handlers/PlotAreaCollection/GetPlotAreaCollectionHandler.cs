using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.PlotAreaCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.PlotAreaCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection.GetPlotAreaCollectionRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.PlotAreaCollectionEditor/GetItems")]
	class GetPlotAreaCollectionHandler : RequestHandler<GetPlotAreaCollectionRequest, GetPlotAreaCollectionResponse>
	{
		/// <summary>
		/// Handle the GetPlotAreaCollectionRequest and return a <see cref="GetPlotAreaCollectionResponse"/> as the response.
		/// </summary>
		public override GetPlotAreaCollectionResponse HandleRequest(GetPlotAreaCollectionRequest request)
		{
			// The cast fails with InvalidCastException for any view model other than the plot area
			// editor's, so a mismatched request never reads items.
			var viewModel = (ViewModel)request.ViewModel;
			// Items are fetched on every request, so the client's list reflects earlier add,
			// remove and move calls without any caching here.
			var result = viewModel.GetItems();
			return new GetPlotAreaCollectionResponse(result);
		}
	}
}
