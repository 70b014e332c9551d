/*
 * Extends the plot text pairs with nullable width and height and a flag for labels on null
 * rankflow values.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IInternalRankflowPlotConfigTextOption : IInternalPlotConfigTextOption, IInternalDataLabelOption, IOption
    {
        double? _getWidth();
        void _setWidth(double? value);
        double? _getHeight();
        void _setHeight(double? value);
        bool _getShowNullRankflowLabel();
        void _setShowNullRankflowLabel(bool value);
    }
}
