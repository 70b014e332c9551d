/*
 * Answers GetUpdatedItem for smart print rules with the data of the rule at the request's Index,
 * fetched through that editor's view model.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SmartPrintRuleCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SmartPrintRuleCollection
{
	/// <summary>
	/// The route prefix is spelled SmartPrintRulesCollectionEditor while the namespace reads
	/// SmartPrintRuleCollection, and the client has to send the prefix exactly as written here.
	/// </summary>
	[ExportRequestHandler("FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor/GetUpdatedItem")]
	internal class GetUpdatedSmartPrintRuleHandler : RequestHandler<GetUpdatedSmartPrintRuleRequest, GetUpdatedSmartPrintRuleResponse>
	{
		public override GetUpdatedSmartPrintRuleResponse HandleRequest(GetUpdatedSmartPrintRuleRequest request)
		{
			var viewModel = (ViewModel)request.ViewModel;
			var data = viewModel.GetItem(request.Index);

			return new GetUpdatedSmartPrintRuleResponse(data);
		}
	}
}
