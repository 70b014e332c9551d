/*
 * A view that accepts conditional formatting rules and has a separate hook for after they have
 * been applied.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public interface ISupportConditionalFormattingRuleView : IView
	{
		void _applyConditionFormattingRule(IConditionalFormattingRule rule);

    void _afterApplyConditionFormattingRules();
	}
}
