/*
 * Registers a builder for pictorial bar renderers. _buildViewRender creates a
 * _PictorialBarCartesianPointViewRender only when the requested type is the pictorial bar string
 * and the owner is a bar Cartesian plot view; otherwise it returns null. Before the renderer is
 * built, the plugin arguments are turned into a pictorial bar arguments option and passed to its
 * constructor.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class PictorialBarCartesianPointViewRenderPlugin : IViewRenderBuilder
    {
        private string _name;
        private string _type;
        private double _priority;

        public PictorialBarCartesianPointViewRenderPlugin()
        {
            this.name = "PictorialBarCartesianPointViewRender";
            this.type = _ViewUtility._fx_string_bar;
            this.priority = 0;
        }

        public IViewRender _buildViewRender(string type, IView owner, IConfigPluginOption option)
        {
            // Both the type check and the owner check must pass, so a pictorial type requested for
            // any other view yields null.
            if (type == _FrameworkUtility._fx_string_bar_pictorial && (owner is IPlotView) && ((owner as IPlotView) is IBarCartesianPlotView))
            {
                var argumentOption = this._getArgumentOption(option);
                return new _PictorialBarCartesianPointViewRender(argumentOption);
            }
            return null;
        }
        public string name
        { get { return this._name; } private set { this._name = value; } }
        public string type
        { get { return this._type; } private set { this._type = value; } }
        public double priority
        { get { return this._priority; } private set { this._priority = value; } }

        /// <summary>
        /// Answers only for the two interface names and gives null for any other name.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if (name != _FrameworkUtility._fx_string_IQueryInterface
                && name != _FrameworkUtility._fx_string_IViewRenderBuilder)
            {
                return null;
            }
            return this;
        }

        /// <summary>
        /// Returns null when there is no option or no arguments, and the renderer then uses all
        /// defaults. An argument object that already has the pictorial bar shape is reused as it
        /// is. Any other is rebuilt from its raw option() data, keeping its strict mode when it
        /// exposes one and using null otherwise.
        /// </summary>
        private IPictorialBarPluginArgumentsOption _getArgumentOption(IConfigPluginOption option)
        {
            if (option != null && option.arguments != null)
            {
                IOption argumentOption = option.arguments;

                // 类型已经确定，直接使用 as 进行转换
                if (argumentOption is IPictorialBarPluginArgumentsOption)
                {
                    return (argumentOption as IPictorialBarPluginArgumentsOption);
                }
                else
                {
                    bool? tempStrictMode = argumentOption is IOptionStrictMode ? (argumentOption as IOptionStrictMode)._strictMode : default(bool?);
                    return new _PictorialBarPluginArgumentsOption(argumentOption.option(), tempStrictMode);
                }
            }
            return null;
        }
    }
}
