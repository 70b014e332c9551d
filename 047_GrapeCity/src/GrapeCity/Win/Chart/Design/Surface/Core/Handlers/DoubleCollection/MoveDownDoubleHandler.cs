/*
 * Handles a move-down request for the double-collection editor by passing the request's Index
 * straight to the view model's MoveDown and returning the empty response.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.DoubleCollection
{
	/// <summary>
	/// MoveDownDoubleHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.DoubleCollectionEditor/MoveDown")]
	internal class MoveDownDoubleHandler : RequestHandler<MoveDownDoubleRequest, MoveDownDoubleResponse>
	{
		/// <inheritdoc/>
		public override MoveDownDoubleResponse HandleRequest(MoveDownDoubleRequest request)
		{
			var vm = (Editors.DoubleCollectionEditor.ViewModel)request.ViewModel;
			// The index is not checked here, so MoveDown alone decides what happens to an
			// out-of-range index or one at the last position.
			vm.MoveDown(request.Index);
			return MoveDownDoubleResponse.Empty;
		}
	}
}
