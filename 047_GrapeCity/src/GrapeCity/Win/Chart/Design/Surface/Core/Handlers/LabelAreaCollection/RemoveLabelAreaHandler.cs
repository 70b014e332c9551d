/*
 * Handles the label-area collection editor's remove-item request by passing the request's Index to
 * RemoveItem and answering with the empty response.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LabelAreaCollection
{
	/// <summary>
	/// RemoveLabelAreaHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.LabelAreaCollectionEditor/RemoveItem")]
	internal class RemoveLabelAreaHandler : RequestHandler<RemoveLabelAreaRequest, RemoveLabelAreaResponse>
	{
		/// <inheritdoc/>
		public override RemoveLabelAreaResponse HandleRequest(RemoveLabelAreaRequest request)
		{
			var vm = (Editors.LabelAreaCollectionEditor.ViewModel)request.ViewModel;
			// Nothing validates the index before RemoveItem runs, so RemoveItem's own rules decide
			// the outcome of a bad value.
			vm.RemoveItem(request.Index);
			return RemoveLabelAreaResponse.Empty;
		}
	}
}
