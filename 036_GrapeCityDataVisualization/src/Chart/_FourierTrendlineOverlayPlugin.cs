using GrapeCity.DataVisualization.Options;

#if !__MOBILE__

#endif

namespace GrapeCity.DataVisualization.Chart
{
    public class _FourierTrendlineOverlayPlugin : IOverlayDefinitionBuilder, IQueryInterface, IPlugin
    {
		#region static

		public static readonly _FourierTrendlineOverlayPlugin _defaultPlugin = new _FourierTrendlineOverlayPlugin();

		#endregion

		#region ctor

		public _FourierTrendlineOverlayPlugin()
        {
            this.name = TypeNames._FourierTrendlineOverlayPlugin;
            this.type = OptionTypes._FourierTrendlineOverlay;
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

            if (option is IFourierTrendlineOverlayOption)
            {
                IFourierTrendlineOverlayOption overlayOption = (IFourierTrendlineOverlayOption)option;
                return new _TrendlineDefinition(plotDefinition, overlayOption);
            }
            else if (option is IOverlayOption)
            {
                var overlayOption = option as IOverlayOption;

                if (overlayOption.type == OptionTypes._FourierTrendlineOverlay)
                {
                    bool? strictMode = overlayOption is IOptionStrictMode ? (overlayOption as IOptionStrictMode)._strictMode : null;
                    return new _TrendlineDefinition(plotDefinition, new _FourierTrendlineOverlayOption(option.option(), strictMode));
                }
            }

            return null;
        }
        #endregion

        #region IQueryInterface

        public IQueryInterface queryInterface(string name)
        {
            if (name == TypeNames._OverlayDefinitionBuilderPlugin || name == TypeNames._FourierTrendlineOverlayPlugin)
            {
                return this;
            }

            return null;
        }

        #endregion

        #endregion
    }
}
