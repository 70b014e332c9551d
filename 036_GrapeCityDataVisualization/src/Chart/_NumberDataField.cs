/*
 * Marks a field as holding numeric values by passing DataType.number to the base field.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _NumberDataField:_BaseDataField, INumberDataField
    {
        public _NumberDataField(string name,string dataSource) : base(name,DataType.number,dataSource)
        {
        }
    }
}
