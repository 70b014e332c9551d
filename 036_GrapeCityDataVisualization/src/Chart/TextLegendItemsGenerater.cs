/*
 * Builds the legend entry for a text annotation, whose symbol is drawn in the text's font color
 * rather than from a stroke or fill style. The constructor fixes both label and color from the
 * text overlay option, and _generate wraps them with the default string formatting.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Collections.Generic;
    using GrapeCity.DataVisualization.Options;

    public class TextLegendItemsGenerater : IAnnotationLegendItemsGenerater
    {
        private readonly string _label;
        private readonly string _fontColor;

        public TextLegendItemsGenerater(ITextOverlayOption option)
        {
            this._label = option.label;
            // The option's color is used only when textStyle exists and its color is neither null
            // nor empty; every other case falls through to the fixed default color.
            if (option.textStyle != null)
            {
                if (option.textStyle.color != null)
                {
                    if (option.textStyle.color != "")
                    {
                        this._fontColor = option.textStyle.color;
                        return;
                    }
                }
            }

            this._fontColor = "#4C4C4C";
        }

        public List<_ItemizedLegendItemDataModel> _generate(_ItemizedLegendDataModel legend)
        {
            // A null or empty label returns an empty list, so no legend entry appears.
            if (this._label != null)
            {
                if (this._label != "")
                {
                    var symbol = new _OverlayTextSymbol(new _CssColor(this._fontColor));
                    var stringFormatting = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, legend._definition._plotDefinition._pluginCollection);
                    return new List<_ItemizedLegendItemDataModel>() {
                    new _OverlayGeneralLegendItem(legend,symbol,this._label,stringFormatting)};
                }
            }
            return new List<_ItemizedLegendItemDataModel>();
        }
    }
}
