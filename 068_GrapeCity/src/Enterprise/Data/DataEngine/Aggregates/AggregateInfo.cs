/*
 * Describes one aggregate call as an immutable value made of its function, argument expressions,
 * scope and recursion flag. Equality and hashing compare content rather than references, and
 * ToString rebuilds call text from the same fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data;


namespace GrapeCity.Enterprise.Data.DataEngine.Aggregates
{
	using GrapeCity.Enterprise.Data.Expressions;

	public sealed class AggregateInfo
	{
		internal static AggregateInfo First(ExpressionInfo expr) => 
            new AggregateInfo(AggregateFunction.First, new[] {expr});

		internal static AggregateInfo Last(ExpressionInfo expr) => 
            new AggregateInfo(AggregateFunction.Last, new[] { expr });

		internal AggregateInfo(AggregateFunction func, IEnumerable<ExpressionInfo> args, string scopeName = null, bool isNothingScope = false, bool isRecursive = false)
		{
			Func = func;
			// ToArray builds a new array, so later changes to the source sequence do not reach
			// Arguments; a null scope becomes empty.
			Arguments = args.ToArray();
			IsNothingScope = isNothingScope;
			ScopeName = scopeName ?? string.Empty;
			IsRecursive = isRecursive;
		}

		public AggregateFunction Func { get; private set; }

		public ExpressionInfo[] Arguments { get; private set; }

		public string ScopeName { get; private set; }

		public bool IsNothingScope { get; private set; }

		public bool IsRecursive { get; private set; }

		/// <summary>
		/// True for an explicit Nothing scope or a named scope; an empty name without the Nothing
		/// flag means no scope was given.
		/// </summary>
		public bool IsScopeSpecified => IsNothingScope || !string.IsNullOrEmpty(ScopeName);

	    public override string ToString()
	    {
	        var args = string.Join(",", Arguments.Select(t => t.Expression).ToArray());
	        // E.g. Count over argument text A with a Nothing scope prints =Count(A,Nothing).
	        var scope = IsScopeSpecified ? (IsNothingScope ? ",Nothing" : "," + ScopeName) : string.Empty;
	        var recursive = IsRecursive ? ",Recursive" : string.Empty;
	        return $"={AggregateFunctions.Name(Func)}({args}{scope}{recursive})";
	    }

		private static bool AreEqual(AggregateInfo a, AggregateInfo b)
		{
			if (ReferenceEquals(a, null))
				return ReferenceEquals(b, null);
			if (ReferenceEquals(b, null))
				return false;
			// Scope names compare ordinally and case-sensitively, so G and g differ.
			return a.Func == b.Func
				&& a.IsRecursive == b.IsRecursive
				&& a.IsNothingScope == b.IsNothingScope
				&& string.Equals(a.ScopeName, b.ScopeName)
				&& EqualityImp.ArrEq(a.Arguments, b.Arguments);
		}

		public static bool operator ==(AggregateInfo a, AggregateInfo b) => AreEqual(a, b);
		public static bool operator !=(AggregateInfo a, AggregateInfo b) => !AreEqual(a, b);

		public bool Equals(AggregateInfo peer) => AreEqual(this, peer);
		public override bool Equals(object obj) => obj is AggregateInfo && Equals((AggregateInfo)obj);

		public override int GetHashCode()
		{
			// Scope fields are left out of the hash, which only adds collisions; XOR of argument
			// hashes ignores argument order.
			return Func.GetHashCode()
				^ (IsRecursive ? 1 : 0)
				^ Arguments.Length
				^ (Arguments.Aggregate(0, (a, c) => a ^ (c != null ? c.GetHashCode() : 0)));
		}
	}
}
