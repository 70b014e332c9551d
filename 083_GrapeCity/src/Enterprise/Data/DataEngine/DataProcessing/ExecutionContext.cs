/*
 * Carries the state an evaluation needs: the record-set provider, the current record set, the
 * expression context (also exposed to IContext as App), an optional scope id and an optional
 * parent query context. MakeContext derives a sibling context that shares everything except the
 * record set and scope id.
 */
using System;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
using IContext = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval.IContext;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    internal sealed class ExecutionContext : IContext
    {
        public ExecutionContext(RecordSetProvider dataSets, RecordSet data, IExpressionContext expressionContext, ExecutionContext parentQueryContext = null)
        {
            DataSets = dataSets;
            // A null record set becomes RecordSet.Empty, and both MakeContext overloads keep Data
            // non-null.
            Data = data ?? RecordSet.Empty;
            ExpressionContext = expressionContext;
            ParentQueryContext = parentQueryContext;
        }

        private ExecutionContext(ExecutionContext current, RecordSet data)
        {
            DataSets = current.DataSets;
            Data = data;
            ExpressionContext = current.ExpressionContext;
            // The derived context copies the current parent query context rather than pointing at
            // current, so MakeContext adds no query nesting level.
            ParentQueryContext = current.ParentQueryContext;
        }

        public int? ScopeId { get; private set; }

        public RecordSetProvider DataSets { get; private set; }

        public RecordSet Data { get; private set; }

        public IExpressionContext ExpressionContext { get; private set; }

        IExpressionContext IContext.App => ExpressionContext;

        public ExecutionContext MakeContext(RecordSet data, int? scopeId = null)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            // ScopeId is not inherited, so omitting scopeId gives null even if this context had
            // one.
            return new ExecutionContext(this, data) { ScopeId = scopeId };
        }

        public ExecutionContext MakeContext(int? scopeId = null) => new ExecutionContext(this, this.Data) { ScopeId = scopeId };

        public ExecutionContext ParentQueryContext { get; internal set; }
    }
}
