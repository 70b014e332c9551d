using static GrapeCity.Win.Chart.Design.Surface.Core.Editors.PlotAreaCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.PlotAreaCollection
{
	/// <summary>
	/// Provides a handler for GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection.AddPlotAreaRequest
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.PlotAreaCollectionEditor/AddItem")]
	class AddPlotAreaHandler : RequestHandler<AddPlotAreaRequest, AddPlotAreaResponse>
	{
		/// <summary>
		/// Handle the AddPlotAreaRequest and return a <see cref="AddPlotAreaResponse"/> as the response.
		/// </summary>
		public override AddPlotAreaResponse HandleRequest(AddPlotAreaRequest request)
		{
			// The cast throws unless the request carries the plot area editor's ViewModel, keeping
			// this endpoint tied to that editor's session.
			var viewModel = (ViewModel)request.ViewModel;
			// The requested type is forwarded as is; rejecting unknown or empty types is left to
			// AddItem.
			var result = viewModel.AddItem(request.Type);
			return new AddPlotAreaResponse(result);
		}
	}
}
