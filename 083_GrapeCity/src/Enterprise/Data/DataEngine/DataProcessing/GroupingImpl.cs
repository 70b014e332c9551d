/*
 * Builds functions that split a context's records into child contexts, one per group. With no
 * group definition the context is returned unchanged. With no group expressions, the records
 * either stay together in one context or each record gets its own context. Otherwise the group
 * expressions are compiled once and evaluated for each record, and records with equal key values
 * share a context; keys from several expressions are wrapped in MultiKey.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using Context = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval.Context;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	internal static class GroupingImpl
	{
		private class MultiKey : System.IEquatable<MultiKey>
		{
			public readonly Variant[] Values;

			public MultiKey(Variant[] values)
			{
				Values = values;
			}

			public bool Equals(MultiKey other)
			{
				if (other == null)
					return false;

				if (ReferenceEquals(this, other))
					return true;

				if (other.Values.Length != Values.Length)
					return false;

				// Keys are equal only when every position holds equal values.
				return !Values.Where((t, i) => !Equals(t, other.Values[i])).Any();
			}

			public override bool Equals(object obj)
			{
				return Equals(obj as MultiKey);
			}

			public override int GetHashCode()
			{
				// XOR does not depend on order, so keys (a,b) and (b,a) hash alike, but Equals
				// still tells them apart.
				var hash = Values.Length;
				for (var i = 0; i < Values.Length; i++)
					hash ^= Values[i].GetHashCode();
				return hash;
			}
		}

		public static GroupFunc MakeFn(Def.DataSet dataSet, Def.Group def, bool handleEmptyGroups = false)
		{
			if (def == null)
				return ctx => new[] {ctx};
			if (def.GroupExpressions.Length == 0)
			{
				if (handleEmptyGroups)
					return ctx => new List<ExecutionContext> {ctx.MakeContext(new RecordSet(ctx.Data.Records), null)};
				return ctx => ctx.Data.Records.Select(r => ctx.MakeContext(new RecordSet(new[] {r}), null));
			}

			var cc = EvalEx.MakeCompileContext(dataSet);
			var fields = def.GroupExpressions.Select(e => Eval.Compile(e, cc)).ToArray();
			// Row numbers start at 1 for each call of the returned function.
			var rowNumber = 1;
			return ctx =>
			{
				return ctx.Data.Records
					.Select((t, i) => new {R = t, V = new Context(t, ctx.ExpressionContext, null, rowNumber + i)})
					.Select(t => new {t.R, Vals = fields.Select(fn => fn(t.V)).ToArray()})
					.GroupBy(t => t.Vals.Length == 1 ? t.Vals[0].ToObject() : new MultiKey(t.Vals))
					.Select(t => new {K = t.Key, RR = t.Select(i => i.R)})
					.Select(t => ctx.MakeContext(new RecordSet(t.RR), null));
			};
		}
	}
}
