/*
 * Handles the MoveDown request for named styles by passing the request's Index to the view model's
 * MoveDown and replying with an empty response.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.NamedStyleCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.NamedStyleCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.NamedStyleCollection
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.NamedStyleCollectionEditor/MoveDown")]
	internal class MoveDownNamedStyleHandler : RequestHandler<MoveDownNamedStyleRequest, MoveDownNamedStyleResponse>
	{
		public override MoveDownNamedStyleResponse HandleRequest(MoveDownNamedStyleRequest request)
		{
			var viewModel = (ViewModel)request.ViewModel;
			viewModel.MoveDown(request.Index);

			// The reply carries no item data, and the new order is not reported here.
			return MoveDownNamedStyleResponse.Empty;
		}
	}
}
