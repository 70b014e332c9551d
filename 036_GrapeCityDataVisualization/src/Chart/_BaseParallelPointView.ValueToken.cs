using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The value token of a parallel point: the label of its category's field for the label
    /// field (looked up by key, as the parallel category template proxy does), else its value.
    /// </summary>
    public abstract partial class _BaseParallelPointView<TOwnerView, TPointDataModel>
    {
        private IValue _getValueTokenValue(string field)
        {
            var fieldDefinition = _categoryValue != null ? _categoryValue._getDataFieldDefinition() : null;
            if (fieldDefinition != null && field == cz.j("", 61497))
            {
                var label = fieldDefinition._label;
                return label != null ? new _DataValueInfo((DataValueType)label, _stringFormatting) : null;
            }
            var pointValue = value;
            return pointValue != null ? new _DataValueInfo((DataValueType)pointValue.Value, _stringFormatting) : null;
        }
    }
}
