/*
 * Bar-specific stacking and percentage layout for cartesian series. Both passes key per-category
 * state by the dimension index and keep positive and negative values in separate accumulators, so
 * positive bars grow upward and negative bars grow downward independently. Point values and range
 * bounds are rewritten in place.
 */
using System;
using System.Collections.Generic;
using DataVisualization.core;
using DataVisualization.models;
using System.Linq;

namespace DataVisualization {

internal class _BarPlotLayout : _CartesianPlotLayout {

  /// <summary>
  /// Sums are accumulated in series order, so each point's stack position depends on the series
  /// before it. Example: values 3 then 2 at one index give the first point previous NaN and value
  /// 3, and the second point previous 3 and value 5.
  /// </summary>
  protected override void _stack(List<_CartesianSeries> seriesList)
        {
   var positiveSum = new Dictionary<double, double>();
    var negativeSum = new Dictionary<double, double>();

    foreach (var series in seriesList)
        {
    foreach (var point in series._points())
        {
      int dimensionIndex = point.dimension._index();

      if (point is _XyValuePointData xyPoint) {
        xyPoint._resetLayout();
        // Filtered points still get their layout reset but add nothing to the sums.
        if (!(xyPoint.filtered > 0)) {
          double value = xyPoint._yValue();
          if (value >= 0) {
            double previousValue = double.NaN;
            if (!positiveSum.ContainsKey(dimensionIndex)) {
              positiveSum[dimensionIndex] = value;
            } else {
              previousValue = positiveSum[dimensionIndex];
              positiveSum[dimensionIndex] += value;
            }
            xyPoint._yPreviousValue(previousValue);
            xyPoint._yValue(positiveSum[dimensionIndex]);
          } else {
            double previousValue = double.NaN;
            if (!negativeSum.ContainsKey(dimensionIndex)) {
              negativeSum[dimensionIndex] = value;
            } else {
              previousValue = negativeSum[dimensionIndex];
              negativeSum[dimensionIndex] += value;
            }

            xyPoint._yPreviousValue(previousValue);
            xyPoint._yValue(negativeSum[dimensionIndex]);
          }
        }
      } else if (point is _XyRangeValuePointData xyRangePoint) {
        xyRangePoint._resetLayout();
        if (!(xyRangePoint.filtered > 0)) {
          double value = double.NaN;
          // Span is upper minus lower, except when both bounds are negative, where it is lower
          // minus upper; such a span is negative and joins the negative stack.
          if (xyRangePoint._yLowerValue() < 0 && xyRangePoint._yUpperValue() < 0) {
            value = xyRangePoint._yLowerValue() - xyRangePoint._yUpperValue();
          } else {
            value = xyRangePoint._yUpperValue() - xyRangePoint._yLowerValue();
          }

          double previousValue = double.NaN;
          if (value >= 0) {
            if (!positiveSum.ContainsKey(dimensionIndex)) {
              // The first range at an index keeps its own lower bound and ends at lower + span.
              // Example: 2..5 stays 2..5 with sum 5, and a following 1..4 (span 3) becomes 5..8.
              positiveSum[dimensionIndex] = xyRangePoint._yLowerValue() + value;
            } else {
              previousValue = positiveSum[dimensionIndex];
              positiveSum[dimensionIndex] += value;
            }

            if (!double.IsNaN(previousValue)) {
              xyRangePoint._yLowerValue(previousValue);
            }
            xyRangePoint._yUpperValue(positiveSum[dimensionIndex]);
          } else {
            if (!negativeSum.ContainsKey(dimensionIndex)) {
              // Negative mirror: -5..-2 (span -3) stays -5..-2 with sum -5, and a following -4..-1
              // becomes -8..-5.
              negativeSum[dimensionIndex] = xyRangePoint._yUpperValue() + value;
            } else {
              previousValue = negativeSum[dimensionIndex];
              negativeSum[dimensionIndex] += value;
            }

            if (!double.IsNaN(previousValue)) {
              xyRangePoint._yUpperValue(previousValue);
            }
            xyRangePoint._yLowerValue(negativeSum[dimensionIndex]);
          }
        }
      }
    }
    }
      }

  /// <summary>
  /// The first pass records, per index, the largest non-negative y and the smallest negative y; the
  /// second pass divides each value by them.
  /// </summary>
  protected override void _percentage(List<_CartesianSeries> seriesList)
        {
    var maxPositiveValues = new Dictionary<double, double>();
    var minNegativeValues = new Dictionary<double, double>();

    foreach (var series in seriesList)
        {
    foreach (var point in series._points())
        {
      double yValue = double.NaN;
      if (point is _XyValuePointData xyPoint) {
        yValue = xyPoint._yValue();
      } else if (point is _XyRangeValuePointData xyRangePoint) {
        // A range is represented by its bound farthest from zero: the minimum when both bounds are
        // negative, otherwise the maximum.
        if (xyRangePoint._yLowerValue() < 0 && xyRangePoint._yUpperValue() < 0) {
          yValue = Math.Min(xyRangePoint._yUpperValue(), xyRangePoint._yLowerValue());
        } else {
          yValue = Math.Max(xyRangePoint._yUpperValue(), xyRangePoint._yLowerValue());
        }
      }

      int dimensionIndex = point.dimension._index();
      if (yValue >= 0) {
        if (!maxPositiveValues.ContainsKey(dimensionIndex)) {
          maxPositiveValues[dimensionIndex] = yValue;
        } else if (maxPositiveValues[dimensionIndex] < yValue) {
          maxPositiveValues[dimensionIndex] = yValue;
        }
      } else {
        if (!minNegativeValues.ContainsKey(dimensionIndex)) {
          minNegativeValues[dimensionIndex] = yValue;
        } else if (minNegativeValues[dimensionIndex] > yValue) {
          minNegativeValues[dimensionIndex] = yValue;
        }
      }
    }
    }
    foreach (var series in seriesList)
        {
    foreach (var point in series._points())
        {
      int dimensionIndex = point.dimension._index();
      if (point is _XyValuePointData xyPoint) {
        if (xyPoint._yValue() >= 0) {
          // Positive values scale into 0..1. Stacked values 3 and 5 become 0.6 and 1.
          xyPoint._yPreviousValue(xyPoint._yPreviousValue() / maxPositiveValues[dimensionIndex]);
          xyPoint._yValue(xyPoint._yValue() / maxPositiveValues[dimensionIndex]);
        } else {
          // Negating before dividing by the negative minimum keeps results negative: -2 and -5
          // with minimum -5 become -0.4 and -1.
          xyPoint._yPreviousValue(-xyPoint._yPreviousValue()/ minNegativeValues[dimensionIndex]);
          xyPoint._yValue(-xyPoint._yValue() / minNegativeValues[dimensionIndex]);
        }
      } else if (point is _XyRangeValuePointData xyRangePoint) {
        if (xyRangePoint._yLowerValue() < 0 && xyRangePoint._yUpperValue() < 0) {
          xyRangePoint._yLowerValue(-xyRangePoint._yLowerValue() / minNegativeValues[dimensionIndex]);
          xyRangePoint._yUpperValue(-xyRangePoint._yUpperValue() / minNegativeValues[dimensionIndex]);
        } else {
          xyRangePoint._yLowerValue(xyRangePoint._yLowerValue() / maxPositiveValues[dimensionIndex]);
          xyRangePoint._yUpperValue(xyRangePoint._yUpperValue() / maxPositiveValues[dimensionIndex]);
        }
      }
    }
    }
      }
    }
  }
