/*
 * Marks a field as holding string values by passing DataType.@string to the base field.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _StringDataField : _BaseDataField, IStringDataField
    {
        public _StringDataField(string name, string dataSource) : base(name, DataType.@string, dataSource)
        {
        }
    }
}
