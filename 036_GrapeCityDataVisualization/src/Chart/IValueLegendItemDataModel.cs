/*
 * Legend item data model pairing a key data value with a value data value.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IValueLegendItemDataModel : IItemizedPointLegendItemDataModel
    {
        DataValueType key { get; }

        DataValueType value { get; }
    }
}
