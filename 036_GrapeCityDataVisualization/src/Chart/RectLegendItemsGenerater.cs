/*
 * Builds the single legend entry for a rectangle annotation from a label and style given at
 * construction. Each _generate call makes a rectangle symbol from the style's stroke width, dash
 * pattern, stroke and fill.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Collections.Generic;
    using GrapeCity.DataVisualization.Options;

    public class RectLegendItemsGenerater : IAnnotationLegendItemsGenerater
    {
        private readonly string _label;
        private readonly IStyle _annotationStyle;

        public RectLegendItemsGenerater(string label, IStyle annotationStyle)
        {
            this._label = label;
            this._annotationStyle = annotationStyle;
        }

        /// <summary>
        /// Unlike the line and text generators, no label check is made, so a null or empty label
        /// still yields one entry.
        /// </summary>
        public List<_ItemizedLegendItemDataModel> _generate(_ItemizedLegendDataModel legend)
        {
            var annotationStyle = this._annotationStyle;
            var symbol = new _OverlayRectSymbol(annotationStyle.strokeWidth, annotationStyle.strokeDasharray, annotationStyle.stroke, annotationStyle.fill);
            var stringFormatting = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, legend._definition._plotDefinition._pluginCollection);
            return new List<_ItemizedLegendItemDataModel>() {
                new _OverlayGeneralLegendItem(legend,symbol,this._label,stringFormatting)};
        }
    }
}
