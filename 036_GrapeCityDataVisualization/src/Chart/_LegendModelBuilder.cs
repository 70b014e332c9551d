/*
 * Collects one legend data model for each encoding that can produce one, adds an overlay legend
 * model from the built-in overlay builders, and sorts the result with _LegendComparer so that
 * Background, Lightness, Shape and Size legends lead in that order.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LegendModelBuilder : ILegendModelBuilder
    {
        readonly IPlotDefinition _definition;

        public _LegendModelBuilder(IPlotDefinition definition)
        {
            this._definition = definition;
        }
        public List<ILegendDataModel> _build(ILegendOptionPickPolicy legendOptionPickPolicy)
        {
            var definition = this._definition;
            var encodingsDefinition = definition._getEncodingsDefinition();

            var legendDataModelArray = new List<ILegendDataModel>();
            // Encodings are visited in this fixed order; a missing definition, a missing builder
            // or a null model contributes nothing.
            foreach (var metaDefinition in new List<ILegendDefinition>()
            {
                encodingsDefinition._getColorEncodingDefinition(),
                encodingsDefinition._getShapeEncodingDefinition(),
                encodingsDefinition._getSizeEncodingDefinition(),
                encodingsDefinition._getBackgroundColorEncodingDefinition(),
                encodingsDefinition._getLightnessEncodingDefinition()
            })
            {
                if (metaDefinition != null)
                {
                    var builder = metaDefinition._legendDataModelBuilder;
                    if (builder != null)
                    {
                        var model = builder._buildLegendDataModel(metaDefinition, legendOptionPickPolicy);
                        if (model != null)
                        {
                            legendDataModelArray.push(model);
                        }
                    }
                }
            }

            // The overlay model is built from the whole plot definition and its plugin collection
            // rather than from one encoding, with null passed as the third argument.
            var legendDataModel = _BuildInOverlayLegendDataModelBuilderCollection
                ._defaultBuildInOverlayLegendDataModelBuilders()
                ._overlayLegendDataModel(definition, legendOptionPickPolicy, null, definition._pluginCollection);
            if (legendDataModel != null)
            {
                legendDataModelArray.push(legendDataModel);
            }

            // An empty result is reported as null, not as an empty list, so callers must check for
            // null.
            if (legendDataModelArray.Count > 0)
            {
                var comparer = new _LegendComparer();
                legendDataModelArray.sort((a, b) => comparer.compare(a, b));

                return legendDataModelArray;
            }
            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            return null;
        }
    }
}
