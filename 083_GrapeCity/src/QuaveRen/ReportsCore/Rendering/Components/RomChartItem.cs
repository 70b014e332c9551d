/*
 * Pre-processes report text items by compiling their expressions once, in constructors, so
 * rendering can evaluate them later through the stored delegates. The generic base picks the value
 * expression, compiles it, and sums up what the expression contains as Characteristics flags plus
 * an AlwaysEvaluate switch. TextBoxProgram adds a compiled initial toggle state, toggle and
 * drillthrough detection, and marks interactive boxes as non-static. CheckBoxProgram adds a
 * compiled checked expression. Derived constructors run after the base one, so ValueExpression and
 * Value are already set when they start.
 */
using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

using GrapeCity.Enterprise.Data.DataEngine.Def;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
    // Contains pre-processed text item info
    internal class TextItemProgram<T> : ReportItemProgram<T> where T : PageReportModel.TextItem
    {
        public readonly ExpressionInfo ValueExpression;
        public readonly EvalFunc<object> Value;

        public readonly Characteristics Characteristics;
        public readonly bool AlwaysEvaluate;
        public TextItemProgram(IProgramServices services, T item, Content dataContent, StyleProgram style = null)
            : base(services, item, dataContent, style)
        {
            // A localized Value property text replaces the item's own Value expression; with no
            // localization resources, or a null resource value, the definition's expression is
            // used.
            var resourceValue = services.LocalizationResources != null ? PageReportModel.RomUtils.GetPropertyValue(services.LocalizationResources, item, "Value") : null;
            ValueExpression = resourceValue == null ? item.Value : ExpressionInfo.FromString(resourceValue);
            // Compiled with a null second argument, whereas the toggle and checked expressions
            // below pass "false" and false.
            Value = CompileExpression<object>(ValueExpression, null);

            bool hasPageFn = ExpressionHelperReports.IsPageLevelExpression(ValueExpression);
            // Page-level functions are also counted as delayed content, so any page expression
            // gets the DelayedContent flag.
            bool hasDelayedContent = hasPageFn || ExpressionHelperReports.IsDelayedContentExpression(ValueExpression)
                || ExpressionHelperReports.HasDocumentMapReferences(ValueExpression);
            bool hasCumulative = ExpressionHelperReports.HasCumulativeExpressions(ValueExpression);

            Characteristics = Characteristics.None;
            if (hasCumulative)
                Characteristics |= Characteristics.Cumulative;
            if (hasDelayedContent)
                Characteristics |= Characteristics.DelayedContent;

            // Document map references set both this and DelayedContent; theme constants only force
            // evaluation and add no flag.
            AlwaysEvaluate = hasPageFn || ExpressionHelperReports.IsThemeConstantsExpression(ValueExpression)
                || ExpressionHelperReports.HasDocumentMapReferences(ValueExpression);
        }

        /// <summary>
        /// Example: Characteristics of Cumulative | DelayedContent makes both properties true.
        /// </summary>
        public bool IsCumulative { get { return (Characteristics & Characteristics.Cumulative) != 0; } }
        public bool HasDelayedContent { get { return (Characteristics & Characteristics.DelayedContent) != 0; } }
    }

    // Contains pre-processed TextBox info.
    internal sealed class TextBoxProgram : TextItemProgram<PageReportModel.TextBox>
    {
        public ITextBox StaticInstance { get; set; }

        public object LayoutProgram { get; set; }

        public readonly EvalFunc<string> InitialToggleState;
        public readonly bool IsToggleItem;
        public bool HasDrillthroughAction { get; private set; }

        public TextBoxProgram(IProgramServices services, PageReportModel.TextBox item, Content dataContent, StyleProgram style = null) : base(services, item, dataContent, style)
        {
            InitialToggleState = CompileExpression<string>(item.ToggleImage.InitialState, "false");
            // Toggle membership is looked up by definition name in the report store's toggle map.
            IsToggleItem = RenderingContext.ReportStore.ToggleMap.IsToggle(Definition.Name);
            // True only when a drillthrough exists and at least one parameter value is not
            // constant; no drillthrough, or all-constant parameters, gives false.
            HasDrillthroughAction = item.Action.Drillthrough?.Parameters.Any(p => !p.Value.IsConstant) ?? false;
            bool hasUsersort = item.UserSort != null && !ExpressionExtentions.IsNullOrEmpty(item.UserSort.SortExpression);
            // A user sort or toggle makes the box non-static; otherwise IsStatic keeps whatever
            // the base set.
            if (hasUsersort || IsToggleItem)
                IsStatic = false;
        }
    }

    // Contains pre-processed CheckBox info.
    internal sealed class CheckBoxProgram : TextItemProgram<PageReportModel.CheckBox>
    {
        public readonly EvalFunc<bool> Checked;

        public CheckBoxProgram(IProgramServices services, PageReportModel.CheckBox item, Content dataContent) :
            base(services, item, dataContent)
        {
            Checked = CompileExpression<bool>(item.Checked, false);
        }
    }
}
