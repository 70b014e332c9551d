/*
 * Handles the smart print rule editor's OK click by calling the view model's OKClick and replying
 * with an empty response.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SmartPrintRuleCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SmartPrintRuleCollection
{
	[ExportRequestHandler("FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor/SmartPrintRuleCollectionOKClick")]
	internal class SmartPrintRuleCollectionOKClickHandler : RequestHandler<SmartPrintRuleCollectionOKClickRequest, SmartPrintRuleCollectionOKClickResponse>
	{
		public override SmartPrintRuleCollectionOKClickResponse HandleRequest(SmartPrintRuleCollectionOKClickRequest request)
		{
			var viewModel = (ViewModel)request.ViewModel;
			// OKClick finishes before the response is created; if it throws, the exception leaves
			// HandleRequest and no response is built.
			viewModel.OKClick();

			return SmartPrintRuleCollectionOKClickResponse.Empty;
		}
	}
}
