/*
 * Handles the legend-area collection editor's move-down request by passing the request's Index to
 * the view model's MoveDown and returning the empty response.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LegendAreaCollection
{
	/// <summary>
	/// MoveDownLegendAreaHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.LegendAreaCollectionEditor/MoveDown")]
	internal class MoveDownLegendAreaHandler : RequestHandler<MoveDownLegendAreaRequest, MoveDownLegendAreaResponse>
	{
		/// <inheritdoc/>
		public override MoveDownLegendAreaResponse HandleRequest(MoveDownLegendAreaRequest request)
		{
			// The view model is cast to the legend-area editor's type, so a request carrying
			// another editor's view model throws InvalidCastException.
			var vm = (Editors.LegendAreaCollectionEditor.ViewModel)request.ViewModel;
			vm.MoveDown(request.Index);
			return MoveDownLegendAreaResponse.Empty;
		}
	}
}
