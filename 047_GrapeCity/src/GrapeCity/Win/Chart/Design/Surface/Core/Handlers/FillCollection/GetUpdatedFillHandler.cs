/*
 * Handles a get-updated-item request for one position of the fill-collection editor: GetItem is
 * called with the request's Index, and its result goes back in the response.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.FillCollection
{
	/// <summary>
	/// GetUpdatedFillHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.FillCollectionEditor/GetUpdatedItem")]
	internal class GetUpdatedFillHandler : RequestHandler<GetUpdatedFillRequest, GetUpdatedFillResponse>
	{
		/// <inheritdoc/>
		public override GetUpdatedFillResponse HandleRequest(GetUpdatedFillRequest request)
		{
			var vm = (Editors.FillCollectionEditor.ViewModel)request.ViewModel;
			// This fetches a single item by position rather than the whole list that GetItems
			// returns, and the index is not range-checked here.
			var item = vm.GetItem(request.Index);
			return new GetUpdatedFillResponse(item);
		}
	}
}
