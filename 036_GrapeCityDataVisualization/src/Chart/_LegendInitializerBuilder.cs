/*
 * Chooses the concrete legend initializer by matching the type of the legend data model together
 * with the type of its definition. Only ISingleLegendDataModel legends are considered. The checks
 * run in the order range, value, linear, then overlay, and the first match wins.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _LegendInitializerBuilder : ILegendInitializerBuilder, IQueryInterface
    {
        public ILegendInitializer _buildLegendInitializer(IPlotAreaView plotAreaView, ILegendDataModel legend)
        {
            if (legend is ISingleLegendDataModel)
            {
                ISingleLegendDataModel singleLegendDataModel = legend as ISingleLegendDataModel;
                ILegendDefinition definition = singleLegendDataModel._definition;
                // A legend with the wrong definition type does not return here but falls through
                // to the later checks, and the method ends in null if none of them matches.
                if (legend is _RangeDataPointItemizedLegendDataModel)
                {
                    if (definition is _NumbericBaseLegendEncodingDefinition)
                    {
                        return new _RangeLegendInitializer(plotAreaView, legend as _RangeDataPointItemizedLegendDataModel, definition as _NumbericBaseLegendEncodingDefinition);
                    }
                }
                if (legend is _ValueDataPointItemizedLegendDataModel)
                {
                    if (definition is _SingleDataFieldLegendEncodingDefinition)
                    {
                        return new _ValueLegendInitializer(plotAreaView, legend as _ValueDataPointItemizedLegendDataModel, definition as _SingleDataFieldLegendEncodingDefinition);
                    }
                }
                if (legend is _ColorLinearPointLegendDataModel)
                {
                    if (definition is _NumbericLegendEncodingDefinition)
                    {
                        return new _LinearLegendInitializer(plotAreaView, legend as _ColorLinearPointLegendDataModel, definition as _NumbericLegendEncodingDefinition);
                    }
                }
                // Overlay legends accept any definition type and pass it on unchanged.
                if (legend is _OverlayItemizedLegendDataModel)
                {
                    return new _OverlayLegendInitializer(plotAreaView, legend as _OverlayItemizedLegendDataModel, definition);
                }
            }
            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            // The name must match exactly. It is the same string as the plugin type of the legend
            // initializer collection, and any other name yields null.
            if(name == "LegendInitializerBuilder")
            {
                return this;
            }
            return null;
        }
    }
}
