/*
 * Models a chart data point whose value spans a range: the first two y dimension values become the
 * lower and upper bounds, and the point's value is their difference. After the base value step,
 * _generateValues picks the bounds and caches their numbers. _generateItem then writes their raw
 * values into the item under the range encoding's lower and upper field names. The setters keep
 * the cached numbers and the dimensions in step, while the _update methods change only the
 * dimensions.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart;

public class _RangeValuePointDataModel : _ValuePointDataModel, IRangeValuePointDataModel
{
    private IDimensionValue? _lowerDimension;
    private IDimensionValue? _upperDimension;

    public _RangeValuePointDataModel(ICartesianPlotDataModel plot, ICartesianGroupDataModel group, IDataSlices dataSlices, IDimensionValue xValue, List<IDimensionValue> yValues, IDetailValue detailValue, _Map<string, Options.DataValueType>? aggregateValues = null)
        : base(plot, group, dataSlices, xValue, yValues, detailValue, aggregateValues)
    {
    }

    /// <summary>
    /// Valid only once _generateValues has found at least two y values; otherwise the bound
    /// dimension is null and reading rawValue throws.
    /// </summary>
    public Options.DataValueType lower => _lowerDimension!.rawValue;
    public Options.DataValueType upper => _upperDimension!.rawValue;

    /// <summary>
    /// A missing bound counts as 0, so lower 3 and upper 10 give 7, and lower null with upper 5
    /// gives 5.
    /// </summary>
    public override double? _value()
    {
        double upperValue = _upper.HasValue ? _upper.Value : 0;
        double lowerValue = _lower.HasValue ? _lower.Value : 0;
        return upperValue - lowerValue;
    }


    double? _lower = null;
    double? _upper = null;


    public double? _getLower() => _lower;
    public void _setLower(double? value)
    {
        _lower = value;

        if (_lowerDimension != null)
        {
            _lowerDimension._updatevalue(value);
        }
    }

    public double? _getUpper() => _upper;
    public void _setUpper(double? value)
    {
        _upper = value;

        if (_upperDimension != null)
        {
            _upperDimension._updatevalue(value);
        }
    }

    /// <summary>
    /// Unlike _setUpper, this leaves the cached _upper untouched, so _value() keeps using the old
    /// number.
    /// </summary>
    public void _updateUpperDimensionValue(double? value)
    {
        if (_upperDimension != null)
        {
            _upperDimension._updatevalue(value);
        }
    }

    public void _updateLowerDimensionValue(double? value)
    {
        if (_lowerDimension != null)
        {
            _lowerDimension._updatevalue(value);
        }
    }

    protected override void _generateValues()
    {
        base._generateValues();

        // A single y value is not enough for a range, so both bounds are cleared; index 0 is
        // always the lower bound and index 1 the upper.
        if (_yValues().Count > 1)
        {
            _lowerDimension = _yValues()[0];
            _lower = _lowerDimension._value();

            _upperDimension = _yValues()[1];
            _upper = _upperDimension._value();
        }
        else
        {
            _lowerDimension = null;
            _lower = null;

            _upperDimension = null;
            _upper = null;
        }
    }

    protected override void _generateItem()
    {
        base._generateItem();

        var gyVar = _group()._yValueDefinition();

        if (gyVar == null)
        {
            return;
        }

        // Only a range encoding defines lower and upper field names; with any other encoding the
        // item stays as the base built it.
        var rangeValueEncodingDefinition = gyVar is IRangeValueEncodingDefinition ? (IRangeValueEncodingDefinition)gyVar : null;

        if (rangeValueEncodingDefinition != null)
        {
            var item = _item();

            item.set(rangeValueEncodingDefinition._lowerFieldDefinition._dataField._name, _lowerDimension!.rawValue);
            item.set(rangeValueEncodingDefinition._upperFieldDefinition._dataField._name, _upperDimension!.rawValue);
        }
    }
}
