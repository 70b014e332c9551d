/*
 * Holds plain symbol definitions and value-bound ones, and looks up a definition in three ways: by
 * numeric index, by name, or by a data value.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISymbolDefinitionProvider
    {
        List<ISymbolDefinition> symbolDefinitions { get; }

        List<ISymbolWithDataDefinition> symbolWithDataDefinitions { get; }

        /// <summary>
        /// The index is a double, like the double indices passed to the chart's traversal
        /// callbacks.
        /// </summary>
        ISymbolDefinition getSymbolDefinitionWithIndex(double index);

        ISymbolDefinition getSymbolDefinitionWithName(string name);

        ISymbolDefinition getSymbolDefinitionWithValue(DataValueType value);
    }
}
