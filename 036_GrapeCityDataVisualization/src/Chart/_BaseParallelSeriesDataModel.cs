/*
 * Holds one line of a parallel plot: the points it crosses, the optional detail value that names
 * it, the series style chosen for it, and a gradient color scale that can be set later. The
 * constructor stores the value definition before looking up the style, because _findSeriesStyle
 * reads its identifier. The point list starts empty, and the plot model fills it through
 * _getParallelPoints. So _points and _isNulls reflect whatever points have been pushed by the time
 * they are called.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseParallelSeriesDataModel<TValueDefinition>: _SeriesDataModel, IParallelSeriesDataModel where TValueDefinition : IValueEncodingDefinition
    {
        private readonly IParallelPlotDataModel _plot;
        private List<IParallelPointDataModel> _parallelPoints;
        private readonly IDetailValue _detailValue;
        private ILinearGradientColorScale _gradientColorScale;
        private readonly ISeriesStyleOption _seriesStyle;
        protected readonly TValueDefinition _valueDefinition;

        public _BaseParallelSeriesDataModel(IParallelPlotDataModel plot, IDataSlices dataSlices, TValueDefinition valueDefinition, IDetailValue detailValue):
            base(plot, dataSlices)
        {
            this._detailValue = detailValue;
            this._plot = plot;
            _valueDefinition = valueDefinition;
            this._gradientColorScale = null;
            this._parallelPoints = new List<IParallelPointDataModel>();
            this._seriesStyle = _findSeriesStyle(plot._definition()._plotConfigOption.seriesStyles, detailValue);
        }

        /// <summary>
        /// Returns a clone of the first style option whose valueField equals the value definition's
        /// identifier and whose key matches the detail key. With a null detail value or no match
        /// the result is null, so a series without a detail never gets a style here.
        /// </summary>
        protected ISeriesStyleOption _findSeriesStyle(List<ISeriesStyleOption> seriesStyleOptions, IDetailValue detailValue)
        {
            foreach (ISeriesStyleOption option in seriesStyleOptions)
            {
                if (detailValue != null && _valueDefinition._getIdentifier() == option.valueField && _OptionUtility._isDataEqualsConfigData(detailValue._key(), option.key))
                {
                    return _SeriesStyleOptionCloneMarker._seriesStyleOptionCloneMarker._cloneOf(option);
                }
            }
            return null;
        }

        /// <summary>
        /// Null when the series has no detail value.
        /// </summary>
        public DataValueType key { get { if (this._detailValue != null) { return this._detailValue._key(); } else { return null; } } }

        public ElementType type { get { return ElementType.ParallelSeries; } }


        public IParallelPlotDataModel _getParallelPlot()
        {
            return _plot;
        }

        public List<IParallelPointDataModel> _getParallelPoints()
        {
            return _parallelPoints;
        }

        /// <summary>
        /// True when no point has a non-null value, which includes a series with no points at all.
        /// The value plot uses this to drop all-null series when the detail excludes nulls.
        /// </summary>
        public Boolean _isNulls()
        {
            foreach (IParallelPointDataModel x in _getParallelPoints())
            {
                if (x._getValue()._value() != null)
                {
                    return false;
                }
            }
            return true;
        }

        public IValueEncodingDefinition _getValueDefinition()
        {
            return (IValueEncodingDefinition)_valueDefinition;
        }

        public IDetailValue _getDetailValue()
        {
            return this._detailValue;
        }

        public ILinearGradientColorScale _getGradientColorScale()
        {
            return _gradientColorScale;
        }

        public void _setGradientColorScale(ILinearGradientColorScale value)
        {
            this._gradientColorScale = value;
        }

        public ISeriesStyleOption _getSeriesStyle()
        {
            return this._seriesStyle;
        }

        /// <summary>
        /// Copies the points into a new list of the base point type, so adding to the result leaves
        /// the series' own list unchanged.
        /// </summary>
        public override List<IPointDataModel> _points()
        {
            List<IPointDataModel> points = new List<IPointDataModel>();
            foreach (IParallelPointDataModel x in _getParallelPoints())
            {
                points.push(x);
            }
            return points;
        }

        /// <summary>
        /// Answers the gradientColorScale query with the series itself, which exposes the getter
        /// and setter above; any other name goes to the base class.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == "gradientColorScale")
                return this;
            return base.queryInterface(name);
        }
    }
}
