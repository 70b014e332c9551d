/*
 * A legend-item rule for waterfall points that go up or stay level, which also acts as its own
 * builder and plugin under the type "WaterfallIncrease". `buildRule` hands out this instance only
 * for that type string. `conformity` then decides point by point.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _IncreaseRule : ICustomLegendItemRule, ICustomLegendItemRuleBuilder, IQueryInterface, IPlugin
    {
        /// <summary>
        /// Name and type are both set to the rule type, and priority is zero.
        /// </summary>
        public _IncreaseRule()
        {
            name = ruleType;
            type = ruleType;
            priority = 0;
        }

        private string _name;
        private string _type;
        private double _priority;
        public string ruleType
        {
            get
            {
                return "WaterfallIncrease";
            }
        }

        public bool conformity(IPointView pointView)
        {
            // Only Cartesian point views not marked "decrease" can conform.
            if (pointView is ICartesianPointView)
            {
                var waterfall = pointView as ICartesianPointView;
                if (waterfall._getWaterfallPointType() != "decrease")
                {
                    // A point with no display value does not conform.
                    var value = waterfall._getDisplayValue();
                    if (value != null)
                    {
                        // A missing value counts as 0; e.g. value null with previous -2 gives 0 >=
                        // -2, which is true.
                        double num = value.value != null ? (double)value.value : 0;
                        if (value.previous != null)
                        {
                            // An equal or higher value conforms: value 5 with previous 5 is true,
                            // while value 4 with previous 5 is false.
                            return num >= (double)value.previous;
                        }
                        // Without a previous value, zero and positive values conform, so 0 counts
                        // as an increase.
                        return num >= 0.0;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Shared instance used as the default plugin.
        /// </summary>
        public static readonly _IncreaseRule _defaultPlugin = new _IncreaseRule();

        public ICustomLegendItemRule buildRule(IPlotDefinition plotDefinition, string type)
        {
            if (type == ruleType)
            {
                return this;
            }
            return null;
        }

        public string name { get => _name; private set => _name = value; }
        public string type { get => _type; private set => _type = value; }
        public double priority { get => _priority; private set => _priority = value; }

        /// <summary>
        /// Only the three names listed return this instance; any other name gives null.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if (name == "ICustomLegendItemRuleBuilder" || name == "IPlugin" || name == "IQueryInterface")
            {
                return this;
            }
            return null;
        }
    }
}
