/*
 * Handles MoveDown for smart print rules by passing the request's Index to the view model's
 * MoveDown and returning an empty response.
 */
using static GrapeCity.Win.Spread.Design.Surface.Core.Editors.SmartPrintRuleCollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Design.Surface.Core.Handlers.SmartPrintRuleCollection
{
    [ExportRequestHandler("FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor/MoveDown")]
    internal class MoveDownSmartPrintRuleHandler : RequestHandler<MoveDownSmartPrintRuleRequest, MoveDownSmartPrintRuleResponse>
    {
        public override MoveDownSmartPrintRuleResponse HandleRequest(MoveDownSmartPrintRuleRequest request)
        {
            // ViewModel resolves through the using static of SmartPrintRuleCollectionEditor, so
            // this cast expects that editor's view model.
            var viewModel = (ViewModel)request.ViewModel;
            viewModel.MoveDown(request.Index);

            return MoveDownSmartPrintRuleResponse.Empty;
        }
    }
}
