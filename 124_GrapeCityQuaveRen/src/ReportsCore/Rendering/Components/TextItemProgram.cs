/*
 * Chooses a text item's value expression, preferring a localized value, and compiles it. It then
 * classifies the expression into characteristic flags and an AlwaysEvaluate switch, which later
 * rendering stages read.
 */
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering.Components;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
    internal class TextItemProgram<T> : ReportItemProgram<T> where T : TextItem
    {
        public readonly ExpressionInfo ValueExpression;
        public readonly EvalFunc<object> Value;
        public readonly Characteristics Characteristics;
        public readonly bool AlwaysEvaluate;

        public TextItemProgram(IProgramServices services, T item, Content dataContent, StyleProgram style = null)
            : base(services, item, dataContent, style)
        {
            // When there are no localization resources, or no localized value for this item, the
            // item's own Value expression is used.
            var textValue = services.LocalizationResources != null
                ? RomUtils.GetPropertyValue(services.LocalizationResources, item, nameof(TextItem.Value))
                : null;
            var valueExpr = ValueExpression = textValue == null ? item.Value : ExpressionInfo.FromString(textValue);
            Value = CompileExpression<object>(valueExpr);
            var isPeo = valueExpr.IsPageLevelExpression();
            // Delayed content covers page-level expressions, delayed content expressions and
            // document map references.
            var isDca = isPeo || valueExpr.IsDelayedContentExpression() || valueExpr.HasDocumentMapReferences();
            var isCum = valueExpr.HasCumulativeExpressions();

            Characteristics = Characteristics.None;
            if (isCum)
            {
                Characteristics |= Characteristics.IsCumulative;
            }

            if (isDca)
            {
                Characteristics |= Characteristics.HasDelayedContent;
            }

            // Page-level, theme constant and document map reference expressions set
            // AlwaysEvaluate; a cumulative expression on its own does not.
            AlwaysEvaluate = isPeo || valueExpr.IsThemeConstantsExpression() || valueExpr.HasDocumentMapReferences();

            // HasDocumentMapPath is added only when AlwaysEvaluate is already set, so a path in
            // any other expression adds no flag.
            if (AlwaysEvaluate && ValueExpression.HasDocumentMapPath())
            {
                Characteristics |= Characteristics.HasDocumentMapPath;
            }
        }
    }
}
