/*
 * Builds legend items for a needle annotation overlay. For an annotation overlay view with a
 * labeled option, it creates rectangle legend items from that label and the view's annotation
 * style. Unlabeled overlays give null, and any other view gets an empty list.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;
    using System.Collections.Generic;

    public class _NeedleAnnotationOverlayLegendItemsBuilder : IOverlayLegendItemsBuilder
    {
        #region IOverlayLegendItemsBuilder 成员

        public List<_ItemizedLegendItemDataModel> _buildLegendItemDataModels(_OverlayItemizedLegendDataModel legend, IOverlayView overlayView)
        {
            if (overlayView is IAnnotationOverlayView)
            {
                var annotationOverlayView = overlayView as IAnnotationOverlayView;
                return _generateLegendItems(annotationOverlayView._getAnnotationOverlayDefinition(), annotationOverlayView, legend);
            }
            return new List<_ItemizedLegendItemDataModel>();
        }

        public List<_ItemizedLegendItemDataModel> _generateLegendItems(IAnnotationOverlayDefinition definition, IAnnotationOverlayView overlayView, _ItemizedLegendDataModel legend)
        {
            if (definition._getAnnotationOverlayOption().label != null)
            {
                // The label is read again through the view's own definition rather than the
                // definition argument, and the style also comes from the view.
                var generator = new RectLegendItemsGenerater(overlayView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption().label, overlayView._annotationStyle());
                return generator._generate(legend);
            }
            return null;
        }

        #endregion
    }
}
