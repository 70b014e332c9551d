/*
 * Serves the smart print rules editor's GetItems request by reading the current items from the
 * editor's ViewModel and returning them in the response.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SmartPrintRuleCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SmartPrintRuleCollection
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor/GetItems")]
	internal class GetSmartPrintRuleCollectionHandler : RequestHandler<GetSmartPrintRuleCollectionRequest, GetSmartPrintRuleCollectionResponse>
	{
		public override GetSmartPrintRuleCollectionResponse HandleRequest(GetSmartPrintRuleCollectionRequest request)
		{
			// The cast throws when the request's view model belongs to another editor type.
			var viewModel = (ViewModel) request.ViewModel;
			var items = viewModel.GetItems();
			return new GetSmartPrintRuleCollectionResponse(items);
		}
	}
}
