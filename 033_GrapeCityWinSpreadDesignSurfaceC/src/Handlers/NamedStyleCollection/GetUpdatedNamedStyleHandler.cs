/*
 * Answers GetUpdatedItem by fetching, through the view model, the data of the one named style at
 * the request's Index and returning it.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.NamedStyleCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.NamedStyleCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.NamedStyleCollection
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.NamedStyleCollectionEditor/GetUpdatedItem")]
	internal class GetUpdatedNamedStyleHandler : RequestHandler<GetUpdatedNamedStyleRequest, GetUpdatedNamedStyleResponse>
	{
		public override GetUpdatedNamedStyleResponse HandleRequest(GetUpdatedNamedStyleRequest request)
		{
			var viewModel = (ViewModel)request.ViewModel;
			// Index goes to GetItem unchecked, so its valid range is whatever GetItem accepts.
			var data = viewModel.GetItem(request.Index);

			return new GetUpdatedNamedStyleResponse(data);
		}
	}
}
