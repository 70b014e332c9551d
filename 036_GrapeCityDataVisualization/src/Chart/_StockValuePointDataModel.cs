/*
 * Turns tabular data into high/low/open/close stock chart points. For each group,
 * _StockCartesianXyPlotDataModel queries the data source for the x field, the four price fields
 * and an optional detail field. It wraps each returned row in a _StockValuePointDataModel whose y
 * values sit in fixed high, low, open, close positions. A point's scalar value is high minus low.
 * The point exposes the four prices to its item map and to the "hloc:value:info" interface query.
 * Axis dimensions come from _StockDimensionBuilder when it yields one, otherwise from the base
 * plot model.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.DataVisualization.Chart
{
  /// <summary>
  /// One stock point. Its four price properties and getters read the dimension values that
  /// _generateValues assigns, so they need that method to have run first.
  /// </summary>
  public class _StockValuePointDataModel: _ValuePointDataModel, IStockValuePointDataModel
  {
    public DataValueType high => _ipropHigh.rawValue;

    public DataValueType low => _ipropLow.rawValue;

    public DataValueType open => _ipropOpen.rawValue;

    public DataValueType close => _ipropClose.rawValue;

    /// <summary>
    /// Assigned only in _generateValues, from y value positions 0 to 3.
    /// </summary>
    IDimensionValue _ipropHigh;
    IDimensionValue _ipropLow;
    IDimensionValue _ipropOpen;
    IDimensionValue _ipropClose;
    /// <summary>
    /// Cached span returned by _value(): high 105.5 and low 98 give 7.5. It is null when either
    /// bound is null or NaN.
    /// </summary>
    double? _value1;

    readonly IStringFormatting _stringFormatting;

    public override double? _value()
    {
      return _value1;
    }
    public double? _getHigh()
    {
      return _ipropHigh._value();
    }
    public double? _getLow()
    {
      return _ipropLow._value();
    }
    public double? _getOpen()
    {
      return _ipropOpen._value();
    }
    public double? _getClose()
    {
      return _ipropClose._value();
    }
    /// <summary>
    /// Runs base generation first, then maps the y values by position and computes the high-low
    /// span.
    /// </summary>
    protected override void _generateValues()
    {
      double? high;
      double? low;

      base._generateValues();

      if (_yValues().Count < 3)
      {
        throw new RuntimeError(ErrorCode._DataModel_Ratio_YValueRequired, _yValues().Count);
      }

      // Positions follow the push order in _StockCartesianXyPlotDataModel._createPoints: 0 high, 1
      // low, 2 open, 3 close.
      _ipropHigh = _yValues().get(0);
      _ipropLow = _yValues().get(1);
      _ipropOpen = _yValues().get(2);
      _ipropClose = _yValues().get(3);

      high = _ipropHigh._value();
      low = _ipropLow._value();

      // A missing or NaN bound gives no span, so the point has a null value instead of a partial
      // result.
      if (Functions.isNaN(high) || !high.HasValue || Functions.isNaN(low) || !low.HasValue)
      {
        _value1 = null;

        return;
      }

      // Open and close play no part in the point's value; only the high-low range does.
      _value1 = high - low;
    }
    /// <summary>
    /// Adds the four prices under fixed keys after the base item entries. Each value is read from
    /// its dimension value at this moment.
    /// </summary>
    protected override void _generateItem()
    {
      base._generateItem();

      var item = _item();

      item.set<string, DataValueType>("High", _getHigh());
      item.set<string, DataValueType>("Low", _getLow());
      item.set<string, DataValueType>("Open", _getOpen());
      item.set<string, DataValueType>("Close", _getClose());
    }
    /// <summary>
    /// The string formatting is kept only for the HLOC info object; every other argument goes
    /// straight to the base point model.
    /// </summary>
    public _StockValuePointDataModel(ICartesianPlotDataModel plot, ICartesianGroupDataModel group, IDataSlices dataSlices,
      IDimensionValue xValue, List<IDimensionValue> yValues, IDetailValue detailValue, IStringFormatting stringFormatting,
      _Map<string, DataValueType> aggregateValues) :
            base(plot, group, dataSlices, xValue, yValues, detailValue, aggregateValues)
    {
      _stringFormatting = stringFormatting;
    }
    /// <summary>
    /// "hloc:value:info" builds a new _HLOCValueInfo on each call from the current four prices. Any
    /// other name goes to the base model.
    /// </summary>
    public override IQueryInterface queryInterface(string name)
    {
      switch (name)
      {
        case "hloc:value:info":
          return new _HLOCValueInfo(_getHigh(), _getLow(), _getOpen(), _getClose(), _stringFormatting);
        default:
          return base.queryInterface(name);
      }
    }
  }

  /// <summary>
  /// Cartesian plot model for stock charts: it swaps in stock-aware axis dimensions and builds
  /// points from HLOC field encodings.
  /// </summary>
  public class _StockCartesianXyPlotDataModel : _CartesianXyPlotDataModel
  {
    public _StockCartesianXyPlotDataModel(IDataSource dataSource, ICartesianPlotDefinition definition) :
          base(dataSource, definition)
    {
    }
    /// <summary>
    /// Passes the first X axis option, or null if there is none, to a fresh builder. It falls back
    /// to the base dimension only when the builder returns null.
    /// </summary>
    protected override IDimension _createXDimension(IEncodingDefinition encodingDefinition, IDataSource dataSource)
    {
      _StockDimensionBuilder stockDimensionBuilder = new _StockDimensionBuilder();

      var axisOptions = _definition()._axisOptions.filter(a => a.type == global::GrapeCity.DataVisualization.Options.AxisType.X);

      var stockDimension = stockDimensionBuilder.build(encodingDefinition, axisOptions.Count > 0 ? axisOptions.get(0) : null);

      if (stockDimension != null)
      {
        return stockDimension;
      }

      return base._createXDimension(encodingDefinition, dataSource);
    }
    /// <summary>
    /// Same as the X case, using the first Y axis option.
    /// </summary>
    protected override IDimension _createYDimension(IEncodingDefinition encodingDefinition, IDataSource dataSource)
    {
      _StockDimensionBuilder stockDimensionBuilder = new _StockDimensionBuilder();

      var axisOptions = _definition()._axisOptions.filter(a => a.type == global::GrapeCity.DataVisualization.Options.AxisType.Y);

      var stockDimension = stockDimensionBuilder.build(encodingDefinition, axisOptions.Count > 0 ? axisOptions.get(0) : null);

      if (stockDimension != null)
      {
        return stockDimension;
      }

      return base._createYDimension(encodingDefinition, dataSource);
    }
    /// <summary>
    /// For each group, builds lookup maps, runs one data query and creates a point for each row
    /// that has data slices. It returns the points of all groups and also pushes each point into
    /// its group's list and, when found, its series' list.
    /// </summary>
    protected override List<ICartesianPointDataModel> _createPoints(List<ICartesianGroupDataModel> groups)
    {
      _Map<DataValueType, ICartesianSeriesDataModel> seriesKeyMap;

      IDimension xDimension;
      IDimension yDimension;

      _Map<DataValueType, IDimensionValue> xValues;
      _Map<DataValueType, IDimensionValue> yValues;

      List<ICartesianPointDataModel> cartesianPointDataModels;

      List<QueryFilterOption> filters;
      List<QuerySelectOption> selects;
      List<QueryAggregateOption> aggregates;

      IXFieldEncodingDefinition xFieldEncodingDefinition;
      IHlocStockValueEncodingDefinition stockValueEncodingDefinition;

      IDetailValue detailValue;

      ICartesianSeriesDataModel series;

      var detailEncodingDefinition = _getDetailDefinition();

      // One string formatting instance is built here and shared by every point of every group.
      var stringFormatting = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null,
         _definition()._pluginCollection);

      cartesianPointDataModels = new List<ICartesianPointDataModel>();

      foreach (var group1 in groups)
      {
        xDimension = group1._x();
        yDimension = group1._y();

        // Indexes series by detail key so rows can find their series. Series without a detail
        // value are left out of the map.
        seriesKeyMap = new _Map<DataValueType, ICartesianSeriesDataModel>();

        foreach (var series1 in group1._seriesList())
        {
          if (series1._detailValue() != null)
          {
            seriesKeyMap._set(series1._detailValue()._key(), series1);
          }
        }

        xValues = new _Map<DataValueType, IDimensionValue>();

        // Only ordinal x axes reuse existing dimension values, keyed by raw value. Other scale
        // types leave the map empty, so each row gets a new dimension value.
        if (xDimension._getDefinition()._getDefaultScaleType() == global::GrapeCity.DataVisualization.Options.ValueScaleType.Ordinal)
        {
          foreach (var dimensionValue in xDimension._dimensionValues())
          {
            xValues._set(dimensionValue.rawValue, dimensionValue);
          }
        }

        yValues = new _Map<DataValueType, IDimensionValue>();

        if (yDimension._getDefinition()._getDefaultScaleType() == global::GrapeCity.DataVisualization.Options.ValueScaleType.Ordinal)
        {
          foreach (var dimensionValue in yDimension._dimensionValues())
          {
            yValues._set(dimensionValue.rawValue, dimensionValue);
          }
        }

        // The query runs only when the x encoding is a field encoding and the y encoding is HLOC.
        // Otherwise the group gets no points.
        xFieldEncodingDefinition = group1._xEncodingDefinition() is IXFieldEncodingDefinition ?
          (IXFieldEncodingDefinition)(group1._xEncodingDefinition()) : null;
        stockValueEncodingDefinition = group1._yValueDefinition() is IHlocStockValueEncodingDefinition ?
          (IHlocStockValueEncodingDefinition)(group1._yValueDefinition()) : null;

        filters = new List<QueryFilterOption>();
        selects = new List<QuerySelectOption>();
        aggregates = new List<QueryAggregateOption>();

        var queryBuilder = _BuildInQueryBuilderCollection._defaultBuildInQueryBuilders()._dataSourceQuery(_dataSource,
          null, _definition()._pluginCollection);

        if (xFieldEncodingDefinition != null &&
            stockValueEncodingDefinition != null)
        {
          var hfd = stockValueEncodingDefinition._highFieldDefinition;
          var lfd = stockValueEncodingDefinition._lowFieldDefinition;
          var ofd = stockValueEncodingDefinition._openFieldDefinition;
          var cfd = stockValueEncodingDefinition._closeFieldDefinition;

          // The x field is always selected. Each price field and the detail field are added only
          // when defined.
          selects.push(new QuerySelectOption(xFieldEncodingDefinition._getXDataFieldDefinition()));

          if (hfd != null)
          {
            selects.push(new QuerySelectOption(hfd));
          }
          if (lfd != null)
          {
            selects.push(new QuerySelectOption(lfd));
          }
          if (ofd != null)
          {
            selects.push(new QuerySelectOption(ofd));
          }
          if (cfd != null)
          {
            selects.push(new QuerySelectOption(cfd));
          }
          if (detailEncodingDefinition != null)
          {
            selects.push(new QuerySelectOption(detailEncodingDefinition._dataFieldDefinition));
          }
          // Rows with a null x field are filtered out when the x encoding asks to exclude nulls.
          if (xFieldEncodingDefinition._excludeNulls)
          {
            filters.push(new QueryFilterOption(new List<IDataFieldDefinition>() { xFieldEncodingDefinition._getXDataFieldDefinition() }, _FilterDefinition._valueFilter));
          }
          // One filter covers every defined price field at once, rather than one filter per field.
          if (stockValueEncodingDefinition._excludeNulls)
          {
            var dataFieldDefinitions = new List<IDataFieldDefinition>();

            if (hfd != null)
            {
              dataFieldDefinitions.push(hfd);
            }
            if (lfd != null)
            {
              dataFieldDefinitions.push(lfd);
            }
            if (ofd != null)
            {
              dataFieldDefinitions.push(ofd);
            }
            if (cfd != null)
            {
              dataFieldDefinitions.push(cfd);
            }

            filters.push(new QueryFilterOption(dataFieldDefinitions, _FilterDefinition._valueFilter));
          }

          aggregates.push(_buildLegendQueryAggregateOptions().toArray());

          aggregates.push(_buildTextQueryAggregateOptions().toArray());

          aggregates.push(_buildTooltipQueryAggregateOptions().toArray());

          foreach (var item1 in queryBuilder.filter(filters).select(selects).aggregate(aggregates).query().items)
          {
            // Rows whose data slices are empty produce no point.
            if (item1._dataSlices._length <= 0)
            {
              continue;
            }

            var xValueKey = item1.item._get(xFieldEncodingDefinition._getXDataFieldDefinition()._dataField._name);

            var xValue = xValues._get(xValueKey);

            // The x value is not in the ordinal map, or the axis is not ordinal, so the raw key is
            // wrapped in a new dimension value.
            if (xValue == null)
            {
              xValue = new _DimensionValue(xValueKey, null, null);
            }

            var yValueList = new List<IDimensionValue>();

            // An undefined price field yields null, but its slot is still pushed so the positions
            // stay fixed. With no open field, index 2 holds null and close stays at index 3.
            var y1 = hfd != null ? item1.item._get(hfd._dataField._name) : null;
            var y2 = lfd != null ? item1.item._get(lfd._dataField._name) : null;
            var y3 = ofd != null ? item1.item._get(ofd._dataField._name) : null;
            var y4 = cfd != null ? item1.item._get(cfd._dataField._name) : null;

            yValueList.push(new _DimensionValue(y1, null, null));
            yValueList.push(new _DimensionValue(y2, null, null));
            yValueList.push(new _DimensionValue(y3, null, null));
            yValueList.push(new _DimensionValue(y4, null, null));

            detailValue = null;

            // Without a detail encoding, every point goes to the group's first series. With one,
            // the detail key lookup replaces it and may return null.
            series = group1._seriesList().get(0);

            if (detailEncodingDefinition != null)
            {
              // The detail value is built from the row's detail field, and its key selects the
              // series from seriesKeyMap.
              detailValue = new _DetailValue(detailEncodingDefinition, item1.item._get(detailEncodingDefinition._dataFieldDefinition._dataField._name));

              series = seriesKeyMap._get(detailValue._key());
            }

            // The row's item map is passed as the aggregate values, so the legend, text and
            // tooltip aggregates reach the point.
            var data = new _StockValuePointDataModel(this, group1, item1._dataSlices, xValue, yValueList, detailValue, stringFormatting, item1.item);

            // A point with no matching series is still returned and added to the group, but it
            // belongs to no series.
            if (series != null)
            {
              data._setSeries(series);

              series.points().push(data);
            }

            cartesianPointDataModels.push(data);
            group1._points().push(data);
          }
        }
      }

      return cartesianPointDataModels;
    }
  }
}
