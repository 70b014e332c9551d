/*
 * Models a plot made of dimensions, one per value field definition, and series whose points each
 * belong to a dimension. The constructor runs the parallel encodings analyser over the data source
 * fields and the plot area's legend options, and keeps the color, shape and size definitions that
 * the legend generator reads. It then builds the dimensions and series and widens each dimension's
 * minimum and maximum to cover its points' values. Series come either from grouping items by a
 * detail field, one aggregate series per group, or from single items, one number series each.
 */
using DataVisualization.core.collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    internal class _ParallelPlot : _PlotData, IParallelPlotModel
    {
        /// <summary>
        /// Rebuilds the flat point list on every read, series by series in order, and drops null
        /// points; it reads _seriesList() directly, so the series list has to have been built.
        /// </summary>
        public override List<IPointModel> points
        {
            get
            {
                List<_ParallelPoint> pointList = new List<_ParallelPoint>();
                foreach (var series in _seriesList())
                {
                    foreach (var point in series._points())
                    {
                        if (point != null)
                        {
                            pointList.Add(point);
                        }
                    }
                }

                return pointList.Cast<IPointModel>().ToList();
            }
        }

        private List<_ParallelDimension> ___dimensions;
        private List<_ParallelSeries> ___seriesList;
        private _LegendDefinition ___colorDefinition;
        private _LegendDefinition ___shapeDefinition;
        private _LegendDefinition ___sizeDefinition;

        public _LegendDefinition _colorDefinition()
        {
            return ___colorDefinition;
        }

        public _LegendDefinition _shapeDefinition()
        {
            return ___shapeDefinition;
        }

        public _LegendDefinition _sizeDefinition()
        {
            return ___sizeDefinition;
        }

        public List<_ParallelDimension> _dimensions()
        {
            return this.___dimensions;
        }

        public List<_ParallelSeries> _seriesList()
        {
            return this.___seriesList;
        }

        /// <summary>
        /// Also builds a new list on every read, holding the same series objects.
        /// </summary>
        public List<IParallelSeriesModel> seriesList
        {
            get { return ___seriesList.Select(p => p as IParallelSeriesModel).ToList(); }
        }

        public _ParallelPlot(_PlotView plotView, _DataSource dataSource, DataVisualization.options.IPlotOption option)
            : base(plotView, dataSource, option)
        {
            var encodingsAnalysis = new _ParallelEncodingsAnalyser(dataSource._fields());
            var encodingsAnalysisResult = encodingsAnalysis._analyse(option.encodings, _plotView()._plotAreaView()._option().legends);

            ___colorDefinition = encodingsAnalysisResult.colorDefinition;
            ___shapeDefinition = encodingsAnalysisResult.shapeDefinition;
            ___sizeDefinition = encodingsAnalysisResult.sizeDefinition;

            // Dimensions and series are built only when there is exactly one value definition;
            // otherwise both stay null.
            if (encodingsAnalysisResult.valueDefinitions.Count == 1)
            {
                var valueDefinition = encodingsAnalysisResult.valueDefinitions[0];
                this.___dimensions = this._createDimensions(valueDefinition);
                this.___seriesList = new List<_ParallelSeries>();

                // Two or more detail definitions, or one that is not a field detail, leave the
                // series list empty.
                if (encodingsAnalysisResult.detailDefinitions.Count == 1)
                {
                    if (encodingsAnalysisResult.detailDefinitions[0] is _FieldDetailDefinition)
                    {
                        var fieldDetailDefinition = encodingsAnalysisResult.detailDefinitions[0] as _FieldDetailDefinition;
                        this.___seriesList = this._createSeriesList(dataSource._items(), valueDefinition, fieldDetailDefinition);
                    }
                }
                else if (encodingsAnalysisResult.detailDefinitions.Count == 0)
                {
                    this.___seriesList = this._createSeriesList(dataSource._items(), valueDefinition, null);
                }

                // A NaN bound counts as unset, so the first value fills it; for values 5, 2 and 8
                // on one dimension that starts at NaN, the maximum goes 5 then 8 and the minimum
                // goes 5 then 2.
                foreach (var series in _seriesList())
                {
                    foreach (var point in series._points())
                    {
                        var dimension = point._dimension();
                        var value = point._value();
                        var maximum = dimension._maximum();
                        if (Double.IsNaN(maximum) || maximum < value)
                        {
                            dimension._maximum(value);
                        }
                        var minimum = dimension._minimum();
                        if (Double.IsNaN(minimum) || minimum > value)
                        {
                            dimension._minimum(value);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Gives null for a null definition, one dimension per field definition for a
        /// _ParallelValueDefinition, and an empty list for any other kind.
        /// </summary>
        protected List<_ParallelDimension> _createDimensions(IValueDefinition valueDefinition)
        {
            if (valueDefinition == null)
            {
                return null;
            }
            List<_ParallelDimension> dimensions = new List<_ParallelDimension>();
            if (valueDefinition is _ParallelValueDefinition)
            {
                var definition = valueDefinition as _ParallelValueDefinition;
                foreach (var fieldDefinition in definition._fieldDefinitions())
                {
                    dimensions.Add(new _ParallelDimension(fieldDefinition));
                }
            }

            return dimensions;
        }

        /// <summary>
        /// With a detail, groups the items through a CollectionView by the detail field's value, so
        /// items with equal values share one series tagged with the group name; without a detail,
        /// every item becomes its own series.
        /// </summary>
        protected List<_ParallelSeries> _createSeriesList(List<object> items, IValueDefinition valueDefinition, _FieldDetailDefinition detailDefinition)
        {
            var seriesList = new List<_ParallelSeries>();
            if (detailDefinition != null)
            {
                var collectionView = new CollectionView(items);
                var groupDescription = new _FieldDefinitionGroupDescription(detailDefinition._fieldDefinition);
                collectionView.groupDescriptions.Add(groupDescription);
                foreach (CollectionViewGroup group in collectionView.groups) {
                    var series = this._createSeries(group.items, valueDefinition, new _DetailDimension(detailDefinition,new MultiType(group.name)));
                    if (series != null)
                    {
                        // A series is dropped only when the detail excludes nulls and _isNulls()
                        // is true; with _excludeNulls false, every non-null series is kept.
                        if (!detailDefinition._excludeNulls || !series._isNulls())
                        {
                            seriesList.Add(series);
                        }
                    }
                }
            }
            else
            {
                foreach (var item in items)
                {
                    var series = this._createSeries(new List<object>() { item }, valueDefinition, null);
                    if (series != null)
                    {
                        seriesList.Add(series);
                    }
                }
            }
            return seriesList;
        }

        /// <summary>
        /// Pairs the series kind with the grouping: an aggregate value definition needs a detail
        /// dimension, and a number value definition needs none. Any other pairing returns null and
        /// the caller skips it, so aggregate values without a detail give no series at all.
        /// </summary>
        protected _ParallelSeries _createSeries(List<object> items, IValueDefinition valueDefinition, _DetailDimension detailDimension)
        {
            if (detailDimension != null && valueDefinition is _AggregateParallelValueDefinition)
            {
                return new _AggregateValueParallelSeries(this, items, (valueDefinition as _AggregateParallelValueDefinition), detailDimension);
            }
            else if (detailDimension == null && valueDefinition is _NumberParallelValueDefinition)
            {
                return new _NumberValueParallelSeries(this, items, (valueDefinition as _NumberParallelValueDefinition));
            }
            return null;
        }
    }
}
