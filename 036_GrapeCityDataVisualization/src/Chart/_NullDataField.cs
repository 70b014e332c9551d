/*
 * Marks a field whose values have not shown a type yet, using DataType.@null.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _NullDataField : _BaseDataField, INullDataField
    {
        public _NullDataField(string name, string dataSource) : base(name,DataType.@null,dataSource)
        {
        }
    }
}
