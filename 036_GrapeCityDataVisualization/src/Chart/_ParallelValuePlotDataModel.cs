/*
 * Builds a parallel plot in which each configured value field becomes one axis and each item
 * returned by a single data query becomes one series. _initialize first makes the category values
 * from the value fields. It then queries the data source with those fields selected, the optional
 * detail field selected and used for ordering, a null filter when requested, and legend, text and
 * tooltip aggregates added. Each returned item gets one series whose points read that item's
 * values axis by axis, and the kept series become _seriesList.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ParallelValuePlotDataModel : _BaseParallelPlotDataModel<IParallelValueEncodingDefinition>
    {
        public _ParallelValuePlotDataModel(IDataSource dataSource, IParallelPlotDefinition definition, IParallelValueEncodingDefinition valueDefinition)
            : base(dataSource, definition, valueDefinition)
        {
        }
        public override void _initialize()
        {
            IDataSource dataSource = _dataSource;

            // Must come first, because the select list and the per-item point loop both walk
            // _categoryValues in this order.
            _categoryValues = _createCategoryValues(dataSource, _valueDefinition).toArray();

            IQuery query = _BuildInQueryBuilderCollection._defaultBuildInQueryBuilders()._dataSourceQuery(dataSource, null, _definition()._pluginCollection);
            List<QuerySelectOption> selectOptions = new List<QuerySelectOption>();

            for (int i = 0; i < _categoryValues.Length; i += 1)
            {
                IParallelCategoryValueModel categoryValue = _categoryValues[i];
                selectOptions.push(new QuerySelectOption(categoryValue._getDataFieldDefinition()));
            }

            List<QueryOrderByOption> orderByOptions = new List<QueryOrderByOption>();

            ISingleDataFieldDetailEncodingDefinition[] detailDefinitions = ((IParallelPlotDefinition)(object)_definition())._getDetailDefinitions();

            ISingleDataFieldDetailEncodingDefinition detailDefinition = null;

            // A detail field is used only when exactly one detail definition exists. Otherwise
            // every series gets a null detail value and the query has no ordering.
            if (detailDefinitions.Length == 1)
            {
                if (detailDefinitions.get(0) != null)
                {
                    detailDefinition = detailDefinitions.get(0);
                    selectOptions.push(new QuerySelectOption(detailDefinition._dataFieldDefinition));
                }
                orderByOptions.push(new QueryOrderByOption(detailDefinition._sortDefinition, detailDefinition._dataFieldDefinition));
            }

            List<QueryFilterOption> filterOptions = new List<QueryFilterOption>();

            // One filter option covers all value fields at once, using
            // _FilterDefinition._valueFilter.
            if (_valueDefinition._excludeNulls)
            {
                List<IDataFieldDefinition> fieldDefinitions = _valueDefinition._getFieldDefinitions().asArray<IDataFieldDefinition>();
                filterOptions.push(new QueryFilterOption(fieldDefinitions, _FilterDefinition._valueFilter));
            }

            List<QueryAggregateOption> aggregateOptions = new List<QueryAggregateOption>();
            aggregateOptions.push(_buildLegendQueryAggregateOptions().toArray());
            aggregateOptions.push(_buildTextQueryAggregateOptions().toArray());
            aggregateOptions.push(_buildTooltipQueryAggregateOptions().toArray());

            // For example, value fields A, B and C with detail D select A, B, C and D, ordered by
            // D, so each item can be read by those four field names.
            IList<IQueryItem> queryItems = query.filter(filterOptions).orderBy(orderByOptions).select(selectOptions).aggregate(aggregateOptions).query().items;

            List<IParallelSeriesDataModel> seriesList = new List<IParallelSeriesDataModel>();

            foreach (IQueryItem queryItem in queryItems)
            {
                // Items without data slices make no series.
                if (queryItem._dataSlices._length <= 0)
                    continue;
                IDetailValue detailValue = null;
                if (detailDefinition != null)
                {
                    DataValueType detailRawValue = queryItem.item._get(detailDefinition._dataFieldDefinition._dataField._name);
                    detailValue = new _DetailValue(detailDefinition, detailRawValue);
                }
                IParallelSeriesDataModel series = _createSeries(queryItem._dataSlices, _valueDefinition, detailValue);

                List<IParallelPointDataModel> points = new List<IParallelPointDataModel>();

                // Creates one point per axis, read from the item by the axis field's name and
                // wrapped as a dimension value with only its raw value set.
                for (int i = 0; i < _categoryValues.Length; i += 1)
                {
                    IParallelCategoryValueModel categoryValue = _categoryValues[i];
                    DataValueType categoryRawValue = queryItem.item._get(categoryValue._getDataFieldDefinition()._dataField._name);

                    IParallelPointDataModel point = _createPoint(queryItem._dataSlices, series, categoryValue, new _DimensionValue(categoryRawValue, null, null), queryItem.item);

                    if (point != null)
                    {
                        points.push(point);
                    }
                }

                if (points.Count > 0)
                {
                    // Points are added before _isNulls runs, because that check reads the series'
                    // own point list.
                    series._getParallelPoints().push(points.toArray());

                    if (detailDefinition != null)
                    {
                        // When the detail excludes nulls, a series whose points all have null
                        // values is dropped. Without a detail, every series that has points is
                        // kept.
                        if (!detailDefinition._excludeNulls || !series._isNulls())
                        {
                            seriesList.push(series);
                        }
                    }
                    else
                    {
                        seriesList.push(series);
                    }
                }
            }
            _seriesList = seriesList.toArray();
        }

        /// <summary>
        /// Makes one category value per value field, named by the field name and labelled by the
        /// field label. The index passed is the count so far, so fields A, B and C get indexes 0, 1
        /// and 2.
        /// </summary>
        protected List<IParallelCategoryValueModel> _createCategoryValues(IDataSource dataSource, IParallelValueEncodingDefinition valueDefinition)
        {
            List<IParallelCategoryValueModel> categoryValues = new List<IParallelCategoryValueModel>();

            IDataFieldDefinition[] fieldDefinitions = valueDefinition._getFieldDefinitions();

            for (int i = 0; i < fieldDefinitions.Length; i += 1)
            {
                IDataFieldDefinition fieldDefinition = fieldDefinitions[i];
                categoryValues.push(new _ParallelCategoryValueModel(fieldDefinition._dataField._name._asString(), fieldDefinition._label, fieldDefinition, categoryValues.Count));
            }

            return categoryValues;
        }
        protected IParallelPointDataModel _createPoint(IDataSlices dataSlices, IParallelSeriesDataModel series, IParallelCategoryValueModel categoryValue, IDimensionValue yValue, _Map<string, DataValueType> aggregateValues)
        {
            return new _ParallelPointDataModel(series, dataSlices, categoryValue, yValue, aggregateValues);
        }
        /// <summary>
        /// Passes this plot as the parent, so the series constructor can reach the plot's
        /// definition and its series style options.
        /// </summary>
        protected IParallelSeriesDataModel _createSeries(IDataSlices dataSlices, IParallelValueEncodingDefinition valueDefinition, IDetailValue detailValue)
        {
            return new _ParallelValueSeriesDataModel(this, dataSlices, valueDefinition, detailValue);
        }
    }
}
