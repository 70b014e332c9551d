/*
 * Builds a multi-row tick label layout policy for horizontal line axes, taking the row setting
 * from the plugin arguments. Those arguments are used directly when they already implement the
 * multi-row option interface, and otherwise wrapped in a new option object. Like the data label
 * plugin, it exposes constructor-fixed name, type and priority and answers queryInterface with
 * itself for two builder names.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class MultiRowTickLabelLayoutPlugin : ITickLabelLayoutPolicyBuilder, IQueryInterface, IPlugin
    {
        public static readonly MultiRowTickLabelLayoutPlugin defaultPlugin = new MultiRowTickLabelLayoutPlugin();

        string _name;
        string _type;
        double _priority;

        public MultiRowTickLabelLayoutPlugin()
        {
            name = "es-DataVisualization/MultiRowTickLabelLayout";
            type = "es-DataVisualization/MultiRowTickLabelLayout";
            priority = 11;
        }

        /// <summary>
        /// The axis definition is read before the type test, so the axis and its definition must be
        /// non-null. Non-horizontal axes and axes that are not ILineAxisView get null.
        /// </summary>
        public ITickLabelLayoutPolicy _buildTickLabelLayoutPolicy(IAxisView axis, IConfigPluginOption option)
        {
            if (axis._getDefinition()._orientation != global::GrapeCity.DataVisualization.Chart.Orientation.Horizontal)
                return null;
            if (!(axis is ILineAxisView))
                return null;

            // A null option is allowed here: both arguments and strict mode become null, and a
            // policy is still built from a wrapper over a null raw option.
            var arguments = option?.arguments;
            var strictMode = (arguments is IOptionStrictMode) ? ((IOptionStrictMode)arguments)._strictMode : null;
            IMultiRowTickLabelLayoutPluginOption multiRowOption = (arguments is IMultiRowTickLabelLayoutPluginOption) ?
                (IMultiRowTickLabelLayoutPluginOption)arguments :
                new _MultiRowTickLabelLayoutPluginOption(arguments?.option(), strictMode);

            // Only the row value passes on to the policy; the rest of the resolved option is
            // dropped.
            return new _MultiRowTickLabelLayoutPolicy(multiRowOption.row);
        }

        public string name
        {
            get { return _name; }
            private set { _name = value; }
        }

        public string type
        {
            get { return _type; }
            private set { _type = value; }
        }

        public double priority
        {
            get { return _priority; }
            private set { _priority = value; }
        }

        /// <summary>
        /// Exact string match; any other name returns null.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            switch (name)
            {
                case "_ITickLabelLayoutPolicyBuilder":
                case "_IMultiRowTickLabelLayoutPolicyBuilder":
                    return this;
            }

            return null;
        }
    }
}
