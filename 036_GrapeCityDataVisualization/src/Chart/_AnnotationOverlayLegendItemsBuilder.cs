/*
 * Turns an annotation overlay into legend items by choosing a generator from the overlay view's
 * type string. Views that are not annotation overlays, overlays without a label option and
 * unrecognised types all give null.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _AnnotationOverlayLegendItemsBuilder : IOverlayLegendItemsBuilder
    {
        public List<_ItemizedLegendItemDataModel> _buildLegendItemDataModels(_OverlayItemizedLegendDataModel legend, IOverlayView overlayView)
        {
            if (overlayView is IAnnotationOverlayView)
            {
                var annotationView = overlayView as IAnnotationOverlayView;
                return _generateLegendItems(annotationView._getAnnotationOverlayDefinition(), annotationView, legend);
            }
            return null;
        }

        /// <summary>
        /// The label check reads the definition passed in, while each branch reads the label from
        /// the view's own definition; from _buildLegendItemDataModels these are the same object.
        /// </summary>
        public List<_ItemizedLegendItemDataModel> _generateLegendItems(IAnnotationOverlayDefinition definition, IAnnotationOverlayView overlayView, _ItemizedLegendDataModel legend)
        {
            if (definition._getAnnotationOverlayOption().label != null)
            {
                var type = overlayView._type();
                if (type == "ellipse")
                {
                    var ellipseRenderOption = overlayView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption().label;
                    // Ellipse and rectangle-like generators also receive the view's annotation
                    // style, while the image generator gets only the label option.
                    return new EllipseLegendItemsGenerator(ellipseRenderOption, overlayView._annotationStyle())._generate(legend);
                }
                else if(type == "image")
                {
                    var imageRenderOption = overlayView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption().label;
                    return new ImageLegendItemsGenerator(imageRenderOption)._generate(legend);
                }
                else if(type == "textblock" || type == "rectangle")
                {
                    var rectRenderOption = overlayView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption().label;
                    return new RectLegendItemsGenerater(rectRenderOption, overlayView._annotationStyle())._generate(legend);
                }
            }

            return null;
        }
    }
}
