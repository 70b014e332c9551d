/*
 * Handles the label-area collection editor's move-down request by giving the request's Index to
 * MoveDown and returning the empty response.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LabelAreaCollection
{
	/// <summary>
	/// MoveDownLabelAreaHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.LabelAreaCollectionEditor/MoveDown")]
	internal class MoveDownLabelAreaHandler : RequestHandler<MoveDownLabelAreaRequest, MoveDownLabelAreaResponse>
	{
		/// <inheritdoc/>
		public override MoveDownLabelAreaResponse HandleRequest(MoveDownLabelAreaRequest request)
		{
			var vm = (Editors.LabelAreaCollectionEditor.ViewModel)request.ViewModel;
			// No range check is made here, so MoveDown must handle an index at the end of the list
			// or beyond it.
			vm.MoveDown(request.Index);
			return MoveDownLabelAreaResponse.Empty;
		}
	}
}
