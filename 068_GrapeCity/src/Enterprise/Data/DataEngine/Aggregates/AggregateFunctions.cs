/*
 * Holds the aggregate functions the engine recognizes and converts between each one and its name.
 * Lookup is built once from All by calling Name on each entry, with case-insensitive keys, and
 * Parse reads Lookup. So "sum", "SUM" and "Sum" all yield AggregateFunction.Sum, while an
 * unrecognized name yields AggregateFunction.Empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataEngine.Aggregates
{
	public static class AggregateFunctions
	{
		/// <summary>
		/// Only values listed here reach Lookup, so a function missing from this array cannot be
		/// parsed even if Name has a case for it.
		/// </summary>
		internal static readonly AggregateFunction[] All = {
			AggregateFunction.Sum,
			AggregateFunction.Avg,
			AggregateFunction.Max,
			AggregateFunction.Min,
			AggregateFunction.Count,
			AggregateFunction.CountDistinct,
			AggregateFunction.CountRows,
			AggregateFunction.StDev,
			AggregateFunction.StDevP,
			AggregateFunction.Var,
			AggregateFunction.VarP,
			AggregateFunction.First,
			AggregateFunction.Last,
			AggregateFunction.Aggregate,
			AggregateFunction.Median,
			AggregateFunction.Mode,
			AggregateFunction.DistinctSum,
			AggregateFunction.AggregateIf,
			AggregateFunction.ToArray
		};


		/// <summary>
		/// ToDictionary throws on duplicate keys, so every entry in All needs a distinct case in
		/// Name; two entries that both fall through to the empty string would make type
		/// initialization fail.
		/// </summary>
		internal static readonly IDictionary<string, AggregateFunction> Lookup = All.ToDictionary(f => f.Name(), f => f, StringComparer.OrdinalIgnoreCase);

		public static AggregateFunction Parse(string name)
		{
			// A null name throws ArgumentNullException from the dictionary rather than returning
			// Empty.
			return Lookup.TryGetValue(name, out var result) ? result : AggregateFunction.Empty;
		}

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
            }
            // Values without a case, such as Empty, give an empty string instead of throwing.
            return string.Empty;
	    }
	}
}
