/*
 * Handles MoveUp for smart print rules: the request's Index goes to the view model's MoveUp, and
 * an empty response is returned.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SmartPrintRuleCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SmartPrintRuleCollection
{
    [ExportRequestHandler("FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor/MoveUp")]
    internal class MoveUpSmartPrintRuleHandler : RequestHandler<MoveUpSmartPrintRuleRequest, MoveUpSmartPrintRuleResponse>
    {
        public override MoveUpSmartPrintRuleResponse HandleRequest(MoveUpSmartPrintRuleRequest request)
        {
            var viewModel = (ViewModel)request.ViewModel;
            viewModel.MoveUp(request.Index);

            // The reply carries no data, and this handler does not report the rule's new position.
            return MoveUpSmartPrintRuleResponse.Empty;
        }
    }
}
