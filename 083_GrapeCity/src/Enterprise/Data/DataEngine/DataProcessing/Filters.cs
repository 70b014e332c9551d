/*
 * Builds filter functions that narrow a sequence of members, usually single-record execution
 * contexts, by compiled filter definitions. Each definition compiles its expression and its value
 * expressions into one evaluator, and the operator picks either a comparison predicate or a
 * top/bottom ranking filter. Several definitions are chained so each one narrows the output of the
 * previous one. A region that filters one data set against a different parent data set, using only
 * single-value Equal filters, gets a lazily built hash index of the child records instead of a
 * per-record comparison.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;
	using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
	using GrapeCity.Enterprise.Data.DataEngine.Extensions;
	using GrapeCity.Enterprise.Data.VisualBasicReplacement;
	

	/// <summary>
	/// Provides functionality to evaluate execution context's filters.
	/// </summary>
	internal static class Filters
	{
		#region Execution Context Related (applied to record set)

		/// <summary>
		/// Wraps each record in its own single-record context so expressions are evaluated per
		/// record. It then rebuilds a record set from the first record of each surviving context. A
		/// null filter returns the input unchanged.
		/// </summary>
		public static ExecutionContext Apply( ExecutionContext data, FilterFn<ExecutionContext> filter)
		{
			if( filter == null)
				return data;
			
			var members = filter( data.Data.Records.Select( rec => data.MakeContext( new RecordSet( new [] { rec }))));

			return data.MakeContext( new RecordSet( members.Select( m => m.Data.Records.First())));
		}

		/// <summary>
		/// Returns null rather than Empty when there are no filters, and Apply treats null as a
		/// pass-through. Validate throws on aggregate functions before anything is compiled, and
		/// differing parent and child data sets are routed to the indexed path.
		/// </summary>
		public static FilterFn<ExecutionContext> MakeRegionFilter( Def.Region def, Def.DataSet dataSet = null, Def.DataSet parentDataSet = null)
		{
			if( def == null || def.Filters == null || def.Filters.Length == 0)
				return null;

			Validate( def.Filters, Scope.DataRegion);

			if( parentDataSet != null && dataSet != null && parentDataSet != dataSet)
				return MakeIndexedFilter( def, dataSet, parentDataSet);

			return Make<ExecutionContext>(
				def.Filters,
				f => MakeFieldsFn( f, Def.Content.Empty, dataSet));
		}

		public static FilterFn<ExecutionContext> MakeGroupFilter( Def.Group def, Def.Content content, Def.DataSet dataSet = null)
		{
			if( def == null || def.Filters.Length == 0)
				return Empty;

			return MakeGroupFilter( def.Filters, content, dataSet);
		}
		
		public static FilterFn<ExecutionContext> MakeGroupFilter( Def.Filter[] filter, Def.Content content, Def.DataSet dataSet = null)
		{
			if( filter == null || filter.Length == 0)
				return Empty;
			
			return Make<ExecutionContext>(
				filter,
				f => MakeFieldsFn( f, content, dataSet));
		}
		
		/// <summary>
		/// Identity filter meaning "no filtering". Being generic, it converts to FilterFn&lt;T&gt;
		/// for any T.
		/// </summary>
		public static IEnumerable<T> Empty<T>( IEnumerable<T> members)
		{
			return members;
		}

		/// <summary>
		/// Each expression is compiled only once, against the data set's compile context. The
		/// returned function evaluates them in order, giving one Variant per expression for the
		/// given scope.
		/// </summary>
		public static EvalFn<ExecutionContext> MakeFieldsFn( ExpressionInfo[] fields, Def.Content content, Def.DataSet dataSet)
		{
			var cc = EvalEx.MakeCompileContext( dataSet);
			var fns = fields.Select( f => Eval.Compile( f, cc)).ToArray();

			return ctx => fns.Select( fn => fn( ctx)).ToArray();
		}

		#endregion

		#region Filters

		/// <summary>
		/// Filter code relies on the position of each result: index 0 is the filtered expression
		/// and later items are the filter values.
		/// </summary>
		public delegate Variant[] EvalFn<T>( T scope);

		/// <summary>
		/// Multiple filters are chained through Aggregate, so for filters A and B on members m the
		/// result is B(A(m)). They act as a logical AND, applied in declaration order.
		/// </summary>
		public static FilterFn<T> Make<T>( Def.Filter[] filters, Func<ExpressionInfo[], EvalFn<T>> compile, Func<ExpressionInfo[], EvalFn<T>> compileRight = null)
		{
			if( filters == null || filters.Length == 0)
				return Empty;

			if( filters.Length == 1)
				return Make( filters[0], compile, compileRight);

			var fns = filters.Select( filter => Make<T>( filter, compile, compileRight)).ToArray();

			return members => fns.Aggregate( members, ( current, fn) => fn( current));
		}

		/// <summary>
		/// compileRight lets the values be evaluated in another scope, such as the parent context
		/// in the indexed fallback. The combined args array is [expression value, value1, value2,
		/// ...].
		/// </summary>
		private static FilterFn<T> Make<T>( Def.Filter filter, Func<ExpressionInfo[], EvalFn<T>> compileLeft, Func<ExpressionInfo[], EvalFn<T>> compileRight)
		{
			if (compileRight == null)
				compileRight = compileLeft;

			var evalLeft = compileLeft( new[] { filter.Expression });
			var evalRight = compileRight( filter.Values);
			
			EvalFn<T> eval = ctx => evalLeft( ctx).Concat( evalRight( ctx)).ToArray();

			return Safe( Make( filter.Op, eval));
		}

		/// <summary>
		/// Only exceptions thrown while fn runs become an empty sequence. The comparison filters
		/// return a deferred query, so their per-member evaluation runs later, when the result is
		/// enumerated.
		/// </summary>
		private static FilterFn<T> Safe<T>( FilterFn<T> fn)
		{
			return members =>
			{
				try
				{
					return fn( members);
				}
				catch
				{// Catch all exceptions here.
					return Enumerable.Empty<T>();
				}
			};
		}
		
		/// <summary>
		/// An unknown operator throws here at build time, before Safe wraps the result. The
		/// comparison operators keep matching members in their input order, and the ranking
		/// operators pass a percent flag to the capacity filter.
		/// </summary>
		private static FilterFn<T> Make<T>( Def.FilterOperator op, EvalFn<T> eval)
		{
			switch( op)
			{
			case Def.FilterOperator.Equal:
			case Def.FilterOperator.Like:
			case Def.FilterOperator.NotEqual:
			case Def.FilterOperator.GreaterThan:
			case Def.FilterOperator.GreaterThanOrEqual:
			case Def.FilterOperator.LessThan:
			case Def.FilterOperator.LessThanOrEqual:
			case Def.FilterOperator.In:
			case Def.FilterOperator.Between:
			case Def.FilterOperator.NotBetween:
			case Def.FilterOperator.NotLike:
			case Def.FilterOperator.BetweenExclusive:
				var predicate = Safe( MakePredicate( op));

				return members => from member in members
								  let args = eval( member)
								  where predicate( args)
								  select member;
				
			case Def.FilterOperator.TopN:
				return members => TopN( members, eval, false);
			case Def.FilterOperator.BottomN:
				return members => BottomN( members, eval, false);
			case Def.FilterOperator.TopPercent:
				return members => TopN( members, eval, true);
			case Def.FilterOperator.BottomPercent:
				return members => BottomN( members, eval, true);
				
			default:
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// A predicate that throws, for example when comparing incompatible values, counts as not
		/// matching, so that member is dropped.
		/// </summary>
		private static Func<Variant[], bool> Safe( Func<Variant[], bool> fn)
		{
			return args =>
			{
				try
				{
					return fn( args);
				}
				catch( Exception )
				{
					return false;
				}
			};
		}
		
		/// <summary>
		/// args[0] is the filtered value, and args[1] and args[2] are the filter values.
		/// </summary>
		private static Func<Variant[], bool> MakePredicate( Def.FilterOperator op)
		{
			switch( op)
			{
			case Def.FilterOperator.Equal:
				return args => args[0] == args[1];
			case Def.FilterOperator.NotEqual:
				// Unlike the other operators, a failed comparison here returns true, so the member
				// is kept instead of dropped.
				return args =>
					{
						try
						{
							return args[0] != args[1];
						}
						catch
						{
							return true;
						}
					};
			case Def.FilterOperator.GreaterThan:
				return args => args[0] > args[1];
			case Def.FilterOperator.GreaterThanOrEqual:
				return args => args[0] >= args[1];
			case Def.FilterOperator.LessThan:
				return args => args[0] < args[1];
			case Def.FilterOperator.LessThanOrEqual:
				return args => args[0] <= args[1];
			case Def.FilterOperator.Like:
				// StrLike pattern matching on the string forms, with text comparison.
				return args => StringType.StrLike( args[0].ToString(), args[1].ToString(), CompareMethod.Text);
			case Def.FilterOperator.NotLike:
				return args => !StringType.StrLike( args[0].ToString(), args[1].ToString(), CompareMethod.Text);
			case Def.FilterOperator.In:
				// Every value after args[0] is flattened, so a value holding a collection
				// contributes each of its elements as a candidate; a failed element comparison
				// simply doesn't match.
				return args => Flatten( args.Skip( 1)).Any( t =>
				{
					try
					{
						return t == args[0];
					}
					catch
					{
						return false;
					}
				});
			case Def.FilterOperator.Between:
				// Inclusive at both ends. With val 5 and bounds 5 and 10, Between is true but
				// BetweenExclusive is false.
				return args =>
				{
					var val = args[0];
					return val >= args[1] && val <= args[2];
				};
			case Def.FilterOperator.NotBetween:
				return args =>
				{
					var val = args[0];
					// The exact complement of Between, true when val is below args[1] or above
					// args[2].
					return !( val >= args[1]) || !( val <= args[2]);
				};
			case Def.FilterOperator.BetweenExclusive:
				return args =>
				{
					var val = args[0];
					return val > args[1] && val < args[2];
				};
			default:
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Object-typed variants whose object is IEnumerable are expanded into one variant per
		/// element, and other values pass through as themselves. For example, values [1, {2,3}]
		/// become [1,2,3].
		/// </summary>
		private static IEnumerable<Variant> Flatten( this IEnumerable<Variant> values)
		{
			return ( from v in values 
				     select new { v, seq = v.Type == VariantType.Object ? v.ToObject() as IEnumerable : null } into a
				     let vals = a.seq == null ? new[] { a.v } : a.seq.Cast<object>().Select(Variant.FromObject)
				     select new { a, vals }).SelectMany( a => a.vals, ( a, t) => t);
		}

		#region Top/Bottom filters

		private static IEnumerable<T> TopN<T>( this IEnumerable<T> set, EvalFn<T> selector, bool percent)
		{
			return CapacityFilter( set, selector, true, percent);
		}

		private static IEnumerable<T> BottomN<T>( this IEnumerable<T> set, EvalFn<T> selector, bool percent)
		{
			return CapacityFilter( set, selector, false, percent);
		}

		/// <summary>
		/// Keeps the N members with the highest (top) or lowest values in a sorted list and drops
		/// the worst entry whenever the count goes past N. N is read from args[1] of the first
		/// member only, N &lt;= 0 yields an empty result, and the survivors are returned in their
		/// original input order.
		/// </summary>
		private static IEnumerable<T> CapacityFilter<T>( this IEnumerable<T> set, EvalFn<T> selector, bool top, bool percent)
		{
			// The comparer never returns 0, so members with equal values become separate keys
			// instead of throwing as duplicate keys.
			var capacity = new SortedList<Variant, OrderedItem<T>>( top ? VariantComparer.Descending : VariantComparer.Ascending);

			var order = 0;
			long topN = 0;
			var cond = true;
			long numOfRows = 0;

			if( percent)
			{
				// Percent mode has to know the row count first, so it materializes the set once
				// and enumerates the list afterwards.
				var source = set.ToList();
				numOfRows = source.Count;
				set = source;
			}
			
			foreach( var member in set)
			{
				var args = selector( member);

				if (cond)
				{
					if (percent)
					{
						// 25 percent of 10 rows gives 2.5, which Convert.ToInt64 rounds to 2.
						topN = Convert.ToInt64(((decimal) args[1])*numOfRows/100);
					}
					else
					{
						topN = (long) args[1];
					}
					if (topN <= 0) return Enumerable.Empty<T>();

					cond = false;
				}

				var value = args[0];

				capacity.Add(value, new OrderedItem<T>(order++, member));

				// The last entry is the worst under the comparer's order (lowest for top, highest
				// for bottom).
				if (capacity.Count > topN)
					capacity.RemoveAt(capacity.Count - 1);
			}

			return from val in capacity.Values.OrderBy( it => it.Index) select val.Item;
		}

		#endregion

		#region Indexed fields

		/// <summary>
		/// The index path applies only when every filter is Equal with exactly one value. Filter
		/// expressions are evaluated in the child data set and value expressions in the parent data
		/// set. Any other shape falls back to the general path, with the values evaluated in each
		/// member's ParentQueryContext.
		/// </summary>
		private static FilterFn<ExecutionContext> MakeIndexedFilter( Def.Region def, Def.DataSet dataSet, Def.DataSet parentDataSet)
		{
			bool valid = def.Filters.Any() && def.Filters.All( x => x.Op == Def.FilterOperator.Equal && x.Values.Length == 1);
			if (valid)
			{
				var fieldsExpr = def.Filters.Select( x => x.Expression).ToArray();
				EvalFn<ExecutionContext> fieldsFns = MakeFieldsFn( fieldsExpr, Def.Content.Empty, dataSet);
				var valueExprs = def.Filters.Select( x => x.Values[0]).ToArray();
				EvalFn<ExecutionContext> valueExprsFns = MakeFieldsFn( valueExprs, Def.Content.Empty, parentDataSet);

				// A one-element array acts as a mutable slot captured by the lambda, so the index
				// is built once and shared by every later call.
				var mem = new Dictionary<Variant[], List<ExecutionContext>>[1];

				return members =>
				{
					// The index comes from the members of the first call, and later calls reuse it
					// whatever members they pass.
					var index = mem[0] ?? (mem[0] = CreateIndex( members, fieldsFns));

					// An empty index comes from an empty first call, and returning here keeps
					// members.First() below from being reached.
					if( index.Count == 0 )
						return Enumerable.Empty<ExecutionContext>();

					var parentContext = members.First().ParentQueryContext;
					var key = valueExprsFns( parentContext);
					List<ExecutionContext> bucket;
					// Lookup compares key arrays element-wise through ArrayComparer.
					if (index.TryGetValue( key, out bucket))
						return bucket;

					return Enumerable.Empty<ExecutionContext>();
				};
			}

			return Make<ExecutionContext>( def.Filters,
						f => MakeFieldsFn( f, Def.Content.Empty, dataSet),
						f =>
						{
							var fns = MakeFieldsFn( f, Def.Content.Empty, parentDataSet);
							return scope => fns( scope.ParentQueryContext);
						});
		}

		/// <summary>
		/// Groups members by their evaluated key arrays, keeping input order within each bucket.
		/// </summary>
		private static Dictionary<Variant[], List<ExecutionContext>> CreateIndex( IEnumerable<ExecutionContext> members, EvalFn<ExecutionContext> indexExprs)
		{
			var index = new Dictionary<Variant[], List<ExecutionContext>>( new ArrayComparer<Variant>());
			
			foreach( var ctx in members)
			{
				var indexVal = indexExprs( ctx);
				List<ExecutionContext> bucket;
				if( index.TryGetValue( indexVal, out bucket))
					bucket.Add( ctx);
				else
					index.Add( indexVal, new List<ExecutionContext> {ctx});
			}

			return index;
		}
		#endregion
		#endregion

		#region Common
		/// <summary>
		/// DataSet and DataRegion share the aggregate check, and the message names which one
		/// failed. Any other scope throws ArgumentOutOfRangeException.
		/// </summary>
		public static void Validate( IEnumerable<Def.Filter> filters, Scope scope)
		{
			switch( scope)
			{
			case Scope.DataSet:
			case Scope.DataRegion:
				if( filters.Any( f => f.IsInvalidForRegion()))
					throw new InvalidDefinitionException( string.Format( "Aggregate functions cannot be used in {0} filters.", scope == Scope.DataSet ? "data set" : "data region"));
				break;
			case Scope.Group:
				if( filters.Any( f => f.IsInvalidForGroup()))
					throw new InvalidDefinitionException( "Invalid expressions used in group filters.");
				break;
			default:
				throw new ArgumentOutOfRangeException( "scope");
			}
		}
		#endregion

		#region Supporting types

		public enum Scope
		{
			DataSet,
			DataRegion,
			Group
		}

		class VariantComparer : IComparer<Variant>
		{
			readonly bool _descending;

			VariantComparer( bool descending)
			{
				_descending = descending;
			}
			
			public int Compare( Variant x, Variant y)
			{
				// Equal values compare as -1 rather than 0, so a SortedList never sees them as
				// duplicate keys. Descending order only flips the sign.
				var res = x.CompareTo( y);

				if( res == 0)
					return -1;

				return _descending ? ( res > 0 ? -1 : 1) : res;
			}

			public static readonly IComparer<Variant> Ascending = new VariantComparer( false);
			public static readonly IComparer<Variant> Descending = new VariantComparer( true);
		}

		class ArrayComparer<T> : IEqualityComparer<T[]>
		{
			public bool Equals( T[] x, T[] y)
			{
				return x.SequenceEqual( y);
			}

			/// <summary>
			/// Only the first three elements feed the hash, so longer arrays that differ only later
			/// collide, though Equals still compares the full sequences.
			/// </summary>
			public int GetHashCode( T[] obj)
			{
				// This aux function is used only in indexes, in almost all cases it will be called with a single-element array.
				if( obj.Length == 0)
					return 0;
				if( obj.Length == 1)
					return obj[0].GetHashCode();
				if( obj.Length == 2)
					return obj[0].GetHashCode() ^ obj[1].GetHashCode();
				return obj[0].GetHashCode() ^ obj[1].GetHashCode() ^ obj[2].GetHashCode();
			}
			
		}
		#endregion
	}
}
