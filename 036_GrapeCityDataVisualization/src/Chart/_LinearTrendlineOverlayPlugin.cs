using GrapeCity.DataVisualization.Options;

#if !__MOBILE__

#endif

namespace GrapeCity.DataVisualization.Chart
{
    public class _LinearTrendlineOverlayPlugin : IOverlayDefinitionBuilder, IQueryInterface, IPlugin
    {
		#region static

		public static readonly _LinearTrendlineOverlayPlugin _defaultPlugin = new _LinearTrendlineOverlayPlugin();

		#endregion

		#region ctor

		public _LinearTrendlineOverlayPlugin()
        {
            this.name = TypeNames._LinearTrendlineOverlayPlugin;
            this.type = OptionTypes._LinearTrendlineOverlay;
            this.priority = double.MaxValue;
        }

		#endregion

		#region properties

		public string name { get; private set; }

		public string type { get; private set; }

		public double priority { get; private set; }

		#endregion

		#region override

		#region IOverlayDefinitionBuilder

		public IOverlayDefinition _buildOverlayDefinition(IPlotDefinition plotDefinition, IOption option, IConfigPluginOption pluginOption)
        {
            if (!(plotDefinition is IBarCartesianPlotDefinition ||
                plotDefinition is ILineCartesianPlotDefinition ||
                plotDefinition is IScatterCartesianPlotDefinition ||
                plotDefinition is IAreaCartesianPlotDefinition))
            {
                return null;
            }

            if (option is ILinearTrendlineOverlayOption)
            {
                ILinearTrendlineOverlayOption overlayOption = (ILinearTrendlineOverlayOption)option;
                return new _TrendlineDefinition(plotDefinition, overlayOption);
            }
            else if (option is IOverlayOption)
            {
                var overlayOption = option as IOverlayOption;

                if (overlayOption.type == OptionTypes._LinearTrendlineOverlay)
                {
                    bool? strictMode = overlayOption is IOptionStrictMode ? (overlayOption as IOptionStrictMode)._strictMode : null;
                    return new _TrendlineDefinition(plotDefinition, new _LinearTrendlineOverlayOption(option.option(), strictMode));
                }
            }

            return null;
        }

        #endregion

        #region IQueryInterface

        public IQueryInterface queryInterface(string name)
        {
            if (name == TypeNames._OverlayDefinitionBuilderPlugin || name == TypeNames._LinearTrendlineOverlayPlugin)
            {
                return this;
            }

            return null;
        }

        #endregion

        #endregion
    }
}
