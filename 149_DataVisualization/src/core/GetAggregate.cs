/*
 * Computes one summary statistic over a list of items, optionally reading each item's value
 * through a binding path first. A single pass gathers four things: the count of non-null values,
 * the min and max of the numbers, and the sum and sum of squares of the numbers and booleans. The
 * requested aggregate is then derived from these totals, and an unknown aggregate type throws.
 */
using System;
using System.Collections.Generic;

namespace DataVisualization.core
{
    static class GetAggregate
    {
        public static double _getAggregate(Aggregate aggType, List<object> items, string binding = "")
        {
            var count = 0;
            var cellCount = 0;
            var sum = 0.0;
            var squareSum = 0.0;
            double? min = null;
            double? max = null;
            var aggMethod = aggType;
            // An empty binding means each item is its own value.
            var bd = binding != "" ? new _Binding(binding) : null;
            // CountOfAll counts every item, nulls included, and never evaluates the binding.
            if (aggMethod == Aggregate.CountOfAll) return items.Count;
            for (var i = 0; i < items.Count; i++)
            {
                object cell = items[i];
                if (bd != null)
                {
                    cell = bd.getValue(cell);
                }
                // Ignore null values
                if (cell != null)
                {
                    // count also includes non-numeric values such as strings, so Count can be
                    // larger than the number of values that feed Sum and Average.
                    count++;
                    if (Utils.isNumber(cell))
                    {
                        var value = Convert.ToDouble(Convert.ChangeType(cell, typeof(double)));
                        if (min == null || value < min && min != null)
                            min = value;
                        if (max == null || value > max && max != null)
                            max = value;
                        if (Utils.isNumber(cell) && !double.IsNaN(value))
                        {
                            cellCount++;
                            sum += value;
                            squareSum += value * value;
                        }
                    }
                    else if (cell.GetType() == typeof(Boolean))
                    {
                        // A boolean counts as 1 or 0 toward Sum, Average and the variances, but it
                        // never affects Min or Max.
                        bool bValue = (Boolean)cell;
                        cellCount++;
                        if (bValue)
                        {
                            sum++;
                            squareSum++;
                        }
                    }
                }
            }
            // With no numeric or boolean values the average is 0, not NaN.
            var avg = cellCount == 0 ? 0 : sum / cellCount;
            switch (aggType)
            {
                case Aggregate.Average:
                    return avg;
                case Aggregate.Count:
                    return count;
                case Aggregate.Max:
                    // Min, Max and Range return NaN when no number was seen.
                    return max == null ? double.NaN : max.Value;
                case Aggregate.Min:
                    return min == null ? double.NaN : min.Value;
                case Aggregate.Range:
                    return max == null || min == null ? double.NaN : max.Value - min.Value;
                case Aggregate.Sum:
                    return sum;
                case Aggregate.PopulationVariance:
                    // Variance is the mean of the squares minus the square of the mean. For the
                    // values 2 and 4: avg is 3 and squareSum is 20, so the population variance is
                    // 20 / 2 - 9 = 1, and the sample variance below scales it by 2 / 1 to get 2.
                    // Fewer than two values give 0.
                    return cellCount > 1 ? squareSum / cellCount - avg * avg : 0;
                case Aggregate.PopulationStandardDeviation:
                    return cellCount > 1 ? Math.Sqrt(squareSum / cellCount - avg * avg) : 0;
                case Aggregate.Variance:
                    return cellCount > 1 ? (squareSum / cellCount - avg * avg) * cellCount / (cellCount - 1) : 0;
                case Aggregate.StandardDeviation:
                    return cellCount > 1 ? Math.Sqrt((squareSum / cellCount - avg * avg) * cellCount / (cellCount - 1)) : 0;
                default:
                    throw new System.Exception("Invalid aggregate type.");
            }
        }
    }
}
