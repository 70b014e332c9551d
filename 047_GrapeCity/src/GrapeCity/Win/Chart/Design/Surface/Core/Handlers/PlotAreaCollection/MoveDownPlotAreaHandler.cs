using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.PlotAreaCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Linq;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.PlotAreaCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection.MoveDownPlotAreaRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.PlotAreaCollectionEditor/MoveDown")]
	class MoveDownPlotAreaHandler : RequestHandler<MoveDownPlotAreaRequest, MoveDownPlotAreaResponse>
	{
		/// <summary>
		/// Handle the MoveDownPlotAreaRequest and return a <see cref="MoveDownPlotAreaResponse"/> as the response.
		/// </summary>
		public override MoveDownPlotAreaResponse HandleRequest(MoveDownPlotAreaRequest request)
		{
			// The cast throws InvalidCastException for any view model but the plot area editor's,
			// so a mismatched request reorders nothing.
			var viewModel = (ViewModel)request.ViewModel;
			// No bounds check here, so moving down the last plot area is left to MoveDown to
			// ignore or reject.
			viewModel.MoveDown(request.Index);
			return MoveDownPlotAreaResponse.Empty;
		}
	}
}
