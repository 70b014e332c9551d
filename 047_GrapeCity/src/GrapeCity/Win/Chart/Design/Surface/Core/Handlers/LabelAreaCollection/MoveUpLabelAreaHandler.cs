/*
 * Handles the label-area collection editor's move-up request: the request's Index goes to MoveUp,
 * and an empty response comes back.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers.LabelAreaCollection
{
	/// <summary>
	/// MoveUpLabelAreaHandler
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Chart.Design.LabelAreaCollectionEditor/MoveUp")]
	internal class MoveUpLabelAreaHandler : RequestHandler<MoveUpLabelAreaRequest, MoveUpLabelAreaResponse>
	{
		/// <inheritdoc/>
		public override MoveUpLabelAreaResponse HandleRequest(MoveUpLabelAreaRequest request)
		{
			var vm = (Editors.LabelAreaCollectionEditor.ViewModel)request.ViewModel;
			// Index 0 and out-of-range values are passed through untouched, and MoveUp decides how
			// to treat them.
			vm.MoveUp(request.Index);
			return MoveUpLabelAreaResponse.Empty;
		}
	}
}
