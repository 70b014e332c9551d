/*
 * Handles RemoveItem for smart print rules by asking the view model to remove the rule at the
 * request's Index and returning an empty response.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SmartPrintRuleCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SmartPrintRuleCollection
{
    [ExportRequestHandler("FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor/RemoveItem")]
    internal class RemoveSmartPrintRuleHandler : RequestHandler<RemoveSmartPrintRuleRequest, RemoveSmartPrintRuleResponse>
    {
        public override RemoveSmartPrintRuleResponse HandleRequest(RemoveSmartPrintRuleRequest request)
        {
            var viewModel = (ViewModel)request.ViewModel;
            // The Index is forwarded unchanged, so its valid range is whatever the view model's
            // RemoveItem accepts.
            viewModel.RemoveItem(request.Index);

            return RemoveSmartPrintRuleResponse.Empty;
        }
    }
}
