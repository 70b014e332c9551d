/*
 * Holds the plot-level and point-level entry points for applying conditional formatting rules to
 * map plots and their points.
 */
using System;

namespace DataVisualization.Map.models
{
	class _MapConditionalFormattingRuleRunner
	{
		public void _apply(_BaseMapPlot plot)
		{
		}

		protected void _applyPlotConditionFormattingRules(_BaseMapPlot plot, Array dataPointRules)
		{
		}

		protected void _applyPointConditionFormattingRules(_BaseMapPoint point, Array rules)
		{
		}
	}
}
