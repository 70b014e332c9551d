/*
 * Chooses the fill colour of a parallel legend symbol from several sources in order of precedence,
 * through one shared builder instance.
 */
using System.Runtime.CompilerServices;


namespace GrapeCity.DataVisualization.Chart
{
    public class _ParallelLegendSymbolColorBuilder : ILegendSymbolColorBuilder
    {
        static ILegendSymbolColorBuilder _instance;
        /// <summary>
        /// Synchronized locks this static method on the type, so concurrent first calls still
        /// create only one instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static ILegendSymbolColorBuilder _legendSymbolColorBuilder()
        {

            if (_instance == null)
            {
                _instance = new _ParallelLegendSymbolColorBuilder();
            }
            return _instance;
        }

        /// <summary>
        /// Each later source overrides the earlier ones. First comes the related point views'
        /// colour, used only for a shape legend that does not also encode colour. The item data
        /// model's colour replaces it, the legend view's icon colour replaces that, and the default
        /// style colour is used when all of them are null.
        /// </summary>
        public IColor _buildLegendSymbolColor(ILegendSymbolView legendSymbolView)
        {
            var legendItemView = legendSymbolView._legendItemView();
            IColor color = null;
            if (_LegendUtility._isType(legendItemView._data._legend, Options.LegendType.Shape))
            {
                if (!_LegendUtility._isType(legendItemView._data._legend, Options.LegendType.Color))
                {
                    color = _LegendUtility._getRelatedPointViewsColor(legendSymbolView);
                }
            }

            IColor dataModelColor = legendItemView._data._color();
            if (dataModelColor != null)
            {
                color = dataModelColor;
            }

            var viewColor = legendItemView._getLegendView()._iconColor();
            if (viewColor != null)
            {
                color = viewColor;
            }

            if (color == null)
            {
                color = _CssColor._defaultStyleColor();
            }
            return color;
        }
    }
}
