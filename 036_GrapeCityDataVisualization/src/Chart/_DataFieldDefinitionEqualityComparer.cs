/*
 * Provides shared comparer instances for data field definitions, one for single values and one for
 * lists that reuses the first.
 */
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DataFieldDefinitionEqualityComparer : _ObjectEqualityComparer<IDataFieldDefinition>
    {
        public static readonly _DataFieldDefinitionEqualityComparer _dataFieldDefinitionEqualityComparer = new _DataFieldDefinitionEqualityComparer();

        /// <summary>
        /// Static field initializers run in the order they are written, so the single-value
        /// comparer already exists when the list comparer is built from it.
        /// </summary>
        public static readonly _ArrayEqualityComparer<IDataFieldDefinition> _dataFieldDefinitionArrayEqualityComparer = new _ArrayEqualityComparer<IDataFieldDefinition>(_dataFieldDefinitionEqualityComparer);
    }
}
