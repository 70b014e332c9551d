/*
 * Handles a get-updated-item request for the label-area collection editor: it looks up one entry
 * with GetItem at the request's Index and returns it in the response.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LabelAreaCollection
{
	/// <summary>
	/// GetUpdatedLabelAreaHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.LabelAreaCollectionEditor/GetUpdatedItem")]
	internal class GetUpdatedLabelAreaHandler : RequestHandler<GetUpdatedLabelAreaRequest, GetUpdatedLabelAreaResponse>
	{
		/// <inheritdoc/>
		public override GetUpdatedLabelAreaResponse HandleRequest(GetUpdatedLabelAreaRequest request)
		{
			var vm = (Editors.LabelAreaCollectionEditor.ViewModel)request.ViewModel;
			// Unlike GetItems, this call fetches one item by position, and the index is passed on
			// without a bounds check.
			var item = vm.GetItem(request.Index);
			return new GetUpdatedLabelAreaResponse(item);
		}
	}
}
