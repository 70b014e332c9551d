/*
 * Binds a raw path against a data item and returns whatever it finds as a DataValueType. Unlike
 * _DataFieldBinding, it does no type-specific parsing.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DataItemBinding : _BaseBinding<DataValueType>
    {
        public _DataItemBinding(string path)
            : base(path)
        { }

        protected override List<string> _splitPath(string path)
        {
            // The path is used as one segment, and a null path gives an empty list.
            if (path != null) {
                return new List<string>() { path };
            }

            return new List<string>();
        }
        protected override DataValueType _convert(object value)
        {
            return value.asDataValue();
        }
        protected override object _getValueFromUnsupportedPath(object obj, string path)
        {
            return null;
        }
    }
}
