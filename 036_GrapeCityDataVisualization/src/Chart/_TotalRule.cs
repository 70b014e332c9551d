/*
 * A custom legend item rule that also acts as its own builder. buildRule returns this shared
 * instance only for a matching rule type on a waterfall plot. conformity then accepts only
 * cartesian point views of one particular waterfall point type.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TotalRule : ICustomLegendItemRule, ICustomLegendItemRuleBuilder, IQueryInterface, IPlugin
    {
        public static readonly _TotalRule _defaultPlugin = new _TotalRule();

        public _TotalRule()
        {
            this.name = "";
            this.type = "";
            this.priority = 4d;
        }

        public string ruleType
        {
            get
            {
                return "";
            }
        }

        public bool conformity(IPointView pointView)
        {
            // Non-cartesian point views never conform. Cartesian ones conform only when their
            // waterfall point type equals the fixed value compared here.
            if (pointView is ICartesianPointView && ((ICartesianPointView)pointView)._getWaterfallPointType() == "")
            {
                return true;
            }
            return false;
        }

        public ICustomLegendItemRule buildRule(IPlotDefinition plotDefinition, string type)
        {
            // Both the rule type and the waterfall plot check must pass. Returning null means this
            // builder has no rule for that type or plot.
            if (type == this.ruleType && plotDefinition is IWaterfallPlotDefinition)
            {
                return this;
            }
            return null;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            if (name == "" || name == "" || name == "")
            {
                return this;
            }
            return null;
        }
    }
}
