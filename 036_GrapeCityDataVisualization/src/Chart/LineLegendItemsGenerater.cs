/*
 * Builds the legend entry for a line annotation from its overlay view. The constructor reads the
 * label from the overlay's option and the style from the view once, and _generate later turns that
 * snapshot into a line symbol with stroke width, dash pattern and stroke, but no fill.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Collections.Generic;

    public class LineLegendItemsGenerater : IAnnotationLegendItemsGenerater
    {
        private readonly string _label;
        private readonly IStyle _annotationStyle;
        public LineLegendItemsGenerater(IAnnotationOverlayView overlay)
        {
            this._label = overlay._getAnnotationOverlayDefinition()._getAnnotationOverlayOption().label;
            this._annotationStyle = overlay._annotationStyle();
        }

        public List<_ItemizedLegendItemDataModel> _generate(_ItemizedLegendDataModel legend)
        {
            // A null or empty label yields an empty list, so an unlabelled line adds nothing to
            // the legend.
            if (this._label != null)
            {
                if (this._label != "")
                {
                    var annotationStyle = this._annotationStyle;

                    var symbol = new _OverlayLineSymbol(annotationStyle.strokeWidth, annotationStyle.strokeDasharray, annotationStyle.stroke);
                    var stringFormatting = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, legend._definition._plotDefinition._pluginCollection);
                    return new List<_ItemizedLegendItemDataModel>() {
                    new _OverlayGeneralLegendItem(legend,symbol,this._label,stringFormatting)};
                }
            }
            return new List<_ItemizedLegendItemDataModel>();
        }
    }
}
