using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.SeriesCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Linq;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.SeriesCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection.GetUpdatedSeriesRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.SeriesEditor/GetUpdatedItem")]
	class GetUpdatedSeriesHandler : RequestHandler<GetUpdatedSeriesRequest, GetUpdatedSeriesResponse>
	{
		/// <summary>
		/// Handle the GetUpdatedSeriesRequest and return a <see cref="GetUpdatedSeriesResponse"/> as the response.
		/// </summary>
		public override GetUpdatedSeriesResponse HandleRequest(GetUpdatedSeriesRequest request)
		{
			// The cast throws InvalidCastException for any view model other than the series
			// editor's, so a mismatched request fails before any lookup.
			var viewModel = (ViewModel)request.ViewModel;
			// The index is passed through unchecked; an index outside the collection is left to
			// GetItem to handle or reject.
			var result = viewModel.GetItem(request.Index);
			return new GetUpdatedSeriesResponse(result);
		}
	}
}
