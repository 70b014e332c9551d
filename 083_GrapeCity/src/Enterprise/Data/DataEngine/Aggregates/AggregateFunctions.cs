/*
 * Maps aggregate function kinds to and from their text names. All lists every kind that can be
 * parsed. Lookup is built once from it, keyed by Name and compared without regard to case. Parse
 * returns Empty for anything it does not know.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataEngine.Aggregates
{
    public static class AggregateFunctions
    {
        /// <summary>
        /// Empty is absent from this list, so it can never be produced by a successful lookup. Two
        /// entries with the same name would make ToDictionary throw when the type is initialized.
        /// </summary>
        internal static readonly AggregateFunction[] All = {
                                                               AggregateFunction.Sum, AggregateFunction.Avg,
                                                               AggregateFunction.Max, AggregateFunction.Min,
                                                               AggregateFunction.Count,
                                                               AggregateFunction.CountDistinct,
                                                               AggregateFunction.CountRows,
                                                               AggregateFunction.StDev, AggregateFunction.StDevP,
                                                               AggregateFunction.Var, AggregateFunction.VarP,
                                                               AggregateFunction.First, AggregateFunction.Last,
                                                               AggregateFunction.Aggregate, AggregateFunction.Median,
                                                               AggregateFunction.Mode,
                                                               AggregateFunction.DistinctSum,
                                                               AggregateFunction.AggregateIf,
                                                               AggregateFunction.ToArray
                                                           };

        /// <summary>
        /// Ordinal, case-insensitive keys mean "sum", "SUM" and "Sum" all parse to Sum.
        /// </summary>
        internal static readonly IDictionary<string, AggregateFunction> Lookup =
            All.ToDictionary(f => f.Name(), f => f, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// An unknown name gives Empty instead of throwing. Passing that result to Aggregate.Create
        /// throws ArgumentOutOfRangeException, and a null name makes the dictionary lookup throw
        /// ArgumentNullException.
        /// </summary>
        public static AggregateFunction Parse(string name)
        {
            AggregateFunction result;
            if (Lookup.TryGetValue(name, out result))
                return result;
            return AggregateFunction.Empty; // invalid function for aggregation
        }

        /// <summary>
        /// Returns the canonical text used as the lookup key. Kinds without a case, such as Empty,
        /// give an empty string.
        /// </summary>
        public static string Name(this AggregateFunction f)
        {
            switch (f)
            {
                case AggregateFunction.Sum:
                    return "Sum";
                case AggregateFunction.Avg:
                    return "Avg";
                case AggregateFunction.Max:
                    return "Max";
                case AggregateFunction.Min:
                    return "Min";
                case AggregateFunction.Count:
                    return "Count";
                case AggregateFunction.CountDistinct:
                    return "CountDistinct";
                case AggregateFunction.CountRows:
                    return "CountRows";
                case AggregateFunction.StDev:
                    return "StDev";
                case AggregateFunction.StDevP:
                    return "StDevP";
                case AggregateFunction.Var:
                    return "Var";
                case AggregateFunction.VarP:
                    return "VarP";
                case AggregateFunction.First:
                    return "First";
                case AggregateFunction.Last:
                    return "Last";
                case AggregateFunction.Aggregate:
                    return "Aggregate";
                case AggregateFunction.Median:
                    return "Median";
                case AggregateFunction.Mode:
                    return "Mode";
                case AggregateFunction.DistinctSum:
                    return "DistinctSum";
                case AggregateFunction.AggregateIf:
                    return "AggregateIf";
                case AggregateFunction.ToArray:
                    return "ToArray";
                default:
                    return string.Empty;
            }
        }
    }
}
