/*
 * Builds the function that splits an execution context's records into child contexts, one per
 * group. With no group definition, the context is returned as is. With no group expressions, each
 * record becomes its own context, or all records form one context when empty groups are handled.
 * Otherwise the group expressions are compiled once against the data set and evaluated per record,
 * and records with equal keys share a child context.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;

    internal static class GroupingImpl
    {
        public static GroupFunc MakeFn(Definitions.DataSet dataSet, Definitions.Group def, bool handleEmptyGroups = false)
        {
            if (def == null)
            {
                return new GroupFunc(t => new ExecutionContext[] { t });
            }

            if (def.GroupExpressions.Length == 0)
            {
                if (handleEmptyGroups)
                {
                    return new GroupFunc(ctx =>
                        new List<ExecutionContext> { ctx.MakeContext(new RecordSet(ctx.Data.Records), null) });
                }
                return new GroupFunc(ctx =>
                    from r in ctx.Data.Records
                    select ctx.MakeContext(new RecordSet(new[] { r }), null));
            }

            Eval.CompileContext cc = EvalEx.MakeCompileContext(dataSet);
            // Compiled here, outside the returned delegate, so every call of the delegate reuses
            // them.
            Eval.EvalFn[] fields = def.GroupExpressions.Select(e => Eval.Compile(e, cc)).ToArray();

            // Row numbers start at 1 for each context.
            int rowNumber = 1;
            return new GroupFunc(ctx =>
            {
                var withContexts = ctx.Data.Records.Select((r, i) => new
                {
                    record = r,
                    context = new Eval.Context(r, ctx.ExpressionContext, null, rowNumber + i)
                });

                var withVals = withContexts.Select(x => new
                {
                    x.record,
                    vals = fields.Select(fn => fn.Invoke(x.context)).ToArray()
                });

                var keyed = withVals.Select(x => new
                {
                    x.record,
                    vals = x.vals,
                    key = x.vals.Length == 1 ? (object)x.vals[0].ToObject() : (object)new MultiKey(x.vals)
                });

                // GroupBy yields groups in the order their keys first appear in the records.
                var groups = keyed.GroupBy(t => t.key, t => t.record);
                return groups.Select(g => ctx.MakeContext(new RecordSet(g), null));
            });
        }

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
                {
                    return false;
                }
                if (ReferenceEquals(this, other))
                {
                    return true;
                }
                if (other.Values.Length != Values.Length)
                {
                    return false;
                }
                // Keys are equal only if every position holds equal values by object.Equals.
                return !Values.Where((t, i) => !object.Equals(t, other.Values[i])).Any();
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as MultiKey);
            }

            public override int GetHashCode()
            {
                // XOR ignores order, so values (a, b) and (b, a) hash alike, but Equals still
                // tells them apart.
                int hash = Values.Length;
                for (int i = 0; i < Values.Length; i++)
                {
                    hash ^= Values[i].GetHashCode();
                }
                return hash;
            }
        }
    }
}
