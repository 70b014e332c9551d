/*
 * Holds the set of recognized aggregate functions and converts between enum values and their
 * names. Name gives each value's spelling, Lookup is built from All using those names with
 * case-insensitive matching, and Parse turns unknown names into Empty.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.Aggregates
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Linq;
	using EX = Expressions;

	public static class AggregateFunctions
	{
		internal static readonly AggregateFunction[] All
			= new[]
			{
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
		/// ToDictionary throws during type initialization if two entries in All share a name, so a
		/// new function needs a unique spelling both here and in Name.
		/// </summary>
		internal static readonly IDictionary<string, AggregateFunction>
			Lookup = All.ToDictionary(
				f => f.Name(),
				f => f,
				StringComparer.OrdinalIgnoreCase);

		public static AggregateFunction Parse(string name)
		{
			// TryGetValue throws on a null key, so name must not be null; "avg" and "AVG" both
			// resolve to Avg.
			if (!Lookup.TryGetValue(name, out var fn))
				return AggregateFunction.Empty;
			return fn;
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

			// Values not listed, such as Empty, get an empty string, and Parse never maps that
			// back because every Lookup key is a non-empty name.
			return string.Empty;
		}
	}
}
