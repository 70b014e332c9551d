/*
 * Maps data values to colors and lists its palette item options.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IValueColorProvider
    {
        List<IPaletteItemOption> _colorWithValueOptions { get; }

        IColor _colorWithValue(DataValueType value);
    }
}
