using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.SeriesCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Linq;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.SeriesCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection.MoveUpSeriesRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.SeriesEditor/MoveUp")]
	class MoveUpSeriesHandler : RequestHandler<MoveUpSeriesRequest, MoveUpSeriesResponse>
	{
		/// <summary>
		/// Handle the MoveUpSeriesRequest and return a <see cref="MoveUpSeriesResponse"/> as the response.
		/// </summary>
		public override MoveUpSeriesResponse HandleRequest(MoveUpSeriesRequest request)
		{
			// Casting throws InvalidCastException if the request does not carry the series
			// editor's view model, so nothing is reordered on a mismatch.
			var viewModel = (ViewModel)request.ViewModel;
			// The index is not checked here, so moving up the first item is left to MoveUp to
			// ignore or reject.
			viewModel.MoveUp(request.Index);
			return MoveUpSeriesResponse.Empty;
		}
	}
}
