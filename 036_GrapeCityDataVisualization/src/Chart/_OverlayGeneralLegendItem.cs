/*
 * Legend item for any overlay symbol: it hands legend, label and formatting to the base model,
 * then attaches the given symbol.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _OverlayGeneralLegendItem : _ItemizedLegendItemDataModel
    {
        public _OverlayGeneralLegendItem(_ItemizedLegendDataModel legend, ILegendSymbolView symbol, string label, IStringFormatting stringFormatting) : base(legend, label, stringFormatting)
        {
            this._setSymbol(symbol);
        }
    }
}
