/*
 * Pairs a field detail definition with one key value; `_CartesianSeries.detail` exposes that key.
 */
namespace DataVisualization.models
{
    class _DetailDimension
    {
        _FieldDetailDefinition @__definition;
        MultiType @__key;
        public _DetailDimension(_FieldDetailDefinition definition, MultiType key)
        {
            @__definition = definition;
            @__key = key;
        }
        public _FieldDetailDefinition _definition() { return @__definition; }
        public MultiType _key() { return @__key; }
    }
}
