using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.SeriesCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Linq;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.SeriesCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection.MoveDownSeriesRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.SeriesEditor/MoveDown")]
	class MoveDownSeriesHandler : RequestHandler<MoveDownSeriesRequest, MoveDownSeriesResponse>
	{
		/// <summary>
		/// Handle the MoveDownSeriesRequest and return a <see cref="MoveDownSeriesResponse"/> as the response.
		/// </summary>
		public override MoveDownSeriesResponse HandleRequest(MoveDownSeriesRequest request)
		{
			// The cast throws unless the series editor's view model is attached, so a misrouted
			// request stops here without changing anything.
			var viewModel = (ViewModel)request.ViewModel;
			// The index is not range-checked here; moving down the last item is left to MoveDown
			// to ignore or reject.
			viewModel.MoveDown(request.Index);
			return MoveDownSeriesResponse.Empty;
		}
	}
}
