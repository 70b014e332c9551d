/*
 * Builds legend items for annotation overlays. Only views exposing an annotation overlay
 * definition yield items, generated by TextLegendItemsGenerater from the overlay option read as a
 * text overlay option.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TextAnnotationOverlayLegendItemsBuilder : IOverlayLegendItemsBuilder
    {
        public List<_ItemizedLegendItemDataModel> _buildLegendItemDataModels(_OverlayItemizedLegendDataModel legend, IOverlayView overlayView)
        {
            if (overlayView is IAnnotationOverlayView overlayDefinitionView)
            {
                return _generateLegendItems(overlayDefinitionView._getAnnotationOverlayDefinition(), overlayDefinitionView, legend);
            }
            // Views that are not annotation overlays get an empty list rather than null.
            return new List<_ItemizedLegendItemDataModel>();
        }

        /// <summary>
        /// Returns null when the option has no label, so callers may receive either null or an
        /// empty list. The label is checked on the passed definition, but the option is read from
        /// the view's own definition.
        /// </summary>
        public List<_ItemizedLegendItemDataModel> _generateLegendItems(IAnnotationOverlayDefinition definition, IAnnotationOverlayView overlayView, _ItemizedLegendDataModel legend)
        {
            if (definition._getAnnotationOverlayOption().label != null)
            {
                var labelOption = overlayView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption() as ITextOverlayOption;
                var textLegendItemsGenerater = new TextLegendItemsGenerater(labelOption);
                return textLegendItemsGenerater._generate(legend);
            }
            return null;
        }
    }
}
