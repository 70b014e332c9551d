using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.PlotAreaCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Linq;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.PlotAreaCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection.MoveUpPlotAreaRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.PlotAreaCollectionEditor/MoveUp")]
	class MoveUpPlotAreaHandler : RequestHandler<MoveUpPlotAreaRequest, MoveUpPlotAreaResponse>
	{
		/// <summary>
		/// Handle the MoveUpPlotAreaRequest and return a <see cref="MoveUpPlotAreaResponse"/> as the response.
		/// </summary>
		public override MoveUpPlotAreaResponse HandleRequest(MoveUpPlotAreaRequest request)
		{
			// The cast fails unless the plot area editor's view model arrives, stopping a
			// misrouted request before the collection changes.
			var viewModel = (ViewModel)request.ViewModel;
			// The index is forwarded unchecked; moving up the first plot area is left to MoveUp to
			// ignore or reject.
			viewModel.MoveUp(request.Index);
			return MoveUpPlotAreaResponse.Empty;
		}
	}
}
