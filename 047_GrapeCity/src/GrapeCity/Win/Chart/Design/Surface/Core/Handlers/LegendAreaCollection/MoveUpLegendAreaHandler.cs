/*
 * Handles the legend-area collection editor's move-up request by calling MoveUp with the request's
 * Index and returning an empty response.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LegendAreaCollection
{
	/// <summary>
	/// MoveUpLegendAreaHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.LegendAreaCollectionEditor/MoveUp")]
	internal class MoveUpLegendAreaHandler : RequestHandler<MoveUpLegendAreaRequest, MoveUpLegendAreaResponse>
	{
		/// <inheritdoc/>
		public override MoveUpLegendAreaResponse HandleRequest(MoveUpLegendAreaRequest request)
		{
			var vm = (Editors.LegendAreaCollectionEditor.ViewModel)request.ViewModel;
			// The index is not checked here, so MoveUp handles index 0 or an out-of-range value.
			vm.MoveUp(request.Index);
			return MoveUpLegendAreaResponse.Empty;
		}
	}
}
