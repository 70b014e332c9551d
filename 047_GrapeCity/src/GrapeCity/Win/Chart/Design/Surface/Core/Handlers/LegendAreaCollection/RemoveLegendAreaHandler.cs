/*
 * Handles the legend-area collection editor's remove-item request by giving the request's Index to
 * RemoveItem and replying with the empty response.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LegendAreaCollection
{
	/// <summary>
	/// RemoveLegendAreaHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.LegendAreaCollectionEditor/RemoveItem")]
	internal class RemoveLegendAreaHandler : RequestHandler<RemoveLegendAreaRequest, RemoveLegendAreaResponse>
	{
		/// <inheritdoc/>
		public override RemoveLegendAreaResponse HandleRequest(RemoveLegendAreaRequest request)
		{
			var vm = (Editors.LegendAreaCollectionEditor.ViewModel)request.ViewModel;
			// RemoveItem receives the index without validation and decides what a bad value does.
			vm.RemoveItem(request.Index);
			return RemoveLegendAreaResponse.Empty;
		}
	}
}
