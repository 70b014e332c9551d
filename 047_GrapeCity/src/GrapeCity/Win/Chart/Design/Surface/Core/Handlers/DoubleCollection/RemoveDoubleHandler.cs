/*
 * Handles the double-collection editor's remove-item request by passing the request's Index to the
 * view model's RemoveItem; the response carries no data.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.DoubleCollection
{
	/// <summary>
	/// RemoveDoubleHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.DoubleCollectionEditor/RemoveItem")]
	internal class RemoveDoubleHandler : RequestHandler<RemoveDoubleRequest, RemoveDoubleResponse>
	{
		/// <inheritdoc/>
		public override RemoveDoubleResponse HandleRequest(RemoveDoubleRequest request)
		{
			var vm = (Editors.DoubleCollectionEditor.ViewModel)request.ViewModel;
			// The index is passed on unchanged, so RemoveItem alone decides how an invalid index
			// is treated.
			vm.RemoveItem(request.Index);
			return RemoveDoubleResponse.Empty;
		}
	}
}
