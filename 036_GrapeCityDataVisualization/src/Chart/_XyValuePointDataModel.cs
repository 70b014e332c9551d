/*
 * Models a chart data point holding a single y value, taken from the first y dimension value.
 * After the base value step, _generateValues caches that dimension and its number, which _value()
 * returns. _generateItem then writes the dimension's raw value into the item under the field named
 * by the group's y encoding. _setYValue updates both the cached number and the dimension, while
 * _updateDimensionValue changes only the dimension.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart;

public class _XyValuePointDataModel : _ValuePointDataModel, IXyValuePointDataModel
{
    private IDimensionValue? _dimension;
    private double? _yValue;

    public _XyValuePointDataModel(ICartesianPlotDataModel plot, ICartesianGroupDataModel group, IDataSlices dataSlices, IDimensionValue xValue, List<IDimensionValue> yValues, IDetailValue detailValue, _Map<string, Options.DataValueType>? aggregateValues = null)
        : base(plot, group, dataSlices, xValue, yValues, detailValue, aggregateValues)
    {
    }


    public override double? _value()
    {
        return _yValue;
    }

    /// <summary>
    /// Valid only after _generateValues has found at least one y value; otherwise the dimension is
    /// null and reading rawValue throws.
    /// </summary>
    public Options.DataValueType value => _dimension!.rawValue;

    public double? _getValue() => _yValue;
    public void _setYValue(double? value)
    {
        _yValue = value;

        if (_dimension != null)
        {
            _dimension._updatevalue(value);
        }
    }

    /// <summary>
    /// Leaves _yValue unchanged, so _value() still returns the previously cached number.
    /// </summary>
    public void _updateDimensionValue(double? value)
    {
        if (_dimension != null)
        {
            _dimension._updatevalue(value);
        }
    }

    protected override void _generateValues()
    {
        base._generateValues();

        if (_yValues().Count > 0)
        {
            _dimension = _yValues()[0];
            _yValue = _dimension._value();
        }
        else
        {
            _dimension = null!;
            _yValue = null;
        }
    }

    protected override void _generateItem()
    {
        base._generateItem();

        var gyVar = _group()._yValueDefinition();

        // Skipped when there is no y definition or no y value, so the item keeps only what the
        // base put in it.
        if (gyVar != null && _dimension != null)
        {
            string? dataFieldName = null;
            // The field name comes from the aggregate encoding if the definition is one, otherwise
            // from the xy encoding.
            if (gyVar is IAggregateValueEncodingDefinition)
            {
                var dataField = ((IAggregateValueEncodingDefinition)gyVar as IAggregateValueEncodingDefinition)._getDataFieldDefinition()._dataField;

                dataFieldName = dataField._name;
            }
            else if (gyVar is IXyValueEncodingDefinition)
            {
                var dataField = ((IXyValueEncodingDefinition)gyVar as IXyValueEncodingDefinition)._getDataFieldDefinition()._dataField;

                dataFieldName = dataField._name;
            }

            _item().set(dataFieldName!, _dimension.rawValue);
        }
    }
}
