/*
 * Bar plot model on a cartesian plot. It builds value or range series from the value definition
 * and delegates layout to _BarPlotLayout. It also widens the x site so that bars on numeric or
 * date axes get room.
 */
using System;
using System.Collections.Generic;
using DataVisualization.options;
using DataVisualization.core;
using DataVisualization.models;

namespace DataVisualization {
internal class _BarPlot : _CartesianPlot {

  public _BarPlot(_BarPlotView plotView, _DataSource dataSource, IPlotOption option) : base(plotView, dataSource, option)
      {
// Padding is applied only without a categoried dimension and only for number or date x fields; the
// pad is the smallest x gap found by _getMinWidthInValues.
if (_categoriedDimensionDefinition() == null && _xFieldDefinition() != null) {
      if (_xFieldDefinition()._field() is _NumberFieldInfo) {
      if (xSite is _XSiteModel xSiteModel) {
      xSiteModel.padding(_getMinWidthInValues());
      }
      }else {
      if (_xFieldDefinition()._field() is _DateFieldInfo) {
      {
      object site = xSite;
      if (site is _XSiteModel xSiteModel) {
      xSiteModel.padding(_getMinWidthInValues());
      }
      }
      }
      }
      }
      }

  public override void _layout()
        {
      new _BarPlotLayout()._layout(this);
  }

  /// <summary>
  /// Aggregate and single definitions give point series, while number and date range definitions
  /// give range series; any other definition returns null.
  /// </summary>
  protected override _CartesianSeries _createSeries(List<object> items, _CartesianValueDefinition valueDefinition, _DetailDimension detailDimension, Group group)
        {
       if (valueDefinition is _AggregateCartesianValueDefinition)
        return new _XyValueSeriesData(this, valueDefinition, detailDimension, items, group);
      if (valueDefinition is _SingleCartesianValueDefinition)
        return new _XyValueSeriesData(this, valueDefinition, detailDimension, items, group);
      if (valueDefinition is _AggregateNumberRangeCartesianValueDefinition)
        return new _XyRangeValueSeriesData(this, valueDefinition, detailDimension, items, group);
      if (valueDefinition is _AggregateDateRangeCartesianValueDefinition)
        return new _XyRangeValueSeriesData(this, valueDefinition, detailDimension, items, group);
  return null;  }

  /// <summary>
  /// The caller's padding is discarded and 0.5 is always passed to the base.
  /// </summary>
  public override ISiteModel _createXSite(List<object> items, double padding = 0)
        {
      return base._createXSite(items, padding: .5);
  }

  public ISiteModel _createXSite(List<object> items)
        {
      return _createXSite(items, 0);
  }

  /// <summary>
  /// Gaps are measured only between consecutive points of the same series, and zero or NaN gaps are
  /// skipped. For example, x values 1, 3 and 4 give gaps 2 and 1, so the result is 1. If no
  /// positive gap exists, for instance when every series has one point, the result is 1.
  /// </summary>
  double _getMinWidthInValues()
        {
    double minWidthInValues = Double.NaN;

    IList<_CartesianSeries> seriesList = _seriesList();
    foreach(var series in seriesList)
        {
    _CartesianPoint previousPoint = null;

    IList<_CartesianPoint> points = series._points();
    foreach(var point in points)
        {
    double currentWidth = Double.NaN;

    if (previousPoint != null) {
      currentWidth = Math.Abs(_getAxisXValue(point.dimension) - _getAxisXValue(previousPoint.dimension));
    }

    if (!Double.IsNaN(currentWidth) && currentWidth > 0) {
      if (Double.IsNaN(minWidthInValues) || minWidthInValues > currentWidth) {
        minWidthInValues = currentWidth;
      }
    }

    previousPoint = point;
    }
    }

    if (Double.IsNaN(minWidthInValues)) {
      return 1;
    }

    return minWidthInValues;
      }

  /// <summary>
  /// Strings and booleans map to the dimension index, as do numbers and dates on an ordinal x site;
  /// otherwise numbers give their value, dates give valueOf(), and any other type gives NaN.
  /// </summary>
  protected double _getAxisXValue(_Dimension dimension)
        {
      MultiType value = dimension._value();

      if (value.IsType<string>()) {
        return dimension._index();
      }else {

      if (value.IsType<Boolean>()) {
        return dimension._index();
      }else {

      if (value.IsType<Double>()) {
        {
      if (xSite.isOrdinal) {
          return dimension._index();
        }else {
          return value.GetValue<Double>();
        }
        }
      }else {

      if (value.IsType<core.DateTime>()) {
        {
      if (xSite.isOrdinal) {
          return dimension._index();
        }else {
          return value.GetValue<core.DateTime>().valueOf();
        }
        }
      }
      }
      }
      }

    return Double.NaN;
      }
  }
}
