/*
 * Abstract contract for chart dimension definitions: each supplies a name, a label and equality
 * against another definition.
 */
using DataVisualization.core;
using DataVisualization.core.collections;
using DataVisualization.options;

namespace DataVisualization.models
{
    internal abstract class _DimensionDefinition
    {

        public abstract string _name();
        public abstract string _label();
        public abstract bool _equals(_DimensionDefinition obj);
    }
}
