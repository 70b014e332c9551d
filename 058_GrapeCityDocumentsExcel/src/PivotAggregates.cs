using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The summary functions of pivot data fields over a field's values (null when there is no
    /// value to summarize), and the show-values-as calculations over the input slots that
    /// PivotLayoutBuilder.GetCalculationInputs builds for each kind.
    /// </summary>
    internal static class PivotAggregates
    {
        public static double? Sum(List<double> values)
        {
            if (values == null || values.Count == 0) return null;
            return values.Sum();
        }

        public static double? Product(List<double> values)
        {
            if (values == null || values.Count == 0) return null;
            double result = 1;
            foreach (double value in values) result *= value;
            return result;
        }

        public static double? Min(List<double> values)
        {
            if (values == null || values.Count == 0) return null;
            return values.Min();
        }

        public static double? Max(List<double> values)
        {
            if (values == null || values.Count == 0) return null;
            return values.Max();
        }

        public static double? Average(List<double> values)
        {
            if (values == null || values.Count == 0) return null;
            return values.Average();
        }

        /// <summary>
        /// The sample variance (n - 1); needs two values.
        /// </summary>
        public static double? Var(List<double> values)
        {
            if (values == null || values.Count < 2) return null;
            return SquaredDeviations(values) / (values.Count - 1);
        }

        /// <summary>
        /// The population variance (n).
        /// </summary>
        public static double? VarP(List<double> values)
        {
            if (values == null || values.Count == 0) return null;
            return SquaredDeviations(values) / values.Count;
        }

        public static double? StdDev(List<double> values)
        {
            double? variance = Var(values);
            return variance.HasValue ? Math.Sqrt(variance.Value) : (double?)null;
        }

        public static double? StdDevP(List<double> values)
        {
            double? variance = VarP(values);
            return variance.HasValue ? Math.Sqrt(variance.Value) : (double?)null;
        }

        private static double SquaredDeviations(List<double> values)
        {
            double mean = values.Average();
            double sum = 0;
            foreach (double value in values) sum += (value - mean) * (value - mean);
            return sum;
        }

        /// <summary>
        /// The show-values-as calculation. Its input slots: [0] the cell value and [1] the total
        /// or base item value it is compared with (DifferenceFrom/PercentDifferenceFrom/PercentOf
        /// also [3]: the cell is the base item); RunningTotal, Index and ranks have their result
        /// in [0]. An error in a slot is the result; a missing value gives an empty cell.
        /// </summary>
        public static Func<object[], object> GetCalculation(PivotFieldCalculation calculation)
        {
            switch (calculation)
            {
                case PivotFieldCalculation.DifferenceFrom:
                    return inputs => IsBaseItem(inputs) ? null : Combine(inputs, (value, total) => value - total);
                case PivotFieldCalculation.PercentDifferenceFrom:
                    return inputs => IsBaseItem(inputs) ? null : Combine(inputs, (value, total) => total == 0 ? (object)CalcError.Div0 : (value - total) / total);
                case PivotFieldCalculation.PercentOf:
                case PivotFieldCalculation.PercentOfRow:
                case PivotFieldCalculation.PercentOfColumn:
                case PivotFieldCalculation.PercentOfTotal:
                case PivotFieldCalculation.PercentOfParent:
                case PivotFieldCalculation.PercentOfParentRow:
                case PivotFieldCalculation.PercentOfParentColumn:
                case PivotFieldCalculation.PercentRunningTotal:
                    return inputs => Combine(inputs, (value, total) => total == 0 ? (object)CalcError.Div0 : value / total);
                default:
                    return inputs => inputs == null || inputs.Length == 0 ? null : inputs[0];
            }
        }

        private static bool IsBaseItem(object[] inputs)
        {
            return inputs != null && inputs.Length > 3 && inputs[3] is bool reverse && reverse;
        }

        private static object Combine(object[] inputs, Func<double, double, object> combine)
        {
            if (inputs == null || inputs.Length < 2) return null;
            if (inputs[0] is CalcError) return inputs[0];
            if (inputs[1] is CalcError) return inputs[1];
            if (inputs[0] == null || inputs[1] == null) return null;
            return combine(Convert.ToDouble(inputs[0]), Convert.ToDouble(inputs[1]));
        }
    }
}
