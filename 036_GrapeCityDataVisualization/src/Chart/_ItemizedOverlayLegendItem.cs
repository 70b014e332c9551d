/*
 * A legend entry whose title comes from a getter each time it is requested, unless an item option
 * has supplied fixed text. Its label uses the overlay label view builder.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    #region _OverlayLegendItem

    public class _ItemizedOverlayLegendItem : _ItemizedLegendItemDataModel
    {
        private readonly StringGetter _titleGetter;

        private string _currentTitle;

        /// <summary>
        /// The getter is called once here to give the base its initial title, and it is called
        /// again on each later _title request until an override exists.
        /// </summary>
        public _ItemizedOverlayLegendItem(
            _ItemizedLegendDataModel legend,
            StringGetter getter,
            ILegendSymbolView symbol,
            IStringFormatting stringFormatting
        )
            : base(legend, getter(), stringFormatting)
        {
            this._setSymbol(symbol);
            this._titleGetter = getter;
        }

        public override void _applyOption(ILegendItemOption option)
        {
            // A null option or null text leaves any earlier override in place; once the override
            // is set, nothing here clears it.
            if (option != null && option.text != null)
            {
                this._currentTitle = option.text;
            }

            base._applyOption(option);
        }

        public override string _title()
        {
            if (this._currentTitle != null)
            {
                return this._currentTitle;
            }
            return this._titleGetter();
        }

        public override ILegendItemLabelViewBuilder _getLegendItemLabelViewBuilder()
        {
            return _OverlayLegendItemLabelViewBuilder._legendItemLabelViewBuilder();
        }
    }

    #endregion
}
