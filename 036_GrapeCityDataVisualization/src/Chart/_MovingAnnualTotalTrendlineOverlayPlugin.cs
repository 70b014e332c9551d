using GrapeCity.DataVisualization.Options;

#if !__MOBILE__

#endif

namespace GrapeCity.DataVisualization.Chart
{
    public class _MovingAnnualTotalTrendlineOverlayPlugin : IOverlayDefinitionBuilder, IQueryInterface, IPlugin
    {
		#region static

		public static readonly _MovingAnnualTotalTrendlineOverlayPlugin _defaultPlugin = new _MovingAnnualTotalTrendlineOverlayPlugin();

		#endregion

		#region ctor

		public _MovingAnnualTotalTrendlineOverlayPlugin()
        {
            this.name = TypeNames._MovingAnnualTotalTrendlineOverlayPlugin;
            this.type = OptionTypes._MovingAnnualTotalTrendlineOverlay;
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

            if (option is IMovingAnnualTotalTrendlineOverlayOption)
            {
                IMovingAnnualTotalTrendlineOverlayOption overlayOption = (IMovingAnnualTotalTrendlineOverlayOption)option;
                return new _TrendlineDefinition(plotDefinition, overlayOption);
            }
            else if (option is IOverlayOption)
            {
                var overlayOption = option as IOverlayOption;

                if (overlayOption.type == OptionTypes._MovingAnnualTotalTrendlineOverlay)
                {
                    bool? strictMode = overlayOption is IOptionStrictMode ? (overlayOption as IOptionStrictMode)._strictMode : null;
                    return new _TrendlineDefinition(plotDefinition, new _MovingAnnualTotalTrendlineOverlayOption(option.option(), strictMode));
                }
            }

            return null;
        }

        #endregion
        #region IQueryInterface

        public IQueryInterface queryInterface(string name)
        {
            if (name == TypeNames._OverlayDefinitionBuilderPlugin || name == TypeNames._MovingAnnualTotalTrendlineOverlayPlugin)
            {
                return this;
            }

            return null;
        }

        #endregion

        #endregion
    }
}
