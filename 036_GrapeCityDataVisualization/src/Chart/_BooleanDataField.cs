/*
 * Marks a field as holding boolean values by passing DataType.boolean to the base field.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BooleanDataField : _BaseDataField, IBooleanDataField
    {
        public _BooleanDataField(string name,string dataSource) : base(name,DataType.boolean,dataSource)
        {
        }
    }
}
