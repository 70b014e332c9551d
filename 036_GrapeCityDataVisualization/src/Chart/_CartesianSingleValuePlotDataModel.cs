/*
 * Builds the data model for a cartesian plot in which each value encoding gets its own group of
 * series and points, all sharing one X dimension. _initialize drives the work in a fixed order:
 * _createGroups makes one group per value definition, _createGroupSeriesList fills each group with
 * series (one per detail key, or a single series), and _createPoints runs a data-source query per
 * group and attaches each resulting point to the series whose detail key matches. The points
 * depend on the series already existing, and the plot-level series list is gathered only after the
 * points have been attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// Extends _CartesianPlotDataModel, reusing its dimension, group and series factories and its
	/// ___groups, ___points and ___seriesList state.
	/// </summary>
	public class _CartesianSingleValuePlotDataModel : _CartesianPlotDataModel {

		public _CartesianSingleValuePlotDataModel(IDataSource dataSource, ICartesianPlotDefinition definition) : base(dataSource, definition) {
		}



		/// <summary>
		/// Returns one group per value definition, in definition order, so two value definitions
		/// yield two groups; an empty definition list yields an empty list.
		/// </summary>
		protected List<ICartesianGroupDataModel> _createGroups() {
			var result = new List<ICartesianGroupDataModel>();
			var valueDefinitions = _cartesianPlotDefinition()._valueDefinitions();

			// A single X dimension is created once, with no value definition, and shared by every
			// group.
			var xDimensionDefinition = _createXDimension(null, _dataSource);

			foreach (var yValueDefinition in valueDefinitions)
			{
				var yDimensionDefinition = _createYDimension(yValueDefinition, _dataSource);

				// Each group gets a fresh slice of the whole data source; the category and detail
				// arguments are left null here.
				result.push(_createGroup(xDimensionDefinition, yDimensionDefinition, null, yValueDefinition, _dataSource._slice()));
			}

			return result;
		}

		/// <summary>
		/// Series must be created before points, because _createPoints looks up existing series by
		/// detail key and appends points to them.
		/// </summary>
		public override void _initialize() {
			var groups = _createGroups();
			// This fills each group's series list in place; the groups are stored in ___groups
			// only afterwards.
			_createGroupSeriesList(groups);
			___groups = groups;
			// Running _createPoints also adds each point to its group's point list and, where one
			// is found, to its series.
			___points = _createPoints(groups);
			// The plot-level series list is built from each group's filtered series, after
			// null-excluding filters have been applied, so it reflects the state once points
			// exist.
			___seriesList = new List<ICartesianSeriesDataModel>();
			foreach (var group in groups)
			{
				_excludeNullsFilterSeriesList(group._seriesList());
				___seriesList.push(group._filteredSeriesList().toArray());
			}
		}

		/// <summary>
		/// Returns the first detail encoding whose group is anything other than Category, or null
		/// when no such encoding exists; this detail field splits each group into several series
		/// and drives grouping in the point queries.
		/// </summary>
		protected ISingleDataFieldDetailEncodingDefinition _getDetailDefinition() {
			var detailEncodingList = _cartesianPlotDefinition()._detailDefinitions();
			var detailEncodingDefinitions = detailEncodingList.filter(a => a._group != global::GrapeCity.DataVisualization.Options.Group.Category);
			if (detailEncodingDefinitions.Count <= 0) {
				return null;
			}
			return detailEncodingDefinitions._get(0);
		}

		/// <summary>
		/// With a detail definition, every distinct detail value becomes one series in every group;
		/// without one, each group gets at most one series carrying no detail value.
		/// </summary>
		protected void _createGroupSeriesList(List<ICartesianGroupDataModel> groups) {
			var detailDefinition = _getDetailDefinition();
			if (detailDefinition != null) {
				// A query over the whole data source, grouped only by the detail field with its
				// sort definition, so the group keys come out in the detail field's sort order.
				var query = _BuildInQueryBuilderCollection._defaultBuildInQueryBuilders()._dataSourceQuery(_dataSource, null, _definition()._pluginCollection);
				var groupDefinitions = new List<QueryGroupByOption>();

				groupDefinitions.push(new QueryGroupByOption(new _GroupingDefinition(detailDefinition._dataFieldDefinition, detailDefinition._sortDefinition, null, null), null));
				// The callback ignores depth and runs for every node the DFS visits, creating one
				// series per node in every group from that node's key and data slices; with keys A
				// and B and two groups, each group ends up with two series.
				_TreeNodeUtility._traverseDFS<IQueryGrouping>(query.groupBy(groupDefinitions).query().groups, (group, depth) => {
					foreach (var ig in groups)
					{
						var cartesianSeries = _createSeries(ig, new _DetailValue(detailDefinition, group.key), group._dataSlices);
						ig._seriesList().push(cartesianSeries);
					}
				}, 0);
				
				return;
			}

			// Without a detail field, the series uses the group's own data slices, and a null
			// result from _createSeries is not added.
			foreach (var group in groups)
			{
				var cartesianSeries = _createSeries(group, null, group._dataSlices);
				if (!(cartesianSeries == null)) {
					group._seriesList().push(cartesianSeries);
				}
			}
		}

		/// <summary>
		/// Runs one query per group and turns each returned row or group into a point whose key
		/// values are Y dimension values, returning all points across groups in group order.
		/// </summary>
		protected List<ICartesianPointDataModel> _createPoints(List<ICartesianGroupDataModel> groups) {
			var yDimensionDefinition = _getDetailDefinition();
			var result = new List<ICartesianPointDataModel>();
			foreach (var group in groups)
			{
				var yDimension = group._y();
				// Maps each detail key to its series so a point can find its series from the
				// detail value read out of its row; series without a detail value are not entered.
				var yValueSeriesMap = new _Map<DataValueType, ICartesianSeriesDataModel>();
				foreach (var series in group._seriesList())
				{
					if (!(series._detailValue() == null) && series._detailValue() != null) {
						yValueSeriesMap._set(series._detailValue()._key(), series);
					}
				}
				var yValueDimensionMap = new _Map<DataValueType, IDimensionValue>();
				// The raw-value lookup is filled only for the Auto scale type; for any other scale
				// type every point gets a freshly built _DimensionValue instead.
				if (yDimension._getDefinition()._getDefaultScaleType() == global::GrapeCity.DataVisualization.Options.ValueScaleType.Auto)
				{
					foreach (var dimension in yDimension._dimensionValues())
					{
						yValueDimensionMap._set(dimension.rawValue, dimension);
					}
				}
				// One empty dimension value is shared by all points of this group as their default
				// Y dimension.
				var defaultYDimension = new _DimensionValue(null, null, null);
				var filters = new List<QueryFilterOption>();
				var selects = new List<QuerySelectOption>();
				var aggregates = new List<QueryAggregateOption>();
				var groupDefinitions = new List<QueryGroupByOption>();

				var query = _BuildInQueryBuilderCollection._defaultBuildInQueryBuilders()._dataSourceQuery(_dataSource, null, _definition()._pluginCollection);

				string yFieldName = null;

				// Legend, text and tooltip aggregates are added first so those fields come back on
				// every result row next to the Y value.
				aggregates.push(_buildLegendQueryAggregateOptions().toArray());
				aggregates.push(_buildTextQueryAggregateOptions().toArray());
				aggregates.push(_buildTooltipQueryAggregateOptions().toArray());

				// Aggregate encodings with an aggregate set are grouped by the detail field and
				// read from an aggregated column; without an aggregate, the raw field (and the
				// detail field) is selected row by row.
				if (group._yValueDefinition() is IAggregateValueEncodingDefinition yAggregateValueDefinition)
				{
					if (!(yAggregateValueDefinition._getAggregate() == null) && yAggregateValueDefinition._getAggregate() != null)
					{
						if (!(yDimensionDefinition == null) && yDimensionDefinition != null)
						{
							groupDefinitions.push(new QueryGroupByOption(new _GroupingDefinition(yDimensionDefinition._dataFieldDefinition, yDimensionDefinition._sortDefinition, null, null), null));
						}

						var aggregate = yAggregateValueDefinition._getAggregate().Value;
						// The column name is the aggregate's friendly name, an underscore, then
						// the field name; the same formula is rebuilt below to read the value
						// back, so the two must stay identical.
						yFieldName = Translate.Common._getFriendlyAggregateType(aggregate) + "_" + yAggregateValueDefinition._getDataFieldDefinition()._dataField._name;
						aggregates.push(new QueryAggregateOption(yAggregateValueDefinition._getDataFieldDefinition(), aggregate, yFieldName));
					}
					else
					{
						// With no aggregate, the raw field is selected and also registered under
						// an Aggregate.None column name.
						selects.push(new QuerySelectOption(yAggregateValueDefinition._getDataFieldDefinition()));
						var emptyFieldName = Translate.Common._getFriendlyAggregateType(Aggregate.None) + "_" + yAggregateValueDefinition._getDataFieldDefinition()._dataField._name;
						aggregates.push(new QueryAggregateOption(yAggregateValueDefinition._getDataFieldDefinition(), Aggregate.None, emptyFieldName));

						if (!(yDimensionDefinition == null) && yDimensionDefinition != null)
						{
							selects.push(new QuerySelectOption(yDimensionDefinition._dataFieldDefinition));
						}
					}

					// Excluding nulls adds a value filter on the Y field before the query runs.
					if (yAggregateValueDefinition._excludeNulls)
					{
						filters.push(new QueryFilterOption(new List<IDataFieldDefinition> { yAggregateValueDefinition._getDataFieldDefinition() }, _FilterDefinition._valueFilter));
					}

					// The query runs in filter, group-by, select, aggregate order, after all
					// options are collected.
					var result1 = query.filter(filters).groupBy(groupDefinitions).select(selects).aggregate(aggregates).query();
					if (!(yAggregateValueDefinition._getAggregate() == null) && yAggregateValueDefinition._getAggregate() != null)
					{
						if (!(yDimensionDefinition == null) && yDimensionDefinition != null)
						{
							// With a detail field, each result group yields one point built from
							// the group's aggregated row and its data slices.
							foreach (var itemGroup in result1.groups)
							{
								var keyRawValues = new List<IDimensionValue>();

								// Key values are filled only when the result reports aggregate
								// fields; otherwise the point gets an empty key list.
								if (result1.info.aggregateFields.Count > 0)
								{
									yFieldName = Translate.Common._getFriendlyAggregateType(yAggregateValueDefinition._getAggregate().Value) + "_" + yAggregateValueDefinition._getDataFieldDefinition()._dataField._name;
									var yRawValue = itemGroup.item._get(yFieldName);
									var yDimensionValue = yValueDimensionMap._get(yRawValue);
									if (yDimensionValue == null)
									{
										yDimensionValue = new _DimensionValue(yRawValue, null, null);
									}
									keyRawValues.push(yDimensionValue);
								}

								IDetailValue detailValue = null;
								// The group's first series is the fallback; when a detail field
								// exists it is replaced by the map lookup, which can return null.
								var series = group._seriesList()._get(0);

								if (!(yDimensionDefinition == null) && yDimensionDefinition != null)
								{
									detailValue = new _DetailValue(yDimensionDefinition, itemGroup.item._get(yDimensionDefinition._dataFieldDefinition._dataField._name));
									series = yValueSeriesMap._get(detailValue._key());
								}

								var point = new _XyValuePointDataModel(this, group, itemGroup._dataSlices, defaultYDimension, keyRawValues, detailValue, itemGroup.item);
								// A point whose detail key matches no series is not attached to
								// any series, yet it is still added to the result and to the
								// group.
								if (series != null)
								{
									point._setSeries(series);
									series.points().push(point);
								}

								result.push(point);
								group._points().push(point);
							}
						}
						else
						{
							// Without a detail field there is no grouping, so each aggregated row
							// becomes a point; rows with no data slices are skipped.
							foreach (var item in result1.items)
							{
								// Only rows that still carry data slices produce points.
								if (item._dataSlices._length > 0)
								{
									var keyRawValues = new List<IDimensionValue>();

									if (result1.info.aggregateFields.Count > 0)
									{
										yFieldName = Translate.Common._getFriendlyAggregateType(yAggregateValueDefinition._getAggregate().Value) + "_" + yAggregateValueDefinition._getDataFieldDefinition()._dataField._name;
										var yRawValue = item.item._get(yFieldName);
										var yDimensionValue = yValueDimensionMap._get(yRawValue);
										if (yDimensionValue == null)
										{
											yDimensionValue = new _DimensionValue(yRawValue, null, null);
										}
										keyRawValues.push(yDimensionValue);
									}

									IDetailValue detailValue = null;
									var series = group._seriesList()._get(0);

									if (!(yDimensionDefinition == null) && yDimensionDefinition != null)
									{
										detailValue = new _DetailValue(yDimensionDefinition, item.item._get(yDimensionDefinition._dataFieldDefinition._dataField._name));
										series = yValueSeriesMap._get(detailValue._key());
									}

									var point = new _XyValuePointDataModel(this, group, item._dataSlices, defaultYDimension, keyRawValues, detailValue, item.item);

									if (series != null)
									{
										point._setSeries(series);
										series.points().push(point);
									}

									result.push(point);
									group._points().push(point);
								}
							}
						}
					}
					else
					{
						// In the non-aggregated path, every remaining row with data slices becomes
						// its own point.
						foreach (var item in result1.items)
						{
							if (item._dataSlices._length > 0)
							{
								var keyRawValues = new List<IDimensionValue>();

								// The raw Y value is read under the plain field name, because no
								// aggregate column was produced in this path.
								var yRawValue = item.item._get(yAggregateValueDefinition._getDataFieldDefinition()._dataField._name);
								var yDimensionValue = yValueDimensionMap._get(yRawValue);
								if (yDimensionValue == null)
								{
									yDimensionValue = new _DimensionValue(yRawValue, null, null);
								}
								keyRawValues.push(yDimensionValue);

								IDetailValue detailValue = null;
								var series = group._seriesList()._get(0);

								if (!(yDimensionDefinition == null) && yDimensionDefinition != null)
								{
									detailValue = new _DetailValue(yDimensionDefinition, item.item._get(yDimensionDefinition._dataFieldDefinition._dataField._name));
									series = yValueSeriesMap._get(detailValue._key());
								}

								var point = new _XyValuePointDataModel(this, group, item._dataSlices, defaultYDimension, keyRawValues, detailValue, item.item);

								if (series != null)
								{
									point._setSeries(series);
									series.points().push(point);
								}

								result.push(point);
								group._points().push(point);
							}
						}
					}
				}
				else if (group._yValueDefinition() is IRangeValueEncodingDefinition yRangeValueDefinition)
				{
					// Range encodings also group by the detail field when one exists, so each
					// detail value gives one lower/upper pair.
					if (!(yDimensionDefinition == null) && yDimensionDefinition != null)
					{
						groupDefinitions.push(new QueryGroupByOption(new _GroupingDefinition(yDimensionDefinition._dataFieldDefinition, yDimensionDefinition._sortDefinition, null, null), null));
					}

					// Both the lower and the upper bound are always summed; the range encoding
					// offers no choice of aggregate here.
					var aggregate = Aggregate.Sum;
					var lowerFieldName = Translate.Common._getFriendlyAggregateType(aggregate) + "_" + yRangeValueDefinition._lowerFieldDefinition._dataField._name;
					var upperFieldName = Translate.Common._getFriendlyAggregateType(aggregate) + "_" + yRangeValueDefinition._upperFieldDefinition._dataField._name;
					aggregates.push(new QueryAggregateOption(yRangeValueDefinition._lowerFieldDefinition, aggregate, lowerFieldName));
					aggregates.push(new QueryAggregateOption(yRangeValueDefinition._upperFieldDefinition, aggregate, upperFieldName));

					if (yRangeValueDefinition._excludeNulls)
					{
						filters.push(new QueryFilterOption(new List<IDataFieldDefinition> { yRangeValueDefinition._lowerFieldDefinition, yRangeValueDefinition._upperFieldDefinition }, _FilterDefinition._valueFilter));
					}

					// Excluding nulls filters on both bound fields together.
					var result1 = query.filter(filters).groupBy(groupDefinitions).select(selects).aggregate(aggregates).query();

					if (!(yDimensionDefinition == null) && yDimensionDefinition != null)
					{
						foreach (var itemGroup in result1.groups)
						{
							var keyRawValues = new List<IDimensionValue>();

							// Key values always hold two entries, lower first and upper second, so
							// a row with lower 3 and upper 8 gives keys [3, 8].
							foreach (var fieldName in new List<string> { lowerFieldName, upperFieldName })
							{
								var yRawValue = itemGroup.item._get(fieldName);
								var yDimensionValue = yValueDimensionMap._get(yRawValue);
								if (yDimensionValue == null)
								{
									yDimensionValue = new _DimensionValue(yRawValue, null, null);
								}
								keyRawValues.push(yDimensionValue);
							}

							IDetailValue detailValue = null;
							var series = group._seriesList()._get(0);

							if (!(yDimensionDefinition == null) && yDimensionDefinition != null)
							{
								detailValue = new _DetailValue(yDimensionDefinition, itemGroup.item._get(yDimensionDefinition._dataFieldDefinition._dataField._name));
								series = yValueSeriesMap._get(detailValue._key());
							}

							// In the grouped path, unlike the ungrouped one, groups are not
							// checked for empty data slices before becoming points.
							var point = new _RangeValuePointDataModel(this, group, itemGroup._dataSlices, defaultYDimension, keyRawValues, detailValue, itemGroup.item);
							if (series != null)
							{
								point._setSeries(series);
								series.points().push(point);
							}

							result.push(point);
							group._points().push(point);
						}
					}
					else
					{
						// Without a detail field, each summed row with data slices becomes a range
						// point tied to the fallback first series.
						foreach (var item in result1.items)
						{
							if (item._dataSlices._length > 0)
							{
								var keyRawValues = new List<IDimensionValue>();

								foreach (var fieldName in new List<string> { lowerFieldName, upperFieldName })
								{
									var yRawValue = item.item._get(fieldName);
									var yDimensionValue = yValueDimensionMap._get(yRawValue);
									if (yDimensionValue == null)
									{
										yDimensionValue = new _DimensionValue(yRawValue, null, null);
									}
									keyRawValues.push(yDimensionValue);
								}

								IDetailValue detailValue = null;
								var series = group._seriesList()._get(0);

								if (!(yDimensionDefinition == null) && yDimensionDefinition != null)
								{
									detailValue = new _DetailValue(yDimensionDefinition, item.item._get(yDimensionDefinition._dataFieldDefinition._dataField._name));
									series = yValueSeriesMap._get(detailValue._key());
								}

								var point = new _RangeValuePointDataModel(this, group, item._dataSlices, defaultYDimension, keyRawValues, detailValue, item.item);
								if (series != null)
								{
									point._setSeries(series);
									series.points().push(point);
								}

								result.push(point);
								group._points().push(point);
							}
						}
					}
				}
			}
			// Points from every group are concatenated in group order, and within a group in query
			// result order.
			return result;
		}
	}
}
