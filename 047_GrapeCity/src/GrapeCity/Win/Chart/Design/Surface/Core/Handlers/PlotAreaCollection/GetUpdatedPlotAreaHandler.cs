using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.PlotAreaCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Linq;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.PlotAreaCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection.GetUpdatedPlotAreaRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.PlotAreaCollectionEditor/GetUpdatedItem")]
	class GetUpdatedPlotAreaHandler : RequestHandler<GetUpdatedPlotAreaRequest, GetUpdatedPlotAreaResponse>
	{
		/// <summary>
		/// Handle the GetUpdatedPlotAreaRequest and return a <see cref="GetUpdatedPlotAreaResponse"/> as the response.
		/// </summary>
		public override GetUpdatedPlotAreaResponse HandleRequest(GetUpdatedPlotAreaRequest request)
		{
			// Casting throws unless the plot area editor's view model is attached, so a misrouted
			// lookup fails before any index is used.
			var viewModel = (ViewModel)request.ViewModel;
			// The index is not range-checked here; a stale or out-of-range index from the client
			// is left to GetItem.
			var result = viewModel.GetItem(request.Index);
			return new GetUpdatedPlotAreaResponse(result);
		}
	}
}
