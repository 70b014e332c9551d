/*
 * Handles the double-collection editor's move-up request: the request's Index goes to the view
 * model's MoveUp, and an empty response comes back.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.DoubleCollection
{
	/// <summary>
	/// MoveUpDoubleHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.DoubleCollectionEditor/MoveUp")]
	internal class MoveUpDoubleHandler : RequestHandler<MoveUpDoubleRequest, MoveUpDoubleResponse>
	{
		/// <inheritdoc/>
		public override MoveUpDoubleResponse HandleRequest(MoveUpDoubleRequest request)
		{
			var vm = (Editors.DoubleCollectionEditor.ViewModel)request.ViewModel;
			// No bounds check happens here, so MoveUp decides what index 0 or an out-of-range
			// value does.
			vm.MoveUp(request.Index);
			return MoveUpDoubleResponse.Empty;
		}
	}
}
