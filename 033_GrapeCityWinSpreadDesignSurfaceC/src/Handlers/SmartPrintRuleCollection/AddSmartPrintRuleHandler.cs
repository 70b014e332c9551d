/*
 * Serves the smart print rules editor's AddItem request: the editor's ViewModel creates an item
 * from the requested type, and that item goes back in the response.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SmartPrintRuleCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SmartPrintRuleCollection
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor/AddItem")]
	internal class AddSmartPrintRuleHandler : RequestHandler<AddSmartPrintRuleRequest, AddSmartPrintRuleResponse>
	{
		public override AddSmartPrintRuleResponse HandleRequest(AddSmartPrintRuleRequest request)
		{
			var viewModel = (ViewModel) request.ViewModel;
			// The type is passed to the view model unchanged.
			var item = viewModel.AddItem(request.Type);
			return new AddSmartPrintRuleResponse(item);
		}
	}
}
