/*
 * Handles the named style editor's OK click by calling the view model's OKClick and returning an
 * empty response.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.NamedStyleCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.NamedStyleCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.NamedStyleCollection
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.NamedStyleCollectionEditor/NamedStyleCollectionOKClick")]
	internal class NamedStyleCollectionOKClickHandler : RequestHandler<NamedStyleCollectionOKClickRequest, NamedStyleCollectionOKClickResponse>
	{
		public override NamedStyleCollectionOKClickResponse HandleRequest(NamedStyleCollectionOKClickRequest request)
		{
			var viewModel = (ViewModel)request.ViewModel;
			// OKClick runs to completion before the reply is built, so the client gets the empty
			// response only after it finishes, and an exception from it leaves HandleRequest
			// unanswered.
			viewModel.OKClick();

			return NamedStyleCollectionOKClickResponse.Empty;
		}
	}
}
