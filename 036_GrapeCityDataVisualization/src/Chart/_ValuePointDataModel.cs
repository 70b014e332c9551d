/*
 * Abstract base for a cartesian point that keeps its plot, group, x value, y values and detail
 * value, and fills its item record during construction. The constructor stores these references
 * and then calls the _generateItem and _generateValues hooks. _generateItem writes the raw x value
 * into the item under one or more field names taken from the plot definition. When the filtered
 * state changes, the x value and every y value are removed from or added back to the group's x and
 * y dimensions.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _ValuePointDataModel : _PointDataModel, ICartesianPointDataModel, IPointDataModel, IDataModel, IQueryInterface
    {
        public abstract double? _value();

        private readonly ICartesianPlotDataModel _targetPlot;

        public _ValuePointDataModel(
            ICartesianPlotDataModel plot,
            ICartesianGroupDataModel group,
            IDataSlices dataSlices,
            IDimensionValue xValue,
            List<IDimensionValue> yValues,
            IDetailValue detailValue,
            _Map<string, DataValueType> aggregateValues = default)
            : base(dataSlices, aggregateValues)
        {
            // Fields are assigned before the two generate calls because _generateItem reads
            // _xDimensionValue and _plot(); overrides run here, before any derived constructor
            // body, so they see only state set by this constructor.
            _targetPlot = plot;
            this._xDimensionValue = xValue;
            this._groupModel = group;
            this._yDimensionValues = yValues;
            this._detail = detailValue;

            _generateItem();
            _generateValues();
        }

        public ICartesianPlotDataModel _plot()
        {
            return _targetPlot;
        }

        /// <summary>
        /// Not set by the constructor, so it stays null until _setSeries is called.
        /// </summary>
        private ICartesianSeriesDataModel _series;

        public ICartesianSeriesDataModel _getSeries()
        {
            return this._series;
        }
        public void _setSeries(ICartesianSeriesDataModel value)
        {
            this._series = value;
        }

        private readonly ICartesianGroupDataModel _groupModel;

        public ICartesianGroupDataModel _group()
        {
            return this._groupModel;
        }

        private readonly IDimensionValue _xDimensionValue;

        public IDimensionValue _xValue()
        {
            return this._xDimensionValue;
        }

        private readonly List<IDimensionValue> _yDimensionValues;

        public List<IDimensionValue> _yValues()
        {
            return this._yDimensionValues;
        }

        private readonly IDetailValue _detail;

        public IDetailValue _detailValue()
        {
            return this._detail;
        }

        protected override void _onFilteredChanged(bool filtered)
        {
            // With filtered true the point's x value and each of its y values are removed from the
            // group's dimensions; with false they are added back.
            var xDimension = _group()._x();
            this._setDimensionFilter(xDimension, this._xDimensionValue, filtered);

            var yDimension = _group()._y();
            foreach (var yValue in _yValues())
            {
                this._setDimensionFilter(yDimension, yValue, filtered);
            }
        }

        /// <summary>
        /// Only dimensions that have an encoding definition and a non-ordinal default scale are
        /// changed; any other dimension keeps its values whatever the filter state.
        /// </summary>
        private void _setDimensionFilter(IDimension dimension, IDimensionValue value, bool filtered)
        {
            if (dimension._getDefinition()._getEncodingDefinition() != null)
            {
                if (dimension._getDefinition()._getDefaultScaleType() != global::GrapeCity.DataVisualization.Options.ValueScaleType.Ordinal)
                {
                    if (filtered)
                    {
                        dimension._removeValue(value);
                    }
                    else
                    {
                        dimension._addValue(value);
                    }
                }
            }
        }

        /// <summary>
        /// Empty by default; derived points override it to compute values after the item is
        /// generated.
        /// </summary>
        protected virtual void _generateValues()
        {
        }

        protected virtual void _generateItem()
        {
            // A null x value leaves the item untouched.
            if (this._xDimensionValue != null)
            {
                var plotDef = this._plot()._cartesianPlotDefinition();
                var valueDefsSource = plotDef._valueDefinitions();
                var cartesianCategoryEncoding = plotDef._encodingsDefinition._getCartesianCategoryEncodingDefinition();
                // A category encoding takes precedence, and only its first data field names the
                // entry; the value definitions are not consulted in that case.
                if (cartesianCategoryEncoding != null)
                {
                    var categoryField = cartesianCategoryEncoding._dataFieldDefinitions.get(0);
                    var name = categoryField._dataField._name;
                    this._item().set(name, this._xDimensionValue.rawValue);
                }
                else if (valueDefsSource != null)
                {
                    // Each xy-style value definition that has an x field encoding writes the same
                    // raw x value under its own x field name, so two definitions give two entries,
                    // or one if they share a name.
                    if (valueDefsSource.Length > 0)
                    {
                        var valueDefs = valueDefsSource;
                        for (var index = 0; index < valueDefs.Length; index++)
                        {
                            var valueDef = valueDefs[index];
                            if (valueDef is IXyStyleValueEncodingDefinition)
                            {
                                var xDimEncDef = (valueDef as IXyStyleValueEncodingDefinition)._getXFieldEncodingDefinition();
                                if (xDimEncDef != null)
                                {
                                    this._item().set(xDimEncDef._getXDataFieldDefinition()._dataField._name, this._xDimensionValue.rawValue);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
