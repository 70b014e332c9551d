/*
 * Pairs a tree map group key with its rectangle.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    class _TreeMapGroupArea
    {
        public IRectangle _areaSize { get; set; }

        public string _groupKey { get; set; }
    }
}
