/*
 * Prepares text-based report items for rendering. TextItemComponent compiles the Value expression,
 * preferring a localized resource string, and derives flags describing when it must be evaluated;
 * TextBoxComponent adds toggle and drillthrough information, and CheckBoxComponent adds the
 * checked state.
 */
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering.Components;
using Content = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class TextItemComponent<T> : ItemComponent2<T> where T : TextItem
	{
		public readonly ExpressionInfo ValueExpression;
		public readonly EvalFunc<object> Value;
		public readonly Characteristics Characteristics;
		public readonly bool AlwaysEvaluate;
		public TextItemComponent(IProgramServices services, T item, Content dataContent, StyleProgram style = null)
			: base(services, item, dataContent, style)
		{
			// Without localization resources, or without a resource for Value, the item's own
			// expression is used.
			var resourceValue = services.LocalizationResources is null
				? null
				: RomUtils.GetPropertyValue(services.LocalizationResources, item, "Value");

			var valueExpr = ValueExpression = resourceValue == null ? item.Value : ExpressionInfo.FromString(resourceValue);
			Value = CompileExpression<object>(valueExpr);
			var isPageLevel = valueExpr.IsPageLevelExpression();
			// Page-level expressions, delayed content and document map references all mark the
			// content as delayed; page-level and document map references, plus theme constants,
			// also set AlwaysEvaluate.
			var isDelay = isPageLevel || valueExpr.IsDelayedContentExpression() || valueExpr.HasDocumentMapReferences();

			var isCmltv = valueExpr.HasCumulativeExpressions();

			Characteristics = Characteristics.None;
			if (isCmltv)
				Characteristics |= Characteristics.IsCumulative;

			if (isDelay)
				Characteristics |= Characteristics.HasDelayedContent;

			AlwaysEvaluate = isPageLevel || valueExpr.IsThemeConstantsExpression() || valueExpr.HasDocumentMapReferences();
			// HasDocumentMapPath is only flagged for values that are always evaluated.
			if (AlwaysEvaluate && ValueExpression.HasDocumentMapPath())
				Characteristics |= Characteristics.HasDocumentMapPath;
		}
	}

	internal sealed class TextBoxComponent : TextItemComponent<TextBox>
	{
		public readonly EvalFunc<string> InitialToggleState;
		public readonly bool IsToggleItem;
		public ITextBox StaticInstance { get; set; }
		public object LayoutProgram { get; set; }
		public bool HasDrillthroughAction { get; private set; }
		public TextBoxComponent(IProgramServices services, TextBox item, Content dataContent, StyleProgram style = null)
			: base(services, item, dataContent, style)
		{
			var toggleImage = item.ToggleImage;
			// The toggle image's initial state is compiled with "false" as its default string.
			InitialToggleState = CompileExpression(toggleImage.InitialState, "false");
			IsToggleItem = RenderingContext.ToggleMap.IsToggle(Definition);
			HasDrillthroughAction = item.Action.Drillthrough != null && item.Action.Drillthrough.Parameters.Any(p => !p.Value.IsConstant);
			// && binds tighter than ||: the item loses static status when it has a non-empty user
			// sort expression, or whenever it is a toggle item.
			if (item.UserSort != null && !item.UserSort.SortExpression.IsNullOrEmpty() || IsToggleItem)
				IsStatic = false;
		}

	}

	internal sealed class CheckBoxComponent : TextItemComponent<CheckBox>
	{
		public readonly EvalFunc<bool> Checked;
		public CheckBoxComponent(IProgramServices services, CheckBox item, Content dataContent) : base(services, item, dataContent)
		{
			Checked = CompileExpression(item.Checked, false);
		}
	}
}
