/*
 * Handles the fill-collection editor's remove-item request by passing the request's Index to
 * RemoveItem and replying with the empty response.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.FillCollection
{
	/// <summary>
	/// RemoveFillHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.FillCollectionEditor/RemoveItem")]
	internal class RemoveFillHandler : RequestHandler<RemoveFillRequest, RemoveFillResponse>
	{
		/// <inheritdoc/>
		public override RemoveFillResponse HandleRequest(RemoveFillRequest request)
		{
			var vm = (Editors.FillCollectionEditor.ViewModel)request.ViewModel;
			// The index arrives without validation, so RemoveItem alone decides what happens with
			// a bad value.
			vm.RemoveItem(request.Index);
			return RemoveFillResponse.Empty;
		}
	}
}
