/*
 * Holds what expression evaluation needs: the data-set provider, the current record set, the
 * expression context (exposed as IContext.App) and an optional parent query context. MakeContext
 * derives child contexts by copying the provider, expression context and parent query link, then
 * either swapping in a new record set or keeping the current one, and tagging the result with a
 * scope id.
 */
using System;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    internal sealed class ExecutionContext : IContext
    {
        public ExecutionContext(RecordSetProvider dataSets, RecordSet data, IExpressionContext expressionContext, ExecutionContext parentQueryContext = null)
        {
            DataSets = dataSets;
            // A null record set is replaced by RecordSet.Empty, so contexts built here never hold
            // a null Data.
            Data = data ?? RecordSet.Empty;
            ExpressionContext = expressionContext;
            ParentQueryContext = parentQueryContext;
        }
        private ExecutionContext(ExecutionContext current, RecordSet data)
        {
            DataSets = current.DataSets;
            Data = data;
            ExpressionContext = current.ExpressionContext;
            ParentQueryContext = current.ParentQueryContext;
        }

        public int? ScopeId
        {
            get;
            private set;
        }
        public RecordSetProvider DataSets
        {
            get;
            private set;
        }
        public RecordSet Data
        {
            get;
            private set;
        }
        public IExpressionContext ExpressionContext
        {
            get;
            private set;
        }
        IExpressionContext IContext.App
        {
            get { return ExpressionContext; }
        }
        public ExecutionContext MakeContext(RecordSet data, int? scopeId = null)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            return new ExecutionContext(this, data)
            {
                ScopeId = scopeId,
            };
        }
        /// <summary>
        /// Keeps this context's Data; the scope id is not inherited and becomes null unless one is
        /// passed.
        /// </summary>
        public ExecutionContext MakeContext(int? scopeId = null)
        {
            return new ExecutionContext(this, Data)
            {
                ScopeId = scopeId,
            };
        }
        public ExecutionContext ParentQueryContext
        {
            get;
            internal set;
        }
    }
}
