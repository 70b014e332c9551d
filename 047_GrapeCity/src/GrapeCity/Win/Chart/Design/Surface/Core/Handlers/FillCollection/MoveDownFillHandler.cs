/*
 * Handles the fill-collection editor's move-down request by giving the request's Index to MoveDown
 * and returning the empty response.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.FillCollection
{
	/// <summary>
	/// MoveDownFillHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.FillCollectionEditor/MoveDown")]
	internal class MoveDownFillHandler : RequestHandler<MoveDownFillRequest, MoveDownFillResponse>
	{
		/// <inheritdoc/>
		public override MoveDownFillResponse HandleRequest(MoveDownFillRequest request)
		{
			var vm = (Editors.FillCollectionEditor.ViewModel)request.ViewModel;
			// Nothing is checked here, so MoveDown handles any range limits on the index,
			// including the final position.
			vm.MoveDown(request.Index);
			return MoveDownFillResponse.Empty;
		}
	}
}
