/*
 * Builds legend items for a line annotation overlay. For an annotation overlay view, the items
 * come from a LineLegendItemsGenerater built on that view, but only when the overlay option has a
 * label. Any other view gets an empty list.
 */
namespace GrapeCity.DataVisualization.Chart
{ 
    using System.Collections.Generic;

    public class _LineAnnotationOverlayLegendItemsBuilder : IOverlayLegendItemsBuilder
    {
        #region IOverlayLegendItemsBuilder 成员

        public List<_ItemizedLegendItemDataModel> _buildLegendItemDataModels(_OverlayItemizedLegendDataModel legend, IOverlayView overlayView)
        {
            if (overlayView is IAnnotationOverlayView)
            {
                var annotationOverlayView = overlayView as IAnnotationOverlayView;
                return _generateLegendItems(annotationOverlayView._getAnnotationOverlayDefinition(), annotationOverlayView, legend);
            }
            // An empty list for a view that is not an annotation overlay view, unlike the null
            // returned below for an unlabeled overlay.
            return new List<_ItemizedLegendItemDataModel>();
        }

        public List<_ItemizedLegendItemDataModel> _generateLegendItems(IAnnotationOverlayDefinition definition, IAnnotationOverlayView overlayView, _ItemizedLegendDataModel legend)
        {
            // No label means no legend items, signalled by null rather than by an empty list.
            if (definition._getAnnotationOverlayOption().label != null)
            {
                var generator = new LineLegendItemsGenerater(overlayView);
                return generator._generate(legend);
            }
            return null;
        }

        #endregion
    }
}
