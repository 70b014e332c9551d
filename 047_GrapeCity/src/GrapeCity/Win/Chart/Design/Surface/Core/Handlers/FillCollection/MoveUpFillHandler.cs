/*
 * Handles the fill-collection editor's move-up request: MoveUp receives the request's Index, and
 * an empty response is returned.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.FillCollection
{
	/// <summary>
	/// MoveUpFillHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.FillCollectionEditor/MoveUp")]
	internal class MoveUpFillHandler : RequestHandler<MoveUpFillRequest, MoveUpFillResponse>
	{
		/// <inheritdoc/>
		public override MoveUpFillResponse HandleRequest(MoveUpFillRequest request)
		{
			var vm = (Editors.FillCollectionEditor.ViewModel)request.ViewModel;
			// Index 0 or an out-of-range index reaches MoveUp unchanged, and the view model
			// decides how to treat it.
			vm.MoveUp(request.Index);
			return MoveUpFillResponse.Empty;
		}
	}
}
