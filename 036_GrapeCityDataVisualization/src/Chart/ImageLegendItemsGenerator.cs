/*
 * Builds the single legend entry for an image annotation. Unlike the other shape generators it
 * takes no style, so the symbol is created without arguments, and only the label and the default
 * string formatting vary.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Collections.Generic;

    public class ImageLegendItemsGenerator : IAnnotationLegendItemsGenerater
    {
        private readonly string _label;
        public ImageLegendItemsGenerator(string label)
        {
            this._label = label;
        }

        public List<_ItemizedLegendItemDataModel> _generate(_ItemizedLegendDataModel legend)
        {
            var symbol = new _OverlayImageSymbol();
            var stringFormatting = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, legend._definition._plotDefinition._pluginCollection);
            return new List<_ItemizedLegendItemDataModel>() {
                new _OverlayGeneralLegendItem(legend,symbol,this._label,stringFormatting)};
        }
    }
}
