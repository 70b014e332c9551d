/*
 * Turns a reference-line cartesian overlay view into legend items, one for each item view that
 * reports a legend. All items share a single string formatter built from the plot's plugin
 * collection. Any other overlay view kind gives an empty list.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ReferenceLineOverlayLegendItemsBuilder : IOverlayLegendItemsBuilder
    {
        public List<_ItemizedLegendItemDataModel> _buildLegendItemDataModels(_OverlayItemizedLegendDataModel legend, IOverlayView overlayView)
        {
            var items = new List<_ItemizedLegendItemDataModel>();
            if (overlayView is IReferenceLineCartesianOverlayView referenceLineCartesianOverlayView)
            {
                var itemViews = referenceLineCartesianOverlayView._itemViews().asArray<IReferenceLineCartesianOverlayItemView>();

                // The formatter is built once before the loop, with null plugin options.
                var formatter = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, legend._definition._plotDefinition._pluginCollection);

                foreach (var itemView in itemViews)
                {
                    if (itemView._hasLegend())
                    {
                        var symbol = itemView.getSymbol();
                        // The label is passed as a lambda, so it is read from the item view
                        // whenever the getter runs instead of being fixed as text here.
                        items.push(new _ItemizedOverlayLegendItem(legend, new StringGetter(() => itemView._getLegendLabel()), symbol, formatter));
                    }
                }
            }
            return items;
        }
    }
}
