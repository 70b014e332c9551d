/*
 * Describes one aggregate call: its function, its value arguments, its scope and whether it is
 * recursive. Properties are set only by the constructor. Equality compares all five parts, with
 * arguments compared through EqualityImp.ArrEq. ToString rebuilds the call as expression text.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.Aggregates
{
	using System;
	using System.Linq;
	using EX = Expressions;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;

	public sealed class AggregateInfo
	{
		internal static AggregateInfo
		First(EX.ExpressionInfo expr)
		{
			return new AggregateInfo(
				AggregateFunction.First,
				new[] { expr },
				null);
		}

		internal static AggregateInfo
		Last(EX.ExpressionInfo expr)
		{
			return new AggregateInfo(
				AggregateFunction.Last,
				new[] { expr },
				null);
		}

		internal
		AggregateInfo(
			AggregateFunction func,
			System.Collections.Generic.IEnumerable<EX.ExpressionInfo> args,
			string scopeName = null,
			bool isNothingScope = false,
			bool isRecursive = false
		)
		{
			Func = func;
			// ToArray copies the sequence, so later changes to the caller's array do not affect
			// this instance.
			Arguments = args.ToArray();
			IsNothingScope = isNothingScope;
			// A null scope becomes empty, so ScopeName is never null for comparison or formatting.
			ScopeName = scopeName ?? string.Empty;
			IsRecursive = isRecursive;
		}

		public AggregateFunction Func { get; private set; }
		public EX.ExpressionInfo[] Arguments { get; private set; }
		public string ScopeName { get; private set; }
		public bool IsNothingScope { get; private set; }
		public bool IsRecursive { get; private set; }

		/// <summary>
		/// A scope counts as given when it is Nothing or has a name; an empty name without Nothing
		/// means none.
		/// </summary>
		public bool IsScopeSpecified
			=> IsNothingScope || !string.IsNullOrEmpty(ScopeName);

		public override string ToString()
		{
			var argSpec = string.Join(",", Arguments.Select(t => t.Expression).ToArray());
			// For example, Sum over x with scope G and Recursive formats as =Sum(x,G,Recursive),
			// and a Nothing scope gives =Sum(x,Nothing); scope names are not quoted.
			var scopeSpec
				= IsScopeSpecified
				? (IsNothingScope ? ",Nothing" : "," + ScopeName)
				: string.Empty;
			var recursiveSpec = IsRecursive ? ",Recursive" : string.Empty;

			return string.Format(
				"={0}({1}{2}{3})",
				(object)Func.Name(),
				argSpec,
				scopeSpec,
				recursiveSpec);
		}

		static bool
		AreEqual(AggregateInfo a, AggregateInfo b)
		{
			if (ReferenceEquals(a, null))
				return ReferenceEquals(b, null);
			if (ReferenceEquals(b, null))
				return false;
			return
				a.Func == b.Func
				&& a.IsRecursive == b.IsRecursive
				&& a.IsNothingScope == b.IsNothingScope
				&& string.Equals(a.ScopeName, b.ScopeName)
				&& EqualityImp.ArrEq(a.Arguments, b.Arguments)
				;
		}

		public static bool operator ==(AggregateInfo a, AggregateInfo b) => AreEqual(a, b);
		public static bool operator !=(AggregateInfo a, AggregateInfo b) => !AreEqual(a, b);
		public bool Equals(AggregateInfo peer) => AreEqual(this, peer);
		public override bool Equals(object obj) => (obj is AggregateInfo) && Equals((AggregateInfo)obj);

		/// <summary>
		/// The scope name and IsNothingScope are not mixed in, so descriptions that differ only in
		/// scope hash alike. The XOR fold does not depend on argument order.
		/// </summary>
		public override int GetHashCode()
		{
			return
				Func.GetHashCode()
				^ (IsRecursive ? 1 : 0)
				^ Arguments.Length
				^ Arguments.Aggregate(0, (a, c) => a ^ (c != null ? c.GetHashCode() : 0))
				;
		}
	}
}
