using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.SeriesCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.SeriesCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection.GetSeriesCollectionRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.SeriesEditor/GetItems")]
	class GetSeriesCollectionHandler : RequestHandler<GetSeriesCollectionRequest, GetSeriesCollectionResponse>
	{
		/// <summary>
		/// Handle the GetSeriesCollectionRequest and return a <see cref="GetSeriesCollectionResponse"/> as the response.
		/// </summary>
		public override GetSeriesCollectionResponse HandleRequest(GetSeriesCollectionRequest request)
		{
			// The cast to the series editor's ViewModel throws if another editor's view model
			// arrives, so the endpoint name and view model must stay paired.
			var viewModel = (ViewModel)request.ViewModel;
			// The list is read fresh on each request rather than cached here, so the client sees
			// changes made by add, remove and move calls.
			var result = viewModel.GetItems();

			return new GetSeriesCollectionResponse(result);
		}
	}
}
